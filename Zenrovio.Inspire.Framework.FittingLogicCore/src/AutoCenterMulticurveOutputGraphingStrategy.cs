/*
 * Binds the strategy base to two separate AutoCenterMultiCurveOutput objects, one per ear, created
 * with the strategy. Each ear picks its curve by that instrument's current memory index and keeps
 * its own axis state.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutoCenterMulticurveOutputGraphingStrategy : AutoCenterStrategyBase
    {
        private AutoCenterMultiCurveOutput m_leftAutoCenterMultiCurveOutput = new AutoCenterMultiCurveOutput();
        private AutoCenterMultiCurveOutput m_rightAutoCenterMultiCurveOutput = new AutoCenterMultiCurveOutput();

        public AutoCenterMulticurveOutputGraphingStrategy(FittingDataManager dataManager) : base(dataManager)
        {
        }

        protected override AutoCenterBase LeftAutoCenter
        {
            get
            {
                return m_leftAutoCenterMultiCurveOutput;
            }
        }

        protected override AutoCenterBase RightAutoCenter
        {
            get
            {
                return m_rightAutoCenterMultiCurveOutput;
            }
        }
    }
}

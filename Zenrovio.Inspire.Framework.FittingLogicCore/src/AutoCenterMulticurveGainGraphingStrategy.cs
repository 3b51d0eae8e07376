/*
 * Binds the strategy base to two separate AutoCenterMultiCurveGain objects, one per ear, created
 * with the strategy. Each ear reads its own curve at that instrument's current memory index and
 * keeps its own axis state.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutoCenterMulticurveGainGraphingStrategy : AutoCenterStrategyBase
    {
        private AutoCenterMultiCurveGain m_leftAutoCenterMultiCurveGain = new AutoCenterMultiCurveGain();
        private AutoCenterMultiCurveGain m_rightAutoCenterMultiCurveGain = new AutoCenterMultiCurveGain();

        public AutoCenterMulticurveGainGraphingStrategy(FittingDataManager dataManager) : base(dataManager)
        {
        }

        protected override AutoCenterBase LeftAutoCenter
        {
            get
            {
                return m_leftAutoCenterMultiCurveGain;
            }
        }

        protected override AutoCenterBase RightAutoCenter
        {
            get
            {
                return m_rightAutoCenterMultiCurveGain;
            }
        }
    }
}

/*
 * Binds the strategy base to two separate AutoCenterOutput objects, one per ear, created with the
 * strategy and returned by the left and right accessors, so each ear keeps its own axis state.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutoCenterOutputGraphingStrategy : AutoCenterStrategyBase
    {
        private AutoCenterOutput m_leftAutoCenterOutput = new AutoCenterOutput();
        private AutoCenterOutput m_rightAutoCenterOutput = new AutoCenterOutput();

        public AutoCenterOutputGraphingStrategy(FittingDataManager dataManager) : base(dataManager)
        {
        }

        protected override AutoCenterBase LeftAutoCenter
        {
            get
            {
                return m_leftAutoCenterOutput;
            }
        }

        protected override AutoCenterBase RightAutoCenter
        {
            get
            {
                return m_rightAutoCenterOutput;
            }
        }
    }
}

/*
 * Binds the strategy base to two separate AutoCenterGain objects, one per ear, created with the
 * strategy and returned by the left and right accessors, so each ear keeps its own axis state.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutoCenterGainGraphingStrategy : AutoCenterStrategyBase
    {
        private AutoCenterGain m_leftAutoCenterGain = new AutoCenterGain();
        private AutoCenterGain m_rightAutoCenterGain = new AutoCenterGain();

        public AutoCenterGainGraphingStrategy(FittingDataManager dataManager) : base(dataManager)
        {
        }

        protected override AutoCenterBase LeftAutoCenter
        {
            get
            {
                return m_leftAutoCenterGain;
            }
        }

        protected override AutoCenterBase RightAutoCenter
        {
            get
            {
                return m_rightAutoCenterGain;
            }
        }
    }
}

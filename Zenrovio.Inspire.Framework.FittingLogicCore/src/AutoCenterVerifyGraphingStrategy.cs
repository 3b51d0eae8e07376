/*
 * Binds the strategy base to two separate AutoCenterVerify objects, one per ear, created with the
 * strategy and returned by the left and right accessors, so each ear keeps its own axis state.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutoCenterVerifyGraphingStrategy : AutoCenterStrategyBase
    {
        private AutoCenterVerify m_leftAutoCenterVerify = new AutoCenterVerify();
        private AutoCenterVerify m_rightAutoCenterVerify = new AutoCenterVerify();

        public AutoCenterVerifyGraphingStrategy(FittingDataManager dataManager) : base(dataManager)
        {
        }

        protected override AutoCenterBase LeftAutoCenter
        {
            get
            {
                return m_leftAutoCenterVerify;
            }
        }

        protected override AutoCenterBase RightAutoCenter
        {
            get
            {
                return m_rightAutoCenterVerify;
            }
        }
    }
}

/*
 * Carries one AutoCenterStrategyBase as event data: the constructor stores it and the
 * AutoCenterStrategyBase property returns it read-only, with no null check on either side.
 */
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class AutoCenterChangedEventArgs : EventArgs
    {
        private AutoCenterStrategyBase m_autoCenterStrategyBase;

        public AutoCenterChangedEventArgs(AutoCenterStrategyBase autoCenterStrategyBase)
        {
            m_autoCenterStrategyBase = autoCenterStrategyBase;
        }

        public AutoCenterStrategyBase AutoCenterStrategyBase
        {
            get
            {
                return m_autoCenterStrategyBase;
            }
        }
    }
}

/*
 * Raises ForceLiveDisconnectModeEvent for a given side, reusing the shared CommSideEventArgs type
 * rather than a dedicated one, and does nothing when nobody subscribes.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class ForceLiveDisconnectModeNotifier : IForceLiveDisconnectModeNotifier
    {
        #region IForceLiveDisconnectModeNotifier Members

        public event EventHandler<CommSideEventArgs> ForceLiveDisconnectModeEvent;
        public void ForceLiveDisconnectMode(Side side)
        {
            //Notifier: Force Live Disconnect Mode
            if (this.ForceLiveDisconnectModeEvent != null)
                this.ForceLiveDisconnectModeEvent(this, new CommSideEventArgs(side));
        }

        #endregion IForceLiveDisconnectModeNotifier Members
    }
}

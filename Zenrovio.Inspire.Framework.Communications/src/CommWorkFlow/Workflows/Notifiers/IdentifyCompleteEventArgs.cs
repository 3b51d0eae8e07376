/*
 * Event data for a completed identify step. It carries the side from the base class and whether
 * this was a reconnect, both fixed at construction.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class IdentifyCompleteEventArgs : CommSideEventArgs
    {
        public bool IsReconnect { get; private set; }

        public IdentifyCompleteEventArgs(Side side, bool isReconnect)
            : base(side)
        {
            IsReconnect = isReconnect;
        }
    }
}

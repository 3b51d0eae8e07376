/*
 * Event data reporting that reading on one side has started or stopped. IsReadInProgress is fixed
 * at construction and is read-only to handlers.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class ReadInProgressChangedEventArgs : CommSideEventArgs
    {
        public bool IsReadInProgress { get; private set; }

        public ReadInProgressChangedEventArgs(Side side, bool isReadInProgress)
            : base(side)
        {
            IsReadInProgress = isReadInProgress;
        }
    }
}

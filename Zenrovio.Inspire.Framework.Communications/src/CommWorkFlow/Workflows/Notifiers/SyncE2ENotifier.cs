using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Sync E2E event notifier.
    /// </summary>
    public class SyncE2ENotifier : ISyncE2ENotifier
    {
        /// <summary>
        /// Occurs when [sync E2E during pairing].
        /// </summary>
        public event EventHandler<SyncE2EEventArg> SyncE2EDuringPairingEvent;

        /// <summary>
        /// Sync E2E
        /// </summary>
        /// <param name="bookmarkName">Name of the bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        public void SyncE2E(string bookmarkName, Side fittingSide)
        {
            // The event this method raises is named for pairing, so only handlers attached to that
            // event run.
            if (SyncE2EDuringPairingEvent != null)
            {
                // Handlers run synchronously in subscription order on the caller's thread.
                SyncE2EDuringPairingEvent(this, new SyncE2EEventArg(bookmarkName, fittingSide));
            }
        }
    }
}

using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// CheckForCROSSynchronization event notifier.
    /// </summary>
    public class CheckForCROSSynchronizationNotifier : ICheckForCROSSynchronizationNotifier
    {
        /// <summary>
        /// Occurs when [check for CROS Synchronization].
        /// </summary>
        public event EventHandler<CheckForCROSSynchronizationEventArgs> CheckForCROSSynchronizationEvent;

        /// <summary>
        /// Checks for CROS Sync.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The view type.</param>
        public void CheckForCROSSynchronization(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // With no subscribers the synchronization check is skipped silently, and nothing
            // reports that no handler was attached.
            if (CheckForCROSSynchronizationEvent != null)
            {
                // The handler runs before this method returns, so any bookmark resumption it
                // triggers happens inside this call.
                CheckForCROSSynchronizationEvent(this, new CheckForCROSSynchronizationEventArgs(bookmarkName, fittingSide, viewType));
            }
        }
    }
}

using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Check for CheckForPediatricConflicts event notifier.
    /// </summary>
    public class CheckForPediatricConflictsNotifier : ICheckForPediatricConflictsNotifier
    {
        /// <summary>
        /// Occurs when [check for pediatric conflicts].
        /// </summary>
        public event EventHandler<CheckForPediatricConflictsEventArgs> CheckForPediatricConflictsEvent;

        /// <summary>
        /// Checks for pediatric conflicts.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="defaultViewType">The Navigate view type.</param>
        public void CheckForPediatricConflicts(string bookmarkName, Side fittingSide, NavigateViewType defaultViewType)
        {
            // With no subscribers the pediatric conflict check is skipped silently.
            if (CheckForPediatricConflictsEvent != null)
            {
                // Invocation is synchronous, and an exception from any handler reaches this caller
                // and stops the remaining handlers.
                CheckForPediatricConflictsEvent(this, new CheckForPediatricConflictsEventArgs(bookmarkName, fittingSide, defaultViewType));
            }
        }
    }
}

using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Check for restart fitting status event notifier.
    /// </summary>
    public class CheckForCROSRestartFittingNotifier : ICheckForCROSRestartFittingNotifier
    {
        /// <summary>
        /// Occurs when [check for CROS restart fitting].
        /// </summary>
        public event EventHandler<CheckForCROSRestartFittingEventArgs> CheckForCROSRestartFittingEvent;

        /// <summary>
        /// Checks for Restart fitting.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The Navigation view type.</param>
        public void CheckForCROSRestartFitting(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // With no subscribers this call does nothing and no event arguments are built, so the
            // workflow step goes on without any user interface reaction.
            if (CheckForCROSRestartFittingEvent != null)
            {
                // Handlers run synchronously on the calling thread in subscription order, and an
                // exception thrown by a handler propagates back to the workflow caller.
                CheckForCROSRestartFittingEvent(this, new CheckForCROSRestartFittingEventArgs(bookmarkName, fittingSide, viewType));
            }
        }
    }
}

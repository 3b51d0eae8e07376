using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Check for iem program status event notifier.
    /// </summary>
    public class CheckForInitialExperienceManagerNotifier : ICheckForInitialExperienceManagerNotifier
    {
        /// <summary>
        /// Occurs when [check for initial experience manager conflicts].
        /// </summary>
        public event EventHandler<CheckForInitialExperienceManagerEventArgs> CheckForInitialExperienceManagerEvent;

        /// <summary>
        /// Checks for initial experience manager.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The view type.</param>
        public void CheckForInitialExperienceManager(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // With no subscribers nothing is raised and no arguments object is created, so the
            // caller cannot tell whether the check ran.
            if (CheckForInitialExperienceManagerEvent != null)
            {
                // Handlers are invoked synchronously in subscription order, and a throwing handler
                // stops the later ones and propagates to this caller.
                CheckForInitialExperienceManagerEvent(this, new CheckForInitialExperienceManagerEventArgs(bookmarkName, fittingSide, viewType));
            }
        }
    }
}

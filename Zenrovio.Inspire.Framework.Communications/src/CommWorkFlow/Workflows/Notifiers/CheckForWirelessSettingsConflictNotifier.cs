using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// CheckForWirelessSettingsConflict event notifier.
    /// </summary>
    public class CheckForWirelessSettingsConflictNotifier : ICheckForWirelessSettingsConflictNotifier
    {
        /// <summary>
        /// Occurs when [check for Wireless settings conflict].
        /// </summary>
        public event EventHandler<CheckForWirelessSettingsConflictEventArgs> CheckForWirelessSettingsConflictEvent;

        /// <summary>
        /// Checks for a Wireless Settings Conflict.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The view type.</param>
        public void CheckForWirelessSettingsConflict(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // With no subscribers the wireless settings conflict check is silently skipped.
            if (CheckForWirelessSettingsConflictEvent != null)
            {
                // Handlers complete before this method returns, and an exception from one reaches
                // this caller.
                CheckForWirelessSettingsConflictEvent(this, new CheckForWirelessSettingsConflictEventArgs(bookmarkName, fittingSide, viewType));
            }
        }
    }
}

using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Notifies exit test mode refresh
    /// </summary>
    public class RefreshExitTestModeNotifier : IRefreshExitTestModeNotifier
    {
        /// <summary>
        /// Occurs when [refresh exit test mode event].
        /// </summary>
        public event EventHandler<RefreshExitTestModeEventArgs> RefreshExitTestModeEvent;

        /// <summary>
        /// Refreshes the exit test mode.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        public void RefreshExitTestMode(string bookmarkName)
        {
            // With no subscribers the refresh is skipped silently.
            if (RefreshExitTestModeEvent != null)
            {
                // Handlers run synchronously before this method returns.
                RefreshExitTestModeEvent(this, new RefreshExitTestModeEventArgs(bookmarkName));
            }
        }
    }
}

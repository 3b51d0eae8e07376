using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// CheckIfIsInTestMode event notifier.
    /// </summary>
    public class CheckIfIsInTestModeNotifier : ICheckIfIsInTestModeNotifier
    {
        /// <summary>
        /// Occurs when [check for CheckIfIsInTestMode].
        /// </summary>
        public event EventHandler<CheckIfIsInTestModeEventArgs> CheckIfIsInTestModeEvent;

        /// <summary>
        /// Checks if is in test mode.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        public void CheckIfIsInTestMode(string bookmarkName)
        {
            // With no subscribers nothing is raised, and the test mode check has no outcome.
            if (CheckIfIsInTestModeEvent != null)
            {
                // Handlers run in subscription order before this returns.
                CheckIfIsInTestModeEvent(this, new CheckIfIsInTestModeEventArgs(bookmarkName));
            }
        }
    }
}

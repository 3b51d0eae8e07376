using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Check for Resolve Differences event notifier
    /// </summary>
    public class CheckForResolveDifferencesNotifier : ICheckForResolveDifferencesNotifier
    {
        /// <summary>
        /// Occurs when [check for potential differences to resolve about fitting formula or programs or remote]
        /// </summary>
        public event EventHandler<CheckForResolveDifferencesEventArgs> CheckForResolveDifferencesEvent;

        /// <summary>
        /// Check for potential differences between the remote or program and what is in memory
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        public void CheckForResolveDifferences(string bookmarkName, Side fittingSide)
        {
            // With no subscribers the difference check is skipped, and no differences are ever
            // reported.
            if (CheckForResolveDifferencesEvent != null)
            {
                // Handlers run synchronously in subscription order, and any exception thrown
                // propagates back to the caller.
                CheckForResolveDifferencesEvent(this, new CheckForResolveDifferencesEventArgs(bookmarkName, fittingSide));
            }
        }
    }
}

using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Check for Receiver change event notifier.
    /// </summary>
    public class CheckForReceiverChangeNotifier : ICheckForReceiverChangeNotifier
    {
        /// <summary>
        /// Occurs when [check for receiver change].
        /// </summary>
        public event EventHandler<CheckForReceiverChangeEventArgs> CheckForReceiverChangeEvent;

        /// <summary>
        /// Checks for a Receiver change.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The view type.</param>
        public void CheckForReceiverChange(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // With no subscribers nothing happens, and the receiver change check produces no
            // result.
            if (CheckForReceiverChangeEvent != null)
            {
                // Handlers complete before this returns, so the workflow continues only after
                // every subscriber has run.
                CheckForReceiverChangeEvent(this, new CheckForReceiverChangeEventArgs(bookmarkName, fittingSide, viewType));
            }
        }
    }
}

using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Check for user control dialog event notifier.
    /// </summary>
    public class CheckForUserControlDialogNotifier : ICheckForUserControlDialogNotifier
    {
        /// <summary>
        /// Occurs when [check for user control dialog event]
        /// </summary>
        public event EventHandler<CheckForUserControlDialogEventArgs> CheckForUserControlDialogEvent;

        /// <summary>
        /// Check for user control dialog
        /// </summary>
        /// <param name="bookmarkName">Name of the bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        public void CheckForUserControlDialog(string bookmarkName, Side fittingSide)
        {
            // With no subscribers no dialog is requested and the call returns at once.
            if (CheckForUserControlDialogEvent != null)
            {
                // The call blocks until every handler returns, so a modal dialog opened by a
                // handler holds up the workflow thread.
                CheckForUserControlDialogEvent(this, new CheckForUserControlDialogEventArgs(bookmarkName, fittingSide));
            }
        }
    }
}

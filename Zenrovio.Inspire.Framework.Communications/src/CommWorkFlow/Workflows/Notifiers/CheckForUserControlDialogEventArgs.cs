using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the user control dialog check.
    /// </summary>
    public class CheckForUserControlDialogEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the name of the bookmark.
        /// </summary>
        public string BookmarkName { get; private set; }

        /// <summary>
        /// Gets the fitting side.
        /// </summary>
        public Side FittingSide { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckForUserControlDialogEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        public CheckForUserControlDialogEventArgs(string bookmarkName, Side fittingSide)
        {
            // The bookmark name and side are stored as passed, with no validation.
            BookmarkName = bookmarkName;
            // The private setter keeps the side fixed for all handlers of one raise.
            FittingSide = fittingSide;
        }
    }
}

using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the resolve differences check.
    /// </summary>
    public class CheckForResolveDifferencesEventArgs : EventArgs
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
        /// Initializes a new instance of the <see cref="CheckForResolveDifferencesEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        public CheckForResolveDifferencesEventArgs(string bookmarkName, Side fittingSide)
        {
            // Only the bookmark name and side are carried, and no view type is passed for this
            // check.
            BookmarkName = bookmarkName;
            // The side is stored unchecked, so any Side value, including a combined one if the
            // enum has it, passes through.
            FittingSide = fittingSide;
        }
    }
}

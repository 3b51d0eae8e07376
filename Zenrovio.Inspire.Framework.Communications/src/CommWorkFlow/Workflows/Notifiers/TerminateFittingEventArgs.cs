using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for terminating the fitting.
    /// </summary>
    public class TerminateFittingEventArgs : EventArgs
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
        /// Initializes a new instance of the <see cref="TerminateFittingEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        public TerminateFittingEventArgs(string bookmarkName, Side fittingSide)
        {
            // The bookmark name and side are stored unchecked.
            BookmarkName = bookmarkName;
            // The values are fixed after construction.
            FittingSide = fittingSide;
        }
    }
}

using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the live fitting query.
    /// </summary>
    public class GetIsInLiveFittingEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the name of the bookmark.
        /// </summary>
        public string BookmarkName { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetIsInLiveFittingEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        public GetIsInLiveFittingEventArgs(string bookmarkName)
        {
            // The bookmark name is stored unchecked, and null passes through.
            BookmarkName = bookmarkName;
        }
    }
}

using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the test mode check.
    /// </summary>
    public class CheckIfIsInTestModeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the name of the bookmark.
        /// </summary>
        public string BookmarkName { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckIfIsInTestModeEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        public CheckIfIsInTestModeEventArgs(string bookmarkName)
        {
            // The bookmark name is the only data carried, and it is stored unchecked.
            BookmarkName = bookmarkName;
        }
    }
}

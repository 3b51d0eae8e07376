using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the invalid audiogram check.
    /// </summary>
    public class CheckForInvalidAudiogramEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the name of the bookmark.
        /// </summary>
        public string BookmarkName { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckForInvalidAudiogramEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the bookmark.</param>
        public CheckForInvalidAudiogramEventArgs(string bookmarkName)
        {
            // The bookmark name is the only data carried, and it is stored unchecked, so null
            // passes through.
            BookmarkName = bookmarkName;
        }
    }
}

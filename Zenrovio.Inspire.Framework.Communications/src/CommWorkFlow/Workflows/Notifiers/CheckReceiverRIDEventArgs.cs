using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the receiver RID check.
    /// </summary>
    public class CheckReceiverRIDEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the name of the bookmark.
        /// </summary>
        public string BookmarkName { get; set; }

        /// <summary>
        /// Gets or sets the ear side.
        /// </summary>
        public Side Side { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckReceiverRIDEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="side">The ear side.</param>
        public CheckReceiverRIDEventArgs(string bookmarkName, Side side)
        {
            // Unlike most of these argument types, both properties have public setters, so a
            // handler can change them and later handlers see the change.
            BookmarkName = bookmarkName;
            // The side is stored as given, without validation.
            Side = side;
        }
    }
}

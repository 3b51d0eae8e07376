using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the receiver change check.
    /// </summary>
    public class CheckForReceiverChangeEventArgs : EventArgs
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
        /// Gets the view type.
        /// </summary>
        public NavigateViewType ViewType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckForReceiverChangeEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The view type.</param>
        public CheckForReceiverChangeEventArgs(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // Values are copied as given, and a null bookmark name is not rejected here.
            BookmarkName = bookmarkName;
            FittingSide = fittingSide;
            // The private setters keep the arguments unchanged for every handler of the same
            // raise.
            ViewType = viewType;
        }
    }
}

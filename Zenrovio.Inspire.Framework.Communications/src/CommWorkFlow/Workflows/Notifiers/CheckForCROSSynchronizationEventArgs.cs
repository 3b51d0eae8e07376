using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the CROS synchronization check.
    /// </summary>
    public class CheckForCROSSynchronizationEventArgs : EventArgs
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
        /// Initializes a new instance of the <see cref="CheckForCROSSynchronizationEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The view type.</param>
        public CheckForCROSSynchronizationEventArgs(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // Values are stored exactly as given, with no validation, so a null or empty bookmark
            // name reaches the handlers unchanged.
            BookmarkName = bookmarkName;
            FittingSide = fittingSide;
            // The private setters keep these values fixed after construction, so every handler of
            // one raise sees the same data.
            ViewType = viewType;
        }
    }
}

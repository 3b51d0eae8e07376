using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the wireless settings conflict check.
    /// </summary>
    public class CheckForWirelessSettingsConflictEventArgs : EventArgs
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
        /// Initializes a new instance of the <see cref="CheckForWirelessSettingsConflictEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The view type.</param>
        public CheckForWirelessSettingsConflictEventArgs(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // Values are copied as given, and no check ties the view type to the side.
            BookmarkName = bookmarkName;
            FittingSide = fittingSide;
            // The private setters keep the values fixed across all handlers of one raise.
            ViewType = viewType;
        }
    }
}

using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the initial experience manager check.
    /// </summary>
    public class CheckForInitialExperienceManagerEventArgs : EventArgs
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
        /// Initializes a new instance of the <see cref="CheckForInitialExperienceManagerEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The view type.</param>
        public CheckForInitialExperienceManagerEventArgs(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // Bookmark name, side and view type are copied as passed, and no check is made that
            // they are consistent with each other.
            BookmarkName = bookmarkName;
            FittingSide = fittingSide;
            // The private setter means handlers cannot change the view type seen by later handlers
            // of the same raise.
            ViewType = viewType;
        }
    }
}

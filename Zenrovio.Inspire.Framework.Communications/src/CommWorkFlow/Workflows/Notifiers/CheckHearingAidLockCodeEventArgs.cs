using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the hearing aid lock code check.
    /// </summary>
    public class CheckHearingAidLockCodeEventArgs : EventArgs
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
        /// Initializes a new instance of the <see cref="CheckHearingAidLockCodeEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The Navigation view type.</param>
        public CheckHearingAidLockCodeEventArgs(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // The bookmark name is stored as given, and a null or empty value is not rejected.
            BookmarkName = bookmarkName;
            FittingSide = fittingSide;
            // All three values are fixed after construction for every handler of the raise.
            ViewType = viewType;
        }
    }
}

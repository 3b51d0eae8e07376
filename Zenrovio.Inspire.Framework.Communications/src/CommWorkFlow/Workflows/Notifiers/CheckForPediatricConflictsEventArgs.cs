using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the pediatric conflicts check.
    /// </summary>
    public class CheckForPediatricConflictsEventArgs : EventArgs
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
        /// Gets the default view type.
        /// </summary>
        public NavigateViewType DefaultViewType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckForPediatricConflictsEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="defaultViewType">The Navigate view type.</param>
        public CheckForPediatricConflictsEventArgs(string bookmarkName, Side fittingSide, NavigateViewType defaultViewType)
        {
            // The default view type is stored as given, and handlers receive it unchanged.
            BookmarkName = bookmarkName;
            FittingSide = fittingSide;
            // All three values are fixed after construction, so handlers cannot alter what later
            // handlers see.
            DefaultViewType = defaultViewType;
        }
    }
}

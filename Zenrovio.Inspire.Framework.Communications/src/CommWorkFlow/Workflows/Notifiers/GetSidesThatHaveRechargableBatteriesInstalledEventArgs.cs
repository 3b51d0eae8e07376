using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the rechargable battery sides query.
    /// </summary>
    public class GetSidesThatHaveRechargableBatteriesInstalledEventArgs : EventArgs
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
        /// Initializes a new instance of the <see cref="GetSidesThatHaveRechargableBatteriesInstalledEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        public GetSidesThatHaveRechargableBatteriesInstalledEventArgs(string bookmarkName, Side fittingSide)
        {
            // Only the bookmark and side are carried, and no result field exists on these
            // arguments.
            BookmarkName = bookmarkName;
            // The side is stored as given, with no validation.
            FittingSide = fittingSide;
        }
    }
}

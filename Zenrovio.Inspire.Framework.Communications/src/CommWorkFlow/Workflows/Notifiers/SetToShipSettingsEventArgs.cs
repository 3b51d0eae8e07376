using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for setting the hearing aid to ship settings.
    /// </summary>
    public class SetToShipSettingsEventArgs : EventArgs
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
        /// Initializes a new instance of the <see cref="SetToShipSettingsEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The view type</param>
        public SetToShipSettingsEventArgs(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // Values are copied as given, and the view type is not validated.
            BookmarkName = bookmarkName;
            FittingSide = fittingSide;
            // The private setters keep all three values fixed across handlers.
            ViewType = viewType;
        }
    }
}

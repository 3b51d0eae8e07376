using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the fitting formula conflict check.
    /// </summary>
    public class CheckForFittingFormulaConflictEventArgs : EventArgs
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
        /// Initializes a new instance of the <see cref="CheckForFittingFormulaConflictEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">Type of the view.</param>
        public CheckForFittingFormulaConflictEventArgs(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // Values are copied as given, and the view type is not checked against the side.
            BookmarkName = bookmarkName;
            FittingSide = fittingSide;
            // The private setters keep the values fixed across all handlers.
            ViewType = viewType;
        }
    }
}

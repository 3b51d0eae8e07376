using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the cannot perform upgrade error message.
    /// </summary>
    public class DisplayCannotPerformUpgradeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the name of the bookmark.
        /// </summary>
        public string BookmarkName { get; private set; }

        /// <summary>
        /// Gets the side the StartFittingAids are applied to.
        /// </summary>
        public Side FittingSide { get; private set; }

        /// <summary>
        /// Gets the start fitting aids.
        /// </summary>
        public GenericPair<IStartFittingAid> StartFittingAids { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayCannotPerformUpgradeEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The side the StartFittingAids are applied to.</param>
        /// <param name="startFittingAids">The start fitting aids.</param>
        public DisplayCannotPerformUpgradeEventArgs(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids)
        {
            // Values are stored as given, and a null pair is accepted.
            BookmarkName = bookmarkName;
            FittingSide = fittingSide;
            // The pair is held by reference, so changes a handler makes to the pair's contents are
            // visible to later handlers.
            StartFittingAids = startFittingAids;
        }
    }
}

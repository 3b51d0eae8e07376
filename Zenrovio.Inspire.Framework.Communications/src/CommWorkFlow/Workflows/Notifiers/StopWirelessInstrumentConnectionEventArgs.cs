using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for stopping the wireless instrument connection.
    /// </summary>
    public class StopWirelessInstrumentConnectionEventArgs : EventArgs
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
        /// Initializes a new instance of the <see cref="StopWirelessInstrumentConnectionEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        public StopWirelessInstrumentConnectionEventArgs(string bookmarkName, Side fittingSide)
        {
            // The bookmark name and side are stored as passed, with no validation.
            BookmarkName = bookmarkName;
            // The private setter keeps the side fixed for all handlers.
            FittingSide = fittingSide;
        }
    }
}

using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for the wireless pairing conflicts check.
    /// </summary>
    public class CheckForWirelessPairingConflictsEventArgs : EventArgs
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
        /// Gets a value indicating whether a new instrument is being added.
        /// </summary>
        public bool AddingNewInstrument { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckForWirelessPairingConflictsEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="addingNewInstrument">if set to <c>true</c> [adding new instrument].</param>
        public CheckForWirelessPairingConflictsEventArgs(string bookmarkName, Side fittingSide, bool addingNewInstrument)
        {
            // The flag is stored unchanged, and handlers use it to tell an added instrument from
            // an existing pairing.
            BookmarkName = bookmarkName;
            FittingSide = fittingSide;
            // The same argument type is shared by the check and update events, so changing it
            // affects both.
            AddingNewInstrument = addingNewInstrument;
        }
    }
}

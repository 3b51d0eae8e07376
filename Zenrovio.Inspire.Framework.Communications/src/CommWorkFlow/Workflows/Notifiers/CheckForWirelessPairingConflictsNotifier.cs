using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Check For Wireless Pairing Conflicts event notifier.
    /// </summary>
    public class CheckForWirelessPairingConflictsNotifier : ICheckForWirelessPairingConflictsNotifier
    {
        /// <summary>
        /// Occurs when [check for wireless pairing conflicts].
        /// </summary>
        public event EventHandler<CheckForWirelessPairingConflictsEventArgs> CheckForWirelessPairingConflictsEvent;

        /// <summary>
        /// Occurs when [update wireless pairing conflicts].
        /// </summary>
        public event EventHandler<CheckForWirelessPairingConflictsEventArgs> UpdateWirelessPairingConflictsEvent;

        /// <summary>
        /// Checks for wireless pairing conflicts.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="addingNewInstrument">if set to <c>true</c> [adding new instrument].</param>
        public void CheckForWirelessPairingConflicts(string bookmarkName, Side fittingSide, bool addingNewInstrument)
        {
            // With no subscribers to the check event nothing happens, even if the update event has
            // handlers.
            if (CheckForWirelessPairingConflictsEvent != null)
            {
                // Handlers run synchronously in subscription order, and an exception from one
                // propagates to the caller.
                CheckForWirelessPairingConflictsEvent(this, new CheckForWirelessPairingConflictsEventArgs(bookmarkName, fittingSide, addingNewInstrument));
            }
        }

        /// <summary>
        /// Updates the wireless pairing conflicts.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="addingNewInstrument">if set to <c>true</c> [adding new instrument].</param>
        public void UpdateWirelessPairingConflicts(string bookmarkName, Side fittingSide, bool addingNewInstrument)
        {
            // The update event has its own subscriber list, independent of the check event, so
            // each must be subscribed separately.
            if (UpdateWirelessPairingConflictsEvent != null)
            {
                // The update event reuses the check event's argument type, so handlers of either
                // event receive the same fields.
                UpdateWirelessPairingConflictsEvent(this, new CheckForWirelessPairingConflictsEventArgs(bookmarkName, fittingSide, addingNewInstrument));
            }
        }
    }
}

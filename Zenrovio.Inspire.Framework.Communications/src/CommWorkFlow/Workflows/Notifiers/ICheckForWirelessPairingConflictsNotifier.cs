/*
 * Declares a Check event and an Update event for wireless pairing conflicts, each matched by a
 * method taking bookmark, side and a new-instrument flag.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckForWirelessPairingConflictsNotifier
	{
		event EventHandler<CheckForWirelessPairingConflictsEventArgs> CheckForWirelessPairingConflictsEvent;
		/// <summary>
		/// Shares its event-args type with the Check event, so handlers cannot tell the two apart
		/// by argument type.
		/// </summary>
		event EventHandler<CheckForWirelessPairingConflictsEventArgs> UpdateWirelessPairingConflictsEvent;
		void CheckForWirelessPairingConflicts(string bookmarkName, Side fittingSide, bool addingNewInstrument);
		void UpdateWirelessPairingConflicts(string bookmarkName, Side fittingSide, bool addingNewInstrument);
	}
}

/*
 * Declares a Display and an Update event for a required firmware upgrade, each matched by a method
 * taking bookmark, side, the start-fitting aid pair and a new-instrument flag.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IDisplayFirmwareUpgradeRequiredNotifier
	{
		event EventHandler<DisplayFirmwareUpgradeRequiredEventArgs> DisplayFirmwareUpgradeRequiredEvent;
		/// <summary>
		/// Shares DisplayFirmwareUpgradeRequiredEventArgs with the Display event above, so handlers
		/// see identical argument types for both.
		/// </summary>
		event EventHandler<DisplayFirmwareUpgradeRequiredEventArgs> UpdateFirmwareUpgradeRequiredEvent;
		void DisplayFirmwareUpgradeRequired(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, bool addingNewInstrument);
		void UpdateFirmwareUpgradeRequired(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, bool addingNewInstrument);
	}
}

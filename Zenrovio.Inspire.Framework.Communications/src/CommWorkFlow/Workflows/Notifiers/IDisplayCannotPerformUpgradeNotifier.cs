/*
 * Declares a Display and an Update event for a blocked upgrade, each matched by a method taking
 * bookmark, side and the GenericPair of start-fitting aids.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IDisplayCannotPerformUpgradeNotifier
	{
		event EventHandler<DisplayCannotPerformUpgradeEventArgs> DisplayCannotPerformUpgradeEvent;
		/// <summary>
		/// Uses the same event-args type as the Display event, so only the event subscribed to
		/// distinguishes the two.
		/// </summary>
		event EventHandler<DisplayCannotPerformUpgradeEventArgs> UpdateCannotPerformUpgradeEvent;
		void DisplayCannotPerformUpgrade(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids);
		void UpdateCannotPerformUpgrade(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids);
	}
}

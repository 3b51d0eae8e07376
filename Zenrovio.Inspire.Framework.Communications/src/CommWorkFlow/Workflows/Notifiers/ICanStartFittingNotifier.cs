/*
 * Pairs CanStartFittingEvent with a CanStartFitting call that carries the bookmark name, the side,
 * the GenericPair of start-fitting aids and the fitting type.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICanStartFittingNotifier
	{
		event EventHandler<CanStartFittingEventArgs> CanStartFittingEvent;
		void CanStartFitting(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, FittingType type);
	}
}

/*
 * Declares TerminateFittingEvent and a method taking a bookmark name and the fitting side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ITerminateFittingNotifier
	{
		event EventHandler<TerminateFittingEventArgs> TerminateFittingEvent;
		void TerminateFitting(string bookmarkName, Side fittingSide);
	}
}

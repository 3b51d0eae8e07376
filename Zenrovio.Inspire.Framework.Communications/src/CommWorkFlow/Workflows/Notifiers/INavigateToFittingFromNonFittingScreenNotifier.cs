/*
 * Declares NavigateToFittingFromNonFittingScreenEvent and a same-named method taking just a
 * bookmark name and the fitting side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface INavigateToFittingFromNonFittingScreenNotifier
	{
		event EventHandler<NavigateToFittingFromNonFittingScreenEventArgs> NavigateToFittingFromNonFittingScreenEvent;
		void NavigateToFittingFromNonFittingScreen(string bookmarkName, Side fittingSide);
	}
}

/*
 * Declares NavigateToStartingViewEvent and a method taking bookmark, view type and fitting type,
 * but no side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface INavigateToStartingViewNotifier
	{
		event EventHandler<NavigateToStartingViewEventArgs> NavigateToStartingViewEvent;
		void NavigateToStartingView(string bookmarkName, NavigateViewType viewType, FittingType fittingType);
	}
}

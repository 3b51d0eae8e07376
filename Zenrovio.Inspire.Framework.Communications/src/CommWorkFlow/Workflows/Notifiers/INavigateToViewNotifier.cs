/*
 * Declares NavigateToViewEvent and a method taking a bookmark name and a NavigateViewType.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface INavigateToViewNotifier
	{
		event EventHandler<NavigateToViewEventArgs> NavigateToViewEvent;
		void NavigateToView(string bookmarkName, NavigateViewType viewType);
	}
}

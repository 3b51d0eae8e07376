/*
 * Declares CheckForPediatricConflictsEvent and a method taking bookmark, side and a view type
 * whose parameter is named defaultViewType.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckForPediatricConflictsNotifier
	{
		event EventHandler<CheckForPediatricConflictsEventArgs> CheckForPediatricConflictsEvent;
		void CheckForPediatricConflicts(string bookmarkName, Side fittingSide, NavigateViewType defaultViewType);
	}
}

/*
 * Declares CheckForAutoPathEvent and a same-named method taking a bookmark name, the fitting side
 * and a NavigateViewType.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckForAutoPathNotifier
	{
		event EventHandler<CheckForAutoPathEventArgs> CheckForAutoPathEvent;
		void CheckForAutoPath(string bookmarkName, Side fittingSide, NavigateViewType viewType);
	}
}

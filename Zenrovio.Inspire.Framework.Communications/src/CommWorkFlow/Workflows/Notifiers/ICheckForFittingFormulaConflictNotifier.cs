/*
 * Declares CheckForFittingFormulaConflictEvent and a method taking bookmark, side and view type;
 * StartFittingBookmarkNames spells its constant with a plural Conflicts.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckForFittingFormulaConflictNotifier
	{
		event EventHandler<CheckForFittingFormulaConflictEventArgs> CheckForFittingFormulaConflictEvent;
		void CheckForFittingFormulaConflict(string bookmarkName, Side fittingSide, NavigateViewType viewType);
	}
}

/*
 * Declares CheckForUserControlDialogEvent and a same-named method taking just a bookmark name and
 * the fitting side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckForUserControlDialogNotifier
	{
		event EventHandler<CheckForUserControlDialogEventArgs> CheckForUserControlDialogEvent;
		void CheckForUserControlDialog(string bookmarkName, Side fittingSide);
	}
}

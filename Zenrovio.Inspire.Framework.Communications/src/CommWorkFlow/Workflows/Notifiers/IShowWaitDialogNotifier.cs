/*
 * Declares ShowWaitDialogEvent and a method taking the message text for the dialog.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IShowWaitDialogNotifier
	{
		event EventHandler<ShowWaitDialogEventArgs> ShowWaitDialogEvent;
		void ShowWaitDialog(string dialogMessage);
	}
}

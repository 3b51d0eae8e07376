/*
 * Declares a plain EventHandler event and a parameterless HideWaitDialog method.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IHideWaitDialogNotifier
	{
		event EventHandler HideWaitDialogEvent;
		void HideWaitDialog();
	}
}

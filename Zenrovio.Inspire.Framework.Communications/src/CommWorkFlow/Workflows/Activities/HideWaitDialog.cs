/*
 * Hides the wait dialog through its notifier extension and does nothing when no notifier is
 * registered. When the supplied invoker reports InvokeRequired, the call is queued on that invoker
 * with BeginInvoke and the activity returns without waiting. Otherwise the dialog is hidden
 * directly on the current thread.
 */
#region

using System;
using System.Activities;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using Zenrovio.Inspire.Framework.GlobalResources;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public sealed class HideWaitDialog : CodeActivity
	{
		public InArgument<IBeginInvoke> BeginInvoke { get; set; }

		protected override void Execute(CodeActivityContext context)
		{
			var beginInvoke = BeginInvoke.Get(context);
			var hideWaitDialogNotifier = context.GetExtension<IHideWaitDialogNotifier>();

			if (hideWaitDialogNotifier != null)
			{
				if (beginInvoke.InvokeRequired)
				{
					beginInvoke.BeginInvoke(new Action(hideWaitDialogNotifier.HideWaitDialog));
					return;
				}
				hideWaitDialogNotifier.HideWaitDialog();
			}
		}
	}
}

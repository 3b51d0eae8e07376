/*
 * Shows the changing-wireless-programmer wait dialog through IShowWaitDialogNotifier. When the
 * current thread requires it, the call is marshalled through the supplied invoker.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
	using Zenrovio.Inspire.Framework.GlobalResources;

	public sealed class ShowRFProfileWaitDialog : CodeActivity
	{
		[RequiredArgument]
		public InArgument<IBeginInvoke> BeginInvoke { get; set; }

		protected override void Execute(CodeActivityContext context)
		{
			IBeginInvoke invoker = this.BeginInvoke.Get((ActivityContext)context);
			string message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WaitDialog_MSG_Changing_Wireless_Programmer);
			IShowWaitDialogNotifier extension = context.GetExtension<IShowWaitDialogNotifier>();
			if (extension != null)
			{
				// BeginInvoke is asynchronous, so the activity can finish before the dialog
				// appears. Without a notifier nothing is shown and no error is raised.
				if (invoker.InvokeRequired)
				{
					invoker.BeginInvoke(new System.Action(() => { extension.ShowWaitDialog(message); }));
					return;
				}
				extension.ShowWaitDialog(message);
			}
		}
	}
}

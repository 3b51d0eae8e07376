/*
 * Passes the ShouldDisplayTerminateFittingDialog flag to the
 * ITerminateFittingDueToIncompleteReadNotifier extension. The call is synchronous and the activity
 * sets no result.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

	public class TerminateFittingDueToIncompleteRead : CodeActivity
	{
		[RequiredArgument]
		public InArgument<Side> Side { get; set; }

		[RequiredArgument]
		public InArgument<bool> ShouldDisplayTerminateFittingDialog { get; set; }

		protected override void Execute(CodeActivityContext context)
		{
			ITerminateFittingDueToIncompleteReadNotifier extension = context.GetExtension<ITerminateFittingDueToIncompleteReadNotifier>();
			// A missing notifier is ignored rather than thrown, so the activity then completes
			// without effect.
			if (extension != null)
			{
				extension.TerminateFittingDueToIncompleteRead(this.ShouldDisplayTerminateFittingDialog.Get((ActivityContext)context));
			}
		}
	}
}

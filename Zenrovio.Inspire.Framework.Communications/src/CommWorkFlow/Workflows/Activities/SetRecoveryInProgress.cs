/*
 * Forwards a side and an in-progress flag to the IRecoveryInProgressNotifier extension.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

	public class SetRecoveryInProgress : CodeActivity
	{
		[RequiredArgument]
		public InArgument<Side> Side { get; set; }

		[RequiredArgument]
		public InArgument<bool> InProgress { get; set; }

		protected override void Execute(CodeActivityContext context)
		{
			IRecoveryInProgressNotifier extension = context.GetExtension<IRecoveryInProgressNotifier>();
			// Unlike the notifier activities that throw, this one ignores a missing extension and
			// completes without effect.
			if (extension != null)
			{
				extension.SetRecoveryInProgress(this.Side.Get((ActivityContext)context), this.InProgress.Get((ActivityContext)context));
			}
		}
	}
}

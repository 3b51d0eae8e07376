/*
 * Tells the host through IReceiverUpdateExitSessionNotifier that the receiver update session is
 * exiting. It then suspends the workflow on the named bookmark until the host resumes it.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

	public sealed class ReceiverUpdateExitSession : NativeActivity
	{
		[RequiredArgument]
		public InArgument<string> BookmarkName { get; set; }

		protected override void Execute(NativeActivityContext context)
		{
			IReceiverUpdateExitSessionNotifier extension = context.GetExtension<IReceiverUpdateExitSessionNotifier>();
			if (extension != null)
			{
				extension.ReceiverUpdateExitSession(this.BookmarkName.Get((ActivityContext)context));
			}
			else
			{
				// Without the notifier the activity fails here, before any bookmark exists, so the
				// workflow never idles.
				throw new WorkflowExtensionNotExistsException("IReceiverUpdateExitSessionNotifier", "StartFittingWorkflow");
			}
			context.CreateBookmark(this.BookmarkName.Get((ActivityContext)context));
		}

		protected override bool CanInduceIdle => true;
	}
}

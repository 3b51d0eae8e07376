/*
 * Sends the bookmark name, the fitting side and the ShowSwapFitSessions flag to
 * IShowCompatibleAndSwapFittableSessionsNotifier, then waits on the bookmark. The value the host
 * resumes it with becomes the activity's result.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

	public sealed class ShowCompatibleAndSwapFittableSessions : NativeActivity<object>
	{
		[RequiredArgument]
		public InArgument<string> BookmarkName { get; set; }

		[RequiredArgument]
		public InArgument<Side> FittingSide { get; set; }

		[RequiredArgument]
		public InArgument<bool> ShowSwapFitSessions { get; set; }

		protected override void Execute(NativeActivityContext context)
		{
			IShowCompatibleAndSwapFittableSessionsNotifier extension = context.GetExtension<IShowCompatibleAndSwapFittableSessionsNotifier>();
			if (extension != null)
			{
				extension.ShowCompatibleAndSwapFittableSessions(this.BookmarkName.Get((ActivityContext)context), this.FittingSide.Get((ActivityContext)context), this.ShowSwapFitSessions.Get((ActivityContext)context));
			}
			else
			{
				// A missing notifier throws before the bookmark is created, so the workflow never
				// idles here.
				throw new WorkflowExtensionNotExistsException("IShowCompatibleAndSwapFittableSessionsNotifier", "StartFittingWorkflow");
			}
			context.CreateBookmark(this.BookmarkName.Get((ActivityContext)context), Resumed);
		}

		private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
		{
			// The result is assigned before the null check. A null selection is therefore stored,
			// and then the workflow is cancelled through WorkflowCancelException.
			this.Result.Set((ActivityContext)context, value);
			if (value == null)
			{
				throw new WorkflowCancelException();
			}
		}

		protected override bool CanInduceIdle => true;
	}
}

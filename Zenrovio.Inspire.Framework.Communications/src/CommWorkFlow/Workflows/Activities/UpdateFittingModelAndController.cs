/*
 * Asks the host through IUpdateFittingModelAndControllerNotifier to update the fitting model and
 * controller for a side and view type. It then waits on the named bookmark, and the resumption
 * value becomes the NavigateViewType result.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

	public sealed class UpdateFittingModelAndController : NativeActivity<NavigateViewType>
	{
		[RequiredArgument]
		public InArgument<Side> FittingSide { get; set; }

		[RequiredArgument]
		public InArgument<string> BookmarkName { get; set; }

		[RequiredArgument]
		public InArgument<NavigateViewType> ViewType { get; set; }

		protected override void Execute(NativeActivityContext context)
		{
			IUpdateFittingModelAndControllerNotifier extension = context.GetExtension<IUpdateFittingModelAndControllerNotifier>();
			if (extension != null)
			{
				extension.UpdateFittingModelAndController(this.BookmarkName.Get((ActivityContext)context), this.FittingSide.Get((ActivityContext)context), this.ViewType.Get((ActivityContext)context));
			}
			else
			{
				// A missing notifier throws before the bookmark is created, so the workflow never
				// idles here.
				throw new WorkflowExtensionNotExistsException("IUpdateFittingModelAndControllerNotifier", "StartFittingWorkflow");
			}
			context.CreateBookmark(this.BookmarkName.Get((ActivityContext)context), Resumed);
		}

		private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
		{
			// The resume value must be a boxed NavigateViewType or a value of its underlying type.
			// A null value makes this unboxing cast throw NullReferenceException.
			this.Result.Set((ActivityContext)context, (NavigateViewType)value);
		}

		protected override bool CanInduceIdle => true;
	}
}

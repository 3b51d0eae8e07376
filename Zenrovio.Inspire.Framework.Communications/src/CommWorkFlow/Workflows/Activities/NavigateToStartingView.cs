/*
 * Asks the host, through its notifier extension, to open the starting view for the given view type
 * and fitting type, then idles on the named bookmark. The resume callback ignores its value, so
 * the workflow continues once the host resumes that name. A missing notifier throws before any
 * bookmark is created.
 */
#region

using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public sealed class NavigateToStartingView : NativeActivity
	{
		public InArgument<NavigateViewType> ViewType { get; set; }
		public InArgument<FittingType> FittingType { get; set; }
		public InArgument<string> BookmarkName { get; set; }

		protected override void Execute(NativeActivityContext context)
		{
			var extension = context.GetExtension<INavigateToStartingViewNotifier>();

			if (extension != null)
			{
                extension.NavigateToStartingView(BookmarkName.Get(context), ViewType.Get(context), FittingType.Get(context));
			}
			else
			{
				throw new WorkflowExtensionNotExistsException("INavigateToStartingViewNotifier",
															   "StartFittingWorkflow");
			}
			// The host must resume a bookmark with this same name, or the workflow stays idle.
			context.CreateBookmark(BookmarkName.Get(context), Resumed);
		}

		private static void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
		{
			
		}

		/// <summary>
		/// Must be true because Execute creates a bookmark.
		/// </summary>
		protected override bool CanInduceIdle
		{
			get
			{
				return true;
			}
		}
	}
}

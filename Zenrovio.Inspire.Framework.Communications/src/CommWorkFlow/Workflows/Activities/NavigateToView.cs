/*
 * Asks the host, through its notifier extension, to show the given view, then idles on the named
 * bookmark until the host resumes it. The resume callback ignores its value. A missing notifier
 * throws WorkflowExtensionNotExistsException before any bookmark is created.
 */
#region

using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public sealed class NavigateToView : NativeActivity
	{
		public InArgument<string> BookmarkName { get; set; }

		public InArgument<NavigateViewType> ViewType { get; set; }

		protected override void Execute(NativeActivityContext context)
		{
			var extension = context.GetExtension<INavigateToViewNotifier>();

			if (extension != null)
			{
				extension.NavigateToView(BookmarkName.Get(context), ViewType.Get(context));
			}
			else
			{
				throw new WorkflowExtensionNotExistsException("INavigateToViewNotifier", "StartFittingWorkflow");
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

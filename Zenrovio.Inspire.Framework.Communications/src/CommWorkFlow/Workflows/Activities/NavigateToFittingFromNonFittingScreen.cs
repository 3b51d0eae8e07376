/*
 * Asks the host, through its notifier extension, to navigate to the fitting screen for the given
 * side, then idles on the named bookmark. The resume callback ignores its value, so resuming only
 * signals that navigation is done and lets the workflow continue. A missing notifier throws before
 * any bookmark is created.
 */
#region

using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public sealed class NavigateToFittingFromNonFittingScreen : NativeActivity
	{
		public InArgument<string> BookmarkName { get; set; }

		public InArgument<Side> FittingSide { get; set; }

		protected override void Execute(NativeActivityContext context)
		{
			var extension = context.GetExtension<INavigateToFittingFromNonFittingScreenNotifier>();

			if (extension != null)
			{
				extension.NavigateToFittingFromNonFittingScreen(BookmarkName.Get(context),
																FittingSide.Get(context));
			}
			else
			{
				throw new WorkflowExtensionNotExistsException("INavigateToFittingFromNonFittingScreenNotifier",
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

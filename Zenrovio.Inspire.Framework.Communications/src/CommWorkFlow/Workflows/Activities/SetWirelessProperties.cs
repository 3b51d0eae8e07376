/*
 * Asks the host through ISetWirelessPropertiesNotifier to apply wireless properties for the
 * fitting side and the start-fitting aids, then waits on the named bookmark. A missing notifier
 * throws before any waiting starts.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

	public sealed class SetWirelessProperties : NativeActivity
	{
		[RequiredArgument]
		public InArgument<Side> FittingSide { get; set; }

		[RequiredArgument]
		public InArgument<string> BookmarkName { get; set; }

		[RequiredArgument]
		public InArgument<GenericPair<IStartFittingAid>> StartFittingAids { get; set; }

		protected override void Execute(NativeActivityContext context)
		{
			ISetWirelessPropertiesNotifier extension = context.GetExtension<ISetWirelessPropertiesNotifier>();
			if (extension != null)
			{
				extension.SetWirelessProperties(this.BookmarkName.Get((ActivityContext)context), this.FittingSide.Get((ActivityContext)context), this.StartFittingAids.Get((ActivityContext)context));
			}
			else
			{
				throw new WorkflowExtensionNotExistsException("ISetWirelessPropertiesNotifier", "StartFittingWorkflow");
			}
			context.CreateBookmark(this.BookmarkName.Get((ActivityContext)context), Resumed);
		}

		/// <summary>
		/// The resumption value is ignored. The callback only lets the activity complete once the
		/// host resumes the bookmark.
		/// </summary>
		private static void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
		{
		}

		/// <summary>
		/// This must be true for an activity that creates a bookmark, or the workflow runtime
		/// rejects it.
		/// </summary>
		protected override bool CanInduceIdle => true;
	}
}

/*
 * Hands the bookmark name and fitting side to the registered user-control-dialog notifier, then
 * pauses the workflow on a bookmark of that same name. The host resumes it by that name once the
 * dialog check is done. Whatever value it passes on resume is discarded, and the activity
 * completes.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class CheckForUserControlDialog : NativeActivity
    {
        public InArgument<Zenrovio.Hia.Audiology.Side> FittingSide { get; set; }
        public InArgument<string> BookmarkName { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForUserControlDialogNotifier notifier = context.GetExtension<ICheckForUserControlDialogNotifier>();
            if (notifier != null)
            {
                notifier.CheckForUserControlDialog(BookmarkName.Get(context), FittingSide.Get(context));
            }
            else
            {
                // If the extension is missing, an exception is thrown before the bookmark is
                // created, so the workflow never idles waiting for a resume.
                throw new WorkflowExtensionNotExistsException("ICheckForUserControlDialogNotifier", "StartFittingWorkflow");
            }

            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        private static void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
        }

        /// <summary>
        /// This must be true because Execute creates a bookmark, and only activities that may go
        /// idle are allowed to create one.
        /// </summary>
        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}

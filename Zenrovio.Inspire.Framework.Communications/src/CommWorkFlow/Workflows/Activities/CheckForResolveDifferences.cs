/*
 * Asks the host, through a required workflow extension, to check for differences to resolve on the
 * given fitting side, then pauses the workflow on a bookmark. The bookmark has the same name that
 * was passed to the notifier, so the host resumes this activity by that name. The resume value is
 * ignored and the activity then simply completes.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class CheckForResolveDifferences : NativeActivity
    {
        public InArgument<Zenrovio.Hia.Audiology.Side> FittingSide { get; set; }
        public InArgument<string> BookmarkName { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForResolveDifferencesNotifier notifier = context.GetExtension<ICheckForResolveDifferencesNotifier>();
            if (notifier != null)
            {
                notifier.CheckForResolveDifferences(BookmarkName.Get(context), FittingSide.Get(context));
            }
            else
            {
                // With no notifier registered the activity fails here, before any bookmark exists,
                // so the workflow cannot be left waiting on a resume that will never come.
                throw new WorkflowExtensionNotExistsException("ICheckForResolveDifferencesNotifier", "StartFittingWorkflow");
            }

            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        private static void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
        }

        /// <summary>
        /// This must be true because Execute creates a bookmark; the runtime does not allow an
        /// activity that cannot go idle to create one.
        /// </summary>
        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}

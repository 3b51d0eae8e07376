/*
 * Sends the bookmark name to the required test-mode notifier and then suspends the workflow on a
 * bookmark with that name. The workflow waits there until the host resumes it.
 */
using System.Activities;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class CheckIfIsInTestMode : NativeActivity
    {
        public InArgument<string> BookmarkName { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            var notifier = context.GetExtension<ICheckIfIsInTestModeNotifier>();
            if (notifier != null)
            {
                notifier.CheckIfIsInTestMode(BookmarkName.Get(context));
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("ICheckIfIsInTestModeNotifier", "StartFittingWorkflow");
            }

            // The bookmark has no callback, so the value the host resumes with is never read.
            context.CreateBookmark(BookmarkName.Get(context));
        }

        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}

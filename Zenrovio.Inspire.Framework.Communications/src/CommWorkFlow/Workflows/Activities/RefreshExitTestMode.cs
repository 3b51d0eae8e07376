/*
 * Sends the bookmark name to the required exit-test-mode refresh notifier, then suspends the
 * workflow on a bookmark of that name. The host must resume it before the workflow moves on.
 */
using System.Activities;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class RefreshExitTestMode : NativeActivity
    {
        public InArgument<string> BookmarkName { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            var notifier = context.GetExtension<IRefreshExitTestModeNotifier>();
            if (notifier != null)
            {
                notifier.RefreshExitTestMode(BookmarkName.Get(context));
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("IRefreshExitTestModeNotifier", "StartFittingWorkflow");
            }

            // No callback is given, so the resume value is never inspected.
            context.CreateBookmark(BookmarkName.Get(context));
        }

        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}

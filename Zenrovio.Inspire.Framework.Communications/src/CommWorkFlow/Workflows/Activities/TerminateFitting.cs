/*
 * Asks the required notifier to end the fitting for the given side and waits on a bookmark for the
 * host. When the host resumes, the activity throws a cancel exception, so the workflow never
 * continues normally past this point.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class TerminateFitting : NativeActivity
    {
        public InArgument<string> BookmarkName { get; set; }
        public InArgument<Zenrovio.Hia.Audiology.Side> FittingSide { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ITerminateFittingNotifier notifier = context.GetExtension<ITerminateFittingNotifier>();
            if (notifier != null)
            {
                notifier.TerminateFitting(BookmarkName.Get(context), FittingSide.Get(context));
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("ITerminateFittingNotifier", "StartFittingWorkflow");
            }
            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // Any resume value, including null, leads to this throw; the activity has no way to
            // complete normally.
            throw new WorkflowCancelException();
        }

        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}

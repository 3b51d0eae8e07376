/*
 * Passes the fitting side and the current view type to the ICheckForCROSSynchronizationNotifier
 * extension, then idles on a named bookmark until the host resumes it with a NavigateViewType.
 * That value becomes the result, with one exception. Welcome is mapped to Cancel and the workflow
 * is cancelled.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckForCROSSynchronization : NativeActivity<NavigateViewType>
    {
        [RequiredArgument]
        public InArgument<Side> FittingSide { get; set; }
        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }
        [RequiredArgument]
        public InArgument<NavigateViewType> ViewType { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForCROSSynchronizationNotifier canStartNotifier = context.GetExtension<ICheckForCROSSynchronizationNotifier>();
            if (canStartNotifier == null)
                throw new WorkflowExtensionNotExistsException("ICheckForCROSSynchronizationNotifier", "StartFittingWorkflow");

            canStartNotifier.CheckForCROSSynchronization(this.BookmarkName.Get(context), this.FittingSide.Get(context), this.ViewType.Get(context));

            context.CreateBookmark(this.BookmarkName.Get(context), this.Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // A null or non-enum resume value throws at this cast, before Result is set.
            if ((NavigateViewType)value == NavigateViewType.Welcome)
            {
                this.Result.Set(context, NavigateViewType.Cancel);
                throw new WorkflowCancelException();
            }
            // This line is reached for every value except Welcome, including Cancel, which is
            // stored without cancelling the workflow.
            this.Result.Set(context, (NavigateViewType)value);
        }

        protected override bool CanInduceIdle { get { return true; } }
    }
}

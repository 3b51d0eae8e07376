/*
 * Passes the fitting side and the current view type to the ICheckForCROSRestartFittingNotifier
 * extension, then waits on a named bookmark for a NavigateViewType answer. The answer selects one
 * of three outcomes. The workflow is cancelled with Cancel as the result, cancelled without
 * setting a result, or continues with the answer as the result.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckForCROSRestartFitting : NativeActivity<NavigateViewType>
    {
        [RequiredArgument]
        public InArgument<Side> FittingSide { get; set; }
        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }
        [RequiredArgument]
        public InArgument<NavigateViewType> ViewType { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForCROSRestartFittingNotifier canStartNotifier = context.GetExtension<ICheckForCROSRestartFittingNotifier>();
            if (canStartNotifier == null)
                throw new WorkflowExtensionNotExistsException("ICheckForCROSRestartFittingNotifier", "StartFittingWorkflow");

            canStartNotifier.CheckForCROSRestartFitting(this.BookmarkName.Get(context), this.FittingSide.Get(context), this.ViewType.Get(context));

            context.CreateBookmark(this.BookmarkName.Get(context), this.Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // Welcome is turned into Cancel before the workflow is cancelled, so Result holds
            // Cancel rather than the value the host returned.
            if ((NavigateViewType)value == NavigateViewType.Welcome)
            {
                this.Result.Set(context, NavigateViewType.Cancel);
                throw new WorkflowCancelException();
            }
            else if ((NavigateViewType)value == NavigateViewType.RestartFittingSilentlyForCROS)
            {
                // RestartFittingSilentlyForCROS also cancels the workflow, but it leaves Result
                // unset.
                throw new WorkflowCancelException();
            }
            else
            {
                // Every other value is stored as it is and the workflow continues. For example, a
                // resume with Cancel itself reaches this branch and becomes the result without any
                // exception.
                this.Result.Set(context, (NavigateViewType)value);
            }
        }

        protected override bool CanInduceIdle { get { return true; } }
    }
}

/*
 * Sends the fitting side and the current view type to the
 * ICheckForInitialExperienceManagerNotifier extension, then idles on a named bookmark. On resume,
 * the result is the ViewType input rather than the value the host passes back. The workflow is
 * cancelled when that view is ReceiverUpdate or Cancel.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckForInitialExperienceManager : NativeActivity<NavigateViewType>
    {
        [RequiredArgument]
        public InArgument<Side> FittingSide { get; set; }
        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }
        [RequiredArgument]
        public InArgument<NavigateViewType> ViewType { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForInitialExperienceManagerNotifier canStartNotifier = context.GetExtension<ICheckForInitialExperienceManagerNotifier>();
            if (canStartNotifier == null)
                throw new WorkflowExtensionNotExistsException("ICheckForInitialExperienceManagerNotifier", "StartFittingWorkflow");

            canStartNotifier.CheckForInitialExperienceManager(this.BookmarkName.Get(context), this.FittingSide.Get(context), this.ViewType.Get(context));

            context.CreateBookmark(this.BookmarkName.Get(context), this.Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // The value passed to the bookmark is never read. The result always equals the
            // ViewType input, so the host's answer has no effect on it.
            NavigateViewType viewType = this.ViewType.Get(context);

            this.Result.Set(context, viewType);

            // Result is assigned first, and then ReceiverUpdate or Cancel cancels the workflow.
            // For example, an input of ReceiverUpdate yields that result together with a
            // WorkflowCancelException.
            if (viewType == NavigateViewType.ReceiverUpdate || viewType == NavigateViewType.Cancel)
                throw new WorkflowCancelException();
        }

        protected override bool CanInduceIdle { get { return true; } }
    }
}

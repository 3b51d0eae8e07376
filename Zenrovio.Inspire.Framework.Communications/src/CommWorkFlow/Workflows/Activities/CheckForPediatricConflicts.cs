/*
 * Passes the fitting side and the current view type to the ICheckForPediatricConflictsNotifier
 * extension, then idles on a named bookmark. The NavigateViewType the host resumes with is written
 * back into the ViewType in/out argument. A Cancel value also cancels the workflow.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckForPediatricConflicts : NativeActivity
    {
        [RequiredArgument]
        public InArgument<Side> FittingSide { get; set; }
        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }

        /// <summary>
        /// Unlike the other inputs, this one is not marked as required. Its incoming value goes to
        /// the notifier and is overwritten by the resume value.
        /// </summary>
        public InOutArgument<NavigateViewType> ViewType { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForPediatricConflictsNotifier canStartNotifier = context.GetExtension<ICheckForPediatricConflictsNotifier>();
            if (canStartNotifier == null)
                throw new WorkflowExtensionNotExistsException("ICheckForPediatricConflictsNotifier", "StartFittingWorkflow");

            canStartNotifier.CheckForPediatricConflicts(this.BookmarkName.Get(context), this.FittingSide.Get(context), this.ViewType.Get(context));

            context.CreateBookmark(this.BookmarkName.Get(context), this.Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // The resume value must be a boxed NavigateViewType, or this cast throws before
            // ViewType is touched.
            NavigateViewType viewType = (NavigateViewType)value;

            this.ViewType.Set(context, viewType);

            // ViewType is updated before the throw, so Cancel is stored in it as well.
            if (viewType == NavigateViewType.Cancel)
                throw new WorkflowCancelException();
        }

        protected override bool CanInduceIdle { get { return true; } }
    }
}

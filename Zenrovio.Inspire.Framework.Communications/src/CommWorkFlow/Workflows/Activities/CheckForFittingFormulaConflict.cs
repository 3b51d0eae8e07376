/*
 * Asks the ICheckForFittingFormulaConflictNotifier extension about a fitting formula conflict on
 * the fitting side, then idles on a named bookmark. The NavigateViewType the host resumes with is
 * returned as it is. Choosing between DefaultViewType and another view is left to the host.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckForFittingFormulaConflict : NativeActivity<NavigateViewType>
    {
        [RequiredArgument]
        public InArgument<Side> FittingSide { get; set; }
        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }
        /// <summary>
        /// This input is only forwarded to the notifier. The activity's own result comes solely
        /// from the resume value.
        /// </summary>
        [RequiredArgument]
        public InArgument<NavigateViewType> DefaultViewType { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForFittingFormulaConflictNotifier canStartNotifier = context.GetExtension<ICheckForFittingFormulaConflictNotifier>();
            if (canStartNotifier == null)
                throw new WorkflowExtensionNotExistsException("ICheckForFittingFormulaConflictNotifier", "StartFittingWorkflow");

          canStartNotifier.CheckForFittingFormulaConflict(this.BookmarkName.Get(context), this.FittingSide.Get(context), this.DefaultViewType.Get(context));

            context.CreateBookmark(this.BookmarkName.Get(context), this.Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // No value cancels the workflow here. Even Cancel is returned as the result, and the
            // caller decides what to do with it.
            NavigateViewType viewType = (NavigateViewType)value;

            this.Result.Set(context, viewType);
        }

        protected override bool CanInduceIdle { get { return true; } }


    }

}

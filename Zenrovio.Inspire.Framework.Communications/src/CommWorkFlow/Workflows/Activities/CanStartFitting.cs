/*
 * A pausing workflow step that hands the fitting side, the aid pair and the fitting type to the
 * ICanStartFittingNotifier extension. It then idles on a named bookmark until the host resumes it
 * with a boolean. A false answer sets ViewType to Cancel and cancels the workflow. A true answer
 * leaves ViewType as it was and lets the workflow continue.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CanStartFitting : NativeActivity
    {
        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }

        [RequiredArgument]
        public InArgument<Side> FittingSide { get; set; }

        [RequiredArgument]
        public InArgument<GenericPair<IStartFittingAid>> StartFittingAids { get; set; }

        [RequiredArgument]
        
        public InArgument<FittingType> FittingType { get; set; }

        
        //output
        [RequiredArgument]
        public InOutArgument<NavigateViewType> ViewType { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICanStartFittingNotifier canStartNotifier = context.GetExtension<ICanStartFittingNotifier>();
            // The host must register the notifier as a workflow extension. If it is missing, the
            // activity throws before any bookmark is created.
            if (canStartNotifier == null)
                throw new WorkflowExtensionNotExistsException("ICanStartFittingNotifier", "StartFittingWorkflow");

            canStartNotifier.CanStartFitting(this.BookmarkName.Get(context), this.FittingSide.Get(context), this.StartFittingAids.Get(context), this.FittingType.Get(context));

            // The bookmark takes the same name that was passed to the notifier, so the host must
            // resume it with exactly that name. The resume value must be a bool, or the cast in
            // Resumed throws.
            context.CreateBookmark(this.BookmarkName.Get(context), this.Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            bool result = (bool)value;
            if (!result)
            {
                this.ViewType.Set(context, NavigateViewType.Cancel);
                throw new WorkflowCancelException();
            }
        }

        /// <summary>
        /// Returning true is required for any activity that creates bookmarks, because it lets the
        /// workflow go idle while it waits.
        /// </summary>
        protected override bool CanInduceIdle { get { return true; } }
    }
}

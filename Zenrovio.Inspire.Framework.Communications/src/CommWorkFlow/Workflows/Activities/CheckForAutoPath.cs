/*
 * Asks the ICheckForAutoPathNotifier extension to decide the next view for the fitting side,
 * passing a default view type, then idles on a named bookmark. The host resumes it with a
 * NavigateViewType, which becomes the activity's result unchanged. No resume value cancels the
 * workflow here.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckForAutoPath : NativeActivity<NavigateViewType>
    {
        [RequiredArgument]
        public InArgument<Side> FittingSide { get; set; }
        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }
        [RequiredArgument]
        public InArgument<NavigateViewType> DefaultViewType { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForAutoPathNotifier canStartNotifier = context.GetExtension<ICheckForAutoPathNotifier>();
            if (canStartNotifier == null)
                throw new WorkflowExtensionNotExistsException("ICheckForAutoPathNotifier", "StartFittingWorkflow");

            canStartNotifier.CheckForAutoPath(this.BookmarkName.Get(context), this.FittingSide.Get(context), this.DefaultViewType.Get(context));

            context.CreateBookmark(this.BookmarkName.Get(context), this.Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // The resume value must be a boxed NavigateViewType. Any other type, including null,
            // makes this unboxing cast throw.
            NavigateViewType viewType = (NavigateViewType)value;

            this.Result.Set(context, viewType);
        }

        protected override bool CanInduceIdle { get { return true; } }
    }
}

/*
 * Sends the fitting side and the current view type to the ICheckForReceiverChangeNotifier
 * extension, then idles on a named bookmark. The host's resume value only matters when it is
 * ReceiverUpdate or Welcome; in every other case the ViewType input becomes the result. A result
 * of ReceiverUpdate or Cancel cancels the workflow.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckForReceiverChange : NativeActivity<NavigateViewType>
    {
        [RequiredArgument]
        public InArgument<Side> FittingSide { get; set; }
        [RequiredArgument]
        public InArgument<string> BookmarkName { get;set;}
        [RequiredArgument]
        public InArgument<NavigateViewType> ViewType { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForReceiverChangeNotifier canStartNotifier = context.GetExtension<ICheckForReceiverChangeNotifier>();
            if (canStartNotifier == null)
                throw new WorkflowExtensionNotExistsException("ICheckForReceiverChangeNotifier", "StartFittingWorkflow");

            canStartNotifier.CheckForReceiverChange(this.BookmarkName.Get(context), this.FittingSide.Get(context), this.ViewType.Get(context));
      
            context.CreateBookmark(this.BookmarkName.Get(context), this.Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            NavigateViewType viewType;
            // The resume value must be a boxed NavigateViewType, or this cast throws.
            // ReceiverUpdate stays ReceiverUpdate, and Welcome becomes Cancel. Anything else, for
            // example Cancel itself, falls back to the ViewType input.
            NavigateViewType resumeView = (NavigateViewType)value;

            //Closed window in workflow was set as cancel in datacontext, so we need to check 
            if (resumeView == NavigateViewType.ReceiverUpdate)
                viewType = NavigateViewType.ReceiverUpdate;
            else if (resumeView == NavigateViewType.Welcome)
                viewType = NavigateViewType.Cancel;
            else
                viewType = this.ViewType.Get(context);

            this.Result.Set(context, viewType);

            // Because the fallback uses the input, an input of Cancel or ReceiverUpdate cancels
            // the workflow whatever the host answers. Result is set before the throw.
            if (viewType == NavigateViewType.ReceiverUpdate || viewType == NavigateViewType.Cancel)
                throw new WorkflowCancelException();
        }

        protected override bool CanInduceIdle { get { return true; } }
    }
}

/*
 * Asks the host, through a required notifier, to check for a wireless-settings conflict. It passes
 * the side and the current view type, then waits on a bookmark for the host to reply with a
 * NavigateViewType. That reply becomes the activity's result, except that Welcome is turned into
 * Cancel and ends the workflow by throwing a cancel exception.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class CheckForWirelessSettingsConflict : NativeActivity<NavigateViewType>
    {
        public InArgument<Zenrovio.Hia.Audiology.Side> FittingSide { get; set; }
        public InArgument<string> BookmarkName { get; set; }
        public InArgument<NavigateViewType> ViewType { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForWirelessSettingsConflictNotifier notifier = context.GetExtension<ICheckForWirelessSettingsConflictNotifier>();
            if (notifier != null)
            {
                notifier.CheckForWirelessSettingsConflict(BookmarkName.Get(context),
                                                              FittingSide.Get(context),
                                                              ViewType.Get(context));
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("ICheckForWirelessSettingsConflictNotifier", "StartFittingWorkflow");
            }

            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // The resume value must be a NavigateViewType; any other type fails the cast. Welcome
            // is treated as the user backing out: Result is set to Cancel and the workflow is
            // cancelled.
            if ((NavigateViewType)value == NavigateViewType.Welcome)
            {
                Result.Set(context, NavigateViewType.Cancel);
                throw new WorkflowCancelException();
            }
            // Any other view type, Cancel included, is passed through unchanged and the workflow
            // carries on.
            Result.Set(context, (NavigateViewType)value);
        }

        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}

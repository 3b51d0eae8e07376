/*
 * Requests a hearing-aid lock-code check from a required notifier, passing the side and the
 * current view type. It then waits on a bookmark for a NavigateViewType reply. Two replies, Cancel
 * and SetToShipSettings, are stored as the result and then stop the workflow with a cancel
 * exception. Every other reply becomes the result and the workflow continues.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class CheckHearingAidLockCode : NativeActivity<NavigateViewType>
    {
        public InArgument<Zenrovio.Hia.Audiology.Side> FittingSide { get; set; }
        public InArgument<string> BookmarkName { get; set; }
        public InArgument<NavigateViewType> ViewType { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            var notifier = context.GetExtension<ICheckHearingAidLockCodeNotifier>();
            if (notifier != null)
            {
                notifier.CheckHearingAidLockCode(BookmarkName.Get(context),
                                                 FittingSide.Get(context),
                                                 ViewType.Get(context));
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("ICheckHearingAidLockCodeNotifier", "StartFittingWorkflow");
            }

            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // The resume value must be a NavigateViewType. Each of the two stopping replies is
            // written to Result before the throw, so the reason for stopping is kept.
            if ((NavigateViewType)value == NavigateViewType.Cancel)
            {
                Result.Set(context, NavigateViewType.Cancel);
                throw new WorkflowCancelException();
            }

            if ((NavigateViewType)value == NavigateViewType.SetToShipSettings)
            {
                Result.Set(context, NavigateViewType.SetToShipSettings);
                throw new WorkflowCancelException();
            }

            // Any other reply, for example Welcome, becomes the result without cancelling.
            Result.Set(context, (NavigateViewType)value);
        }

        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}

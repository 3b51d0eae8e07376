/*
 * Asks the required notifier which sides have rechargeable batteries installed, starting from the
 * fitting side. It then waits on a bookmark for the host's answer, which becomes the activity's
 * Side result.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public class GetSidesThatHaveRechargableBatteriesInstalled : NativeActivity<Zenrovio.Hia.Audiology.Side>
    {
        public InArgument<Zenrovio.Hia.Audiology.Side> FittingSide { get; set; }
        public InArgument<string> BookmarkName { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            IGetSidesThatHaveRechargableBatteriesInstalledNotifier notifier = context.GetExtension<IGetSidesThatHaveRechargableBatteriesInstalledNotifier>();
            if (notifier != null)
            {
                notifier.GetSidesThatHaveRechargableBatteriesInstalled(BookmarkName.Get(context), FittingSide.Get(context));
            }
            else
            {
                // The name passed in this exception is not the interface name that was requested
                // above.
                throw new WorkflowExtensionNotExistsException("ICheckForRechargableBatteriesInstalledNotifier", "StartFittingWorkflow");
            }

            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // The host must resume with a Side value; any other type makes the cast fail.
            Result.Set(context, (Zenrovio.Hia.Audiology.Side)value);
        }

        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}

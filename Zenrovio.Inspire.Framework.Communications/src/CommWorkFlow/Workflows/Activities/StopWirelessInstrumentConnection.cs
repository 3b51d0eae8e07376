/*
 * Asks the required notifier to stop the wireless connection for the given side and passes the
 * bookmark name along. It then suspends the workflow on a bookmark of that name until the host
 * confirms. The resume value is ignored and the activity completes.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class StopWirelessInstrumentConnection : NativeActivity
    {
        public InArgument<string> BookmarkName { get; set; }
        public InArgument<Zenrovio.Hia.Audiology.Side> FittingSide { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            IStopWirelessInstrumentConnectionNotifier notifier = context.GetExtension<IStopWirelessInstrumentConnectionNotifier>();
            if (notifier != null)
            {
                notifier.StopWirelessInstrumentConnection(BookmarkName.Get(context), FittingSide.Get(context));
            }
            else
            {
                // The throw comes before the bookmark is created, so the workflow fails instead of
                // idling forever.
                throw new WorkflowExtensionNotExistsException("IStopWirelessInstrumentConnectionNotifier", "StartFittingWorkflow");
            }

            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        private static void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
        }

        /// <summary>
        /// This must be true because Execute creates a bookmark, which the runtime allows only for
        /// activities that may go idle.
        /// </summary>
        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}

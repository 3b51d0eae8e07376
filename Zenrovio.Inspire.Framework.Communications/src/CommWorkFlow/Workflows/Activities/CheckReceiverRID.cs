/*
 * Asks the ICheckReceiverRIDNotifier extension to check the receiver on one side, then idles on a
 * named bookmark until the host resumes it. The resume callback reads nothing, so the answer
 * itself has no effect on the workflow.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;    
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckReceiverRID : NativeActivity
    {
        [RequiredArgument]
        public InArgument<Side> Side { get; set; }

        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckReceiverRIDNotifier notifier = context.GetExtension<ICheckReceiverRIDNotifier>();
            if (notifier == null)
                throw new WorkflowExtensionNotExistsException("ICheckReceiverRIDNotifier", "InstrumentConnectionStatusWorkflow");

            notifier.CheckReceiverRID(this.BookmarkName.Get(context), this.Side.Get(context));

            context.CreateBookmark(this.BookmarkName.Get(context), this.Resumed);
        }

        /// <summary>
        /// The value the host passes back is discarded, and the activity completes once this
        /// callback returns. No output is set.
        /// </summary>
        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
 
        }

        protected override bool CanInduceIdle { get { return true; } }
    }
}

/*
 * Asks the ICheckForVoiceIndicatorUpdateNotifier extension to check the voice indicator for the
 * fitting side, then idles on a named bookmark until the host resumes it. There is no resume
 * callback, so the resume value is ignored and the activity produces no output.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckForVoiceIndicatorUpdate : NativeActivity
    {
        [RequiredArgument]
        public InArgument<Side> FittingSide { get; set; }

        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForVoiceIndicatorUpdateNotifier canStartNotifier = context.GetExtension<ICheckForVoiceIndicatorUpdateNotifier>();
            if (canStartNotifier == null)
                throw new WorkflowExtensionNotExistsException("ICheckForVoiceIndicatorUpdateNotifier", "StartFittingWorkflow");

            canStartNotifier.CheckForVoiceIndicatorUpdate(this.BookmarkName.Get(context), this.FittingSide.Get(context));

            // The host must resume the bookmark with the same name it was given. Until then, the
            // workflow stays idle on this step.
            context.CreateBookmark(this.BookmarkName.Get(context));
        }

        protected override bool CanInduceIdle { get { return true; } }
    }
}

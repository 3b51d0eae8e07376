/*
 * Tells the ICheckForInvalidAudiogramNotifier extension to check the audiogram, passing only the
 * bookmark name, then idles until the host resumes that bookmark. No resume callback is
 * registered, so the value passed back is ignored and the activity ends without output.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class CheckForInvalidAudiogram : NativeActivity
    {
        [RequiredArgument]
        public InArgument<string> BookmarkName { get; set; }

        protected override void Execute(NativeActivityContext context)
        {
            ICheckForInvalidAudiogramNotifier canStartNotifier = context.GetExtension<ICheckForInvalidAudiogramNotifier>();
            if (canStartNotifier == null)
                throw new WorkflowExtensionNotExistsException("ICheckForInvalidAudiogramNotifier", "StartFittingWorkflow");

            canStartNotifier.CheckForInvalidAudiogram(this.BookmarkName.Get(context));

            context.CreateBookmark(this.BookmarkName.Get(context));
        }

        protected override bool CanInduceIdle { get { return true; } }
    }
}

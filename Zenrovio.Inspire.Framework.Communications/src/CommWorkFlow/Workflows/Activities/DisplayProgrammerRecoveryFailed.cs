using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Tells the user that programmer recovery failed and pauses until the dialog answer arrives as
    /// the Result.
    /// </summary>
    public sealed class DisplayProgrammerRecoveryFailed : NativeActivity<DialogResult>
    {
        /// <summary>
        /// Get or sets the bookmark name
        /// </summary>
        public InArgument<string> BookmarkName { get; set; }
        
        /// <summary>
        /// When implemented by a derived class, this property indicates whether the activity will induce the idle state when it executes.
        /// </summary>
        protected override bool CanInduceIdle { get { return true; } }

        /// <summary>
        /// Executes the activity.
        /// </summary>
        /// <param name="context">The current <see cref="T:System.Activities.NativeActivityContext" />.</param>
        protected override void Execute(NativeActivityContext context)
        {
            string bookmarkName = BookmarkName.Get(context);
            IDisplayProgrammerRecoveryFailedNotifier notifier = context.GetExtension<IDisplayProgrammerRecoveryFailedNotifier>();

            if (notifier != null)
            {
                notifier.DisplayProgrammerRecoveryFailed(bookmarkName);
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("IDisplayProgrammerRecoveryFailedNotifier", "ProgrammerRecoveryWorkflow");
            }

            // The bookmark name is read again instead of reusing the local, so it is the same
            // value. The host resumes with exactly this name.
            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        /// <summary>
        /// Handles the resume event and sets the result
        /// </summary>
        /// <param name="context">The native activity context</param>
        /// <param name="bookmark">The bookmark pause point</param>
        /// <param name="value">The bookmark value</param>
        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // The resume value must be a DialogResult.
            DialogResult result = (DialogResult)value;
            Result.Set(context, result);
        }
    }
}

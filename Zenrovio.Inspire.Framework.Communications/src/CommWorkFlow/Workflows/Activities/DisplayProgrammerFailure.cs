using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Reports a programmer failure with the programmer handle and error details, then pauses until
    /// the user answers the dialog.
    /// </summary>
    public sealed class DisplayProgrammerFailure : NativeActivity<DialogResult>
    {
        /// <summary>
        /// Get or sets the bookmark name
        /// </summary>
        public InArgument<string> BookmarkName { get; set; }

        /// <summary>
        /// Gets or sets the Agent Adapter
        /// </summary>
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

        /// <summary>
        /// Gets or sets the failure type.
        /// </summary>
        public InArgument<ProgrammerFailureType> FailureType { get; set; }

        /// <summary>
        /// Gets or sets the remote error.
        /// </summary>
        public InArgument<RemoteProgrammerError> RemoteError { get; set; }
        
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
            // AgentAdapter is dereferenced without a null check, so a missing adapter throws
            // before the notifier is looked up.
            string programmerSerialNumber = AgentAdapter.Get(context).ProgrammerHandle;
            ProgrammerFailureType failure = FailureType.Get(context);
            RemoteProgrammerError error = RemoteError.Get(context);
            IDisplayProgrammerFailureNotifier notifier = context.GetExtension<IDisplayProgrammerFailureNotifier>();
            
            if (notifier != null)
            {
                notifier.DisplayProgrammerFailure(bookmarkName, programmerSerialNumber, failure, error);
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("IDisplayProgrammerFailureNotifier", "ProgrammerRecoveryWorkflow");
            }

            // Unlike the side-specific dialogs, the bookmark name is used as is, so only one of
            // these can be pending per name.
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
            // The resume value must be a boxed DialogResult, otherwise this cast throws.
            DialogResult result = (DialogResult)value;
            Result.Set(context, result);
        }
    }
}

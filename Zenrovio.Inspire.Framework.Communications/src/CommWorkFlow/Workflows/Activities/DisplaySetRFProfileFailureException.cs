using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Shows the RF profile failure dialog and pauses until the user answers. Expected by the
    /// programmer status workflow.
    /// </summary>
    public sealed class DisplaySetRFProfileFailureException : NativeActivity<DialogResult>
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
            IDisplaySetRFProfileFailureExceptionNotifier notifier = context.GetExtension<IDisplaySetRFProfileFailureExceptionNotifier>();
            if (notifier != null)
            {
                notifier.DisplaySetRFProfileFailureException(bookmarkName);
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("IDisplaySetRFProfileFailureExceptionNotifier", "ProgrammerStatusWorkflow");
            }

            // Resume must use this exact name and a DialogResult value.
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
            // A non-DialogResult resume value throws InvalidCastException here.
            DialogResult result = (DialogResult)value;
            Result.Set(context, result);
        }
    }
}

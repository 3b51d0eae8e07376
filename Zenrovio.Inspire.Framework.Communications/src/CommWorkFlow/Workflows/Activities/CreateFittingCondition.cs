using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using System.Activities;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Asks the host to build a fitting condition and pauses until the host resumes with it. The
    /// resumed object becomes the Result unchanged.
    /// </summary>
    public sealed class CreateFittingCondition : NativeActivity<object>
    {
        /// <summary>
        /// Get or sets the fitting side
        /// </summary>
        public InArgument<Side> FittingSide { get; set; }

        /// <summary>
        /// Get or sets the bookmark name
        /// </summary>
        public InArgument<string> BookmarkName { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating that we are loading for an initial fitting.
        /// </summary>
        public InArgument<FittingType> Type { get; set; }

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
            ICreateFittingConditionNotifier notifier = context.GetExtension<ICreateFittingConditionNotifier>();
            if (notifier != null)
            {
                notifier.CreateFittingCondition(BookmarkName.Get(context), FittingSide.Get(context), Type.Get(context));
            }
            else
            {
                // The second argument names the workflow that is expected to register this
                // extension.
                throw new WorkflowExtensionNotExistsException("ICreateFittingConditionNotifier", "StartFittingWorkflow");
            }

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
            // No cast or null check is done. Whatever the host passes, including null, flows on to
            // CreateControllers.
            Result.Set(context, value);
        }
    }
}

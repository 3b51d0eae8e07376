using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using System.Activities;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Asks the host to create controllers for the fitting, then pauses until the bookmark is
    /// resumed. The resume value is discarded.
    /// </summary>
    public sealed class CreateControllers : NativeActivity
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
        /// Gets or sets the flag indicating that we are adding a new instrument.
        /// </summary>
        public InArgument<bool> AddingNewInstrument { get; set; }

        /// <summary>
        /// Gets or sets the fitting condition.
        /// </summary>
        public InArgument<object> FittingCondition { get; set; }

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
            ICreateControllersNotifier notifier = context.GetExtension<ICreateControllersNotifier>();
            if (notifier != null)
            {
                // FittingCondition is typed as object and is passed through unchanged. It is
                // usually the result of CreateFittingCondition.
                notifier.CreateControllers(BookmarkName.Get(context), FittingSide.Get(context), Type.Get(context), AddingNewInstrument.Get(context), FittingCondition.Get(context));
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("ICreateControllersNotifier", "StartFittingWorkflow");
            }

            // The bookmark is created after the notifier call, so the notifier must not resume it
            // synchronously.
            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        /// <summary>
        /// Handles the resume event and sets the result
        /// </summary>
        /// <param name="context">The native activity context</param>
        /// <param name="bookmark">The bookmark pause point</param>
        /// <param name="value">The bookmark value</param>
        private static void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
        }
    }
}

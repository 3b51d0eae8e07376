using System.Activities;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Shows the ship-settings view for the fitting side and pauses the workflow until the host
    /// resumes the bookmark with the next navigation view type.
    /// </summary>
    public sealed class SetToShipSettings : NativeActivity<NavigateViewType>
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
        /// Gets or sets the newly selected configuration view type.
        /// </summary>
        public InArgument<NavigateViewType> ViewType { get; set; }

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
            ISetToShipSettingsNotifier notifier = context.GetExtension<ISetToShipSettingsNotifier>();
            if (notifier != null)
            {
                // The notifier is called before the bookmark exists, so the host has to resume
                // asynchronously, after Execute returns.
                notifier.SetToShipSettings(BookmarkName.Get(context), FittingSide.Get(context), ViewType.Get(context));
            }
            else
            {
                // Without the extension there is nothing to resume the bookmark, so the workflow
                // would stay idle forever. Failing fast here avoids that.
                throw new WorkflowExtensionNotExistsException("ISetToShipSettingsNotifier", "StartFittingWorkflow");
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
            // This is invalid here, so just change it to cancel
            var targetView = (NavigateViewType)value == NavigateViewType.Welcome
                                 ? NavigateViewType.Cancel
                                 : (NavigateViewType)value;

            // Send along the new view and save it
            Result.Set(context, targetView);
            
            // Result is set before the throw, so the chosen view stays readable by the catching
            // workflow even though the flow is cancelled.
            if (targetView == NavigateViewType.ReceiverUpdate || targetView == NavigateViewType.Cancel)
                throw new WorkflowCancelException();
        }
    }
}

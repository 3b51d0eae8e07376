using System.Activities;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Pauses the workflow while the notifier syncs the fitting side during pairing. The value
    /// passed on resume is ignored.
    /// </summary>
    public sealed class SyncE2EDuringPairing : NativeActivity
    {
        /// <summary>
        /// Get or sets the bookmark name
        /// </summary>
        public InArgument<string> BookmarkName { get; set; }

        /// <summary>
        /// Get or sets the fitting side
        /// </summary>
        public InArgument<Side> FittingSide { get; set; }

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
            ISyncE2ENotifier notifier = context.GetExtension<ISyncE2ENotifier>();
            if (notifier != null)
            {
                notifier.SyncE2E(BookmarkName.Get(context), FittingSide.Get(context));
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("ISyncE2ENotifier", "StartFittingWorkflow");
            }

            // The bookmark is created after the notifier call. Resuming with this name is the only
            // way this activity completes.
            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        /// <summary>
        /// Empty on purpose. Resuming only has to let the workflow continue.
        /// </summary>
        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
        }
    }
}

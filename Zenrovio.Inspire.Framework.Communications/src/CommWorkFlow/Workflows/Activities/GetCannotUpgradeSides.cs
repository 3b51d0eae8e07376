using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using System;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Shows or refreshes the cannot-upgrade dialog. Only the first display waits for an answer
    /// that sets Result and SideRemoved.
    /// </summary>
    public sealed class GetCannotUpgradeSides : NativeActivity<Side>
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
        /// Get or sets the fitting aids
        /// </summary>
        public InArgument<GenericPair<IStartFittingAid>> StartFittingAids { get; set; }

        /// <summary>
        /// Get or sets whether it is currently updating
        /// </summary>
        public InArgument<bool> Updating { get; set; }

        /// <summary>
        /// Get or sets the view type.
        /// </summary>
        public InOutArgument<NavigateViewType> ViewType { get; set; }

        /// <summary>
        /// Get or sets is the side is removed.
        /// </summary>
        public OutArgument<bool> SideRemoved { get; set; }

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
            IDisplayCannotPerformUpgradeNotifier notifier = context.GetExtension<IDisplayCannotPerformUpgradeNotifier>();

            // The check comes before any bookmark is created, so a missing extension never leaves
            // the workflow idle.
            if (notifier == null)
                throw new WorkflowExtensionNotExistsException("IDisplayCannotPerformUpgradeNotifier", "StartFittingWorkflow");

            // Are we updating or just showing for the first time?
            if(Updating.Get(context))
            {
                // When updating, the bookmark has no callback. Resuming it sets neither Result nor
                // SideRemoved.
                notifier.UpdateCannotPerformUpgrade(BookmarkName.Get(context), FittingSide.Get(context), StartFittingAids.Get(context));
                // Creating a bookmark with the same name as the one already open from the first
                // display would clash.
                context.CreateBookmark(BookmarkName.Get(context));
            }
            else
            {
                notifier.DisplayCannotPerformUpgrade(BookmarkName.Get(context), FittingSide.Get(context), StartFittingAids.Get(context));
                context.CreateBookmark(BookmarkName.Get(context), Resumed);
            }
        }

        /// <summary>
        /// Handles the resume event and sets the result
        /// </summary>
        /// <param name="context">The native activity context</param>
        /// <param name="bookmark">The bookmark pause point</param>
        /// <param name="value">The bookmark value</param>
        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // The resume value must be Tuple<Side, bool>: the remaining side and whether a side
            // was removed.
            Tuple<Side, bool> pair = (Tuple<Side, bool>)value;
            SideRemoved.Set(context, pair.Item2);
            Result.Set(context, pair.Item1);

            // Check to see if the side is unknown.  This is because you can't upgrade when remote wearing and you are only left in the start workflow
            if (pair.Item1 == Side.Undefined)
            {
                // ViewType is set before the throw, so the cancel view reaches the enclosing
                // workflow.
                ViewType.Set(context, NavigateViewType.Cancel);
                throw new WorkflowCancelException();
            }
        }
    }
}

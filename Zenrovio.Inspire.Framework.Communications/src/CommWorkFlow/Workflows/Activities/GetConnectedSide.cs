using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Asks the host which sides are connected. The Result is the fitting side reduced to those
    /// sides.
    /// </summary>
    public sealed class GetConnectedSide : NativeActivity<Side>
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
        /// When implemented by a derived class, this property indicates whether the activity will induce the idle state when it executes.
        /// </summary>
        protected override bool CanInduceIdle { get { return true; } }

        /// <summary>
        /// Executes the activity.
        /// </summary>
        /// <param name="context">The current <see cref="T:System.Activities.NativeActivityContext" />.</param>
        protected override void Execute(NativeActivityContext context)
        {
            IGetConnectedSideNotifier notifier = context.GetExtension<IGetConnectedSideNotifier>();
            
            if (notifier != null)
            {
                notifier.GetConnectedSide(BookmarkName.Get(context), FittingSide.Get(context));
            }
            else
            {
                throw new WorkflowExtensionNotExistsException("IGetConnectedSideNotifier", "StartFittingWorkflow");
            }

            context.CreateBookmark(BookmarkName.Get(context), Resumed);
        }

        /// <summary>
        /// Handles the resume event.
        /// Removes unconnected aids from the Result (fittingSide).
        /// </summary>
        /// <param name="context">The native activity context</param>
        /// <param name="bookmark">The bookmark pause point</param>
        /// <param name="value">The bookmark value</param>
        private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // The resume value must be a boxed Side.
            Side connectedSide = (Side)value;
            SideHelper connectedSideHelper = new SideHelper(connectedSide);
            SideHelper fittingSideHelper = new SideHelper(FittingSide.Get(context));

            // Remove unconnected sides from the fittingSide
            foreach (Side side in fittingSideHelper.SingleSideIterator)
            {
                // Intersection: for example, fitting both sides with only left connected yields
                // left. When nothing is connected, no sides remain.
                if (!connectedSideHelper.IsSideIncluded(side))
                {
                    fittingSideHelper.Remove(side);
                }
            }

            // Removing inside the loop assumes SingleSideIterator tolerates changes to the helper.
            Result.Set(context, fittingSideHelper.Side);
        }
    }
}

using Zenrovio.Hia.Audiology;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Asks the adapter which side is compatible. When the adapter reports a try-on side to add,
    /// FittingSide is overwritten with it.
    /// </summary>
    public sealed class GetCompatibleSide : CodeActivity<Side>
    {
        /// <summary>
        /// Get or sets the StartFitting Activity Adapter
        /// </summary>
        public InArgument<IStartFittingActivityAdapter> ActivityAdapter { get; set; }
        
        /// <summary>
        /// Get or sets the fitting side
        /// </summary>
        public InOutArgument<Side> FittingSide { get; set; }
        
        /// <summary>
        /// Get or sets the fitting aids
        /// </summary>
        public InArgument<GenericPair<IStartFittingAid>> StartFittingAids { get; set; }
        
        /// <summary>
        /// Executes the activity.
        /// </summary>
        /// <param name="context">The current <see cref="T:System.Activities.CodeActivityContext" />.</param>
        /// <returns>The result of the activity.</returns>
        protected override Side Execute(CodeActivityContext context)
        {
            // Get the appropriate side
            Side addTryonSide = default(Side);
            var side = ActivityAdapter.Get(context).GetCompatibleSide(FittingSide.Get(context), StartFittingAids.Get(context), out addTryonSide);

            // Side.None means no try-on side was reported, so FittingSide stays unchanged.
            if (addTryonSide != Side.None)
                FittingSide.Set(context, addTryonSide);

            // Return back teh side
            return side;
        }
    }
}

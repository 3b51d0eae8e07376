using Zenrovio.Hia.Audiology;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Delegates choosing the new fitting side to the activity adapter. A null adapter throws.
    /// </summary>
    public sealed class GetNewFittingSide : CodeActivity<Side>
    {
        /// <summary>
        /// Get or sets the fitting side
        /// </summary>
        public InArgument<Side> FittingSide { get; set; }

        /// <summary>
        /// Get or sets the fitting aids
        /// </summary>
        public InArgument<GenericPair<IStartFittingAid>> StartFittingAids { get; set; }

        /// <summary>
        /// Get or sets the Activity Adapter.
        /// </summary>
        public InArgument<IStartFittingActivityAdapter> ActivityAdapter { get; set; }
        
        /// <summary>
        /// Executes the activity.
        /// </summary>
        /// <param name="context">The current <see cref="T:System.Activities.CodeActivityContext" />.</param>
        /// <returns>The result of the activity.</returns>
        protected override Side Execute(CodeActivityContext context)
        {
            return ActivityAdapter.Get(context).GetNewFittingSide(FittingSide.Get(context), StartFittingAids.Get(context));
        }
    }
}

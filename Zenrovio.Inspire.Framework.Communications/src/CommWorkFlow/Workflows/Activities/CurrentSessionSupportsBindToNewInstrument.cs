/*
 * Returns the start-fitting adapter's answer on whether the current session can bind to a new
 * instrument. It passes the compatible side, the aid pair and the fitting type.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class CurrentSessionSupportsBindToNewInstrument : CodeActivity<bool>
    {
        public InArgument<Zenrovio.Hia.Audiology.Side> CompatibleSide { get; set; }
        public InArgument<IStartFittingActivityAdapter> ActivityAdapter { get; set; }
        public InArgument<GenericPair<IStartFittingAid>> StartFittingAids { get; set; }
        public InArgument<FittingType> FittingType { get; set; }

        protected override bool Execute(CodeActivityContext context)
        {
            return ActivityAdapter.Get(context).CurrentSessionSupportsBindToNewInstrument(CompatibleSide.Get(context), StartFittingAids.Get(context), FittingType.Get(context));
        }
    }
}

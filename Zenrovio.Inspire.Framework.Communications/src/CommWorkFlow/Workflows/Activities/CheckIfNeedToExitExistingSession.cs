/*
 * Decides whether the current session has to be exited before fitting a new side. The result is
 * true unless the adapter reports that the session can bind to the new instrument. That adapter
 * answer is also written to AddingNewInstrument.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class CheckIfNeedToExitExistingSession : CodeActivity<bool>
    {
        public InArgument<Zenrovio.Hia.Audiology.Side> NewSide { get; set; }
        public InArgument<IStartFittingActivityAdapter> ActivityAdapter { get; set; }
        public InArgument<GenericPair<IStartFittingAid>> StartFittingAids { get; set; }
        public InArgument<FittingType> FittingType { get; set; }
        public OutArgument<bool> AddingNewInstrument { get; set; }

        protected override bool Execute(CodeActivityContext context)
        {
            // When NewSide is None the adapter is not asked, AddingNewInstrument is not written,
            // and the result is true.
            if (NewSide.Get(context) != Zenrovio.Hia.Audiology.Side.None)
            {
                AddingNewInstrument.Set(context, ActivityAdapter.Get(context).CurrentSessionSupportsBindToNewInstrument(NewSide.Get(context), StartFittingAids.Get(context), FittingType.Get(context)));
                // Example: NewSide is Left and the adapter returns true, so AddingNewInstrument is
                // true and the result is false, meaning there is no need to exit.
                if (AddingNewInstrument.Get(context))
                {
                    return false;
                }
            }

            return true;
        }
    }
}

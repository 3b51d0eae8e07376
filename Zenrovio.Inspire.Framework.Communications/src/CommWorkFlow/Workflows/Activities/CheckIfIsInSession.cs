/*
 * Returns the IsInFittingSession flag of the start-fitting adapter passed in; the adapter argument
 * must be non-null.
 */
using System.Activities;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class CheckIfIsInSession : CodeActivity<bool>
    {
        public InArgument<IStartFittingActivityAdapter> ActivityAdapter { get; set; }

        protected override bool Execute(CodeActivityContext context)
        {
            return ActivityAdapter.Get(context).IsInFittingSession;
        }
    }
}

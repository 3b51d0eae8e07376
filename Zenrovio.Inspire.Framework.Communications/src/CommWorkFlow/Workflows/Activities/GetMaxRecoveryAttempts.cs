/*
 * Returns the maximum number of recovery attempts reported by the instrument activity adapter. The
 * value is passed on as it is, with no range check.
 */
using System.Activities;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class GetMaxRecoveryAttempts : CodeActivity<int>
    {
        [RequiredArgument]
        public InArgument<IInstrumentActivityAdapter> ActivityAdapter { get; set; }

        protected override int Execute(CodeActivityContext context)
        {
            return ActivityAdapter.Get(context).GetMaxRecoveryAttempts();
        }
    }
}

/*
 * Passes the EnableAgeOut flag straight to the agent adapter's EnableDiscoveryAgeOut, turning
 * discovery age-out on or off as one synchronous workflow step.
 */
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class EnableDiscoveryAgeOut : CodeActivity
    {
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }
        public InArgument<bool> EnableAgeOut { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
            AgentAdapter.Get(context).EnableDiscoveryAgeOut(EnableAgeOut.Get(context));
        }
    }
}

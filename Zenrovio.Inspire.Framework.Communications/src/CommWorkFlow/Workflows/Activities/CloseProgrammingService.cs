/*
 * Tells the communication agent adapter to close its programming service; the adapter argument
 * must be non-null.
 */
using System.Activities;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class CloseProgrammingService : CodeActivity
    {
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

        protected override void Execute(CodeActivityContext context)
        {
           AgentAdapter.Get(context).CloseProgrammingService();
        }
    }
}

/*
 * Returns the result of the agent adapter's IsProgrammerWireless call as a boolean, letting the
 * workflow branch on whether the programmer is wireless.
 */
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class GetIsWireless : CodeActivity<bool>
    {
        /// <summary>
        /// Get or sets the Agent Adapter
        /// </summary>
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }
        
        protected override bool Execute(CodeActivityContext context)
        {
            return AgentAdapter.Get(context).IsProgrammerWireless();
        }
    }
}

/*
 * Returns the agent adapter's IsWorkflowActive flag as the activity result so workflow branches
 * can test it; the adapter argument must be set.
 */
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class GetIsActive : CodeActivity<bool>
    {
        /// <summary>
        /// Get or sets the Agent Adapter
        /// </summary>
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }
        
        protected override bool Execute(CodeActivityContext context)
        {
            return AgentAdapter.Get(context).IsWorkflowActive;
        }
    }
}

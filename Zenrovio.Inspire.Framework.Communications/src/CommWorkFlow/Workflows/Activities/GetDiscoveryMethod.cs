using Zenrovio.Hia.Audiology.Communications;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    /// <summary>
    /// Lets the agent choose the discovery method from the passive and get-started flags.
    /// </summary>
    public sealed class GetDiscoveryMethod : CodeActivity<WirelessDiscoveryMethod>
    {
        /// <summary>
        /// Get or sets the Agent Adapter
        /// </summary>
        public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

        /// <summary>
        /// Get or sets whether the discovery method should be passive.
        /// </summary>
        public InArgument<bool> IsPassive { get; set; }
        
        /// <summary>
        /// Get or sets whether you are in the getstarted activity.
        /// </summary>
        public InArgument<bool> IsOnGetStarted { get; set; }
        
        protected override WirelessDiscoveryMethod Execute(CodeActivityContext context)
        {
            return AgentAdapter.Get(context).GetWirelessDiscoveryMethod(IsPassive.Get(context), IsOnGetStarted.Get(context));
        }
    }
}

/*
 * Hands the requested wireless discovery mode straight to the agent adapter. The activity sets no
 * result, and any exception from the adapter propagates to the workflow.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System.Activities;
	using Zenrovio.Hia.Audiology.Communications;

	public sealed class SetDiscoveryMode : CodeActivity
	{
		[RequiredArgument]
		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

		[RequiredArgument]
		public InArgument<DiscoveryMode> Mode { get; set; }

		protected override void Execute(CodeActivityContext context)
		{
			this.AgentAdapter.Get((ActivityContext)context).SetWirelessDiscoveryMode(this.Mode.Get((ActivityContext)context));
		}
	}
}

/*
 * Reads the wireless aid levels for one side from the communication agent adapter and returns them
 * unchanged; any exception from the adapter propagates to the workflow.
 */
#region

using System.Activities;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public sealed class GetWirelessAidLevels : CodeActivity<WirelessAidLevels>
	{
		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

		public InArgument<Side> Side { get; set; }

		protected override WirelessAidLevels Execute(CodeActivityContext context)
		{
			return AgentAdapter.Get(context).GetWirelessAidLevels(Side.Get(context));
		}
	}
}

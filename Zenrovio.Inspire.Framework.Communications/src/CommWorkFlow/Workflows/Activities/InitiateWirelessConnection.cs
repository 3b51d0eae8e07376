/*
 * Asks the agent adapter to start a wireless connection to the given address for one side, passing
 * whether it must be unsecured and whether the address is public; there is no result.
 */
#region

using System.Activities;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public sealed class InitiateWirelessConnection :  CodeActivity 
	{
		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }
		public InArgument<Hia.Audiology.Side> Side { get; set; }
		public InArgument<string> Address { get; set; }
		public InArgument<bool> MustConnectUnsecured { get; set; }

		/// <summary>
		/// Workflow validation reports an error when IsPublicAddress is not bound.
		/// </summary>
		[RequiredArgument]
		public InArgument<bool> IsPublicAddress { get; set; }

		protected override void Execute(CodeActivityContext context)
		{
			AgentAdapter.Get(context).InitiateWirelessConnection(Side.Get(context), Address.Get(context), MustConnectUnsecured.Get(context), IsPublicAddress.Get(context));
		}
	}
}

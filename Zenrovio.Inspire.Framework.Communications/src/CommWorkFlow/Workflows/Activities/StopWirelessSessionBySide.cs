/*
 * Calls the adapter's EnableUserControlsAndStopWirelessSessionBySide for the connected side, and
 * never lets a failure escape into the workflow.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using System;
	using System.Activities;
	using Zenrovio.Framework.Logging;
	using Zenrovio.Hia.Audiology;

	public sealed class StopWirelessSessionBySide : CodeActivity
	{
		[RequiredArgument]
		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

		[RequiredArgument]
		public InArgument<Side> ConnectedSide { get; set; }

		protected override void Execute(CodeActivityContext context)
		{
			Side side = this.ConnectedSide.Get((ActivityContext)context);
			ICommunicationAgentAdapter communicationAgentAdapter = this.AgentAdapter.Get((ActivityContext)context);
			try
			{
				communicationAgentAdapter.EnableUserControlsAndStopWirelessSessionBySide(side);
			}
			catch (Exception ex)
			{
				// Every exception is logged at Info level and swallowed. A failed stop therefore
				// never faults the workflow, and the caller cannot tell that the stop failed.
				BasicLogManager.GetLogger(this.GetType()).Info("Unable to stop wireless session on side: " + side, ex);
			}
		}
	}
}

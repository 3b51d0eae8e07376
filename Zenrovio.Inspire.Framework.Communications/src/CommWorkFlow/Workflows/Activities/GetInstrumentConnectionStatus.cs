/*
 * Turns the adapter's view of one side into a connection status for the workflow, but only once
 * the programmer reports Connected. A pending forced disconnect is reported once as NotConnected.
 * Protocol and busy failures become Error, and CROS demo mode turns any outcome into Connected.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using ProgrammerNotRespondingException = Zenrovio.Hia.Audiology.Communications.ProgrammerNotRespondingException;
	using InstrumentBusyException = Zenrovio.Hia.Audiology.Communications.InstrumentBusyException;
	using System.Activities;
	using Zenrovio.Hia.Audiology;
	using Zenrovio.Hia.Audiology.Communications;

	public sealed class GetInstrumentConnectionStatus : CodeActivity<InstrumentConnectionStatus>
	{
		[RequiredArgument]
		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

		[RequiredArgument]
		public InArgument<Side> Side { get; set; }

		protected override InstrumentConnectionStatus Execute(CodeActivityContext context)
		{
			// Any last programmer status other than Connected ends the activity with
			// ProgrammerNotRespondingException, and the instrument is never queried.
			if (AgentAdapter.Get(context).GetLastProgrammerStatus() != ProgrammerStatus.Connected)
			{
				throw new ProgrammerNotRespondingException(null, null);
			}

			InstrumentConnectionStatus status;
			var adapter = AgentAdapter.Get(context);
			try
			{
				// ForceAidDisconnect acts as a one-shot flag. It is cleared here, so only this run
				// reports NotConnected without asking the instrument.
				if (adapter.ForceAidDisconnect)
				{
					adapter.ForceAidDisconnect = false;
					status = InstrumentConnectionStatus.NotConnected;
				}
				else
				{
					status = adapter.GetInstrumentConnectionStatus(Side.Get(context));
				}
			}
			catch (ProtocolException)
			{
				// Both caught failures map to Error, and any other exception propagates to the
				// workflow.
				status = InstrumentConnectionStatus.Error;
			}
			catch (InstrumentBusyException)
			{
				status = InstrumentConnectionStatus.Error;
			}
			if (adapter.IsInCrosDemoMode)
			{
				status = InstrumentConnectionStatus.Connected;
			}
			return status;
		}
	}
}

/*
 * Asks the agent adapter for the programmer connection status and maps it to an
 * InspireProgrammerStatus result. If the local programmer is not installed, the exception is
 * logged and reported through FailureType and RemoteError instead of being thrown, and the result
 * becomes Error.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using ProgrammerNotInstalledException = Zenrovio.Hia.Audiology.Communications.ProgrammerNotInstalledException;
	using System.Activities;
	using Zenrovio.Framework.Logging;
	using Zenrovio.Hia.Audiology.Communications;

	public sealed class GetProgrammerStatus : NativeActivity<InspireProgrammerStatus>
	{
		[RequiredArgument]
		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

		/// <summary>
		/// This is set only on the not-installed path; on every other path this activity leaves it
		/// unassigned.
		/// </summary>
		public OutArgument<ProgrammerFailureType> FailureType { get; set; }

		public OutArgument<RemoteProgrammerError> RemoteError { get; set; }

		protected override void Execute(NativeActivityContext context)
		{
			// Starting at Error means a caught ProgrammerNotInstalledException leaves this value
			// unchanged, so the switch below reports Error.
			ProgrammerStatus programmerStatus = ProgrammerStatus.Error;
			try
			{
				programmerStatus = this.AgentAdapter.Get((ActivityContext)context).GetProgrammerConnectionStatus();
			}
			catch (ProgrammerNotInstalledException ex)
			{
				BasicLogManager.GetLogger(this.GetType()).Info("ProgrammerNotInstalledException is being handled by the ProgrammerStatusWorkflow:", ex);
				this.FailureType.Set((ActivityContext)context, ProgrammerFailureType.LocalNotInstalled);
				this.RemoteError.Set((ActivityContext)context, RemoteProgrammerError.Unknown);
			}

			switch (programmerStatus)
			{
				case ProgrammerStatus.Connected:
					// Connected is never passed through as-is; it always maps to
					// ConnectedButNotReady.
					this.Result.Set((ActivityContext)context, InspireProgrammerStatus.ConnectedButNotReady);
					break;
				case ProgrammerStatus.NotConnected:
					this.Result.Set((ActivityContext)context, InspireProgrammerStatus.NotConnected);
					break;
				case ProgrammerStatus.Error:
					this.Result.Set((ActivityContext)context, InspireProgrammerStatus.Error);
					break;
			}
		}
	}
}

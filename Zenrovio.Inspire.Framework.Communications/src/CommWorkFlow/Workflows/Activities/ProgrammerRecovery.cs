/*
 * Runs programmer recovery through the agent adapter and maps the outcome to a RecoveryResult.
 * Success gives Valid. The three handled exception types give AbortedException, RemoteException or
 * NormalException, and each is logged and stored in ResultException. Any other exception
 * propagates and faults the activity.
 */
#region

using System;
using System.Activities;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Communications;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public sealed class ProgrammerRecovery : NativeActivity<RecoveryResult>
	{
		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

		public OutArgument<Exception> ResultException { get; set; }

		protected override void Execute(NativeActivityContext context)
		{
			try
			{
				AgentAdapter.Get(context).ProgrammerRecovery();
				// ResultException is left unset on success, so callers should read it only for a
				// non-Valid result.
				Result.Set(context, RecoveryResult.Valid);
			}
			catch (OperationAbortedException OperationAbortedException)
			{
                BasicLogManager.GetLogger(GetType()).Info("OperationAbortedException is being handled by the ProgrammerStatusWorkflow:", OperationAbortedException);
				ResultException.Set(context, OperationAbortedException);
				Result.Set(context, RecoveryResult.AbortedException);
			}
			catch (RemoteProgrammerException remoteProgrammerException)
			{
                BasicLogManager.GetLogger(GetType()).Info("RemoteProgrammerException is being handled by the ProgrammerStatusWorkflow:", remoteProgrammerException);
				ResultException.Set(context, remoteProgrammerException);
				Result.Set(context, RecoveryResult.RemoteException);
			}
			catch (ProgrammerException programmerException)
			{
                BasicLogManager.GetLogger(GetType()).Info("ProgrammerException is being handled by the ProgrammerStatusWorkflow:", programmerException);
				ResultException.Set(context, programmerException);
				Result.Set(context, RecoveryResult.NormalException);
			}
		}
	}
}

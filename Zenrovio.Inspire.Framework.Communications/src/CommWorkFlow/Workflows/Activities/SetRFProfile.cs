/*
 * Changes the wireless programmer's RF profile when the earlier profile read succeeded, and
 * returns whether the change took effect. For the two pairing-device programmer types, a wait
 * dialog is shown through workflow extensions around the change and hidden in a finally block and
 * on cancel. The change sets the frequency band and restarts wireless discovery. If a programmer
 * exception wraps a reset command failure, the activity waits, runs programmer recovery and reads
 * the band back, and counts the change as done only when the band matches the target.
 */
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	using ResetCommandException = Zenrovio.Sharc2SDK.ResetCommandException;
	using System;
	using System.Activities;
	using System.ComponentModel;
	using System.Threading;
	using Zenrovio.DataTracking;
	using Zenrovio.Framework.Logging;
	using Zenrovio.Hia.Audiology.Communications;
	using Zenrovio.Hia.Fitting.Communications;
	using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
	using Zenrovio.Inspire.Framework.GlobalResources;
	using Zenrovio.WirelessProgrammerSDK;

	public sealed class SetRFProfile : NativeActivity<bool>
	{
		[RequiredArgument]
		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

		[RequiredArgument]
		public InArgument<bool> GetRFProfileSucceeded { get; set; }

		[DefaultValue(254)]
		public InArgument<byte> RFProfile { get; set; }

		public SetRFProfile()
		{
			// The constructor assigns the same 254 as the DefaultValue attribute, so an unbound
			// RFProfile still reads as 254 at run time.
			this.RFProfile = new InArgument<byte>((byte)254);
		}

		protected override void Execute(NativeActivityContext context)
		{
			bool result = false;
			bool getRFProfileSucceeded = this.GetRFProfileSucceeded.Get((ActivityContext)context);
			// When the earlier read failed, nothing is attempted and the result stays false.
			if (getRFProfileSucceeded)
			{
				IShowWaitDialogNotifier extension = context.GetExtension<IShowWaitDialogNotifier>();
				IHideWaitDialogNotifier hideExtension = context.GetExtension<IHideWaitDialogNotifier>();
				ICommunicationAgentAdapter communicationAgentAdapter = this.AgentAdapter.Get((ActivityContext)context);
				byte targetProfile = this.RFProfile.Get((ActivityContext)context);
				// Only the two pairing-device programmer types get the wait dialog; other
				// programmer types change the profile with no UI.
				bool isPairingDevice = ProgrammerHandleParser.ParseHandle(communicationAgentAdapter.ProgrammerHandle, false).ProgrammerType == ProgrammerType.GoHearAssistPairingDevice ||
					ProgrammerHandleParser.ParseHandle(communicationAgentAdapter.ProgrammerHandle, false).ProgrammerType == ProgrammerType.GoHearAssistPairingKeyDevice;
				try
				{
					if (isPairingDevice)
					{
						SetRFProfile.ShowRFWaitDialog(extension);
					}
					result = this.ChangeRFProfile(communicationAgentAdapter, targetProfile);
				}
				finally
				{
					// Hiding runs in finally, so the dialog is closed even when ChangeRFProfile
					// throws an exception it does not catch itself.
					if (isPairingDevice)
					{
						SetRFProfile.HideRFWaitDialog(hideExtension);
					}
				}
			}
			this.Result.Set((ActivityContext)context, result);
		}

		private static void ShowRFWaitDialog(IShowWaitDialogNotifier extension)
		{
			string message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WaitDialog_MSG_Changing_Wireless_Programmer);
			if (extension != null)
			{
				extension.ShowWaitDialog(message);
				return;
			}
			// For pairing devices a missing show notifier is a hard failure, raised before the
			// profile change starts.
			throw new WorkflowExtensionNotExistsException("IShowWaitDialogNotifier", "ProgrammerStatusWorkflow");
		}

		private static void HideRFWaitDialog(IHideWaitDialogNotifier extension)
		{
			if (extension != null)
			{
				extension.HideWaitDialog();
				return;
			}
			throw new WorkflowExtensionNotExistsException("IHideWaitDialogNotifier", "ProgrammerStatusWorkflow");
		}

		private bool ChangeRFProfile(ICommunicationAgentAdapter agentAdapter, byte targetProfile)
		{
			var result = false;
			var commandException = false;
			try
			{
				agentAdapter.SetFrequencyBand(targetProfile);

				agentAdapter.CommunicationsMgr.StartWirelessDiscovery(false, true);

				result = true;
			}
			catch (ObjectDisposedException objEx)
			{
				// When the form disposes, that is treated as an on flight error.
				// No operation will be taken after the form has been disposed.
				var logger = BasicLogManager.GetLogger(this.GetType());
				logger.Debug("ObjectDisposedException caught while trying to set the frequency band.", objEx);
				return false;
			}
			catch (ProgrammerException ex)
			{
				// The whole InnerException chain is searched, so a ResetCommandException at any
				// depth counts. For example, a ProgrammerException wrapping another exception that
				// wraps a ResetCommandException sets commandException.
				var innerException = (Exception)ex;
				result = false;

				//This condition indicates that the RF Profile Change failed,
				//but a Programmer Reset was intentionally performed to clear
				//up the problem.
				while (innerException != null)
				{
					if (innerException is ResetCommandException)
					{
						commandException = true;
						break;
					}

					innerException = innerException.InnerException;
				}

				if (commandException)
				{
					TrackData.TrackWirelessProgrammerResetCommandFailed();
				}
				else
				{
					BasicLogManager.GetLogger(this.GetType()).Info("ProgrammerException is being handled by the ProgrammerStatusWorkflow:", ex);
				}
			}

			if (commandException)
			{
				try
				{
					// After a reset-command failure, the programmer gets a 3000 ms pause, then
					// recovery, then a read-back. For example, a target of 254 read back as 254
					// makes the result true, and any other value keeps it false.
					Thread.Sleep(3000);
					agentAdapter.ProgrammerRecovery();
					byte value = agentAdapter.GetFrequencyBand();
					if (value == targetProfile)
					{
						result = true;
					}
				}
				catch (ProgrammerException ex)
				{
					BasicLogManager.GetLogger(this.GetType()).Info("ProgrammerException during RFProfile second check attempt.  Failure is being handled by the ProgrammerStatusWorkflow:", ex);
					result = false;
				}
			}
			return result;
		}

		protected override void Cancel(NativeActivityContext context)
		{
			// The extension is fetched before base.Cancel. Hiding afterwards throws if no hide
			// notifier is registered.
			IHideWaitDialogNotifier extension = context.GetExtension<IHideWaitDialogNotifier>();
			base.Cancel(context);
			SetRFProfile.HideRFWaitDialog(extension);
		}
	}
}

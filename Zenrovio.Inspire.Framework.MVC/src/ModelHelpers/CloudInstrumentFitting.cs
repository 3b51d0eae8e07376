/*
 * Launches a cloud remote-programming fitting in one of two ways: from a stored patient request
 * (asynchronous), or from a live video session with a connected patient (synchronous). It then
 * loads the patient's hearing aids from their cloud serializations and opens the fitting view. The
 * synchronous paths attach static handlers to InspireCloudServer events, and those handlers record
 * the patient's arrival, the aid serial numbers, the indicator checksums and any abort reason in
 * static fields. Background workers poll those fields while waiting dialogs are shown, and a
 * finally block removes the handlers and resets the fields. Both paths end by running
 * StartCloudFitting on a BackgroundWorker, whose completion either reports a status-specific error
 * and aborts, or builds a binaural condition and enters the fitting. Because the session state is
 * static, only one real-time launch can be tracked at a time.
 */
using log4net;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Cloud.Remoting;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows.Forms;
using FittingLogicCore = Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.MVC.ModelHelpers
{
	public static class CloudInstrumentFitting
	{
		/// <summary>
		/// Carries a fitting status and up to one monaural condition per side from the background
		/// load to LoadFitting_Completed.
		/// </summary>
		private class StartCloudFittingResult
		{
			public GenericPair<MonauralFittingCondition> FittingConditions { get; set; }
			public Zenrovio.Inspire.Framework.FittingLogicCore.StartCloudFittingStatus Status { get; set; }

			/// <summary>
			/// Starts as Success with both sides empty; StartCloudFitting fills one side per
			/// deserialized aid and overwrites Status on the first failure.
			/// </summary>
			public StartCloudFittingResult()
			{
				FittingConditions = new GenericPair<MonauralFittingCondition>(null, null);
				Status = Zenrovio.Inspire.Framework.FittingLogicCore.StartCloudFittingStatus.Success;
			}
		}

		/// <summary>
		/// Why a real-time launch stopped; None means the launch continues. Only the
		/// InspireCloudServer event handlers below set a value other than None.
		/// </summary>
		private enum AbortRealTimeFittingReason
		{
			None,
			SessionError,
			CallEnded,
			PatientDisconnected
		}

		/// <summary>
		/// Written by the session event handlers and polled by both wait loops; the last event to
		/// fire wins, so a later CallEnded replaces an earlier SessionError.
		/// </summary>
		private static AbortRealTimeFittingReason _abortRealTimeSessionReason;
		/// <summary>
		/// Becomes true once the users-count handler sees at least one other user in the session;
		/// the join wait polls it.
		/// </summary>
		private static bool _patientJoinedRealTimeSession;
		/// <summary>
		/// The context that the serialization and checksum handlers write into; it is null outside
		/// a launch, so events arriving after the finally block are ignored.
		/// </summary>
		private static Zenrovio.Inspire.Framework.FittingLogicCore.SynchronousRemoteProgrammingSessionContext _currentSynchronousContext;

		/// <summary>
		/// Asynchronous launch from a stored request: no video session and no event handling, just
		/// the background load of the request's aid data for its patient.
		/// </summary>
		public static void StartNewFitting(PatientRemoteProgrammingRequest linkedRequest, bool launchedFromCloudApp)
		{
			// The log text ties a CancelException to a cancelled save when leaving the current
			// view; in that case nothing is launched.
			try
			{
				AppController.Instance.NavigateToNullViewExitSessionToStartNewCloudSession();
			}
			catch (CancelException ex)
			{
				BasicLogManager.GetLogger("CloudInstrumentFittingCondition").Info(FormattableString.Invariant($"User cancelled save operation, aborting cloud session launch"));
				return;
			}
			CloudInstrumentFitting.StartAsynchronousFitting(linkedRequest);
		}

		/// <summary>
		/// Synchronous launch for a patient known only by extended info: fetch demographics, select
		/// the patient in CloudService, get session keys, then run the same real-time launch steps
		/// as the ConnectedPatient overload.
		/// </summary>
		public static void StartNewFitting(ICloudService cloudService, ConnectedPatientExtendedInfo connectedPatientExtendedInfo)
		{
			try
			{
				AppController.Instance.NavigateToNullViewExitSessionToStartNewCloudSession();
			}
			catch (CancelException ex)
			{
				BasicLogManager.GetLogger("CloudInstrumentFittingCondition").Info(FormattableString.Invariant($"User cancelled save operation, aborting cloud session launch"));
				return;
			}
			HttpStatusCode httpStatusCode;
			// Demographics are requested for this single patient ID; a null result is treated as a
			// network failure and returns the user to TeleHear.
			CloudGetPatientDemographicResults patientDemographics = CloudManager.Instance.ServiceProvider.GetPatientDemographics(new List<string>()
			{
				connectedPatientExtendedInfo.PatientID
			}, out httpStatusCode);

			if (patientDemographics == null)
			{
				BasicLogManager.GetLogger("InspireCloudServer").Info(FormattableString.Invariant($"Failed to launch cloud session because couldn't get info about connected patient."));
				CloudInstrumentFitting.ShowNetworkConnectionError();
				AppController.Instance.NavigateToTeleHear();
				return;
			}

			// Single throws unless exactly one result came back, and this line is outside any try,
			// so such an exception leaves this method.
			var connectedPatient = new ConnectedPatient(patientDemographics.Results.Single(), connectedPatientExtendedInfo, false);

			// Selection happens before the key lookup, which returns null whenever cloudService
			// has no selected patient.
			CloudService.Instance.SelectPatient(connectedPatient);
			IRealTimeRemoteProgrammingAccessKeys keys = CloudInstrumentFitting.GetRealTimeRemoteProgrammingAccessKeys(cloudService, connectedPatient.PatientId);

			if (keys == null)
			{
				BasicLogManager.GetLogger("InspireCloudServer").Info(FormattableString.Invariant($"Failed to launch cloud session because couldn't get session keys."));
				CloudInstrumentFitting.ShowNetworkConnectionError();
				AppController.Instance.NavigateToTeleHear();
				return;
			}
			ICloudPatient cloudPatient = connectedPatient.Patient;

			// Stays None inside the try; it receives the handlers' reason only in the finally
			// block.
			AbortRealTimeFittingReason errorReason = CloudInstrumentFitting.AbortRealTimeFittingReason.None;
			// The context starts with the session ID, patient ID and the patient's OS info; the
			// event handlers later add serial numbers and checksums to it.
			SynchronousRemoteProgrammingSessionContext context = new SynchronousRemoteProgrammingSessionContext(keys.SessionID, cloudPatient.PatientID, connectedPatient.PatientExtendedInfo.OSInfo);
			try
			{
				// Shared state is reset before subscribing, so a reason or join flag left over
				// from an earlier launch cannot end this one at once.
				_currentSynchronousContext = context;
				_abortRealTimeSessionReason = AbortRealTimeFittingReason.None;
				_patientJoinedRealTimeSession = false;

				// Handlers are attached before the video window opens, so events raised as the
				// session starts update the shared fields.
				InspireCloudServer.RealTimeRemoteSessionSerializationsReady += InspireCloudServer_OnRealTimeRemoteSessionSerializationsReady;
				InspireCloudServer.RealTimeRemoteSessionDisconnected += InspireCloudServer_OnRealTimeRemoteSessionDisconnected;
				InspireCloudServer.RealTimeRemoteSessionError += InspireCloudServer_OnRealTimeRemoteSessionError;
				InspireCloudServer.RealTimeRemoteSessionOtherUsersCountChanged += InspireCloudServer_OnRealTimeRemoteSessionOtherUsersCountChanged;
				InspireCloudServer.RealTimeRemoteSessionCallCloseRequested += InspireCloudServer_OnRealTimeRemoteSessionCallManuallyEnded;
				InspireCloudServer.VoiceIndicatorBlockChecksumReady += InspireCloudServer_OnVoiceIndicatorBlockChecksumReady;

				AppController.Instance.VideoChatController.OpenVideoChatWindow(keys, context);

				// The abort reason is checked right after this wait; any value other than None
				// skips queuing the start action and waiting for serial numbers.
				CloudInstrumentFitting.WaitForPatientToJoinWaitingRoom();

				if (_abortRealTimeSessionReason == CloudInstrumentFitting.AbortRealTimeFittingReason.None)
				{
					// Queues a start-fitting action on the context; the wait below then polls for
					// the aid serial numbers that the serializations handler stores on it.
					context.ActionQueue.AddStartFittingAction();
					CloudInstrumentFitting.WaitForSerializationDataForRealTimeContext(context);
				}
			}
			catch (Exception exc)
			{
				// Any exception while setting up or waiting ends the launch with the network error
				// box and a return to TeleHear; the finally block still unsubscribes.
				Console.WriteLine(exc);
				BasicLogManager.GetLogger("InspireCloudServer").Info(FormattableString.Invariant($"Failed to launch cloud session because {errorReason}"));
				CloudInstrumentFitting.ShowNetworkConnectionError();
				AppController.Instance.NavigateToTeleHear();
				return;
			}
			finally
			{
				// Every handler is removed and the shared state cleared whatever happened, so
				// later session events cannot touch a finished launch.
				InspireCloudServer.RealTimeRemoteSessionSerializationsReady -= InspireCloudServer_OnRealTimeRemoteSessionSerializationsReady;
				InspireCloudServer.RealTimeRemoteSessionDisconnected -= InspireCloudServer_OnRealTimeRemoteSessionDisconnected;
				InspireCloudServer.RealTimeRemoteSessionError -= InspireCloudServer_OnRealTimeRemoteSessionError;
				InspireCloudServer.RealTimeRemoteSessionOtherUsersCountChanged -= InspireCloudServer_OnRealTimeRemoteSessionOtherUsersCountChanged;
				InspireCloudServer.RealTimeRemoteSessionCallCloseRequested -= InspireCloudServer_OnRealTimeRemoteSessionCallManuallyEnded;
				InspireCloudServer.VoiceIndicatorBlockChecksumReady -= InspireCloudServer_OnVoiceIndicatorBlockChecksumReady;

				// The reason is copied before it is reset; this copy drives the error handling
				// after the block.
				errorReason = _abortRealTimeSessionReason;
				_currentSynchronousContext = null;
				_abortRealTimeSessionReason = CloudInstrumentFitting.AbortRealTimeFittingReason.None;
				_patientJoinedRealTimeSession = false;
			}

			// PatientDisconnected and SessionError show the error box, while CallEnded shows none;
			// all three still log and return to TeleHear below.
			switch (errorReason)
			{
				case CloudInstrumentFitting.AbortRealTimeFittingReason.None:
					break;
				case CloudInstrumentFitting.AbortRealTimeFittingReason.PatientDisconnected:
				case CloudInstrumentFitting.AbortRealTimeFittingReason.SessionError:
					CloudInstrumentFitting.ShowNetworkConnectionError();
					break;
			}
			if (errorReason != CloudInstrumentFitting.AbortRealTimeFittingReason.None)
			{
				BasicLogManager.GetLogger("InspireCloudServer").Info(FormattableString.Invariant($"Failed to launch cloud session because {errorReason}"));
				AppController.Instance.NavigateToTeleHear();
				return;
			}

			// Reached only with no abort reason: the aids are loaded using the context, which now
			// holds the serial numbers, as the fittable item.
			CloudInstrumentFitting.StartSynchronousFitting(cloudPatient, context);
		}

		/// <summary>
		/// Returns keys only when the given service is logged in, has a selected patient and the
		/// call reports Success; a RemotingException also yields null, which callers treat as a
		/// network error.
		/// </summary>
		private static IRealTimeRemoteProgrammingAccessKeys GetRealTimeRemoteProgrammingAccessKeys(ICloudService cloudService, string patientId)
		{
			CloudServiceCallResult callResult = default(CloudServiceCallResult);
			try
			{
				if (!cloudService.IsLoggedIn || cloudService.CurrentlySelectedPatient == null)
				{
					return null;
				}

				IRealTimeRemoteProgrammingAccessKeys accessKeys = null;
				string userId = cloudService.GetCurrentlyLoggedInUser().UserID;

				accessKeys = cloudService.GetRealTimeRemoteProgrammingAccessKeys(userId, patientId, out callResult);

				return callResult == CloudServiceCallResult.Success ? accessKeys : null;
			}
			catch (RemotingException re)
			{
				return null;
			}
		}

		/// <summary>
		/// The same real-time launch as the extended-info overload, but the patient object is
		/// passed in, so demographics and selection are skipped.
		/// </summary>
		public static void StartNewFitting(ConnectedPatient connectedPatient, bool launchedFromCloudApp)
		{
			try
			{
				AppController.Instance.NavigateToNullViewExitSessionToStartNewCloudSession();
			}
			catch (CancelException ex)
			{
				BasicLogManager.GetLogger("CloudInstrumentFittingCondition").Info(FormattableString.Invariant($"User cancelled save operation, aborting cloud session launch"));
				return;
			}

			// Uses the overload that reads CloudService.Instance rather than a passed-in service,
			// so that instance must be logged in with a selected patient.
			IRealTimeRemoteProgrammingAccessKeys keys = CloudInstrumentFitting.GetRealTimeRemoteProgrammingAccessKeys(connectedPatient.PatientId);

			if (keys == null)
			{
				BasicLogManager.GetLogger("InspireCloudServer").Info(FormattableString.Invariant($"Failed to launch cloud session because couldn't get session keys."));
				CloudInstrumentFitting.ShowNetworkConnectionError();
				AppController.Instance.NavigateToTeleHear();
				return;
			}
			ICloudPatient cloudPatient = connectedPatient.Patient;

			AbortRealTimeFittingReason errorReason = CloudInstrumentFitting.AbortRealTimeFittingReason.None;
			SynchronousRemoteProgrammingSessionContext context = new SynchronousRemoteProgrammingSessionContext(keys.SessionID, cloudPatient.PatientID, connectedPatient.PatientExtendedInfo.OSInfo);
			try
			{
				// Same reset, subscribe, open-window and wait sequence as the other synchronous
				// overload, with the same ordering needs.
				_currentSynchronousContext = context;
				_abortRealTimeSessionReason = AbortRealTimeFittingReason.None;
				_patientJoinedRealTimeSession = false;

				InspireCloudServer.RealTimeRemoteSessionSerializationsReady += InspireCloudServer_OnRealTimeRemoteSessionSerializationsReady;
				InspireCloudServer.RealTimeRemoteSessionDisconnected += InspireCloudServer_OnRealTimeRemoteSessionDisconnected;
				InspireCloudServer.RealTimeRemoteSessionError += InspireCloudServer_OnRealTimeRemoteSessionError;
				InspireCloudServer.RealTimeRemoteSessionOtherUsersCountChanged += InspireCloudServer_OnRealTimeRemoteSessionOtherUsersCountChanged;
				InspireCloudServer.RealTimeRemoteSessionCallCloseRequested += InspireCloudServer_OnRealTimeRemoteSessionCallManuallyEnded;
				InspireCloudServer.VoiceIndicatorBlockChecksumReady += InspireCloudServer_OnVoiceIndicatorBlockChecksumReady;

				AppController.Instance.VideoChatController.OpenVideoChatWindow(keys, context);

				CloudInstrumentFitting.WaitForPatientToJoinWaitingRoom();

				if (_abortRealTimeSessionReason == CloudInstrumentFitting.AbortRealTimeFittingReason.None)
				{
					context.ActionQueue.AddStartFittingAction();
					CloudInstrumentFitting.WaitForSerializationDataForRealTimeContext(context);
				}
			}
			catch (Exception exc)
			{
				Console.WriteLine(exc);
				BasicLogManager.GetLogger("InspireCloudServer").Info(FormattableString.Invariant($"Failed to launch cloud session because {errorReason}"));
				CloudInstrumentFitting.ShowNetworkConnectionError();
				AppController.Instance.NavigateToTeleHear();
				return;
			}
			finally
			{
				InspireCloudServer.RealTimeRemoteSessionSerializationsReady -= InspireCloudServer_OnRealTimeRemoteSessionSerializationsReady;
				InspireCloudServer.RealTimeRemoteSessionDisconnected -= InspireCloudServer_OnRealTimeRemoteSessionDisconnected;
				InspireCloudServer.RealTimeRemoteSessionError -= InspireCloudServer_OnRealTimeRemoteSessionError;
				InspireCloudServer.RealTimeRemoteSessionOtherUsersCountChanged -= InspireCloudServer_OnRealTimeRemoteSessionOtherUsersCountChanged;
				InspireCloudServer.RealTimeRemoteSessionCallCloseRequested -= InspireCloudServer_OnRealTimeRemoteSessionCallManuallyEnded;
				InspireCloudServer.VoiceIndicatorBlockChecksumReady -= InspireCloudServer_OnVoiceIndicatorBlockChecksumReady;

				// Capturing the reason before the reset is what lets the switch below see why the
				// session stopped.
				errorReason = _abortRealTimeSessionReason;
				_currentSynchronousContext = null;
				_abortRealTimeSessionReason = CloudInstrumentFitting.AbortRealTimeFittingReason.None;
				_patientJoinedRealTimeSession = false;
			}

			switch (errorReason)
			{
				case CloudInstrumentFitting.AbortRealTimeFittingReason.None:
					break;
				case CloudInstrumentFitting.AbortRealTimeFittingReason.PatientDisconnected:
				case CloudInstrumentFitting.AbortRealTimeFittingReason.SessionError:
					CloudInstrumentFitting.ShowNetworkConnectionError();
					break;
			}
			if (errorReason != CloudInstrumentFitting.AbortRealTimeFittingReason.None)
			{
				BasicLogManager.GetLogger("InspireCloudServer").Info(FormattableString.Invariant($"Failed to launch cloud session because {errorReason}"));
				AppController.Instance.NavigateToTeleHear();
				return;
			}

			CloudInstrumentFitting.StartSynchronousFitting(cloudPatient, context);
		}

		/// <summary>
		/// A manual call close and a session disconnect both record CallEnded, which aborts without
		/// showing an error box.
		/// </summary>
		private static void InspireCloudServer_OnRealTimeRemoteSessionCallManuallyEnded(object sender, EventArgs e)
		{
			_abortRealTimeSessionReason = CloudInstrumentFitting.AbortRealTimeFittingReason.CallEnded;
		}

		/// <summary>
		/// A count below 1 means nobody else is in the session, which is recorded as the patient
		/// leaving; a count of 1 or more marks the patient as joined. For example, 1 then 0 first
		/// sets the flag and then PatientDisconnected.
		/// </summary>
		private static void InspireCloudServer_OnRealTimeRemoteSessionOtherUsersCountChanged(object sender, RealTimeRemoteSessionOtherUsersCountChangedEventArgs e)
		{
			if (e.NewOtherUsersCount < 1)
			{
				_abortRealTimeSessionReason = CloudInstrumentFitting.AbortRealTimeFittingReason.PatientDisconnected;
			}
			else
			{
				_patientJoinedRealTimeSession = true;
			}
		}

		/// <summary>
		/// Any session error aborts the launch with SessionError, which shows the network error box
		/// after the finally block.
		/// </summary>
		private static void InspireCloudServer_OnRealTimeRemoteSessionError(object sender, EventArgs e)
		{
			_abortRealTimeSessionReason = CloudInstrumentFitting.AbortRealTimeFittingReason.SessionError;
		}

		private static void InspireCloudServer_OnRealTimeRemoteSessionDisconnected(object sender, EventArgs e)
		{
			_abortRealTimeSessionReason = CloudInstrumentFitting.AbortRealTimeFittingReason.CallEnded;
		}

		/// <summary>
		/// Empty strings are stored instead of null, so both fields are non-null once this runs,
		/// which is all the readiness check tests; a session reporting only one aid therefore still
		/// counts as ready.
		/// </summary>
		private static void InspireCloudServer_OnRealTimeRemoteSessionSerializationsReady(object sender, RealTimeRemoteSessionSerializationsReadyEventArgs e)
		{
			if (_currentSynchronousContext != null)
			{
				_currentSynchronousContext.AidOne = !String.IsNullOrEmpty(e.AidOneSerialNumber) ? e.AidOneSerialNumber : String.Empty;
				_currentSynchronousContext.AidTwo = !String.IsNullOrEmpty(e.AidTwoSerialNumber) ? e.AidTwoSerialNumber : String.Empty;
			}
		}

		/// <summary>
		/// Stores both aids' indicator checksums on the active context and flags them as received;
		/// nothing happens if no launch is active.
		/// </summary>
		private static void InspireCloudServer_OnVoiceIndicatorBlockChecksumReady(object sender, VoiceIndicatorBlockChecksumReadyEventArgs e)
		{
			if (_currentSynchronousContext != null)
			{
				_currentSynchronousContext.LeftAidIndicatorChecksum = e.LeftAidChecksum;
				_currentSynchronousContext.RightAidIndicatorChecksum = e.RightAidChecksum;
				_currentSynchronousContext.VoiceIndicatorChecksumsReceived = true;
			}
		}

		/// <summary>
		/// Same checks and null results as the service-parameter overload, but against
		/// CloudService.Instance.
		/// </summary>
		private static IRealTimeRemoteProgrammingAccessKeys GetRealTimeRemoteProgrammingAccessKeys(string patientId)
		{
			CloudServiceCallResult callResult = default(CloudServiceCallResult);
			try
			{
				if (!CloudService.Instance.IsLoggedIn || CloudService.Instance.CurrentlySelectedPatient == null)
				{
					return null;
				}

				IRealTimeRemoteProgrammingAccessKeys accessKeys = null;
				string userId = CloudService.Instance.GetCurrentlyLoggedInUser().UserID;

				accessKeys = CloudService.Instance.GetRealTimeRemoteProgrammingAccessKeys(userId, patientId, out callResult);

				return callResult == CloudServiceCallResult.Success ? accessKeys : null;
			}
			catch (RemotingException re)
			{
				return null;
			}
		}

		private static bool IsPatientInWaitingRoom()
		{
			return _patientJoinedRealTimeSession;
		}

		/// <summary>
		/// If the patient has not joined yet, starts a worker that polls once a second until the
		/// patient joins or an abort reason appears, and shows the waiting dialog; the worker's
		/// completion hides it. If the patient has already joined, neither is started.
		/// </summary>
		private static void WaitForPatientToJoinWaitingRoom()
		{
			BackgroundWorker waitForPatientWorker = new BackgroundWorker();
			waitForPatientWorker.DoWork += (sender, args) =>
			{
				bool quit = false;
				while (!quit)
				{
					if (_patientJoinedRealTimeSession)
					{
						quit = true;
					}

					if (_abortRealTimeSessionReason != AbortRealTimeFittingReason.None)
					{
						quit = true;
					}

					// The sleep also runs on the pass that sets quit, so the worker completes
					// about one second after the condition is first seen.
					Thread.Sleep(1 * 1000);
				}
			};

			waitForPatientWorker.RunWorkerCompleted += (s, e) =>
			{
				AppController.Instance.HideWaitingForRemoteProgrammingPatientToJoinDialog();
			};

			if (!IsPatientInWaitingRoom())
			{
				waitForPatientWorker.RunWorkerAsync();
				AppController.Instance.ShowWaitingForRemoteProgrammingPatientToJoinDialog();
			}
		}

		/// <summary>
		/// Ready means both serial fields are non-null; an empty string counts as set.
		/// </summary>
		private static bool AreSerializationsReadyForRealTimeContext(SynchronousRemoteProgrammingSessionContext context)
		{
			return context.AidOne != null && context.AidTwo != null;
		}

		/// <summary>
		/// Same polling pattern as the join wait, but watching the context's serial numbers and
		/// using the serialization waiting dialog.
		/// </summary>
		private static void WaitForSerializationDataForRealTimeContext(SynchronousRemoteProgrammingSessionContext context)
		{
			BackgroundWorker waitForSerializationsWorker = new BackgroundWorker();
			waitForSerializationsWorker.DoWork += (sender, args) =>
			{
				bool quit = false;
				while (!quit)
				{
					if (CloudInstrumentFitting.AreSerializationsReadyForRealTimeContext(context))
					{
						quit = true;
					}

					if (_abortRealTimeSessionReason != AbortRealTimeFittingReason.None)
					{
						quit = true;
					}

					Thread.Sleep(1 * 1000);
				}
			};

			waitForSerializationsWorker.RunWorkerCompleted += (s, e) =>
			{
				AppController.Instance.HideWaitingForRemoteProgrammingPatientSerializationDialog();
			};

			if (!CloudInstrumentFitting.AreSerializationsReadyForRealTimeContext(context))
			{
				waitForSerializationsWorker.RunWorkerAsync();
				AppController.Instance.ShowWaitingForRemoteProgrammingPatientSerializationDialog();
			}
		}

		/// <summary>
		/// Runs StartCloudFitting on a worker with the session context as the fittable item,
		/// records a synchronous launch, and shows the loading dialog, which both the success and
		/// abort paths of LoadFitting_Completed hide.
		/// </summary>
		private static void StartSynchronousFitting(ICloudPatient cloudPatient, SynchronousRemoteProgrammingSessionContext context)
		{
			BackgroundWorker loadFittingWorker = new BackgroundWorker();
			loadFittingWorker.DoWork += (sender, args) =>
			{
				args.Result = CloudInstrumentFitting.StartCloudFitting(context, cloudPatient);
			};

			loadFittingWorker.RunWorkerCompleted += LoadFitting_Completed;
			loadFittingWorker.RunWorkerAsync();

			DataTracking.TrackData.TrackCloudFittingLaunched(isSynchronous: true);

			AppController.Instance.ShowRemoteProgrammingSessionLoadingDialog();
		}

		/// <summary>
		/// Same as the synchronous start, but the fittable item and patient come from the stored
		/// request, and the launch is tracked as asynchronous.
		/// </summary>
		private static void StartAsynchronousFitting(PatientRemoteProgrammingRequest patientRemoteProgrammingRequest)
		{
			BackgroundWorker loadFittingWorker = new BackgroundWorker();
			loadFittingWorker.DoWork += (sender, args) =>
			{
				args.Result = CloudInstrumentFitting.StartCloudFitting(patientRemoteProgrammingRequest.Request,
																	   patientRemoteProgrammingRequest.Patient);
			};

			loadFittingWorker.RunWorkerCompleted += LoadFitting_Completed;

			loadFittingWorker.RunWorkerAsync();
			DataTracking.TrackData.TrackCloudFittingLaunched(isSynchronous: false);

			AppController.Instance.ShowRemoteProgrammingSessionLoadingDialog();
		}

		/// <summary>
		/// If the worker threw, args.Error is set and result becomes null, so the fitting is
		/// aborted without a status message; a failing status shows its message first and then
		/// aborts.
		/// </summary>
		private static void LoadFitting_Completed(object o, RunWorkerCompletedEventArgs args)
		{
			StartCloudFittingResult result = args.Error == null ? args.Result as StartCloudFittingResult : null;
			if (result == null || HandleErrorsIfNecessary(result))
			{
				AbortFitting();
				return;
			}

			NavigateIntoFitting(result);
		}

		/// <summary>
		/// Hides the loading dialog, discards any fitting in progress without saving while exiting
		/// the session in the callback, then returns to TeleHear.
		/// </summary>
		private static void AbortFitting()
		{
			AppController.Instance.HideRemoteProgrammingSessionLoadingDialog();

			AppController.Instance.ForceTerminateFittingWithoutSave(() =>
			{
				AppController.Instance.ExitSession();
			});

			AppController.Instance.NavigateToTeleHear();
		}

		/// <summary>
		/// Builds a binaural condition from both sides, either of which may be null, starts the
		/// live fitting, and aligns the ear-to-ear state before showing QuickFit.
		/// </summary>
		private static void NavigateIntoFitting(StartCloudFittingResult result)
		{
			BinauralFittingCondition newBinauralFittingCondition = new BinauralFittingCondition(
				result.FittingConditions.GetValue(Side.Left),
				result.FittingConditions.GetValue(Side.Right));

			AppController.Instance.BeginNewLiveFitting(newBinauralFittingCondition);

			// A side without a condition yields a null instrument through the null-conditional,
			// which decides between the monaural and binaural branches.
			IAudiologyInstrument rightAid = result.FittingConditions.GetValue(Side.Right)?.GetAudiologyInstrument(Side.Right);
			IAudiologyInstrument leftAid = result.FittingConditions.GetValue(Side.Left)?.GetAudiologyInstrument(Side.Left);

			if (rightAid == null || leftAid == null)
			{
				// If we are launching a monaural fit, we need to resolve our e2e conflicts, as we never
				// check to see if they are in conflict because monaural fittings don't create that binaural condition

				E2ESynchronizer.ResolveE2EIssuesForMonauralFitting(rightAid ?? leftAid);
			}
			else
			{
				//When launching a binaural fitting from a cloud session, we want to automatically sync the indicators, e2e, and adjustments between aids
				E2ESynchronizer.UpdateE2EAdjustmentsDuringPairing(rightAid, leftAid);
				// Conflicts are resolved automatically only where none are discrete; the three
				// sync flags then keep adjustments, ear-to-ear settings and indicators aligned
				// between the aids.
				E2ESynchronizer.ResolveE2EConflictsAutomaticallyWhenNoDiscreteConflictsExist(rightAid, leftAid);

				AppController.Instance.SessionController.FittingController.Model.FittingDataManager.IsKeepingAdjustmentsInSync = true;
				AppController.Instance.SessionController.FittingController.Model.FittingDataManager.IsKeepingE2EInSync = true;
				AppController.Instance.SessionController.FittingController.Model.FittingDataManager.IsKeepingIndicatorsInSync = true;
			}

			// The loading dialog is hidden only after navigating to QuickFit, and the server is
			// told the fitting started last.
			AppController.Instance.NavigateToFitting(FittingViewType.QuickFit);
			AppController.Instance.HideRemoteProgrammingSessionLoadingDialog();

			InspireCloudServer.OnRealTimeFittingStarted();
		}

		/// <summary>
		/// Runs on a worker thread. Selects the patient for the item's OS info, fetches its aid
		/// data, and for each aid with a converted serialization deserializes an instrument, stores
		/// its monaural condition on that side and records baseline serializations. The first
		/// failure sets Status and stops the loop; conditions already stored stay in the result,
		/// but every failure status has a message, so LoadFitting_Completed aborts.
		/// </summary>
		private static StartCloudFittingResult StartCloudFitting(ICloudFittableItem fittableItem, ICloudPatient associatedPatient)
		{
			StartCloudFittingResult result = new StartCloudFittingResult();

			PatientSelectionStatus patientSelectionStatus = CloudFittingFunctions.SelectPatientForFitting(fittableItem.OSInfo);
			DataTracking.TrackData.TrackCloudSessionPatientSelection(patientSelectionStatus == PatientSelectionStatus.Success);			

			// Conversion and reference errors map to their own statuses; every other selection
			// failure is reported as AlreadyInFitting.
			if (patientSelectionStatus != PatientSelectionStatus.Success)
			{
				if (patientSelectionStatus == PatientSelectionStatus.PatientProfileConversionError)
				{
					result.Status = StartCloudFittingStatus.PatientProfileConverstionError;
					return result;
				}
				if (patientSelectionStatus == PatientSelectionStatus.IncorrectReferencesForCloudDevice)
				{
					result.Status = StartCloudFittingStatus.IncorrectReferenceInformationForCloudDevice;
					return result;
				}
				result.Status = StartCloudFittingStatus.AlreadyInFitting;
				return result;
			}

			StartCloudFittingStatus status;
			IEnumerable<ICloudHearingAidData> cloudAids = CloudFittingFunctions.GetAidDataForCloudFitting(fittableItem, out status);
			// A null list is a creation failure; a non-null list with a non-Success status passes
			// that status on unchanged.
			if (cloudAids == null)
			{
				result.Status = StartCloudFittingStatus.CloudSessionCreationFailure;
				return result;
			}

			if (status != StartCloudFittingStatus.Success)
			{
				result.Status = status;
				return result;
			}

			// Aids without a converted serialization are skipped; for example, two aids with empty
			// serializations give a count of 0 and the status NoCloudAids.
			IEnumerable<ICloudHearingAidData> cloudAidsWithSerializedData = cloudAids.Where(cloudAid =>
				!String.IsNullOrEmpty(cloudAid.ConvertedCurrentGenSerialization));

			int cloudAidCount = cloudAidsWithSerializedData.Count();
			if (cloudAidCount == 0)
			{
				result.Status = StartCloudFittingStatus.NoCloudAids;
				return result;
			}

			try
			{
				FittingAudiogramComposer composer = new FittingAudiogramComposer();

				// The deserializer is chosen once for all aids from an app setting; see
				// GetInstrumentDeserializer.
				ICloudAudiologyInstrumentDeserializer deserializer = GetInstrumentDeserializer();

				foreach (ICloudHearingAidData cloudAid in cloudAidsWithSerializedData)
				{
					IAudiologyInstrument audiologyInstrument = null;

					try
					{
						// A failure here is logged and ends the loop with
						// InstrumentDeserializationError; it is caught locally and never reaches
						// the outer catches.
						audiologyInstrument = deserializer.DeserializeAudiologyInstrument(cloudAid);
					}
					catch (Exception serializationFailed)
					{
						BasicLogManager.GetLogger("InspireCloudServer").Error(serializationFailed.Message + Environment.NewLine + serializationFailed.StackTrace);
						result.Status = StartCloudFittingStatus.InstrumentDeserializationError;
						break;
					}

					// The cast requires the fitting MDA to implement IFittingMdaV1; otherwise the
					// InvalidCastException reaches the general catch and becomes
					// CloudSessionCreationFailure.
					IFittingMdaV1 mda = (IFittingMdaV1)audiologyInstrument.FittingMDA;
					
					// Two aids for the same side are rejected, because the second one finds that
					// side already filled.
					if(result.FittingConditions.GetValue(mda.Side) != null)
					{
						result.Status = StartCloudFittingStatus.CloudSessionCreationFailure;
						break;
					}

					CloudInstrumentFittingCondition fittingCondition = new CloudInstrumentFittingCondition(
						audiologyInstrument,
						mda.Side,
						mda.GetAudiogramCopy(true),
						mda.AudiogramThresholdSource,
						composer,
						cloudAid,
						fittableItem,
						associatedPatient);

					// The condition is stored before the catalog check, so an incompatible aid is
					// in the result even though the status marks a failure.
					result.FittingConditions.SetValue(mda.Side, fittingCondition);					

					//Check to see if the instrument's catalog is compatible with selected in inspire
					int languageID = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCatalogID(TranslationManager.TargetAudience);
					// The catalog ID for the current target audience and the preferred product
					// catalog together decide whether this instrument's catalog may be fitted.
					string catalog = UserPreferencesManagerProxy.Manager.GetStringPreference(UserPreference.ProductCatalog);
					if (!ProductSelectionManager.AreInstrumentAndCatalogCompatible((int)audiologyInstrument.Definition.Catalog, languageID, catalog))
					{
						result.Status = StartCloudFittingStatus.CatalogIncompatibility;
						break;
					}

					// Baseline instrument and MDA serializations are recorded from the freshly
					// deserialized instrument, before any adjustment is made in the fitting.
					FittingInstrumentCloudInformation instrumentInformation = fittingCondition.GetCloudInformation(mda.Side);
					CloudFittingFunctions.PopulateCloudFittingBaselineInstrumentSerialization(audiologyInstrument, instrumentInformation);
					CloudFittingFunctions.PopulateCloudFittingBaselineMdaSerialization(audiologyInstrument, instrumentInformation);

					// The item's runtime type tells the kind of launch: a stored request or a live
					// session context is attached to this side's cloud information.
					if (fittableItem is ICloudRemoteProgrammingRequest)
					{
						instrumentInformation.RemoteProgrammingRequest = fittableItem as ICloudRemoteProgrammingRequest;
					}
					else if (fittableItem is SynchronousRemoteProgrammingSessionContext)
					{
						SynchronousRemoteProgrammingSessionContext context = fittableItem as SynchronousRemoteProgrammingSessionContext;
						instrumentInformation.SynchronousRemoteProgrammingContext = context;
					}
				}
			}
			catch (FirmwareDefinitionException fwDefinitionException)
			{
				LogManager.GetLogger("Cloud").Info($"Failed to spin up Cloud Instrument due to missing FWConfig: {fwDefinitionException.ToString()}");
				result.Status = StartCloudFittingStatus.InstrumentDeserializationError;
			}
			catch (Exception e)
			{
				LogManager.GetLogger("Cloud").Info($"Failed to spin up Cloud Instrument: {e.ToString()}");
				result.Status = StartCloudFittingStatus.CloudSessionCreationFailure;
			}
			return result;
		}

		/// <summary>
		/// Picks the current-gen XML deserializer only when the setting parses as true, for example
		/// "True"; a missing, unparsable or false value selects JSON.
		/// </summary>
		private static ICloudAudiologyInstrumentDeserializer GetInstrumentDeserializer()
		{
			bool expectCurrentGenXml;
			return bool.TryParse(SDKAppSettings.GetAppSettingFromAnywhere("ExpectCurrentGenXmlWhenDeserializingCloudDevices"), out expectCurrentGenXml) && expectCurrentGenXml
				? (ICloudAudiologyInstrumentDeserializer)new CurrentGenXmlCloudAudiologyInstrumentDeserializer()
				: new JsonCloudAudiologyInstrumentDeserializer();
		}

		/// <summary>
		/// Maps each failure status to a translated message, then logs it, shows it and returns
		/// true so the caller aborts. Success, and any status without a case, leave the message
		/// empty and return false.
		/// </summary>
		private static bool HandleErrorsIfNecessary(StartCloudFittingResult result)
		{
			string errorString = string.Empty;

			switch (result.Status)
			{
				case StartCloudFittingStatus.InspireLicenseStatusIneligible:
					errorString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NotValidLicense);
					break;
				case StartCloudFittingStatus.NoCloudAids:
					errorString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CloudSessionNoCloudAidsAvailable);
					break;
				case StartCloudFittingStatus.CloudSessionCreationFailure:
					{
						// The translated loading-device text is passed as the single format
						// argument of the creation-failure message.
						string errorType = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Loadingdevice);
						errorString = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.CloudSessionCreationFailure), errorType);
						break;
					}
				case StartCloudFittingStatus.AlreadyInFitting:
					errorString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CloudSessionAlreadyInFitting);
					break;
				case StartCloudFittingStatus.IncorrectReferenceInformationForCloudDevice:
					errorString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.IncorrectReferenceInformationForCloudDevice);
					break;
				case StartCloudFittingStatus.PatientProfileConverstionError:
					errorString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CloudSessionPatientProfileConversionError);
					break;
				case StartCloudFittingStatus.CatalogIncompatibility:
					errorString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SessionCatalogIncompatible);
					break;
				case StartCloudFittingStatus.InstrumentDeserializationError:
					errorString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CloudSessionInstrumentDeserializationError);
					break;
				case StartCloudFittingStatus.Success:
				default:
					break;
			}

			if (!string.IsNullOrEmpty(errorString))
			{
				BasicLogManager.GetLogger("InspireCloudServer").Info(System.FormattableString.Invariant($"Failed to launch cloud session because {result.Status}"));

				string title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TitleError);
				SimpleCustomWpfMessageBox.Show(errorString,
											   title,
											   MessageBoxButtons.OK,
											   CustomMessageBoxIcon.Warning);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Shows a translated warning box with only an OK button; the real-time launch paths call
		/// it for missing demographics or keys, exceptions, disconnects and session errors.
		/// </summary>
		private static void ShowNetworkConnectionError()
		{
			string errorString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NotValidLicense);
			string title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TitleError);
			SimpleCustomWpfMessageBox.Show(errorString,
										   title,
										   MessageBoxButtons.OK,
										   CustomMessageBoxIcon.Warning);
		}
	}
}

/*
 * Resets an instrument to ship settings as an asynchronous feature command. BeginFeatureImpl
 * subscribes a progress handler and starts the clear-settings reset on the feature command agent.
 * The handler turns each progress event into a localized message with the side and the percent
 * complete. EndFeatureImpl completes the operation and records success, or failure with the
 * exception attached, and then unsubscribes. CancelFeatureImpl only unsubscribes the handler.
 */
using System;
using System.Globalization;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	internal class SetToShipSettingsProxy : AsynchronousFeatureCommandProxy
	{
		#region Variables

		bool _CancelPendingCommandsOnFailed;
		readonly Side _Side;
		readonly SetToShipSettingsManager _SetToShipSettingsManager;

		#endregion Variables

		#region Constructors
		public SetToShipSettingsProxy(Side side, SetToShipSettingsManager setToShipSettingsManager)
			: base()
		{
			_Side = side;
			_SetToShipSettingsManager = setToShipSettingsManager;
		}

		#endregion Constructors

		#region Base Overrides

		//SetToShipSettingsProxy:IsFeatureCommandReady  INSPIRE FW
		public override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
		{
			// Ready once the instrument itself is ready, without waiting for a full read.
			return readCompleteState.IsInstrumentReady;
		}

		//SetToShipSettingsProxy:IsInstrumentValidForFeature  INSPIRE FW
		public override bool IsInstrumentValidForFeature(FittingInstrument fi)
		{
			return true;
		}

		protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
		{
			featureCommandServices.SetToShipSettingsProgress += featureCommandServices_SetToShipSettingsProgress;
			return featureCommandServices.FeatureCommandAgent.BeginClearSettingsResetDevice(null, null);
		}

		void featureCommandServices_SetToShipSettingsProgress(ProgressEventArgs eventArgs)
		{
			// An unrecognized side still gets generic side text instead of an empty string.
			string sideString = string.Empty;

			switch (eventArgs.Side)
			{
				case Side.Both:
					sideString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.InformationMessage_SettingsLeftAndRight);
					break;

				case Side.Right:
					sideString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.InformationMessage_SettingsRight);
					break;

				case Side.Left:
					sideString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.InformationMessage_SettingsLeft);
					break;

				default:
					sideString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.InformationMessage_SettingsSide);
					break;
			}

			// A progress ID outside the three handled cases leaves this empty, so an empty message
			// is still sent with the percentage.
			string send = string.Empty;
			// The generic progress ID is cast to the factory-settings progress enumeration before
			// matching.
			switch ((RestoreFactorySettingsProgressID)eventArgs.ProgressID)
			{
				case RestoreFactorySettingsProgressID.Initializing:
					send = string.Format(System.Globalization.CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.InformationMessage_ClearSettingsInitialize), sideString);
					break;

				case RestoreFactorySettingsProgressID.Configuring:
					send = string.Format(System.Globalization.CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.InformationMessage_CleatSettingsResettingDevice), sideString);
					break;

				case RestoreFactorySettingsProgressID.Finalizing:
					send = string.Format(System.Globalization.CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.InformationMessage_ClearSettingsFinalize), sideString);
					break;
			}
			FireProgressEvent(send, eventArgs.PercentComplete);
		}

		protected override FeatureCommandCompletionResults EndFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
		{
			FeatureCommandCompletionResults fcr = new FeatureCommandCompletionResults();
			// Starts as failed; it becomes success only if the end call returns without throwing.
			FeatureCommandCompletionInfo fci = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed);
			try
			{
				featureCommandServices.FeatureCommandAgent.EndRestoreFactorySettings(_AsyncResult);

				fci = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.SuccessfullyCompleted);
			}
			catch (Exception e)
			{
				// The exception is kept in the results instead of propagating, so the unsubscribe
				// below always runs.
				fcr.AddException(e);
				fci = new FeatureCommandCompletionInfo(FeatureCommandCompletedStatus.Failed);
			}
			featureCommandServices.SetToShipSettingsProgress -= featureCommandServices_SetToShipSettingsProgress;
			// A single completion status is reported, not one per side.
			fcr.CompletedEventArgs = new FeatureCommandCompletedEventArgs(fci);
			return fcr;
		}

		protected override void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
		{
			// Only removes the progress handler; no cancel request is sent to the agent.
			featureCommandServices.SetToShipSettingsProgress -= featureCommandServices_SetToShipSettingsProgress;
		}

		public override string GetUnexpectedErrorMessage()
		{
			// No error message is provided for this command.
			return null;
		}

		public override void CancelPendingCommandsOnFailed(bool flag)
		{
			_CancelPendingCommandsOnFailed = flag;
		}

		public override bool IsCancelPendingCommandsOnFailed()
		{
			return _CancelPendingCommandsOnFailed;
		}

		#endregion Base Overrides
	}
}

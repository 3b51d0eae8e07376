/*
 * Drives a real-ear measurement for one side and reports each stage as translated text.
 * BeginFeatureImpl announces the directed start, subscribes the progress handler and starts the
 * measurement, and the handler maps measurement progress ids to messages. RealEarCommandEnd and
 * CancelFeatureImpl each remove the handler before ending or cancelling the call. Every message is
 * both recorded with TrackData.IntegratedRealEarStep and fired as a progress event. Side wording
 * comes from the base GetSideIndicator.
 */
using System;
using System.Globalization;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    internal class RealEarMeasurementCommandProxy : BaseRealEarMeasurementCommandProxy
    {
        /// <summary>
        /// Only stored and reported back through the two overrides below.
        /// </summary>
        private bool _CancelPendingCommandsOnFailed;

        public RealEarMeasurementCommandProxy()
            : base()
        {
        }

        /// <summary>
        /// Reports the plain start message, removes the handler, and then ends the call using the
        /// inherited _AsyncResult rather than the asyncResult parameter.
        /// </summary>
        protected override void RealEarCommandEnd(IBinauralFeatureCommandServices featureCommandServices, IAsyncResult asyncResult)
        {
            var startMsg = UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_REM_STATUS_START);

            TrackData.IntegratedRealEarStep(startMsg);

            FireProgressEvent(startMsg);

            featureCommandServices.RealEarMeasurementProgress -= CommunicationsMgr_RealEarMeasurementProgress;
            featureCommandServices.FeatureCommandAgent.EndPerformRealEarMeasurement(_AsyncResult);
        }

        protected override IAsyncResult BeginFeatureImpl(IBinauralFeatureCommandServices featureCommandServices, Side side)
        {
            var messageFormat = UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_REM_STATUS_START_DIRECTED);
            // The translated format takes the side indicator as its single format argument.
            var message = string.Format(CultureInfo.CurrentCulture, messageFormat, GetSideIndicator(side));

            TrackData.IntegratedRealEarStep(message);

            FireProgressEvent(message);

            // Subscribed before the Begin call, so progress raised from the start of the
            // measurement reaches the handler.
            featureCommandServices.RealEarMeasurementProgress += CommunicationsMgr_RealEarMeasurementProgress;

            return featureCommandServices.FeatureCommandAgent.BeginPerformRealEarMeasurement(side, null, null);
        }

        protected override void CancelFeatureImpl(IBinauralFeatureCommandServices featureCommandServices)
        {
            // The handler is removed first, as in RealEarCommandEnd, and then the inherited async
            // handle is cancelled.
            featureCommandServices.RealEarMeasurementProgress -= CommunicationsMgr_RealEarMeasurementProgress;
            featureCommandServices.FeatureCommandAgent.CancelRealEarMeasurement(_AsyncResult);
        }

        public override string GetUnexpectedErrorMessage()
        {
            // Returns the generic failed text for the measurement.
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMAND_REM_STATUS_FAILED);
        }

        public override void CancelPendingCommandsOnFailed(bool flag)
        {
            _CancelPendingCommandsOnFailed = flag;
        }

        public override bool IsCancelPendingCommandsOnFailed()
        {
            return _CancelPendingCommandsOnFailed;
        }

        /// <summary>
        /// Each known progress id selects a string key; unknown ids return early, so nothing is
        /// tracked or fired for them.
        /// </summary>
        private void CommunicationsMgr_RealEarMeasurementProgress(REMProgressEventArgs eventArgs)
        {
            InspireStringEnums.InspireStringKeys strKey;

            switch (eventArgs.ProgressID)
            {
                case REMProgressID.VerifyingFirmware:
                    strKey = InspireStringEnums.InspireStringKeys.COMMAND_REM_STATUS_VERIFYING;
                    break;
                case REMProgressID.PrepareREMandDownloadTables:
                    strKey = InspireStringEnums.InspireStringKeys.COMMAND_REM_STATUS_PREPARE_REM;
                    break;
                case REMProgressID.PlayingReferenceChamberNoise:
                    strKey = InspireStringEnums.InspireStringKeys.COMMAND_REM_STATUS_PLAY_REFERENCE;
                    break;
                case REMProgressID.CollectingData:
                    strKey = InspireStringEnums.InspireStringKeys.COMMAND_REM_STATUS_COLLECTING;
                    break;
                case REMProgressID.CompareToTarget:
                    strKey = InspireStringEnums.InspireStringKeys.COMMAND_REM_STATUS_COMPARE_GAIN_TO_TARGET;
                    break;
                case REMProgressID.ReadingData:
                    strKey = InspireStringEnums.InspireStringKeys.COMMAND_REM_STATUS_READING;
                    break;
                case REMProgressID.AnalyzingData:
                    strKey = InspireStringEnums.InspireStringKeys.COMMAND_REM_STATUS_ANALYZING;
                    break;
                case REMProgressID.DetermineStableNoise:
                    // DetermineStableNoise uses a key from the RM group rather than a COMMAND_REM
                    // key.
                    strKey = InspireStringEnums.InspireStringKeys.RM_PROGRESS_INDICATOR_CALC_NOISE_REF;
                    break;
                default:
                    return;
            }

            // The side comes from the event, not from the side the measurement started with.
            string side = GetSideIndicator(eventArgs.Side);
            // Each key's text is used as a format with the side indicator as its argument.
            string message = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(strKey), side);

            // Each stage message is recorded before it is fired, matching the order used in
            // BeginFeatureImpl.
            TrackData.IntegratedRealEarStep(message);

            FireProgressEvent(message);
        }
    }
}

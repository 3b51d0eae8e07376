/*
 * Exposes a feature command agent and five progress events: real-ear measurement, feedback-cancel
 * initialization, firmware upgrade, receiver gain change and set-to-ship settings.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Feature commands and their progress events of one side.
    /// </summary>
    public interface IBinauralFeatureCommandServices
    {
        /// <summary>
        /// IFeatureCommandProxy.BeginFeature returns this type, and that proxy's EndFeature and
        /// CancelFeature take it as their argument.
        /// </summary>
        FeatureCommandAgent FeatureCommandAgent { get; }
        event RealEarMeasurementProgressEventHandler RealEarMeasurementProgress;
        event FeedbackCancelInitializationProgressEventHandler FeedbackCancelInitializationProgress;
        event HAFirmwareUpgradeProgressEventHandler FirmwareUpgradeProgress;
        event ReceiverGainChangeProgressEventHandler ReceiverGainChangeProgress;
        event SetToShipSettingsProgressEventHandler SetToShipSettingsProgress;
    }
}

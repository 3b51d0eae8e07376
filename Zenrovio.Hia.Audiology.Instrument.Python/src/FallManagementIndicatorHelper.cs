/*
 * Registers fall-management adjustments on an HIAInstrument and later builds fall-management
 * indicators from those adjustments. Both public methods return at once unless the instrument's
 * definition supports AudiologyFeature.FallManagement, so an unsupported instrument gets neither.
 * CreateFallIndicatorAdjustments has to run before AddFallIndicatorsToManager, because the
 * indicator method looks adjustments up by name and skips any indicator whose enabled adjustment
 * is not there. Each indicator groups the enabled, level, frequency and cue-enabled adjustments
 * that share its name prefix.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Python
{
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

    /// <summary>
    /// Holds no state of its own, so every call works only on the instrument passed in; each Python
    /// instrument builder in this namespace calls it after its base class step.
    /// </summary>
    public static class FallManagementIndicatorHelper
    {
        /// <summary>
        /// Adds up to four indicators to audInst.IndicatorMgr.Indicators, each keyed by its
        /// IndicatorID and given the adjustments looked up under that ID's name prefix.
        /// </summary>
        public static void AddFallIndicatorsToManager(HIAInstrument audInst)
        {
            // Same gate as CreateFallIndicatorAdjustments, so both methods agree on whether the
            // instrument has fall-management state.
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.FallManagement))
            {
                return;
            }

            // Only the enabled adjustment is tested for null; the level and frequency with the
            // same prefix are passed as read, so they are expected to be present whenever the
            // enabled one is.
            if (audInst.Adjustments["FallManagementCommunicationFailureIndicatorEnabled"] != null)
            {
                // Communication failure has no cue adjustment, so null is passed as the fourth
                // argument; CreateFallIndicatorAdjustments creates no cue for this ID either.
                audInst.IndicatorMgr.Indicators.Add(
                    IndicatorID.CommunicationFailure,
                    new FallManagementIndicator(
                        IndicatorID.CommunicationFailure,
                        audInst.Adjustments["FallManagementCommunicationFailureIndicatorEnabled"],
                        audInst.Adjustments["FallManagementCommunicationFailureIndicatorLevel"],
                        audInst.Adjustments["FallManagementCommunicationFailureIndicatorFrequency"],
                        null));
            }

            // The alert indicators also get a cue-enabled adjustment, which
            // CreateFallIndicatorAdjustments constructs directly for each alert ID.
            if (audInst.Adjustments["FallManagementAlertReceivedIndicatorEnabled"] != null)
            {
                audInst.IndicatorMgr.Indicators.Add(
                    IndicatorID.AlertReceived,
                    new FallManagementIndicator(
                        IndicatorID.AlertReceived,
                        audInst.Adjustments["FallManagementAlertReceivedIndicatorEnabled"],
                        audInst.Adjustments["FallManagementAlertReceivedIndicatorLevel"],
                        audInst.Adjustments["FallManagementAlertReceivedIndicatorFrequency"],
                        audInst.Adjustments["FallManagementAlertReceivedCueEnabled"]));
            }

            // The order of indicator insertion here differs from the order of adjustment creation
            // below, which has no effect because each lookup is by name.
            if (audInst.Adjustments["FallManagementAlertSentIndicatorEnabled"] != null)
            {
                audInst.IndicatorMgr.Indicators.Add(
                    IndicatorID.AlertSent,
                    new FallManagementIndicator(
                        IndicatorID.AlertSent,
                        audInst.Adjustments["FallManagementAlertSentIndicatorEnabled"],
                        audInst.Adjustments["FallManagementAlertSentIndicatorLevel"],
                        audInst.Adjustments["FallManagementAlertSentIndicatorFrequency"],
                        audInst.Adjustments["FallManagementAlertSentCueEnabled"]));
            }

            if (audInst.Adjustments["FallManagementAlertCancelledIndicatorEnabled"] != null)
            {
                audInst.IndicatorMgr.Indicators.Add(
                    IndicatorID.AlertCancelled,
                    new FallManagementIndicator(
                        IndicatorID.AlertCancelled,
                        audInst.Adjustments["FallManagementAlertCancelledIndicatorEnabled"],
                        audInst.Adjustments["FallManagementAlertCancelledIndicatorLevel"],
                        audInst.Adjustments["FallManagementAlertCancelledIndicatorFrequency"],
                        audInst.Adjustments["FallManagementAlertCancelledCueEnabled"]));
            }
        }

        /// <summary>
        /// Adds the fall-detection and fall-management adjustments to audInst through
        /// HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument; the builders call it after
        /// their base class has filled its own adjustments.
        /// </summary>
        public static void CreateFallIndicatorAdjustments(HIAInstrument audInst)
        {
            // Without fall-management support nothing is added, which also leaves
            // AddFallIndicatorsToManager with no enabled adjustment to find.
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.FallManagement))
            {
                return;
            }

            // FallDetection
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new FallDetectionEnabledAdjustment(), audInst);
            // Once the feature check passes, both fall-detection adjustments are constructed
            // unconditionally; the Python taper lookups give them two and three steps.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new FallDetectionSensitivityAdjustment(), audInst);

            // FallManagement
            //   Communication Failure Cue
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FallManagementCommunicationFailureIndicatorEnabledAdjustment>(audInst), audInst);
            // Enabled, level and frequency for each indicator go through
            // TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType, so whether they
            // appear depends on that call for this instrument, and AddFallIndicatorsToManager
            // follows whatever happened to the enabled one.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FallManagementCommunicationFailureIndicatorLevelAdjustment>(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FallManagementCommunicationFailureIndicatorFrequencyAdjustment>(audInst), audInst);
            //   Alert Sent Cue
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FallManagementAlertSentIndicatorEnabledAdjustment>(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FallManagementAlertSentIndicatorLevelAdjustment>(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FallManagementAlertSentIndicatorFrequencyAdjustment>(audInst), audInst);
            // Cue-enabled adjustments are built with new for each alert ID, outside the
            // CrosDeviceType call, and none exists for communication failure.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new FallManagementCueEnabledAdjustment(IndicatorID.AlertSent), audInst);
            //   Alert ReceivedCue
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FallManagementAlertReceivedIndicatorEnabledAdjustment>(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FallManagementAlertReceivedIndicatorLevelAdjustment>(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FallManagementAlertReceivedIndicatorFrequencyAdjustment>(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new FallManagementCueEnabledAdjustment(IndicatorID.AlertReceived), audInst);
            //   Alert Cancelled Cue
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FallManagementAlertCancelledIndicatorEnabledAdjustment>(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FallManagementAlertCancelledIndicatorLevelAdjustment>(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FallManagementAlertCancelledIndicatorFrequencyAdjustment>(audInst), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new FallManagementCueEnabledAdjustment(IndicatorID.AlertCancelled), audInst);
        }
    }
}

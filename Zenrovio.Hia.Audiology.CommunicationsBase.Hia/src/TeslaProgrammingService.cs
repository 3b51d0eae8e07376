/*
 * Supplies the Tesla-specific behaviour of an IstanbulProgrammingService: changing the
 * CROS/Bi-CROS role, reading branding blocks, playing indicator tones and voice prompts, building
 * the wireless discovery block, correcting real-time data and reading wireless statistics. Most
 * methods cast the generic audiology handle and instrument to their HIA and engineering types,
 * then set or read parameter values on the instrument's memory blocks. The read, write and
 * firmware-command work is handed to the wrapped HIAProgrammingService (_ProgrammingService) or to
 * the InstrumentProgrammer. Tone requests become values in the indicator options block and are
 * then played through PlayIndicator, and sequences not handled here go to the base class.
 * Real-time data is smoothed per side through lazily created queues held by the service instance,
 * so state carries across calls.
 */
namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml;

    using Zenrovio.Framework;
    using Zenrovio.Hia.Audiology.BestFit;
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Engineering.FirmwareCommunications;
    using Zenrovio.Hia.Engineering.InstrumentCommunications;
    using Zenrovio.Hia.Engineering;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Instrument;

    using log4net;
    using InstrumentHandleNullException = Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException;

    /// <summary>
    /// Represents a methods and values specific to Tesla type Instruments and Firmware that are used in communications between programming software
    /// and the Discover Instrument and Discover's Firmware.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TeslaProgrammingService : IstanbulProgrammingService
    {
        /// <summary>
        /// Logger for this class, created once and shared by every instance.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(TeslaProgrammingService));

        /// <summary>
        /// Holds one averaging queue per ear for real-time data. Both keys start as null, and
        /// GetLazyLoadedRTDQueue fills an entry on first use or replaces it when the band count
        /// changes. Only Left and Right are present, so reading any other Side through the indexer
        /// throws KeyNotFoundException. Because the queues live on the service instance, averages
        /// carry over between successive ApplyModelCorrectionsToRealTimeData calls for the same
        /// side.
        /// </summary>
        private readonly IDictionary<Side, TeslaRealTimeDataQueue> _rtdQueueDict = new Dictionary<Side, TeslaRealTimeDataQueue>
        {
            { Side.Left, null },
            { Side.Right, null }
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="TeslaProgrammingService"/> class. 
        /// </summary>
        /// <param name="programmingService">
        /// instance of HIAProgrammingService which has the TraverseMemory method that is used 
        /// to transfer information between the Instrument and the programmer.
        /// </param>
        /// <param name="instrumentProgrammer">FirmwareProgrammer</param>
        public TeslaProgrammingService(HIAProgrammingService programmingService, InstrumentProgrammer instrumentProgrammer)
            : base(programmingService, instrumentProgrammer)
        {
        }

        /// <summary>
        /// Sets the CROS/Bi-CROS device type. If this changes to NONE then all MDAS will be set to off, as well as all parameters
        /// in MDAV3, MDAV4, and MDAV5, to the default for the aid's CROS/Bi-CROS device type.
        /// </summary>
        /// <param name="side">side</param>
        /// <param name="audiologyHandle">audiologyHandle</param>
        /// <param name="audiologyInstrument">audiologyInstrument</param>
        /// <param name="crosBiCrosDeviceType">crosBiCrosDeviceType</param>
        /// <exception cref="InstrumentNotSupportedException">
        /// if all CROS/Bi-CROS types are disabled (ie. old config file)
        /// </exception>
        public override void SetCrosBiCrosDeviceType(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument, CrosBiCrosDeviceType crosBiCrosDeviceType)
        {
            // Returns without doing anything when the instrument's configuration does not allow
            // CROS/Bi-CROS. No exception is raised in that case and nothing is written.
            if (!AudiologyInstrumentBuilder.AllowCrosBiCros(audiologyInstrument.Definition.AudiologyInstrumentConfig))
            {
                return;
            }

            // Only fitting MDAs that implement IFittingMdaV6 carry the device type. For any other
            // version the as-cast yields null and the method returns with no change.
            IFittingMdaV6 fittingMDA = audiologyInstrument.FittingMDA as IFittingMdaV6;
            if (fittingMDA == null)
            {
                return;
            }

            // Get the engineering handle
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            if (hiaHandle == null)
            {
                throw new InstrumentHandleNullException("invalid Audiology handle for IProgrammingService.SetCrosBiCrosDeviceType");
            }

            // Both handle checks run before any parameter is changed, so a failure here leaves the
            // instrument model untouched.
            InstrumentHandle instrumentHandle = hiaHandle.EngineeringHandle;
            if (instrumentHandle == null)
            {
                throw new InstrumentHandleNullException("invalid instrument handle for IProgrammingService.SetCrosBiCrosDeviceType");
            }

            // Now that we know this, we can make the edits to the memories
            HIAInstrument audiologyInstrumentBase = (HIAInstrument)audiologyInstrument;

            // Need to check if changing to none, because then we need to turn of the MDAs on the aid.
            bool changingToNone = fittingMDA.CrosBiCrosDeviceType != crosBiCrosDeviceType
                                  && crosBiCrosDeviceType == CrosBiCrosDeviceType.NoCrosOrBiCros;

            // Write CROS/Bi-CROS device type to instrument
            fittingMDA.CrosBiCrosDeviceType = crosBiCrosDeviceType;

            // Guard in case this gets used for something other than Tesla
            if (audiologyInstrumentBase.GetParamDefinition(MemoryTypeID.MDAv16, ParamIdentifier.CrosBiCrosDeviceType) != null)
            {
                // Mirrors the device type into the MDAv16 parameter as its integer enum value.
                // This keeps the fitting MDA property and the MDAv16 block in agreement before
                // either write transaction is captured.
                audiologyInstrumentBase.SetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.CrosBiCrosDeviceType, (int)crosBiCrosDeviceType);
            }

            // changingToNone was computed before the assignment above, because afterwards the old
            // device type is gone. Receiver to NoCrosOrBiCros gives true and this block runs.
            // NoCrosOrBiCros to NoCrosOrBiCros gives false because the types match, and
            // Transmitter to Receiver gives false because the target is not none.
            if (changingToNone)
            {
                // The four E2E flags are cleared between a suspend and a resume of the fitting MDA
                // changed event, and the resume follows the suspend directly with no early exit
                // between them.
                fittingMDA.SuspendFittingMDAChangedEvent();
                fittingMDA.E2EMemoryEnabled = false;
                fittingMDA.E2EMuteEnabled = false;
                fittingMDA.E2EVolumeControlEnabled = false;
                fittingMDA.E2ETinnitusEnabled = false;
                fittingMDA.ResumeFittingMDAChangedEvent();

                // This first write sends only the fitting MDA, with the cleared E2E flags, to the
                // aid. It happens before the plain hearing aid defaults are applied below and
                // before the broader write at the end.
                var writeContentTypes = InstrumentContentTypes.FittingMda;
                var writeOptions = InstrumentWriteOptions.EnableDisableDspRuntime;

                // The instructions pair the side with the content types and options. The firmware
                // definition support turns them into a task sequence for hiaHandle, and the
                // wrapped programming service then executes it against the same audiology handle.
                var instructions = new WriteTransactionInstructions(side, writeContentTypes, writeOptions);
                var firmwareWriteTaskSequence = hiaHandle.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(hiaHandle, instructions);
                _ProgrammingService.WriteTransaction(audiologyHandle, firmwareWriteTaskSequence);
            }

            // Applies the parameter defaults that match the new role. Any enum value other than
            // the three listed leaves the parameters as they were, but the final write below still
            // runs.
            switch (crosBiCrosDeviceType)
            {
                case CrosBiCrosDeviceType.NoCrosOrBiCros:
                    CommonAdjustmentFunctions.Tesla.SetDefaultParamForHearingAid(audiologyInstrumentBase);
                    break;
                case CrosBiCrosDeviceType.Receiver:
                    CommonAdjustmentFunctions.Tesla.SetDefaultParamForReceiver(audiologyInstrumentBase);
                    break;
                case CrosBiCrosDeviceType.Transmitter:
                    CommonAdjustmentFunctions.Tesla.SetDefaultParamForTransmitter(audiologyInstrumentBase);
                    break;
            }

            if (changingToNone)
            {
                // Pair and E2E pair addresses are cleared only when switching to none. This
                // happens after the defaults are applied and before the final write.
                audiologyInstrument.InvalidatePairAddress();
                audiologyInstrument.InvalidateE2EPairAddress();
            }

            // The final write runs whenever the handle checks pass. It covers the fitting MDA,
            // wireless configuration, global parameters, all six memory parameter blocks and the
            // indicator blocks, so the defaults set above reach the aid in a single
            // WriteTransaction call.
            var updateWritedContentTypes = InstrumentContentTypes.FittingMda
                                           | InstrumentContentTypes.Wireless_Configuration
                                           | InstrumentContentTypes.GlobalParameters
                                           | InstrumentContentTypes.Memory1Parameters
                                           | InstrumentContentTypes.Memory2Parameters
                                           | InstrumentContentTypes.Memory3Parameters
                                           | InstrumentContentTypes.Memory4Parameters
                                           | InstrumentContentTypes.Memory5Parameters
                                           | InstrumentContentTypes.Memory6Parameters
                                           | InstrumentContentTypes.IndicatorBlocks;

            var updatedWriteOptions = InstrumentWriteOptions.EnableDisableDspRuntime;

            // Uses the same EnableDisableDspRuntime option as the earlier fitting-MDA-only write.
            // Both transactions are captured through the handle's FirmwareDefinitionSupport and
            // executed by _ProgrammingService.
            var updateInstructions = new WriteTransactionInstructions(side, updateWritedContentTypes, updatedWriteOptions);
            var updateFirmwareWriteTaskSequence = hiaHandle.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(hiaHandle, updateInstructions);
            _ProgrammingService.WriteTransaction(audiologyHandle, updateFirmwareWriteTaskSequence);
        }

        /// <summary>
        /// Gets the content type for "Branding" or "Support Information" that is written
        /// during Programming Service WriteFileData (not Release Upgrade or Restore Factory) in the branding step.
        /// </summary>
        protected override InstrumentContentTypes BrandingContentType => InstrumentContentTypes.TeslaBranding;

        /// <summary>
        /// Reads specified blocks based on support for Tesla SKUs.
        /// </summary>
        /// <param name="hiaInstrumentHandle">HiaInstrumentHandle</param>
        /// <param name="capabilities">TatraBrandCapabilities</param>
        /// <param name="engineeringInstrument">EngineeringInstrument</param>
        protected override void ReadBrandingParameters(HiaAudiologyInstrumentHandle hiaInstrumentHandle, BrandCapabilities capabilities, EngineeringInstrument engineeringInstrument)
        {
            // Read these in order of publication, rather than actually putting them in memory alphabetical order in the file.
            FirmwareConfig firmwareConfig = engineeringInstrument.Firmware.FirmwareConfig;
            // Every read in this method uses the same engineering handle, goes into
            // engineeringInstrument.FirmwareData and uses the service's ChecksumOnRead setting.
            // The reads run one after another in the order listed, so an exception from any read
            // skips the remaining ones.
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.BASIC_FRAMEWORK, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.MDAv9, _ProgrammingService.ChecksumOnRead); // just read it to initialize, default value in config is not accurate.
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.MDAv12, _ProgrammingService.ChecksumOnRead); // just read it to initialize, default value in config is not accurate.
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.MDAv13, _ProgrammingService.ChecksumOnRead);
            // The fitting breaking version decides which of two blocks is read. A value of 13 or
            // more reads MDAv30, while 12 or less, including 12 itself, reads MDAv28.
            if (firmwareConfig.FittingBreakingVersion > 12)
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.MDAv30, _ProgrammingService.ChecksumOnRead); 
            }
            else
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.MDAv28, _ProgrammingService.ChecksumOnRead); 
            }

            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.FittingMda, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.ModelID, _ProgrammingService.ChecksumOnRead);
            // The FFU, REM and maximum OCL threshold blocks are read only when the brand
            // capabilities report support. A SKU without them leaves those blocks in FirmwareData
            // as they were.
            if (capabilities.FFU)
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.FFU, _ProgrammingService.ChecksumOnRead); // 3.0 Tatra
            }

            if (capabilities.REM)
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.REM, _ProgrammingService.ChecksumOnRead); 
            }

            if (capabilities.MaxOCLThresholds)
            {
                _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.MAX_OCL_THRESHOLDS, _ProgrammingService.ChecksumOnRead); // 3.0 Tatra
            }

            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.SignalProcessingOptions, _ProgrammingService.ChecksumOnRead);
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.IndicatorBlocks, _ProgrammingService.ChecksumOnRead);
            // After the wireless configuration is read, both branches below set that block's
            // parameters back to their defaults. The wired-product branch does this directly. The
            // other branch does it inside FillWirelessDiscoveryMdaBlock, which then rebuilds the
            // discovery entries.
            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.WIRELESS_CONFIGURATION, _ProgrammingService.ChecksumOnRead);
            if (capabilities.WirelessFirmwareButWiredProduct)
            {
                engineeringInstrument.ParamValues.SetParametersToDefault(MemoryTypeID
                    .WIRELESS_CONFIGURATION);
            }
            else
            {
                this.FillWirelessDiscoveryMdaBlock(engineeringInstrument);
            }

            _instrumentProgrammer.Read(hiaInstrumentHandle.EngineeringHandle, engineeringInstrument.FirmwareData, MemoryTypeID.IDENTITY, _ProgrammingService.ChecksumOnRead);
        }

        /// <summary>
        /// Generates a SSI tone for Tesla products
        /// </summary>
        /// <param name="side">Left or Right</param>
        /// <param name="ei">The instrument that will produce the tone</param>
        /// <param name="hiaHandle">Instrument handle</param>
        /// <param name="toneSequenceType">The tone index</param>
        /// <param name="sineGeneratorEnable">Enable single tone generation</param>
        /// <param name="uniqueToneEnable">Enable unique tone</param>
        /// <param name="toneIdx">The tone index</param>
        /// <param name="toneFreq">The tone frequency</param>
        /// <param name="toneChIdx">The tone channel index</param>
        /// <param name="level">The gain in dB</param>
        /// <param name="pulseCnt">The number of pulses</param>
        protected override void PlaySSITone(Side side, HIAInstrument ei, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType, double sineGeneratorEnable, double uniqueToneEnable, double toneIdx, double toneFreq, double toneChIdx, double level, double pulseCnt)
        {
            // This overload has no cue settings. It forwards every argument unchanged and passes
            // 0.0 for both cue enable and post-cue enable, so these tones play with no cue before
            // or after. The call is virtual, so a derived class that overrides the
            // thirteen-argument overload changes this path as well.
            this.PlaySSITone(side, ei, hiaHandle, toneSequenceType, sineGeneratorEnable, uniqueToneEnable, toneIdx, toneFreq, toneChIdx, level, pulseCnt, 0.0, 0.0);
        }

        /// <summary>
        /// Generates a SSI tone for Tesla products, including the cue settings
        /// </summary>
        /// <param name="side">Left or Right</param>
        /// <param name="ei">The instrument that will produce the tone</param>
        /// <param name="hiaHandle">Instrument handle</param>
        /// <param name="toneSequenceType">The tone index</param>
        /// <param name="sineGeneratorEnable">Enable single tone generation</param>
        /// <param name="uniqueToneEnable">Enable unique tone</param>
        /// <param name="toneIdx">The tone index</param>
        /// <param name="toneFreq">The tone frequency</param>
        /// <param name="toneChIdx">The tone channel index</param>
        /// <param name="level">The gain in dB</param>
        /// <param name="pulseCnt">The number of pulses</param>
        /// <param name="cueEnable">Whether Cue Should Play or not</param>
        /// <param name="postCueEnable">Whether Post Cue Should Play or not</param>
        protected virtual void PlaySSITone(Side side, HIAInstrument ei, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType, double sineGeneratorEnable, double uniqueToneEnable, double toneIdx, double toneFreq, double toneChIdx, double level, double pulseCnt, double cueEnable, double postCueEnable)
        {
            // Sets the tone parameters before calling the indicator
            this.PlaySSIToneSetParams(side, ei, hiaHandle, toneSequenceType, sineGeneratorEnable, uniqueToneEnable, toneIdx, toneFreq, toneChIdx, level, pulseCnt, cueEnable, postCueEnable);

            // Play the tone sequence
            this.PlayIndicator(side, hiaHandle, toneSequenceType);
        }

        /// <summary>
        /// Set the SSI tone parameters for the Tesla Product
        /// </summary>
        /// <param name="side">Left or Right</param>
        /// <param name="ei">The instrument that will produce the tone</param>
        /// <param name="hiaHandle">Instrument handle</param>
        /// <param name="toneSequenceType">Type of Tone</param>
        /// <param name="sineGeneratorEnable">Enable single tone generation</param>
        /// <param name="uniqueToneEnable">Enable unique tone</param>
        /// <param name="toneIdx">The tone index</param>
        /// <param name="freq">The tone frequency</param>
        /// <param name="chIdx">The tone channel index</param>
        /// <param name="sineGeneratorLevel">The gain in dB</param>
        /// <param name="pulseCnt">The number of pulses</param>
        /// <param name="cueEnable">Whether Cue Should Play or not</param>
        /// <param name="postCueEnable">Whether Post Cue Should Play or not</param>
        protected virtual void PlaySSIToneSetParams(Side side, HIAInstrument ei, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType, double sineGeneratorEnable, double uniqueToneEnable, double toneIdx, double freq, double chIdx, double sineGeneratorLevel, double pulseCnt, double cueEnable, double postCueEnable)
        {
            // All eleven values go into the IndicatorBlockOptions memory through ei.SetParamValue.
            // The caller's values pass through unchanged, except the two flags fixed below.
            ei.SetParamValue(MemoryTypeID.IndicatorBlockOptions, ParamIdentifier.UniqueToneEnable, uniqueToneEnable);
            ei.SetParamValue(MemoryTypeID.IndicatorBlockOptions, ParamIdentifier.SineGeneratorEnable, sineGeneratorEnable);
            ei.SetParamValue(MemoryTypeID.IndicatorBlockOptions, ParamIdentifier.ToneChIndex, chIdx);
            ei.SetParamValue(MemoryTypeID.IndicatorBlockOptions, ParamIdentifier.DefinedToneFrequency, freq);
            ei.SetParamValue(MemoryTypeID.IndicatorBlockOptions, ParamIdentifier.SineGeneratorLevel, sineGeneratorLevel);
            ei.SetParamValue(MemoryTypeID.IndicatorBlockOptions, ParamIdentifier.ToneIndex, toneIdx);
            ei.SetParamValue(MemoryTypeID.IndicatorBlockOptions, ParamIdentifier.TonePulseCount, pulseCnt);
            // ToneEnFlag and ToneUnEnFlag are always set to 1 here, whatever the caller passed.
            // The voice notification path sets ToneUnEnFlag to 0 instead, so the value in the
            // model depends on which path ran last.
            ei.SetParamValue(MemoryTypeID.IndicatorBlockOptions, ParamIdentifier.ToneEnFlag, 1);
            ei.SetParamValue(MemoryTypeID.IndicatorBlockOptions, ParamIdentifier.ToneUnEnFlag, 1);
            ei.SetParamValue(MemoryTypeID.IndicatorBlockOptions, ParamIdentifier.CueEnable, cueEnable);
            ei.SetParamValue(MemoryTypeID.IndicatorBlockOptions, ParamIdentifier.PostCueEnable, postCueEnable);
        }

        /// <summary>
        /// Generates a SSI Voice Notification for Tesla Products
        /// </summary>
        /// <param name="side">Left or Right</param>
        /// <param name="ei">The instrument that will produce the voice notification</param>
        /// <param name="hiaHandle">Instrument handle</param>
        /// <param name="toneSequenceType">Type of Tone</param>
        /// <param name="speechIndex">The Speech Prompt</param>
        /// <param name="speechLevelThreshold">Speech Prompt level</param>
        /// <param name="cueIndicatorIndex">The Cue Index</param>
        /// <param name="cueIndicatorLevelThreshold">The Cue Level</param>
        /// <param name="cueEnable">Whether Cue Should Play or not</param>
        private void PlaySSIVoiceNotification(Side side, HIAInstrument ei, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType, double speechIndex, double speechLevelThreshold, double cueIndicatorIndex, double cueIndicatorLevelThreshold, double cueEnable)
        {
            // Forwards to the ten-argument overload with post-cue enable fixed at 0.
            this.PlaySSIVoiceNotification(side, ei, hiaHandle, toneSequenceType, speechIndex, speechLevelThreshold, cueIndicatorIndex, cueIndicatorLevelThreshold, cueEnable, 0);
        }

        /// <summary>
        /// Generates a SSI Voice Notification for Tesla Products
        /// </summary>
        /// <param name="side">Left or Right</param>
        /// <param name="ei">The instrument that will produce the voice notification</param>
        /// <param name="hiaHandle">Instrument handle</param>
        /// <param name="toneSequenceType">Type of Tone</param>
        /// <param name="speechIndex">The Speech Prompt</param>
        /// <param name="speechLevelThreshold">Speech Prompt level</param>
        /// <param name="cueIndicatorIndex">The Cue Index</param>
        /// <param name="cueIndicatorLevelThreshold">The Cue Level</param>
        /// <param name="cueEnable">Whether Cue Should Play or not</param>
        /// <param name="postCueEnable">Whether Post Cue Should Play or not</param>
        private void PlaySSIVoiceNotification(Side side, HIAInstrument ei, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType, double speechIndex, double speechLevelThreshold, double cueIndicatorIndex, double cueIndicatorLevelThreshold, double cueEnable, double postCueEnable)
        {
            // Sets the Voice Notification parameters before calling the indicator
            this.PlaySSIVoiceNotificationSetParams(ei, speechIndex, speechLevelThreshold, cueIndicatorIndex, cueIndicatorLevelThreshold, cueEnable, postCueEnable);

            // Play the tone sequence
            this.PlayIndicator(side, hiaHandle, toneSequenceType);
        }

        /// <summary>
        /// Set a SSI Voice Notification parameters for the Tesla Product
        /// </summary>
        /// <param name="ei">The instrument that will produce the voice notification</param>
        /// <param name="speechIndex">Speech Index</param>
        /// <param name="speechLevelThreshold">Speech Level Threshold</param>
        /// <param name="cueIndicatorIndex">The Cue Index</param>
        /// <param name="cueIndicatorLevelThreshold">The Cue Level Threshold</param>
        /// <param name="cueEnable">Whether Cue Should Play or not</param>
        /// <param name="postCueEnable">Whether Post Cue Should play or not</param>
        private void PlaySSIVoiceNotificationSetParams(HIAInstrument ei, double speechIndex, double speechLevelThreshold, double cueIndicatorIndex, double cueIndicatorLevelThreshold, double cueEnable, double postCueEnable)
        {
            // set unique tone to false
            ei.SetParamValue(
                MemoryTypeID.IndicatorBlockOptions, 
                ParamIdentifier.ToneUnEnFlag,
                0);

            // set the speech prompt index
            ei.SetParamValue(
                MemoryTypeID.IndicatorBlockOptions, 
                ParamIdentifier.SpeechIndex,
                speechIndex);

            // set the speech prompt level
            ei.SetParamValue(
                    MemoryTypeID.IndicatorBlockOptions, 
                    ParamIdentifier.SpeechLevel,
                    speechLevelThreshold);

            // The cue index to set so they appear before the speech prompt
            ei.SetParamValue(
                    MemoryTypeID.IndicatorBlockOptions, 
                    ParamIdentifier.CueEnable,
                    cueEnable);

            // The post cue index to set so they appear after the speech prompt
            ei.SetParamValue(
                MemoryTypeID.IndicatorBlockOptions, 
                ParamIdentifier.PostCueEnable,
                postCueEnable);

            // set the cue index level
            ei.SetParamValue(
                    MemoryTypeID.IndicatorBlockOptions, 
                    ParamIdentifier.CueIndex,
                    cueIndicatorIndex);

            // set the cue index level
            ei.SetParamValue(
                    MemoryTypeID.IndicatorBlockOptions, 
                    ParamIdentifier.CueLevelThreshold,
                    cueIndicatorLevelThreshold);

            // set sineGeneratorEnable to true
            ei.SetParamValue(
                MemoryTypeID.IndicatorBlockOptions, 
                ParamIdentifier.SineGeneratorEnable,
                1);
        }

        /// <summary>
        /// Generate a Tone Sequence.
        /// </summary>
        /// <param name="side">The <see cref="Side"/> (Left or Right) for the tone.  Some platforms require different tones on each instrument.</param>
        /// <param name="audiologyHandle">A handle to the target instrument.</param>
        /// <param name="ai">An <see cref="IAudiologyInstrument"/>, which is a mated pair of instruments.</param>
        /// <param name="toneSequence">The <see cref="ToneSequence"/> to generate.</param>
        public override void GenerateToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, ToneSequence toneSequence)
        {
            // Converts the public ToneSequence into the type PlayIndicator needs. It is computed
            // once and reused by every branch below, while the default branch passes the original
            // toneSequence to the base class instead.
            ToneSequenceType toneSequenceType = _ProgrammingService.ConvertToneSequenceTypes(toneSequence);
            // These are hard casts, so a handle or instrument of another type throws
            // InvalidCastException before any tone parameter is touched.
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            HIAInstrument hia = (HIAInstrument)ai;

            // tesla branch of void HIAProgrammingService.GenerateToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, ToneSequence toneSequence)
            switch (toneSequence)
            {
                // The change complete and change failed tones each read their own enable flags,
                // tone index, frequency, channel index and level from MDAv16. They pass a pulse
                // count of 0.0 plus their stored cue and post-cue flags to the thirteen-argument
                // PlaySSITone.
                case ToneSequence.ChangeCompleteTone:
                    this.PlaySSITone(
                        side, 
                        hia, 
                        hiaHandle,
                        toneSequenceType,
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCompleteToneEnFlag, 0), 
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCompleteToneUnEnFlag, 0), 
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCompleteToneIndex, 0), 
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCompleteToneFrequency, 0), 
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCompleteToneChIndex, 0), 
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCompleteToneLevelThreshold, 0), 
                        0.0,
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCompleteCueEnable),
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCompletePostCueEnable));
                    break;
                case ToneSequence.ChangeFailedTone:
                    this.PlaySSITone(
                        side, 
                        hia, 
                        hiaHandle,
                        toneSequenceType,
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeFailedToneEnFlag, 0), 
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeFailedToneUnEnFlag, 0), 
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeFailedToneIndex, 0), 
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeFailedToneFrequency, 0), 
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeFailedToneChIndex, 0), 
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeFailedToneLevelThreshold, 0), 
                        0.0,
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeFailedCueEnable),
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeFailedPostCueEnable));
                    break;
                
                // Both voice cases share the ChangeCueIndex and ChangeCueLevelThreshold values.
                // They differ only in speech index, speech level and cue flags, which come from
                // the complete or failed parameter set.
                case ToneSequence.ChangeCompleteVoice:
                    this.PlaySSIVoiceNotification(
                        side,
                        hia,
                        hiaHandle,
                        toneSequenceType,
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCompleteSpeechIndex, 0),
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCompleteSpeechLevelThreshold, 0),
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCueIndex, 0),
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCueLevelThreshold, 0), 
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCompleteCueEnable, 0),
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCompletePostCueEnable));
                    break;
                case ToneSequence.ChangeFailedVoice:
                    this.PlaySSIVoiceNotification(
                        side, 
                        hia, 
                        hiaHandle,
                        toneSequenceType,
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeFailedSpeechIndex, 0),
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeFailedSpeechLevelThreshold, 0),
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCueIndex, 0),
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeCueLevelThreshold, 0),
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeFailedCueEnable, 0),
                        hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.ChangeFailedPostCueEnable, 0));
                    break;
                
                // Each kind of tinnitus request shares a branch with the matching volume control
                // request. The index and level parameter identifiers are looked up by name through
                // GetParameterForVCorTinnitusIndicatorTones, so the instrument decides which
                // MDAv16 entries either request reads.
                case ToneSequence.TinnitusMaxBeepTones:
                case ToneSequence.VolumeControlMaxBeepTones:
                    {
                        var maxSweepIndex = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("VCMaxBeepTonesIndex"), 0);
                        var maxSweepLevel = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("VCMaxBeepTonesLevel"), 0);
                        var maxSweepVoiceVolCtrlLevel = hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.VCMaxTonesAttenuationCap, 0);
                        // Any stored cap below 93.0 or above 4000.0 is replaced by 1000.0. For
                        // example, 50 becomes 1000, 2500 stays 2500 and 4500 becomes 1000. The
                        // resulting value is passed in the tone frequency position of PlaySSITone.
                        maxSweepVoiceVolCtrlLevel = maxSweepVoiceVolCtrlLevel < 93.0 || maxSweepVoiceVolCtrlLevel > 4000.0 ? 1000.0 : maxSweepVoiceVolCtrlLevel;
                        const double SineGeneratorFlag = 1.0;
                        // Plays with the sine generator on, unique tone off, channel index 1 and a
                        // pulse count of 4.0. Cue and post-cue default to 0.0 through the
                        // eleven-argument overload.
                        this.PlaySSITone(side, hia, hiaHandle, toneSequenceType, SineGeneratorFlag, 0.0, maxSweepIndex, maxSweepVoiceVolCtrlLevel, 1, maxSweepLevel, 4.0);
                        break;
                    }

                case ToneSequence.TinnitusMinBeepTones:
                case ToneSequence.VolumeControlMinBeepTones:
                    {
                        var minSweepIndex = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("VCMinBeepTonesIndex"), 0);
                        var minSweepLevel = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("VCMinBeepTonesLevel"), 0);
                        var minSweepVoiceVolCtrlLevel = hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.VCMinTonesAttenuationCap, 0);
                        // Uses the same 93.0 to 4000.0 range check with a 1000.0 fallback as the
                        // maximum case, so a stored 0 plays with 1000.
                        minSweepVoiceVolCtrlLevel = minSweepVoiceVolCtrlLevel < 93.0 || minSweepVoiceVolCtrlLevel > 4000.0 ? 1000.0 : minSweepVoiceVolCtrlLevel;
                        const double SineGeneratorFlag = 1;
                        this.PlaySSITone(side, hia, hiaHandle, toneSequenceType, SineGeneratorFlag, 0.0, minSweepIndex, minSweepVoiceVolCtrlLevel, 1, minSweepLevel, 0.0);
                        break;
                    }

                case ToneSequence.TinnitusIntermediateBeepTones:
                case ToneSequence.VolumeControlIntermediateBeepTones:
                    {
                        var intermediateIndex = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("VCIntermediateBeepTonesIndex"), 0);
                        var intermediateLevel = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("VCIntermediateBeepTonesLevel"), 0);
                        var intermediateVoiceVolCtrlLevel = hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.VCIntermediateTonesAttenuationCap, 0);
                        intermediateVoiceVolCtrlLevel = intermediateVoiceVolCtrlLevel < 93.0 || intermediateVoiceVolCtrlLevel > 4000.0 ? 1000.0 : intermediateVoiceVolCtrlLevel;
                        const double SineGeneratorFlag = 1;
                        // Intermediate steps use the same fixed flags as the minimum case,
                        // including a pulse count of 0.0. Only the looked-up parameter names
                        // differ.
                        this.PlaySSITone(side, hia, hiaHandle, toneSequenceType, SineGeneratorFlag, 0.0, intermediateIndex, intermediateVoiceVolCtrlLevel, 1, intermediateLevel, 0.0);
                        break;
                    }

                case ToneSequence.TinnitusLimitTones:
                case ToneSequence.VolumeControlLimitTones:
                    {
                        // Limit tones look up parameters named with the VolumeControlBeepTones
                        // prefix instead of the VC prefix used above. They play with a pulse count
                        // of 2.0.
                        var limitIndex = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("VolumeControlBeepTonesIndex"), 0);
                        var limitLevel = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("VolumeControlBeepTonesLevel"), 0);
                        var limitVoiceVolCtrlLevel = hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.VolumebeepTonesAttenuationCap, 0);
                        limitVoiceVolCtrlLevel = limitVoiceVolCtrlLevel < 93.0 || limitVoiceVolCtrlLevel > 4000.0 ? 1000.0 : limitVoiceVolCtrlLevel;
                        const double SineGeneratorFlag = 1.0;
                        this.PlaySSITone(side, hia, hiaHandle, toneSequenceType, SineGeneratorFlag, 0.0, limitIndex, limitVoiceVolCtrlLevel, 1, limitLevel, 2.0);
                        break;
                    }

                // The streaming beep, stream stop and both auxiliary tones take every tone setting
                // straight from MDAv16 with no range check. They always pass a pulse count of 0.0,
                // and their cue flags default to 0.0.
                case ToneSequence.StreamingBeepSequence:
                    {
                        this.PlaySSITone(
                            side, 
                            hia, 
                            hiaHandle,
                            toneSequenceType,
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.TxBeepTonesSineGeneratorEnable, 0), 
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.TxBeepTonesUniqueToneEnable, 0), 
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.TxBeepTonesToneIndex, 0), 
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.TxBeepTonesToneFrequency, 0), 
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.TxBeepTonesToneChIndex, 0), 
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.TxBeepTonesSineGeneratorLevel, 0), 
                            0.0);
                        break;
                    }

                case ToneSequence.StreamStopTone:
                    {
                        this.PlaySSITone(
                            side,
                            hia,
                            hiaHandle,
                            toneSequenceType,
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.StreamStopToneSineGeneratorEnable, 0),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.StreamStopToneUniqueToneEnable, 0),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.StreamStopToneToneIndex, 0),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.StreamStopToneToneFrequency, 0),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.StreamStopToneToneChIndex, 0),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.StreamStopToneSineGeneratorLevel, 0),
                            0.0);
                        break;
                    }

                case ToneSequence.AuxiliaryTone1:
                    {
                        this.PlaySSITone(
                            side,
                            hia,
                            hiaHandle,
                            toneSequenceType,
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.AuxiliaryTone1SineGeneratorEnable),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.AuxiliaryTone1UniqueToneEnable),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.AuxiliaryTone1ToneIndex),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.AuxiliaryTone1ToneFrequency),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.AuxiliaryTone1ToneChIndex),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.AuxiliaryTone1SineGeneratorLevel),
                            0.0);
                        break;
                    }

                case ToneSequence.AuxiliaryTone2:
                    {
                        this.PlaySSITone(
                            side,
                            hia,
                            hiaHandle,
                            toneSequenceType,
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.AuxiliaryTone2SineGeneratorEnable),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.AuxiliaryTone2UniqueToneEnable),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.AuxiliaryTone2ToneIndex),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.AuxiliaryTone2ToneFrequency),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.AuxiliaryTone2ToneChIndex),
                            hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.AuxiliaryTone2SineGeneratorLevel),
                            0.0);
                        break;
                    }

                // Tinnitus indicator tones use their own attenuation parameters, with the same
                // 93.0 to 4000.0 check and 1000.0 fallback, and the named constants just label the
                // fixed arguments. Pulse counts differ by kind: 4.0 for max, 2.0 for home, and 0.0
                // for step and min.
                case ToneSequence.TinnitusMaxIndicatorTones:
                    {
                        var maxSweepIndex = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("TinnitusMaxIndicatorTonesIndex"), 0);
                        var maxSweepLevel = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("TinnitusMaxIndicatorTonesLevel"), 0);
                        var maxSweepRelVolLevel = hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.TinnitusMaxTonesAttenuation, 0);
                        maxSweepRelVolLevel = maxSweepRelVolLevel < 93.0 || maxSweepRelVolLevel > 4000.0 ? 1000.0 : maxSweepRelVolLevel;
                        
                        const double SineGeneratorFlag = 1.0;
                        const double UniqueToneFlag = 0.0;
                        const double PulseCount = 4.0;
                        const double ToneChIndex = 1.0;
                        this.PlaySSITone(side, hia, hiaHandle, toneSequenceType, SineGeneratorFlag, UniqueToneFlag, maxSweepIndex, maxSweepRelVolLevel, ToneChIndex, maxSweepLevel, PulseCount);
                        break;
                    }

                case ToneSequence.TinnitusHomeIndicatorTones:
                    {
                        var homeIndex = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("TinnitusHomeIndicatorTonesIndex"), 0);
                        var homeLevel = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("TinnitusHomeIndicatorTonesLevel"), 0);
                        var homeRelVolLevel = hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.TinnitusHomeTonesAttenuation, 0);
                        homeRelVolLevel = homeRelVolLevel < 93.0 || homeRelVolLevel > 4000.0 ? 1000.0 : homeRelVolLevel;
                        
                        const double SineGeneratorFlag = 1.0;
                        const double UniqueToneFlag = 0.0;
                        const double PulseCount = 2.0;
                        const double ToneChIndex = 1.0;
                        this.PlaySSITone(side, hia, hiaHandle, toneSequenceType, SineGeneratorFlag, UniqueToneFlag, homeIndex, homeRelVolLevel, ToneChIndex, homeLevel, PulseCount);
                        break;
                    }

                case ToneSequence.TinnitusStepIndicatorTones:
                    {
                        var stepIndex = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("TinnitusStepIndicatorTonesIndex"), 0);
                        var stepLevel = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("TinnitusStepIndicatorTonesLevel"), 0);
                        var stepRelVolLevel = hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.TinnitusStepTonesAttenuation, 0);
                        stepRelVolLevel = stepRelVolLevel < 93.0 || stepRelVolLevel > 4000.0 ? 1000.0 : stepRelVolLevel;
                        
                        const double SineGeneratorFlag = 1.0;
                        const double UniqueToneFlag = 0.0;
                        const double PulseCount = 0.0;
                        const double ToneChIndex = 1.0;
                        PlaySSITone(side, hia, hiaHandle, toneSequenceType, SineGeneratorFlag, UniqueToneFlag, stepIndex, stepRelVolLevel, ToneChIndex, stepLevel, PulseCount);
                        break;
                    }

                case ToneSequence.TinnitusMinIndicatorTones:
                    {
                        var minSweepIndex = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("TinnitusMinIndicatorTonesIndex"), 0);
                        var minSweepLevel = hia.GetParamValue(MemoryTypeID.MDAv16, hia.GetParameterForVCorTinnitusIndicatorTones("TinnitusMinIndicatorTonesLevel"), 0);
                        var minSweepRelVolLevel = hia.GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.TinnitusMinTonesAttenuation, 0);
                        minSweepRelVolLevel = minSweepRelVolLevel < 93.0 || minSweepRelVolLevel > 4000.0 ? 1000.0 : minSweepRelVolLevel;
                        
                        const double SineGeneratorFlag = 1.0;
                        const double UniqueToneFlag = 0.0;
                        const double PulseCount = 0.0;
                        const double ToneChIndex = 1.0;
                        this.PlaySSITone(side, hia, hiaHandle, toneSequenceType, SineGeneratorFlag, UniqueToneFlag, minSweepIndex, minSweepRelVolLevel, ToneChIndex, minSweepLevel, PulseCount);
                        break;
                    }

                // Any sequence not listed above is passed unchanged to the base class
                // implementation.
                default:
                    {
                        // Hand it off to base class.
                        base.GenerateToneSequence(side, audiologyHandle, ai, toneSequence);
                        break;
                    }
            }
        }

        /// <summary>
        /// Generates a Demonstration Memory tone.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="audiologyHandle"></param>
        /// <param name="ai"></param>
        /// <param name="memoryToneIndex"></param>
        public override void GenerateDemoMemoryToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, int memoryToneIndex)
        {
            // Demo memory tones always convert the fixed DemoMemoryTone value rather than a
            // caller-supplied sequence. PlayToneSequenceNormal receives the memory tone index
            // unchanged, and no parameter values are set in this class before that call.
            var toneSequenceType = _ProgrammingService.ConvertToneSequenceTypes(ToneSequence.DemoMemoryTone);
            var hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            var hia = (HIAInstrument)ai;
            PlayToneSequenceNormal(side, hiaHandle, hia, toneSequenceType, memoryToneIndex);
        }

        /// <summary>
        /// Stops a custom tone.  There used to be StopCustomTone, but both StopChangeCompleteTone and StopCustomTone now call StopCustomTone.
        /// </summary>
        /// <param name="side">side</param>
        /// <param name="audiologyHandle">audiologyHandle</param>
        /// <param name="audiologyInstrument">audiologyInstrument</param>
        public override void StopCustomTone(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument audiologyInstrument)
        {
            // The audiology instrument is cast to HIAInstrument and then to EngineeringInstrument,
            // so it must be both. The engineering instrument is needed to get the instrument
            // command object below.
            var engineeringInstrument = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;
            var hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            var instrumentHandle = hiaHandle.EngineeringHandle;
            var firmwareCommands = _instrumentProgrammer.GetFirmwareCommands(instrumentHandle);

            // The firmware is asked whether it supports StopCustomToneSequence before anything is
            // sent. When it does not, a NotImplementedException is thrown, so callers of this
            // method must handle that exception for firmware without the command.
            if (firmwareCommands.IsCommandSupported(FirmwareCommand.StopCustomToneSequence))
            {
                InstrumentCommands instrumentCommands = _instrumentProgrammer.GetInstrumentCommand(instrumentHandle, engineeringInstrument);
                instrumentCommands.StopAcousticToneSequence();
            }
            else
            {
                throw new NotImplementedException("The firmware version of this hearing aid does not support custom tone generation.  You must have FW 1.17 or higher for StopAcousticToneSequence.");
            }
        }

        /// <summary>
        /// Fills the Wireless Discovery Id MDA block with values for UPN, Serial Number, and CAL Variables
        /// </summary>
        /// <param name="engineeringInstrument">The instrument used to access the config for the Wireless Discovery MDA and the Identity MDA</param>
        internal virtual void FillWirelessDiscoveryMdaBlock(EngineeringInstrument engineeringInstrument)
        {
            // channelIndex is passed by reference through the identity, fitting MDA and
            // additional-information steps, so each step writes its records at the index the
            // previous step left. PopulateAdditionalInformationEntries adds one more record and
            // advances the index by one.
            int channelIndex = 0;  // oddly, 1 based form of this number is somewhere in the actual packet data somewhere...ugh

            // Starting from defaults means any wireless configuration value not populated below
            // keeps its default rather than the value read from the aid.
            engineeringInstrument.ParamValues.SetParametersToDefault(MemoryTypeID.WIRELESS_CONFIGURATION);

            bool useOldAppProtocol;
            {
                // The DisableMDAv16Support application setting selects the old protocol only when
                // it is present and true. A missing setting gives null, which selects the new
                // protocol.
                bool? useOldAppProtocolOverride = SDKAppSettings.GetAppSettingBool("DisableMDAv16Support");
                useOldAppProtocol = useOldAppProtocolOverride ?? false;
            }

            if (!useOldAppProtocol)
            {
                // enable support for Connexx 8.5: use MDAv16 for IdentityMDA values, and add new wireless items to FittingMda array
                HIAProgrammingService.IdentityMDAWirelessDiscoveryPacketDataMappings = new List<WirelessDiscoveryPacketDataMapping>
                                                                                           {
                                                                                               new WirelessDiscoveryPacketDataMapping(2, 16)
                                                                                           };
            }

            _ProgrammingService.PopulateIdentityMDAEntries(engineeringInstrument, ref channelIndex);

            if (!useOldAppProtocol)
            {
                HIAProgrammingService.FittingMDAWirelessDiscoveryPacketDataMappings = new List<WirelessDiscoveryPacketDataMapping>
                                                                                          {
                                                                                              new WirelessDiscoveryPacketDataMapping(3, 45)
                                                                                          };
            }

            _ProgrammingService.PopulateFittingMDAEntries(engineeringInstrument, ref channelIndex);

            // populate additional items for compatibility (we changed mems for MDA block and indicator index changed
            PopulateAdditionalInformationEntries(engineeringInstrument, ref channelIndex);

            // NumRecords is written last, after all population steps: 6 for the old protocol and 9
            // otherwise.
            engineeringInstrument.SetParamValue(MemoryTypeID.WIRELESS_CONFIGURATION, ParamIdentifier.NumRecords, 0, (useOldAppProtocol ? 6 : 9));
        }

        /// <summary>
        /// Populates the new single entry in the Wireless_MediaType MDA that indicates where to find Indicator Block 50
        /// </summary>
        /// <param name="engineeringInstrument">The instrument used to look up the information to write into the wireless MDA</param>
        /// <param name="channelIndex">A reference type that gets incremented after each entry added - mems_block[channel_index]</param>
        internal virtual void PopulateAdditionalInformationEntries(EngineeringInstrument engineeringInstrument, ref int channelIndex)
        {
            // this is where new items will go
            var wirelessMdaNumEntries = 4;
            // Finds the ToneGenPulseCount parameter definition in IndicatorBlock50 and that
            // block's entry in the firmware data's memory block collection.
            var irIndexParam = engineeringInstrument.FirmwareData.GetParamDefinition(MemoryTypeID.IndicatorBlock50, ParamIdentifier.ToneGenPulseCount, 0);
            var irControlBlock = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.IndicatorBlock50);
            var irControlBlockSpec = irControlBlock.GetParentBlockSpecification();
            // The parameter's BlockAddressPlusOffset is converted with CalcParentAddress and then
            // shifted by the parent specification's BaseInstrumentAddress. The result is written
            // as the control block pointer; for example, a converted 0x40 with a base of 0x2000
            // gives 0x2040.
            var irIndexAgainsControlBlock = irControlBlock.CalcParentAddress(irIndexParam.BlockAddressPlusOffset);
            irIndexAgainsControlBlock += irControlBlockSpec.BaseInstrumentAddress;

            engineeringInstrument.SetParamValue(
                MemoryTypeID.WIRELESS_CONFIGURATION,
                ParamIdentifier.WirelessMedtype_Control_Block_Pointer,
                channelIndex,
                irIndexAgainsControlBlock);

            engineeringInstrument.SetParamValue(
                MemoryTypeID.WIRELESS_CONFIGURATION,
                ParamIdentifier.WirelessMedtype_Control_Block_Size,
                channelIndex,
                wirelessMdaNumEntries);

            // The pointer and the size of 4 go into the same record at channelIndex. The index is
            // then advanced by one so that a later writer uses the next record.
            channelIndex++;
        }

        /// <summary>
        /// Applies model corrections to RTD for Tatra Products
        /// </summary>
        /// <param name="side">The side of the instrument for which data will be corrected.</param>
        /// <param name="audiologyInstrument">The instrument pair.</param>
        /// <param name="uncorrectedRTD">The uncorrected RTD</param>
        /// <param name="currentMemoryIndex">The value selected in Memory and Controls</param>
        /// <param name="isSpeedPort">Whether or not RTD is being collected over IR.</param>
        /// <returns></returns>
        public override IRealTimeData ApplyModelCorrectionsToRealTimeData(Side side, IAudiologyInstrument audiologyInstrument, IRealTimeData uncorrectedRTD, int currentMemoryIndex, bool isSpeedPort)
        {
            // Returns null when audiologyInstrument is null. Otherwise it returns a new
            // TeslaRealTimeData built from averaged, corrected band levels and per-channel gains.
            IRealTimeData retVal = null;

            if (audiologyInstrument != null)
            {
                EngineeringInstrument engineeringInstrument = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;

                // bandCount is the model's frequency count and sizes the reference arrays. The
                // real-time band count used later comes from RealTimeDataBands and can be
                // different.
                int bandCount = audiologyInstrument.Model.FrequencySetProvider.FrequencyCount;

                //// Now compute microphone output, [in]put of RTD, and receiver input, [out]put of RTD at references
                ModelElement[] micRefs = new ModelElement[bandCount];
                ModelElement[] rcvrRefs = new ModelElement[bandCount];

                //// Microphone and receiver are REF1 elements
                GetMicrophoneOutputAndReceiverInput(
                    audiologyInstrument,
                    ((IRealTimeData_v2)uncorrectedRTD).EstimatedInputLevel,
                    uncorrectedRTD.GainPerChannel,
                    out micRefs,
                    out rcvrRefs);

                // outA1 and outC1 hold input and output levels in dB, keyed by integer frequency.
                // The SortedList indexer below throws KeyNotFoundException for any curve frequency
                // missing from them.
                SortedList<int, double> outA1 = GetMicrophoneInputIndBSPL(engineeringInstrument.Model, micRefs, audiologyInstrument.Model.FrequencySetProvider);
                SortedList<int, double> outC1 = GetReceiverOutputIndBSPL(engineeringInstrument.Model, rcvrRefs, audiologyInstrument.Model.FrequencySetProvider);

                var bands = audiologyInstrument.Model.FrequencySetProvider.RealTimeDataBands;

                // compute single B RSPL for input and output
                int bandCount2 = bands.Count();

                double[] BSPLAve = new double[bandCount2];
                double[] OutputAve = new double[bandCount2];

                // Levels inside each band are combined by power summation: each dB value becomes
                // 10^(dB/10), the powers are added, and the sum is converted back with 10·log10.
                // Two curve frequencies at 60 dB each sum to 2,000,000, which is about 63.0 dB. A
                // band with no curve frequency in its half-open range [Minimum, Maximum) leaves
                // the sum at 0 and yields negative infinity.
                foreach (var band in bands)
                {
                    double pa1 = 0.0;
                    double pc1 = 0.0;

                    foreach (var f in
                        audiologyInstrument.Model.FrequencySetProvider.CurveFrequencies.Where(
                                f => f >= band.MinimumFrequency && f < band.MaximumFrequency))
                    {
                        pa1 += Math.Pow(10, outA1[f] / 10);
                        pc1 += Math.Pow(10, outC1[f] / 10);
                    }

                    // Results are stored by band.BandIndex rather than by loop order, so every
                    // band index must be below the number of real-time bands.
                    BSPLAve[band.BandIndex] = 10.0 * Math.Log10(pa1);
                    OutputAve[band.BandIndex] = 10.0 * Math.Log10(pc1);
                }

                // The sample copies both arrays, so later changes to BSPLAve and OutputAve do not
                // reach the queued sample.
                TeslaRealTimeDataSample currentRTDSample = new TeslaRealTimeDataSample(BSPLAve, OutputAve, bandCount2);
                TeslaRealTimeDataQueue currentQueue = GetLazyLoadedRTDQueue(side, bandCount2);
                // SamplesInAverage is set only while the queue is new (-1). Speed port data
                // averages up to 6 samples, and other data uses only the latest one. A later
                // change of isSpeedPort keeps the old setting until the band count changes and the
                // queue is recreated.
                if (currentQueue.SamplesInAverage == -1)
                {
                    currentQueue.SamplesInAverage = isSpeedPort ? 6 : 1;
                }

                // The sample is enqueued before Average is read, so the newest sample is included.
                // With a window of 1 or 6, the single dequeue in Average still leaves at least one
                // sample to divide by.
                currentQueue.Enqueue(currentRTDSample);

                double[] correctedBSPLAve = new double[bandCount2];
                double[] correctedOutputAve = new double[bandCount2];

                TeslaRealTimeDataSample previousRTDSampleDownload = currentQueue.Average;

                // Copies the averaged values into fresh arrays before the model corrections, so
                // the returned average sample is never changed.
                Array.Copy(previousRTDSampleDownload._inputs, correctedBSPLAve, bandCount2);
                Array.Copy(previousRTDSampleDownload._outputs, correctedOutputAve, bandCount2);

                // Average data to be corrected.
                correctedOutputAve = audiologyInstrument.Model.ApplyCorrectionsForRealTimeData(
                    currentMemoryIndex,
                    correctedBSPLAve,
                    correctedOutputAve);

                // Convert 2cc RTD data to match real-ear SPL 
                // by removing the 3.0 dB correction PSO_DB_RECEIVER_CORRECTION_2CC (per System Desgin)
                for (int iBand = 0; iBand < correctedBSPLAve.Length; iBand++)
                {
                    correctedBSPLAve[iBand] = correctedBSPLAve[iBand] - 3.0;
                    correctedOutputAve[iBand] = correctedOutputAve[iBand] - 3.0;
                }

                // Calculate corrected input dB under RTD, 112.2 = Aid dB SPL limit level + LogMagConv(PSO_DB_GAV_CALIBRATION_VALUE_10)
                double corrInputLevel = Double.NaN;
                // When no calibration correction is available, the microphone linearity term
                // becomes 0.0 in place of its starting NaN.
                if (!GetCalibrationMicrophoneLinearityForBroadbandRTDInputCorrection(audiologyInstrument, out corrInputLevel))
                {
                    corrInputLevel = 0.0;
                }

                // For example, a raw level of -40.0 with a correction of 1.5 gives -40.0 + 112.2 +
                // 1.5 = 73.7.
                double correctedInputLevel = uncorrectedRTD.InputLevelInDbSpl + 112.2 + corrInputLevel;

                // Expansion gain stays at 0.0 for every channel unless the data reports quiet, in
                // which case ComputeExpansionGain fills it. The ITatraRealTimeData cast throws if
                // the data lacks that interface.
                double[] correctedDspExpansionGain = new double[uncorrectedRTD.GainPerChannel.Length];

                if (((ITatraRealTimeData)uncorrectedRTD).IsQuietDetected)
                {
                    ComputeExpansionGain(side, audiologyInstrument, uncorrectedRTD, currentMemoryIndex, ref correctedDspExpansionGain);
                }

                // Other noise, noise only, wind and machine noise states are synchronized through
                // the wrapped programming service using the current memory index. These
                // synchronized values go into the result in place of the raw flags.
                var isOtherNoiseDetected = _ProgrammingService.GetSynchronizedOtherNoiseActiveState(audiologyInstrument, uncorrectedRTD.IsOtherNoiseDetected, currentMemoryIndex);

                var isSpeechDetected = isOtherNoiseDetected;
                var isNoiseOnlyDetected = _ProgrammingService.GetSynchronizedNoiseOnlyActiveState(audiologyInstrument, ((IRealTimeData_v3)uncorrectedRTD).IsNoiseOnlyDetected, currentMemoryIndex);
                var isWindNoiseDetected = _ProgrammingService.GetSynchronizedWindNoiseActiveState(audiologyInstrument, uncorrectedRTD.IsWindNoiseDetected, currentMemoryIndex);
                var isMachineNoiseDetected = _ProgrammingService.GetSynchronizedMachineNoiseActiveState(audiologyInstrument, uncorrectedRTD.IsMachineNoiseDetected, currentMemoryIndex);

                // The three per-channel arrays are sized by the channel count of memory 0, and
                // every channel value below is read from memory 0, whatever currentMemoryIndex is.
                double[] acrossChannelExpansion = new double[audiologyInstrument.Memories[0].Channels.Count];
                double[] acrossChannelAdaptation = new double[audiologyInstrument.Memories[0].Channels.Count];
                double[] acrossChannelGain = new double[audiologyInstrument.Memories[0].Channels.Count];

                for (int channelIndex = 0; channelIndex < acrossChannelExpansion.Length; channelIndex++)
                {
                    var dspChannels = ((HIAChannel)audiologyInstrument.Memories[0].Channels[channelIndex]).DSPChannels;
                    // A channel backed by one DSP channel copies its dB values directly. A channel
                    // that spans several DSP channels is combined in the else branch.
                    if (dspChannels.Length == 1)
                    {
                        acrossChannelExpansion[channelIndex] = correctedDspExpansionGain[dspChannels[0].ChannelIndex];
                        acrossChannelAdaptation[channelIndex] = uncorrectedRTD.AdaptationGainPerChannel[dspChannels[0].ChannelIndex];
                        acrossChannelGain[channelIndex] = uncorrectedRTD.GainPerChannel[dspChannels[0].ChannelIndex];
                    }
                    else
                    {
                        double expGainLinear = 0.0;
                        double adapGainLinear = 0.0;
                        double totalGainLinear = 0.0;
                        double channelBW = audiologyInstrument.Memories[0].Channels[channelIndex].HighFrequency
                                           - audiologyInstrument.Memories[0].Channels[channelIndex].LowFrequency;  // [memIdx] because Tesla has a single combined MEM
                        foreach (var dspChannel in dspChannels)
                        {
                            // Each DSP channel is weighted by its share of the fitting channel's
                            // bandwidth. dB gains are averaged as amplitudes, 10^(dB/20), and then
                            // converted back with 20·log10. Two DSP channels each covering half
                            // the bandwidth at 0 and 6 dB give 0.5·1 + 0.5·1.995 = 1.498, about
                            // 3.5 dB.
                            var weighting = ((dspChannel.HighFrequency - dspChannel.LowFrequency) / channelBW);
                            expGainLinear = expGainLinear + weighting * Math.Pow(10, correctedDspExpansionGain[dspChannel.ChannelIndex] / 20);
                            adapGainLinear = adapGainLinear + weighting * Math.Pow(10, uncorrectedRTD.AdaptationGainPerChannel[dspChannel.ChannelIndex] / 20);
                            totalGainLinear = totalGainLinear + weighting * Math.Pow(10, uncorrectedRTD.GainPerChannel[dspChannel.ChannelIndex] / 20);
                        }

                        acrossChannelExpansion[channelIndex] = (20 * Math.Log10(expGainLinear));
                        acrossChannelAdaptation[channelIndex] = (20 * Math.Log10(adapGainLinear));
                        acrossChannelGain[channelIndex] = (20 * Math.Log10(totalGainLinear));
                    }
                }
                
                // Quiet, speech and music flags and the expansion state come straight from the raw
                // data, while the four noise-related states use the synchronized values. The raw
                // data must implement ITeslaRealTimeData, ITatraRealTimeData and IRealTimeData_v3,
                // or a cast here fails.
                retVal = new TeslaRealTimeData(correctedBSPLAve, correctedOutputAve, acrossChannelAdaptation, acrossChannelGain, ((ITeslaRealTimeData)uncorrectedRTD).IsExpansionActive, correctedInputLevel, ((ITatraRealTimeData)(uncorrectedRTD as ITeslaRealTimeData)).IsQuietDetected, isOtherNoiseDetected, ((IRealTimeData_v3)(uncorrectedRTD as ITeslaRealTimeData)).IsSpeechDetected, isNoiseOnlyDetected, isWindNoiseDetected, isMachineNoiseDetected, (uncorrectedRTD as ITeslaRealTimeData).IsMusicDetected);
            }

            return retVal;
        }
        
        /// <summary>
        /// Fills correctedDspExpansionGain, one entry per raw gain channel, by subtracting the gain
        /// at the expansion threshold and the volume control gain from each raw channel gain. When
        /// MDAv5 defines E2EMicMatch_Flag, four more values are subtracted: the microphone level,
        /// the mic match flag value and the mic level compensation at that index, plus the MDAv16
        /// speed port offset. Without the MDAv5 terms, a raw 30 dB with 10 dB at threshold and 5 dB
        /// volume control gives 15 dB.
        /// </summary>
        protected override void ComputeExpansionGain(Side side, IAudiologyInstrument audiologyInstrument, IRealTimeData uncorrectedRTD, int currentMemoryIndex, ref double[] correctedDspExpansionGain)
        {
            var instrument = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;

            // DSP_EXP_GAIN = DSP_ADP_GAIN - GAN_REL2_DSP_EXPNSON_THRESHOLD - PSO_GAV_VOLUME_CONTROL_SETTING - PSO_DB_MIC_SENSITIVITY_MDAV5 - PSO_DB_MIC_MATCH_CORRECTION_MDAV5 + RTD_OFFSET
            for (int idx = 0; idx < correctedDspExpansionGain.Length; idx++)
            {
                // The check does not depend on idx, so every channel takes the same branch. The
                // array length sets how many raw gains are read, so GainPerChannel must have at
                // least that many entries.
                if (instrument.FirmwareData.ParamExists(MemoryTypeID.MDAv5, ParamIdentifier.E2EMicMatch_Flag, 0))
                {
                    correctedDspExpansionGain[idx] = uncorrectedRTD.GainPerChannel[idx]
                                                     - _ProgrammingService.GetGainAtExpansionThreshold(
                                                         side,
                                                         audiologyInstrument,
                                                         instrument,
                                                         idx,
                                                         currentMemoryIndex)
                                                     - _ProgrammingService.GetVolumeControlGain(side, audiologyInstrument, currentMemoryIndex)
                                                     - ((HIAInstrument)audiologyInstrument).GetParamValue(MemoryTypeID.MDAv5, ParamIdentifier.E2EMicLevel, idx)
                                                     - ((HIAInstrument)audiologyInstrument).GetParamValue(MemoryTypeID.MDAv5, ParamIdentifier.E2EMicMatch_Flag, idx)
                                                     - ((HIAInstrument)audiologyInstrument).GetParamValue(MemoryTypeID.MDAv5, ParamIdentifier.E2EMicLevelComp, idx)
                                                     - ((HIAInstrument)audiologyInstrument).GetParamValue(MemoryTypeID.MDAv16, ParamIdentifier.SpeedportOverallOffset, idx);
                }
                else
                {
                    correctedDspExpansionGain[idx] = uncorrectedRTD.GainPerChannel[idx]
                                                     - _ProgrammingService.GetGainAtExpansionThreshold(
                                                         side,
                                                         audiologyInstrument,
                                                         instrument,
                                                         idx,
                                                         currentMemoryIndex)
                                                     - _ProgrammingService.GetVolumeControlGain(side, audiologyInstrument, currentMemoryIndex);
                }
            }
        }

        /// <summary>
        /// Get the lazy loaded RTD Queue for a given side and band count.  This will either create a new TeslaRTDQueue for
        /// a side because doesn't exist or because the band count has changed.
        /// </summary>
        /// <param name="side">The side to return an RTD Sample queue for.</param>
        /// <param name="bandCount">The number of bands to create the queue for.</param>
        /// <returns>An RTD queue used to a calacute an RTD average for a given instrument side.</returns>
        private TeslaRealTimeDataQueue GetLazyLoadedRTDQueue(Side side, int bandCount)
        {
            // A queue is created when the side has none yet or when the band count differs from
            // the stored queue's. Replacing a queue drops its earlier samples and resets
            // SamplesInAverage to -1, so the caller sets the window again.
            if (_rtdQueueDict[side] == null
                || _rtdQueueDict[side].BandCount != bandCount)
            {
                _rtdQueueDict[side] = new TeslaRealTimeDataQueue(bandCount);
            }

            return _rtdQueueDict[side];

        }

        /// <summary>
        /// Tesla Real Time Data Sample
        /// </summary>
        public class TeslaRealTimeDataSample
        {
            /// <summary>
            /// Per-band input and output levels are public fields because the queue's Average
            /// property adds into them and divides them directly.
            /// </summary>
            public double[] _inputs;
            public double[] _outputs;
            /// <summary>
            /// Both constructors assign _bandCount from their argument, so the initial 20 is always
            /// replaced before the arrays are allocated.
            /// </summary>
            private readonly int _bandCount = 20;
            public TeslaRealTimeDataSample(int bandCount)
            {
                _bandCount = bandCount;
                _inputs = new double[_bandCount];
                _outputs = new double[_bandCount];
            }

            /// <summary>
            /// Copies the first bandCount values of each source array. A source shorter than
            /// bandCount makes Array.Copy throw ArgumentException, and any extra elements are
            /// ignored.
            /// </summary>
            public TeslaRealTimeDataSample(double[] inputs, double[] outputs, int bandCount) : this(bandCount)
            {
                Array.Copy(inputs, _inputs, _bandCount);
                Array.Copy(outputs, _outputs, _bandCount);
            }
        }

        /// <summary>
        /// Tesla Real Time Data Queue
        /// </summary>
        public class TeslaRealTimeDataQueue : Queue
        {
            /// <summary>
            /// Set once at construction. GetLazyLoadedRTDQueue compares it through BandCount to
            /// decide whether to replace the queue.
            /// </summary>
            private readonly int _bandCount;

            public int BandCount => this._bandCount;

            public TeslaRealTimeDataQueue(int bandCount)
            {
                this._bandCount = bandCount;
                // -1 marks the averaging window as not yet chosen.
                // ApplyModelCorrectionsToRealTimeData replaces it on first use.
                this.SamplesInAverage = -1;
            }

            /// <summary>
            /// Reading Average has a side effect: it drops at most one oldest sample when Count
            /// exceeds SamplesInAverage, then returns the per-band mean of every remaining sample.
            /// With a window of 6, the seventh enqueue brings Count to 7, one sample is dropped and
            /// six are averaged.
            /// </summary>
            public TeslaRealTimeDataSample Average
            {
                get
                {
                    // Sums go into a fresh sample, so the queued samples are never changed. Items
                    // come out of the non-generic Queue as objects and are cast to
                    // TeslaRealTimeDataSample in the loop, so any other item type would throw
                    // InvalidCastException.
                    var copy = new TeslaRealTimeDataSample(this._bandCount);

                    // When the queue is overfull dequeue.
                    if (this.Count > SamplesInAverage)
                    {
                        // Only one sample is removed per read. This keeps the window at its size
                        // because the caller enqueues exactly one sample before each read.
                        this.Dequeue();
                    }

                    // Gather all the Data in the queue
                    foreach (TeslaRealTimeDataSample teslaSample in this)
                    {
                        for (int band = 0; band < this._bandCount; band++)
                        {
                            copy._inputs[band] += teslaSample._inputs[band];
                            copy._outputs[band] += teslaSample._outputs[band];
                        }
                    }

                    //// Average the entire Queue.
                    for (int band = 0; band < this._bandCount; band++)
                    {
                        // This is a plain arithmetic mean of the dB values, unlike the power
                        // summation used within a band; inputs of 70 and 74 average to 72.
                        copy._inputs[band] /= this.Count;
                        copy._outputs[band] /= this.Count;
                    }

                    return copy;
                }
            }

            public int SamplesInAverage { get; set; }
        }
        
        /// <summary>
        /// Returns the Tesla DigitalRTD from the ProgrammerFramework. This method is for testing purposes only.
        /// </summary>
        /// <param name="engineeringHandle">
        /// InstrumentHandle
        /// </param>
        /// <returns></returns>
        public override IRealTimeData GetDigitalRealTimeData(InstrumentHandle engineeringHandle)
        {
            // Wraps the raw digital real-time band values from the firmware measurements in a
            // TeslaRealTimeData, with no model correction or averaging.
            double[] dRTDBands = _instrumentProgrammer.GetFirmwareMeasurements(engineeringHandle).GetDigitalRealTimeData();
            TeslaRealTimeData dRTD = new TeslaRealTimeData(dRTDBands);
            return dRTD;
        }

        /// <summary>
        /// Get the Wireless Aid Statistics from the instrument.
        /// </summary>
        /// <param name="audiologyInstrumentHandle">handle</param>
        /// <param name="audiologyInstrument">audiologyInstrument</param>
        /// <param name="aidAddress">aidAddress</param>
        /// <returns>XMLDocument</returns>
        public override XmlDocument GetWirelessAidStatistics(IAudiologyInstrumentHandle audiologyInstrumentHandle, IAudiologyInstrument audiologyInstrument, string aidAddress)
        {
            // The cast happens before the handle checks, so an instrument of another type throws
            // InvalidCastException even when the handle is null.
            var instrument = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;
            // Returns null when the handle, its engineering handle or the instrument programmer is
            // missing. Returns an empty XmlDocument when firmware measurements are null or
            // wireless statistics are not supported, and a filled document otherwise.
            XmlDocument xmlAidStats = null;
            if (audiologyInstrumentHandle != null)
            {
                HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyInstrumentHandle;
                if (hiaHandle != null && hiaHandle.EngineeringHandle != null && _instrumentProgrammer != null)
                {
                    xmlAidStats = new XmlDocument();

                    try
                    {
                        IFirmwareMeasurements firmwareMeasurements = _instrumentProgrammer.GetFirmwareMeasurements(hiaHandle.EngineeringHandle);
                        if (firmwareMeasurements != null && firmwareMeasurements.IsMeasurementSupported(FirmwareMeasurement.WirelessStatistics))
                        {
                            // The statistics block is read from the aid first, so the
                            // GetParamValue calls below see its current values in FirmwareData.
                            // Every value is taken at index 0.
                            _instrumentProgrammer.Read(hiaHandle.EngineeringHandle, instrument.FirmwareData, MemoryTypeID.WirelessStatistics, _ProgrammingService.ChecksumOnRead); // 3.2 firmware Tatra and up

                            // Get the data from the Aid
                            TeslaWirelessAidStats aidStats = new TeslaWirelessAidStats();
                            aidStats.AckPacketsReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.AckPacketsReceived_v04, 0);
                            aidStats.AcksProcessedFromInvalidPkts = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.AcksProcessedFromInvalidPkts_v04, 0);
                            aidStats.AckTimeouts = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.AckTimeouts_v04, 0);
                            aidStats.AddressMismatchHeaderReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.AddressMismatchHeaderReceived_v04, 0);
                            aidStats.BroadcastPacketsReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.BroadcastPktsRcvd_v04, 0);
                            aidStats.CorrectableHeaderError = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.CorrectableHeaderError_v04, 0);
                            aidStats.CorrectablePayloadError = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.CorrectablePayloadError_v04, 0);
                            aidStats.CSMATimeouts = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.CSMATimeouts_v04, 0);
                            aidStats.DuplicatePacketsReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.DuplicatePacketsReceived_v04, 0);
                            aidStats.E2EPacketsReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.E2EPacketsReceived_v04, 0);
                            aidStats.E2ERequestsRcvdAndDiscarded = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.E2ERequestsRcvdAndDiscarded_v04, 0);
                            aidStats.E2ERequestsRcvdAndProcessed = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.E2ERequestsRcvdAndProcessed_v04, 0);
                            aidStats.E2ERequestsTransmitted = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.E2ERequestsTransmitted_v04, 0);
                            aidStats.E2EResponsesRcvdAndDiscarded = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.E2EResponsesRcvdAndDiscarded_v04, 0);
                            aidStats.E2EResponsesRcvdAndProcessed = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.E2EResponsesRcvdAndProcessed_v04, 0);
                            aidStats.E2EResponsesTransmitted = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.E2EResponsesTransmitted_v04, 0);
                            aidStats.EmbAcksfromInvalidPkts = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.EmbAcksfromInvalidPkts_v04, 0);
                            aidStats.ExtPacketsReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.ExtPacketsReceived_v04, 0);
                            aidStats.FastTnTAttempts = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.FastTnTAttempts_v04, 0);
                            aidStats.FastTnTFailures = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.FastTnTFailures_v04, 0);
                            aidStats.FullTnTAttempts = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.FullTnTAttempts_v04, 0);
                            aidStats.FullTnTFailures = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.FullTnTFailures_v04, 0);
                            aidStats.hacPacketsIgnored = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.hacPacketsIgnored_v04, 0);
                            aidStats.HacPacketsReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.HacPacketsReceived_v04, 0);
                            aidStats.HeaderCRCError = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.HeaderCRCError_v04, 0);
                            aidStats.lowPowerRTDSleeps = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.lowPowerRTDSleeps_v04, 0);
                            aidStats.MessagesReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.MessagesReceived_v04, 0);
                            aidStats.MessagesTransmitted = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.MessagesTransmitted_v04, 0);
                            aidStats.MmpChannelChangeMessages = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.MmpChannelChangeMessages_v04, 0);
                            aidStats.MmpDiscMsgs = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.MmpDiscMsgs_v04, 0);
                            aidStats.MmpInFieldPairRequestMsgs = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.MmpInFieldPairRequestMsgs_v04, 0);
                            aidStats.MmpMaintMessages = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.MmpMaintMessages_v04, 0);
                            aidStats.MmpPacketsReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.MmpPacketsReceived_v04, 0);
                            aidStats.MmpResyncMessages = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.MmpResyncMessages_v04, 0);
                            aidStats.MmpUnhandledMessages = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.MmpUnhandledMessages_v04, 0);
                            aidStats.MulticastPacketsReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.MulticastPktsRcvd_v04, 0);
                            aidStats.MultipleContinousPacketsTransmitted = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.MultipleContinousPacketsTransmitted_v04, 0);
                            aidStats.OutOfSequencePacketsReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.OutOfSequencePacketsReceived_v04, 0);
                            aidStats.PacketsReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.PacketsReceived_v04, 0);
                            aidStats.PacketsTransmitted = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.PacketsTransmitted_v04, 0);
                            aidStats.PayloadCRCError = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.PayloadCRCError_v04, 0);
                            aidStats.QuietTimes = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.QuietTimes_v04, 0);
                            aidStats.RemoteCtrlMessagesRvcd = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.RemoteCtrlMessagesRvcd_v04, 0);
                            aidStats.ShortPayloadError = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.ShortPayloadError_v04, 0);
                            aidStats.SSIMessagesReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.SSIMessagesReceived_v04, 0);
                            aidStats.TAwaitTimeoutChannelChange = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.TAwaitTimeoutChannelChange_v04, 0);
                            aidStats.TDwellTimeoutActiveChannel = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.TDwellTimeoutActiveChannel_v04, 0);
                            aidStats.TDwellTimeoutFirstAlternateChannel = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.TDwellTimeoutFirstAlternateChannel_v04, 0);
                            aidStats.TDwellTimeoutSecondAlternateChannel = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.TDwellTimeoutSecondAlternateChannel_v04, 0);
                            aidStats.TransactionRestarts = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.TransactionRestarts_v04, 0);
                            aidStats.TransactionsPaused = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.TransactionsPaused_v04, 0);
                            aidStats.TransactionsResumed = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.TransactionsResumed_v04, 0);
                            aidStats.UncorrectableHeaderError = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.UncorrectableHeaderError_v04, 0);
                            aidStats.UncorrectablePayloadError = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.UncorrectablePayloadError_v04, 0);
                            aidStats.UnexpectedAck = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.UnexpectedAck_v04, 0);
                            aidStats.unhandledPIDRcvd = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.unhandledPIDRcvd_v04, 0);
                            aidStats.UnicastPacketsReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.UnicastPktsRcvd_v04, 0);
                            aidStats.UniquePacketsReceived = instrument.GetParamValue(MemoryTypeID.WirelessStatistics, ParamIdentifier.UniquePacketsReceived_v04, 0);

                            // Replaces the empty document created above with the filled one.
                            xmlAidStats = BuildAidStatsXMLDocument(aidAddress, aidStats);
                        }
                    }
                    catch (EngineeringException ex)
                    {
                        // Engineering errors from the read or the lookups are handed to
                        // ExceptionMapper.MapAndThrowEngineeringException, and other exception
                        // types propagate unchanged.
                        ExceptionMapper.MapAndThrowEngineeringException(ex);
                    }
                }
            }

            return xmlAidStats;
        }

        /// <summary>
        /// Build the xml document for capturing Tesla Wireless Aid Statistics in the Bug Report.
        /// </summary>
        /// <param name="AidAddress"></param>
        /// <param name="aidStats"></param>
        /// <returns></returns>
        private XmlDocument BuildAidStatsXMLDocument(string AidAddress, TeslaWirelessAidStats aidStats)
        {
            XmlDocument xmlAidStats = new XmlDocument();

            // first create the xml preamble: xml version 
            XmlDeclaration xmldecl;
            // The declaration gives version 1.0 and utf-8 encoding and leaves standalone out.
            xmldecl = xmlAidStats.CreateXmlDeclaration("1.0", "utf-8", null);

            XmlElement aidStatsRoot;
            aidStatsRoot = xmlAidStats.CreateElement("AidStats");

            // DocumentElement is still null here, and InsertBefore with a null reference node
            // appends. The declaration therefore becomes the first node, and the root element is
            // appended after it.
            xmlAidStats.InsertBefore(xmldecl, xmlAidStats.DocumentElement);
            xmlAidStats.AppendChild(aidStatsRoot);

            // create address
            XmlElement subElementAddress = xmlAidStats.CreateElement("Address");
            // A null AidAddress throws NullReferenceException here; otherwise the string is
            // written as it is.
            XmlText txtAddress = xmlAidStats.CreateTextNode(AidAddress.ToString(System.Globalization.CultureInfo.InvariantCulture));
            aidStatsRoot.AppendChild(subElementAddress);
            subElementAddress.AppendChild(txtAddress);

            Type myClassType = aidStats.GetType();
            // Each public property of the statistics object becomes one element, named after the
            // property and placed after Address. Element order follows what GetProperties returns,
            // and .NET does not guarantee that order.
            PropertyInfo[] pInfo = myClassType.GetProperties();
            foreach (PropertyInfo pItem in pInfo)
            {
                string elementName = pItem.Name;

                // Each property value is unboxed to double, so a property of any other type throws
                // InvalidCastException.
                double value = (double)pItem.GetValue(aidStats, null);

                // create Element
                XmlElement subElementItem = xmlAidStats.CreateElement(elementName);
                // Invariant culture keeps a period as the decimal separator, whatever the
                // machine's locale.
                XmlText txtItem = xmlAidStats.CreateTextNode(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                aidStatsRoot.AppendChild(subElementItem);
                subElementItem.AppendChild(txtItem);
            }

            XmlElement subElementSnapshotOaTime = xmlAidStats.CreateElement("SnapshotOATime");
            // The snapshot is the local current time as an OLE Automation date: a count of days
            // with the time of day as a fraction, written with the invariant culture.
            XmlText txtSnapshotOaTime = xmlAidStats.CreateTextNode(System.DateTime.Now.ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture));
            aidStatsRoot.AppendChild(subElementSnapshotOaTime);
            subElementSnapshotOaTime.AppendChild(txtSnapshotOaTime);

            return xmlAidStats;
        }
    }
}

/*
 * Adapts the inherited instrument behaviour to this instrument's firmware layout. It sorts
 * frequencies into 24 DSP channels and points logical memory blocks and parameter identifiers at
 * the ones this firmware uses. It also applies feature-gated rules for wireless pairing addresses,
 * remote control, CROS/BiCROS role, calibration status, indicator tones and impedance options. The
 * wireless memory blocks, and the serialization helper, are chosen from the active index in the
 * RAM_CM3EEPROMInformation block. The max2cc gain without entering OCL is computed once per
 * settings hash and kept in a dictionary until ClearDataCache or
 * ClearMax2ccGainWithoutEnteringOCLCache empties it. The constraint enforcer and the modeled gain
 * provider are created on first request, and the memory indicator manager exists only when
 * Gen3SpeechTones is supported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using InspireStringEnums;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    /// <summary>
    /// Concrete implementation of <see cref="IAudiologyInstrument"/> for the Tesla instrument.
    /// </summary>
    public class TeslaInstrument : TatraInstrument
    {
        #region Fields

        /// <summary>
        /// Stays null unless the definition supports Gen3SpeechTones when the constructor runs;
        /// MemoryIndicatorMgr throws NotSupportedException while it is null.
        /// </summary>
        private MemoryIndicatorManager _memoryIndicatorManager;

        /// <summary>
        /// Maps a key from GetMax2ccGainWithoutEnteringOCLKey to Soft, Average and Loud gain
        /// arrays. Entries are only added or replaced in GetMax2ccGainWithoutEnteringOCL and only
        /// removed by clearing the whole dictionary.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, double[]>> _max2ccGainWithoutEnteringOCLCache = new Dictionary<string, Dictionary<string, double[]>>();

        /// <summary>
        /// Instrument specific Parameter Identifier Translator
        /// </summary>
        protected IParameterIdentifierTranslator _parameterIdentifierTranslator;

        /// <summary>
        /// Created on the first call to GetAdjacentChannelConstraintEnforcer and reused afterwards,
        /// so the suppression decision made at creation lasts for this instrument's lifetime.
        /// </summary>
        private TeslaAdjacentChannelConstraintEnforcer _adjacentChannelConstraintEnforcer;

        /// <summary>
        /// Created on the first call to GetModeledGainResponseProvider; ChildDispose disposes it
        /// and sets it back to null, and MarkCachedModelAsDirty does nothing to it until it exists.
        /// </summary>
        private TeslaModeledGainResponseProvider _modeledGainResponseProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TeslaInstrument(AudiologyInstrumentDefinition definition) : base(definition)
        {
            // Special case function used for determining the channel used for beep tones
            this.IndicatorMgr.HandleSpecialCasesForDetermineBeepToneFrequency = TeslaDetermineBeepToneFrequencies;

            // The beep-tone hook above is installed for every definition, but the memory indicator
            // manager is created only when Gen3SpeechTones is supported.
            if (Definition.SupportsAudiologyFeature(AudiologyFeature.Gen3SpeechTones))
            {
                _memoryIndicatorManager = new MemoryIndicatorManager(this);
            }
            // The translator is chosen once here and used by every GetParamID(ParamIdentifier)
            // call afterwards.
            _parameterIdentifierTranslator = GetParameterIdentifierTranslator(definition);
        }

        #endregion

        /// <summary>
        /// Retrieve DSPChannel from frequency
        /// </summary>
        /// <param name="freq">Frequency</param>
        /// <returns>DSP channel</returns>
        public override int GetDSPChannelFromFrequency(int freq)
        {
            int dspChannel;
            // Each test is an exclusive upper bound checked in ascending order, so the first bound
            // the frequency is below picks the channel. For example, 1000 is not below 938 but is
            // below 1250, giving channel 3. Anything below 313, negative values included, gives
            // channel 0, and 9063 or more gives channel 23. The bounds step by about 312 up to
            // 5313, and the later steps are wider.
            if (freq < 313)
                dspChannel = 0;
            else if (freq < 625)
                dspChannel = 1;
            else if (freq < 938)
                dspChannel = 2;
            else if (freq < 1250)
                dspChannel = 3;
            else if (freq < 1563)
                dspChannel = 4;
            else if (freq < 1875)
                dspChannel = 5;
            else if (freq < 2188)
                dspChannel = 6;
            else if (freq < 2500)
                dspChannel = 7;
            else if (freq < 2813)
                dspChannel = 8;
            else if (freq < 3125)
                dspChannel = 9;
            else if (freq < 3438)
                dspChannel = 10;
            else if (freq < 3750)
                dspChannel = 11;
            else if (freq < 4063)
                dspChannel = 12;
            else if (freq < 4375)
                dspChannel = 13;
            else if (freq < 4688)
                dspChannel = 14;
            else if (freq < 5000)
                dspChannel = 15;
            else if (freq < 5313)
                dspChannel = 16;
            else if (freq < 5938)
                dspChannel = 17;
            else if (freq < 6536)
                dspChannel = 18;
            else if (freq < 7188)
                dspChannel = 19;
            else if (freq < 7813)
                dspChannel = 20;
            else if (freq < 8438)
                dspChannel = 21;
            else if (freq < 9063)
                dspChannel = 22;
            else
                dspChannel = 23;

            return dspChannel;
        }

        /// <summary>
        /// Enter test mode.
        /// </summary>
        /// <param name="testMode">Test mode to enter</param>
        public override bool EnterTestMode(TestMode testMode)
        {
            // The digital gain parameter is changed only when the base reports that test mode was
            // actually entered; otherwise the result is passed back untouched.
            var enteredTestMode = base.EnterTestMode(testMode);
            if (enteredTestMode)
            {
                SetTCLFENGEnableParameterForTestMode();
            }
            return enteredTestMode;
        }

        /// <summary>
        /// When entering TestMode, TCL FENG Enable needs to be set to zero.
        /// </summary>
        protected virtual void SetTCLFENGEnableParameterForTestMode()
        {
            // Writing 0 to DigitalToneFrontEndDigitalGainEnable in DebugApplicationSettings turns
            // the TCL FENG enable off; ExitTestMode writes it back to 1. The method is virtual so
            // derived instruments can replace what is written.
            this.SetParamValue(MemoryTypeID.DebugApplicationSettings, ParamIdentifier.DigitalToneFrontEndDigitalGainEnable, 0);
        }

        /// <summary>
        /// Exits test mode.
        /// </summary>
        public override void ExitTestMode()
        {
            base.ExitTestMode();
            // The value 1 is written after the base exit on every call, whether or not
            // EnterTestMode had succeeded.
            this.SetParamValue(MemoryTypeID.DebugApplicationSettings, ParamIdentifier.DigitalToneFrontEndDigitalGainEnable, 1);
        }

        /// <summary>
        /// Set MECo Adjacent channel enable.
        /// Overriden in instruments that have multiple control mics.
        /// </summary>
        /// <param name="value">value to enable/disable gain adjustment.</param>
        protected override void SetMecoAugmentedChannelEnable(int value)
        {
            //dont set because there are no augmented mics in instrument boards
        }

        /// <summary>
        /// Creates ideal Instrument UserControlsManager for this type of audiology instrument.
        /// </summary>
        protected override IUserControlManager CreateAppropriateUserControlManager()
        {
            // Supplies this instrument's UserControlManager to the base class when it builds the
            // user control manager.
            return new UserControlManager(this);
        }

        /// <summary>
        /// Converts memory type to appropriate value depending on if DataRetention / Calibration / Debug port is open.
        /// </summary>
        /// <param name="memoryTypeID">Memory Type ID</param>
        /// <param name="acousticParamID"> param Id to determine the which block to use; ex: (AudioReception Vs DC)</param>
        /// <returns>Selected Memory Type (Memory1,Memory2,Memory3)</returns>
        /// <exception cref="AudiologyException"></exception>
        public override MemoryTypeID GetMemoryType(MemoryTypeID memoryTypeID, ParamIdentifierAcoustic acousticParamID)
        {
            // The acoustic parameter id is ignored, so both overloads resolve a block the same
            // way.
            return GetMemoryType(memoryTypeID);
        }

        /// <summary>
        /// Converts memory type to appropriate value depending on if DataRetention / Calibration / Debug port is open.
        /// </summary>
        /// <param name="memoryTypeID">Memory Type ID</param>
        /// <returns>Selected Memory Type (Memory1,Memory2,Memory3)</returns>
        /// <exception cref="AudiologyException"></exception>
        public override MemoryTypeID GetMemoryType(MemoryTypeID memoryTypeID)
        {
            // Four block ids are renamed directly and then fall through to the final return
            // without reaching the base class. The two groups of four wireless blocks are resolved
            // against the active index stored in RAM_CM3EEPROMInformation. Every other id is
            // handed to the base class.
            switch (memoryTypeID)
            {
                case MemoryTypeID.RAM_EqualPowerCalibrationInformation:
                    memoryTypeID = MemoryTypeID.RAM_EqualPowerCalibrationInformationCalibration;
                    break;
                case MemoryTypeID.RAM_OCLCalibrationInformation:
                    memoryTypeID = MemoryTypeID.RAM_OCLCalibrationInformationCalibration;
                    break;
                case MemoryTypeID.RAM_WirelessPlatformConfig:
                    memoryTypeID = MemoryTypeID.RAM_CM3EEPROMInformation;
                    break;
                case MemoryTypeID.DebugApplication:
                    memoryTypeID = MemoryTypeID.DebugApplicationDataRetention;
                    break;
                case MemoryTypeID.EEPROM_WirelessConfiguration1:
                case MemoryTypeID.EEPROM_WirelessConfiguration1_Copy:
                case MemoryTypeID.EEPROM_WirelessConfiguration0:
                case MemoryTypeID.EEPROM_WirelessConfiguration0_Copy:
                {
                    // The -1 sentinel is never returned: each path through the inner switch either
                    // assigns a real block or throws.
                    const MemoryTypeID invalidBlock = (MemoryTypeID)(-1);
                    var active = invalidBlock;

                    // When RAM_CM3EEPROMInformation cannot be found or created, the active block
                    // cannot be decided and an AudiologyException is raised instead.
                    if (m_engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_CM3EEPROMInformation) != null)
                    {
                        // Element 0 of EEPROM_ActiveWirelessInformationAndConfigurationIndex holds
                        // the active index that picks between the two configuration blocks.
                        var value = m_engineeringInstrument.FirmwareData.GetParamValue(
                            MemoryTypeID.RAM_CM3EEPROMInformation,
                            ParamIdentifier.EEPROM_ActiveWirelessInformationAndConfigurationIndex, 0);

                        // Index 0 keeps the requested numbering but folds a copy onto its primary
                        // block, so EEPROM_WirelessConfiguration0_Copy resolves to
                        // EEPROM_WirelessConfiguration0. Index 1 always resolves to
                        // EEPROM_WirelessConfiguration1 and index 2 always resolves to
                        // EEPROM_WirelessConfiguration0, whichever of the four was asked for.
                        switch ((int)value)
                        {
                            case 0:
                                // For version 0, the Active memory can be read from either block, since the version
                                // is identical. So split the difference to help DataRetention and other interesting things
                                active = memoryTypeID == MemoryTypeID.EEPROM_WirelessConfiguration1 || memoryTypeID == MemoryTypeID.EEPROM_WirelessConfiguration1_Copy
                                            ? MemoryTypeID.EEPROM_WirelessConfiguration1
                                            : MemoryTypeID.EEPROM_WirelessConfiguration0;
                                break;
                            case 1:
                                active = MemoryTypeID.EEPROM_WirelessConfiguration1;
                                break;
                            case 2:
                                active = MemoryTypeID.EEPROM_WirelessConfiguration0;
                                break;
                            default:
                                // Any other index, such as 3, is rejected, with the value written
                                // into the message using the invariant culture.
                                throw new AudiologyException(
                                    "Unable to determine active EEPROM_WirelessInformation block for a bluetooth device. Invalid value -> " +
                                    value.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                    else
                    {
                        throw new AudiologyException(
                            "Unable to determine active EEPROM_WirelessInformation block for a bluetooth device. Unable to locate RAM_CM3EEPROMInformation block");
                    }

                    return active;
                }
                // The same selection applied to the wireless information blocks. Index 0 keeps the
                // requested number, index 1 picks block 1, index 2 picks block 0, and anything
                // else throws.
                case MemoryTypeID.EEPROM_WirelessInformation1:
                case MemoryTypeID.EEPROM_WirelessInformation1_Copy:
                case MemoryTypeID.EEPROM_WirelessInformation0:
                case MemoryTypeID.EEPROM_WirelessInformation0_Copy:
                {
                    const MemoryTypeID invalidBlock = (MemoryTypeID)(-1);
                    var active = invalidBlock;

                    if (m_engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_CM3EEPROMInformation) != null)
                    {
                        var value = m_engineeringInstrument.FirmwareData.GetParamValue(
                            MemoryTypeID.RAM_CM3EEPROMInformation,
                            ParamIdentifier.EEPROM_ActiveWirelessInformationAndConfigurationIndex, 0);

                        switch ((int)value)
                        {
                            case 0:
                                // For version 0, the Active memory can be read from either block, since the version
                                // is identical. So split the difference to help DataRetention and other interesting things
                                active = memoryTypeID == MemoryTypeID.EEPROM_WirelessInformation1 || memoryTypeID == MemoryTypeID.EEPROM_WirelessInformation1_Copy
                                            ? MemoryTypeID.EEPROM_WirelessInformation1
                                            : MemoryTypeID.EEPROM_WirelessInformation0;
                                break;
                            case 1:
                                active = MemoryTypeID.EEPROM_WirelessInformation1;
                                break;
                            case 2:
                                active = MemoryTypeID.EEPROM_WirelessInformation0;
                                break;
                            default:
                                throw new AudiologyException(
                                    "Unable to determine active EEPROM_WirelessConfiguation block for a bluetooth device. Invalid value -> " +
                                    value.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                    else
                    {
                        throw new AudiologyException(
                            "Unable to determine active EEPROM_WirelessConfiguation block for a bluetooth device. Unable to locate RAM_CM3EEPROMInformation block");
                    }

                    return active;
                }
                default:
                    // Ids not listed above keep whatever mapping the inherited implementation
                    // applies.
                    return base.GetMemoryType(memoryTypeID);
            }

            return memoryTypeID;
        }

        /// <summary>
        /// Return the Hia Specific Parameter Identifier Translator
        /// </summary>
        /// <param name="definition">Audiology Device definition</param>
        /// <returns>IParameterIdentifierTranslator used to get 9000 series Identifiers</returns>
        protected virtual IParameterIdentifierTranslator GetParameterIdentifierTranslator(AudiologyInstrumentDefinition definition)
        {
            // The choice reads the Definition property rather than the definition argument.
            // Definitions with the DynamicIntegrationReceiverInTheCanalAndReceiverInTheEar feature
            // get their own translator.
            if (Definition.SupportsAudiologyFeature(AudiologyFeature.DynamicIntegrationReceiverInTheCanalAndReceiverInTheEar))
            {
                return new ParisTeslaParameterIdentiferTranslator();
            }
            return new TeslaParameterIdentiferTranslator();
        }

        /// <summary>
        /// Returns parameter ID.
        /// </summary>
        /// <param name="paramIdentifier">Parameter identifier</param>
        /// <returns>Translated parameter descriptor.</returns>
        public override ParamIdentifier GetParamID(ParamIdentifier paramIdentifier)
        {
            // Translation happens in two stages: the base mapping runs first, and its result is
            // then offered to the instrument translator. When the translator does not support that
            // identifier, the base result is returned as it is.
            paramIdentifier = base.GetParamID(paramIdentifier);
            ParamIdentifier translatedParamIdentifier;
            return _parameterIdentifierTranslator.SupportsParamIdentifierTranslation(paramIdentifier, out translatedParamIdentifier)
                ? translatedParamIdentifier
                : paramIdentifier;
        }

        /// <summary>
        /// Overload Function. Returns parameter ID.
        /// </summary>
        /// <param name="paramIdentifierAcoustic">Parameter identifier</param>
        /// <returns>Translated parameter descriptor.</returns>
        public override ParamIdentifierAcoustic GetParamID(ParamIdentifierAcoustic paramIdentifierAcoustic)
        {
            // The base mapping runs first, then this fixed table renames the result once. A
            // renamed target is not looked up again. Several sources share a target: both
            // LocalProcessorArray_EnableWindNoiseReductionPreset and
            // LocalProcessorArray_EnableWindNoiseSuppressorPreset become
            // WindProcessorInformation_EnableWindNoiseReductionPreset. Identifiers not in the
            // table pass through unchanged.
            paramIdentifierAcoustic = base.GetParamID(paramIdentifierAcoustic);

            switch (paramIdentifierAcoustic)
            {
                case ParamIdentifierAcoustic.BLAST_SpreadMapPresetInformation:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.BLAST_SpreadMapPresetInformationForAdapters;
                    break;
                case ParamIdentifierAcoustic.BLAST_SpreadMapPresetChannelToDSPMap:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.BLAST_SpreadMapPresetChannelToDSPMapForAdapters;
                    break;
                case ParamIdentifierAcoustic.WhistleCancellerPresetTable:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.DetectorPresetTable;
                    break;
                case ParamIdentifierAcoustic.WhistleCancellerDefaultDetectorBand2ChannelPresetTable:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.HFTinnitusGeneratorDefaultDetectorBandToChannelPresetTable;
                    break;
                case ParamIdentifierAcoustic.WhistleCancellerDefaultDetectorBandPresetTable:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.HFTinnitusGeneratorDefaultDetectorBandPresetTable;
                    break;
                case ParamIdentifierAcoustic.SystemSettingsPresetInformation:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.SystemSettingsPresetInformationAutoFineRollover;
                    break;
                case ParamIdentifierAcoustic.SystemSettingsPresetInformation2:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.SystemSettingsPresetInformationBeepGeneratorEnable;
                    break;
                case ParamIdentifierAcoustic.BLAST_SpreadMapMinimumAllowedFrequencyMultiplier:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.SETHBLAST_ProductSearchRangeMultiplier;
                    break;
                case ParamIdentifierAcoustic.MicSelectDigitalGain:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.MicSelect_DigitialGain;
                    break;
                case ParamIdentifierAcoustic.LocalProcessorArray_EnableWindNoiseReductionPreset:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.WindProcessorInformation_EnableWindNoiseReductionPreset;
                    break;
                case ParamIdentifierAcoustic.LocalProcessorArray_DetectorPresetTable:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.WNRDetector_DetectorPresetTable;
                    break;
                case ParamIdentifierAcoustic.LocalProcessorArray_EnableWindNoiseSuppressorPreset:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.WindProcessorInformation_EnableWindNoiseReductionPreset;
                    break;
                case ParamIdentifierAcoustic.LocalProcessorArray_WindSoundConfidenceLevelLowBandGainSlowLookAhead:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.WNR_WindSoundConfidenceLevelLowBandGainLookAhead;
                    break;
                case ParamIdentifierAcoustic.LocalProcessorArray_WindSoundConfidenceLevelHighBandGainSlowLookAhead:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.WNR_WindSoundConfidenceLevelHighBandGainLookAhead;
                    break;
                case ParamIdentifierAcoustic.LocalProcessorArray_TransientAttenuation:
                case ParamIdentifierAcoustic.BroadBandTransientFilter_TransientAttenuation:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.WNR_BroadBandTransientFilter_TransientAttenuation;
                    break;
                case ParamIdentifierAcoustic.LocalProcessorArray_TransientMultiplier:
                case ParamIdentifierAcoustic.BroadBandTransientFilter_TransientMultiplier:
                    paramIdentifierAcoustic = ParamIdentifierAcoustic.WNR_BroadBandTransientFilter_TransientMultiplier;
                    break;
            }

            return paramIdentifierAcoustic;
        }

        protected override SerializationHelper GetSerializationHelper()
        {
            // Uses the same index block and parameter that GetMemoryType reads, so serialization
            // and block selection agree on which wireless configuration block is active.
            // Configuration1 is listed before Configuration0.
            return new SerializationHelper(
                MemoryTypeID.RAM_CM3EEPROMInformation,
                ParamIdentifier.EEPROM_ActiveWirelessInformationAndConfigurationIndex,
                MemoryTypeID.EEPROM_WirelessConfiguration1,
                MemoryTypeID.EEPROM_WirelessConfiguration0);
        }

        public override IRecommendationsManager ConstructRecommendationsManager(IDataLog dataLog)
        {
            // Builds this instrument's recommendations manager over the given data log.
            return new TeslaRecommendationsManager(this, dataLog);
        }

        public override IRecommendationsManager ConstructRecommendationsManager(IDataLog dataLog, MemoryType memoryType)
        {
            // Same as the overload above, but the manager is also given a memory type.
            return new TeslaRecommendationsManager(this, dataLog, memoryType);
        }


        protected override HIAInstrumentRemoteControlBehavior DefaultHIAInstrumentRemoteControlBehaviorForThisInstrument()
        {
            // Reads RemoteControlAddress from RAM_HIA1 each time it is invoked, converted to an
            // int, so the behaviour always sees the current parameter value.
            Func<HIAWirelessAddress> remoteControlAddressReader = () => new HIAWirelessAddress(Convert.ToInt32(GetParamValue(MemoryTypeID.RAM_HIA1, ParamIdentifier.RemoteControlAddress)));
            // Reports the disabled address while the adapter check in CommonAdjustmentFunctions
            // returns true, and the broadcast address otherwise.
            Func<HIAWirelessAddress> readOwnInstrumentWirelessStackAddress = () => CommonAdjustmentFunctions.IsCPEDOrLightningAdapterEnabled(this) ?
                new HIAWirelessAddress(HIAInstrumentRemoteControlBehavior.DisabledAddress) :
                new HIAWirelessAddress(HIAInstrumentRemoteControlBehavior.BroadcastAddress);

            // The write is wrapped in an undo transaction. The finally block ends the transaction
            // even if the write or the change notification throws, so begin and end always stay
            // paired.
            Action<HIAWirelessAddress> remoteControlAddressWriter = addy =>
                {
                    FireUndoTransactionBegin(AudiologyTranslator.GetString(AudiologyStringKeys.FSTR_RemoteControlAddress));
                    try
                    {
                        SetParamValue(MemoryTypeID.RAM_HIA1, ParamIdentifier.RemoteControlAddress, 0, addy.Value, false);
                        FireParameterDataChanged();
                    }
                    finally
                    {
                        FireUndoTransactionEnd();
                    }
                };

            return new HIAInstrumentRemoteControlBehavior(
                remoteControlAddressReader,
                remoteControlAddressWriter,
                readOwnInstrumentWirelessStackAddress
            );
        }

        /// <summary>
        /// Gets the paired E2E instrument wireless address.  This is all that is needed
        /// in the SDK level to learn about a wireless connection between 2 instruments.
        /// If the instrument supports Axis, PairAddress should be used.
        /// </summary>
        public override string E2EPairedAddress
        {
            get
            {
                // When neither pairing feature applies, the default 0 is formatted and the getter
                // returns "0".
                int paired601Address = 0;

                // Instruments with Gesture or EndToEndWirelessSymphonySupportV1 keep their pairing
                // in PairAddress, which is returned as it is.
                if (this.HasAny(AudiologyFeature.Gesture, AudiologyFeature.EndToEndWirelessSymphonySupportV1)) 
                {
                    return PairAddress;
                }
                else if (Definition.SupportsAudiologyFeature(AudiologyFeature.EndToEndWirelessV1_6))
                {
                    // Pair601Address is read from RAM_HIA1 and formatted as upper-case
                    // hexadecimal, so 6699 becomes "1A2B".
                    paired601Address = Convert.ToInt32(this.GetParamValue(
                        MemoryTypeID.RAM_HIA1,
                        ParamIdentifier.Pair601Address));
                }
                return paired601Address.ToString("X",
                    CultureInfo.InvariantCulture);
            }
            set
            {
                // When neither pairing feature is supported, the setter does nothing.
                if (this.HasAny(AudiologyFeature.Gesture, AudiologyFeature.EndToEndWirelessSymphonySupportV1))
                {
                    PairAddress = value;
                    RefreshE2EEnabledStatesForUserControls();
                }
                else if (Definition.SupportsAudiologyFeature(AudiologyFeature.EndToEndWirelessV1_6))
                {
                    // The string is parsed as hexadecimal, so "1A2B" stores 6699, the inverse of
                    // the getter. Convert.ToInt32 throws FormatException on a non-hex string and
                    // returns 0 for null.
                    int newValue = Convert.ToInt32(value, 16);

                    this.SetParamValue(
                        MemoryTypeID.RAM_HIA1,
                        ParamIdentifier.Pair601Address,
                        0,
                        newValue,
                        false);

                    this.FireParameterDataChanged();
                    // Runs after the parameter change is announced, so the E2E adjustments
                    // re-evaluate against the new address.
                    RefreshE2EEnabledStatesForUserControls();
                }
            }
        }

        private void RefreshE2EEnabledStatesForUserControls()
        {
            // Only gesture adjustments that carry an E2E adjustment are refreshed. The
            // GMRActiveE2E entry is refreshed only when the lookup returns an HIAGMRActiveE2E;
            // otherwise the `as` cast yields null and the call is skipped.
            foreach (var e2EGestureAdjustment in this.UserControlManager.GestureAdjustments
                                                     .Where(g => g.E2EAdjustment != null)
                                                     .Select(e => e.E2EAdjustment))
            {
                e2EGestureAdjustment.UpdateEnabledState();
            }

            (Adjustments["GMRActiveE2E"] as HIAGMRActiveE2E)?.UpdateEnabledState();
        }

        public override EarpieceType EarpieceType
        {
            get
            {
                // The V6 fitting MDA, when present, is the source of truth for reading, whether or
                // not manual model changes are allowed.
                var mdaV6 = FittingMDA as IFittingMdaV6;

                return mdaV6 == null
                    ? base.EarpieceType
                    : mdaV6.EarpieceType;
            }
            set
            {
                // Writes reach the V6 MDA only when it exists and the definition supports
                // PelvitixMedboneInSituModelingAndVerification; in every other case the base
                // property stores the value.
                var allowManualModelChanges = Definition.SupportsAudiologyFeature(AudiologyFeature.PelvitixMedboneInSituModelingAndVerification);
                var mdaV6 = FittingMDA as IFittingMdaV6;

                if (mdaV6 != null && allowManualModelChanges)
                {
                    mdaV6.EarpieceType = value;
                }
                else
                {
                    base.EarpieceType = value;
                }
            }
        }

        public override EarbudType EarbudType
        {
            get
            {
                // Works like EarpieceType: reads prefer the V6 MDA, and writes reach it only when
                // manual model changes are allowed.
                var mdaV6 = FittingMDA as IFittingMdaV6;

                return mdaV6 == null
                    ? base.EarbudType
                    : mdaV6.EarbudType;
            }
            set
            {
                var allowManualModelChanges = Definition.SupportsAudiologyFeature(AudiologyFeature.PelvitixMedboneInSituModelingAndVerification);
                var mdaV6 = FittingMDA as IFittingMdaV6;

                if (mdaV6 != null && allowManualModelChanges)
                {
                    mdaV6.EarbudType = value;
                }
                else
                {
                    base.EarbudType = value;
                }
            }
        }

        /// <summary>
        /// CrosBiCrosDeviceType property
        /// </summary>
        public override CrosBiCrosDeviceType CrosBiCrosDeviceType
        {
            get
            {
                // The reported type comes from the V6 MDA when one exists, otherwise from the base
                // property.
                var mdaV6 = FittingMDA as IFittingMdaV6;
                var crosBiCrosDeviceType = mdaV6 != null
                    ? mdaV6.CrosBiCrosDeviceType
                    : base.CrosBiCrosDeviceType;

                if (this.EngineeringInstrument.FirmwareData.ParamExists(
                    MemoryTypeID.DebugApplicationSettings,
                    ParamIdentifier.InstrumentType, 0))
                {
                    var debugType = (CrosBiCrosDeviceType)(int)this.GetParamValue(
                        MemoryTypeID.DebugApplicationSettings,
                        ParamIdentifier.InstrumentType);

                    if (crosBiCrosDeviceType != debugType)
                    {
                    }
                }

                return crosBiCrosDeviceType;
            }

            set
            {
                // The MDA path is used only when the instrument config allows CROS/BiCROS and a V6
                // MDA exists; otherwise the base property takes the value.
                var allowCrosDevice = Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBuilder.AllowCrosBiCros(this.Definition.AudiologyInstrumentConfig);
                var mdaV6 = FittingMDA as IFittingMdaV6;

                if (allowCrosDevice && mdaV6 != null)
                {
                    // A change is detected first against the MDA. If the MDA already holds the
                    // value, the InstrumentType debug parameter is compared as well. So a firmware
                    // value that disagrees with the MDA still re-applies the role defaults.
                    var valueChanged = !(mdaV6.CrosBiCrosDeviceType == value);

                    if (!valueChanged &&
                        this.EngineeringInstrument.FirmwareData.ParamExists(
                            MemoryTypeID.DebugApplicationSettings,
                            ParamIdentifier.InstrumentType, 0))
                    {
                        valueChanged = !(this.GetParamValue(
                            MemoryTypeID.DebugApplicationSettings,
                            ParamIdentifier.InstrumentType) == (int)value);
                    }

                    if (valueChanged)
                    {
                        // Order on change: the MDA is written, the debug parameter is mirrored
                        // when it exists, the role defaults are applied, and one change
                        // notification is fired at the end.
                        mdaV6.CrosBiCrosDeviceType = value;
                        if (this.EngineeringInstrument.FirmwareData.ParamExists(
                            MemoryTypeID.DebugApplicationSettings,
                            ParamIdentifier.InstrumentType, 0))
                        {
                            this.SetParamValue(
                                MemoryTypeID.DebugApplicationSettings,
                                ParamIdentifier.InstrumentType,
                                (int)value);
                        }

                        // Only the three listed roles have default parameter sets; any other enum
                        // value updates the MDA and the debug parameter without applying defaults.
                        switch (value)
                        {
                            case CrosBiCrosDeviceType.HearingAidOnly:
                                CommonAdjustmentFunctions.Tesla.SetDefaultParamForHearingAid(this);
                                break;
                            case CrosBiCrosDeviceType.Receiver:
                                CommonAdjustmentFunctions.Tesla.SetDefaultParamForReceiver(this);
                                break;
                            case CrosBiCrosDeviceType.Transmitter:
                                CommonAdjustmentFunctions.Tesla.SetDefaultParamForTransmitter(this);
                                break;
                        }

                        this.FireParameterDataChanged();
                    }
                }
                else
                {
                    base.CrosBiCrosDeviceType = value;
                }
            }
        }

        /// <summary>
        /// AudiometerNoiseFloor.
        /// Used during Probe tone analysis to set lower limit on estimated Gain/Loss
        /// </summary>
        public override double AudiometerNoiseFloor
        {
            get
            {
                // The product family check comes first and gives -10. Other instruments give 30
                // when the product bandwidth is exactly 8000 and 20 for any other bandwidth.
                if (Definition.AudiologyInstrumentConfig.ProductFamily.IsPelvitixMedBoneProductFamily())
                {
                    return -10;
                }

                return Model.FrequencySetProvider.ProductBandwidth != 8000
                    ? 20
                    : 30;
            }
        }

        public override ForcedChangeType FixAidWhenBroughtIntoFitting()
        {
            // Each time the instrument is brought into a fitting, a forced tinnitus change is
            // reported.
            return ForcedChangeType.ForcedTinnitusChangeOnBringInFit;
        }

        protected override string GetInstrumentAddress(MemoryTypeID memoryBlock)
        {
            // Returns PairTempAddress from the given block as upper-case hex, for example 255
            // becomes "FF", or an empty string when the block does not exist.
            return m_engineeringInstrument.FirmwareData.MemoryBlockExists(memoryBlock)
                ? Convert.ToInt32(
                    this.GetParamValue(
                        memoryBlock,
                        ParamIdentifier.PairTempAddress,
                        0)).ToString("X", CultureInfo.InvariantCulture)
                : string.Empty;
        }

        public override YesNoUnknown IsInstrumentCalibrated(CalibrationType calibrationType)
        {
            // A TC test mode or accelerometer calibration request ends the check at once with
            // Unknown, before any parameter is read.
            if (calibrationType.HasFlag(CalibrationType.TCTestMode) 
                || calibrationType.HasFlag(CalibrationType.AccelerometerCalibration))
            {
                return YesNoUnknown.Unknown;
            }

            // The result starts at 1.0, meaning valid, and each requested check may lower it. Once
            // it is not 1.0, the later checks are skipped and the method ends with Unknown. For
            // example, with AudioReception and DirectConnect both requested and both flags reading
            // 1, the result is Yes; if AudioReception reads 0, DirectConnect is never read and the
            // result is Unknown.
            var calibrationResult = 1.0;

            if ( calibrationType.HasFlag(CalibrationType.AudioReception))
            {
                calibrationResult = this.GetParamValue(
                    MemoryTypeID.EEPROM_AudioReception,
                    ParamIdentifier.AudioReceptionCalibrationInformation_CalibrationIsValid);
            }

            // A DigitalCapture request returns No even when audio reception calibration is valid.
            if (1.0 == calibrationResult
                && calibrationType.HasFlag(CalibrationType.DigitalCapture))
            {
                return YesNoUnknown.No;
            }

            if (1.0 == calibrationResult && calibrationType.HasFlag(CalibrationType.DirectConnect))
            {
                calibrationResult = this.GetParamValue(
                    MemoryTypeID.EEPROM_AudioReception,
                    ParamIdentifier.DCCalibrationInformation_CalibrationIsValid);
            }

            if (1.0 == calibrationResult
                && calibrationType.HasFlag(CalibrationType.EqualPower))
            {
                var isAnyEqualPowerSlopeRestored = false;
                // The scan stops at the first DSP band whose restored equal-power slope is
                // non-zero. If no band has one, the result drops to 0.0 and the method returns
                // Unknown rather than No.
                for (int index = 0; index < Model.FrequencySetProvider.MaxFirmwareDSPBands && !isAnyEqualPowerSlopeRestored; ++index)
                {
                    isAnyEqualPowerSlopeRestored = 
                        this.GetParamValue(
                        MemoryTypeID.DebugApplicationSettings,
                        ParamIdentifier.EqualPower_EqualPowerSlope_AfterRecalibrationRestore,
                        index) 
                        != 0.0;
                }

                calibrationResult = isAnyEqualPowerSlopeRestored 
                    ? 1.0
                    : 0.0;
            }

            if (1.0 == calibrationResult
                && calibrationType.HasFlag(CalibrationType.HardwareConsistency))
            {
                // Like DigitalCapture, a HardwareConsistency request that reaches this point
                // answers No.
                return YesNoUnknown.No;
            }

            if (1.0 != calibrationResult)
            {
                return YesNoUnknown.Unknown;
            }

            return YesNoUnknown.Yes;
        }

        /// <summary>
        /// Set the gain in the target memory by offsetting the source gain by input amount.
        /// </summary>
        public override void SetdBGainInMemory(int srcMemoryIndex, int destMemoryIndex, double dBRelativeToFOG)
        {
            // Memory indices are zero-based while the enum names are one-based, so index 0 parses
            // as RAM_Memory1. An index with no matching enum name makes Enum.Parse throw
            // ArgumentException.
            var srcMemoryName = string.Format(CultureInfo.InvariantCulture, "RAM_Memory{0}", srcMemoryIndex + 1);
            var destMemoryName = string.Format(CultureInfo.InvariantCulture, "RAM_Memory{0}", destMemoryIndex + 1);
            var srcMemory = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), srcMemoryName);
            var destMemory = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), destMemoryName);

            for (int dspChannel = 0; dspChannel < Model.FrequencySetProvider.MaxProductDSPBands; dspChannel++)
            {
                // Only DSP channels for which DetectorSlowDecayBand is defined in the source
                // memory are written; the rest are left untouched in the destination.
                if (this.GetParamDefinition(srcMemory, ParamIdentifier.DetectorSlowDecayBand, dspChannel) != null )
                {
                    // The source InputFOG85 is read before any write, so the method also works
                    // when source and destination are the same memory. For example, an InputFOG85
                    // of 20 with dBRelativeToFOG -6 writes 14 to K40, InputFOG85 and KS alike,
                    // making the three values equal in that channel.
                    var gainCurveAtCouplerinput70 = this.GetParamValue(srcMemory, ParamIdentifier.DSPChannelInformation_InputFOG85, dspChannel) + dBRelativeToFOG;

                    this.SetParamValue(destMemory, ParamIdentifier.DSPChannelInformation_K40, dspChannel, gainCurveAtCouplerinput70, false);
                    this.SetParamValue(destMemory, ParamIdentifier.DSPChannelInformation_InputFOG85, dspChannel, gainCurveAtCouplerinput70, false);
                    this.SetParamValue(destMemory, ParamIdentifier.DSPChannelInformation_KS, dspChannel, gainCurveAtCouplerinput70, false);
                }
            }
        }

        /// <summary>
        /// Completes a memory environment change for the given memory.
        /// </summary>
        /// <param name="memoryIndex">Memory Index</param>
        protected override void EndMemoryEnvironmentChange(int memoryIndex)
        {
            // The AHL threshold offsets of the changed memory are updated when either
            // threshold-related feature is supported.
            if (this.Definition.SupportsAudiologyFeature(AudiologyFeature.DynamicThresholdOffset) ||
                this.Definition.SupportsAudiologyFeature(AudiologyFeature.DynamicIntegrationReceiverInTheCanalAndReceiverInTheEar))
            {
                CommonAdjustmentFunctions.UpdateAHLThresholdOffsets(GetMemory(memoryIndex));
            }

            // GMRActiveInactive is set to 1 when the instrument is not a transmitter and any
            // memory, not only the changed one, is in MusicMECO or MusicVentCancellation;
            // otherwise it is set to 0. Nothing is set when the adjustment is not an HIAGMRActive.
            if ((Adjustments["GMRActiveInactive"]) is HIAGMRActive gmrOn)
            {
                var shouldDisableGmrOnModelChange = CrosBiCrosDeviceType != CrosBiCrosDeviceType.Transmitter &&
                                                    Memories.Any(memory => memory.MemoryEnvironment == MemoryEnvironment.MusicMECO ||
                                                                           memory.MemoryEnvironment == MemoryEnvironment.MusicVentCancellation);
                gmrOn.Position = shouldDisableGmrOnModelChange ? 1 : 0;
            }
            
            // The base completion runs last, after the local adjustments have already been
            // updated.
            base.EndMemoryEnvironmentChange(memoryIndex);
        }

        /// <summary>
        /// Create music target using new Audiology Services
        /// </summary>
        /// <param name="memoryIndex">Memory Index</param>
        /// <returns>music target with appropriate formula</returns>
        public override Target GetMusicTarget(int memoryIndex)
        {
            // The match-variable provider comes from the external service locator on every call
            // and is passed through to target generation.
            var targetMatchVariableProvider = ExternalServices.GetService<INonAcousticTargetMatchVariableProvider>();
            var memory = GetMemory(memoryIndex);

            // Med-bone product families use the NAL_NL_2_MEDBONE formula for music targets, and
            // all others use NAL_NL2.
            var fittingFormula = Definition.AudiologyInstrumentConfig.ProductFamily.IsPelvitixMedBoneProductFamily()
                ? FittingFormula.NAL_NL_2_MEDBONE
                : FittingFormula.NAL_NL2;

            return TargetVariableProviderService.GetTarget(
                this,
                memory.MemoryIndex,
                memory.MemoryEnvironment,
                fittingFormula,
                targetMatchVariableProvider);
        }

        #region ± Dictionary Data Cache

        #region ~ Clear Data Cache

        /// <summary>
        /// Clear the entire cache of calculated response curves.
        /// </summary>
        public override void ClearDataCache()
        {
            // The base caches are cleared first, then the max2cc cache, so one call empties both.
            base.ClearDataCache();
            ClearMax2ccGainWithoutEnteringOCLCache();
        }
        #region `º    GetMax2ccCurveWithoutEnteringOCL

        /// <summary>
        /// Clear the entire cache of calculated response curves.
        /// </summary>
        public override void ClearMax2ccGainWithoutEnteringOCLCache()
        {
            // Every cached entry is dropped at once; later requests recalculate.
            _max2ccGainWithoutEnteringOCLCache.Clear();
        }
        #endregion

        #endregion

        #region ~ GetData from cache, possibly calculating data if necessary

        #region `º    GetMax2ccCurveWithoutEnteringOCL

        /// <summary>
        /// Gets the calculated Max2CC gain without OCL which is cached until ClearCalculatedMax2ccGain is called.
        /// </summary>
        /// <param name="memoryIndex">Memory to get max2cc gain without entering OCL</param>
        /// <returns>Max2CCGainWithoutEnteringOCL curve</returns>
        public override IDictionary<string, double[]> GetMax2ccGainWithoutEnteringOCL(int memoryIndex)
        {
            // There are three paths. On a miss, the curves are calculated and stored. On a hit
            // with VerifyMax2ccGainWithoutEnteringOCLCache set, they are recalculated, compared
            // with the stored curves, stored again and returned fresh. On a plain hit, the stored
            // dictionary instance itself is returned, so its arrays are shared with the cache.
            var cacheKey = GetMax2ccGainWithoutEnteringOCLKey(memoryIndex);

            if (!_max2ccGainWithoutEnteringOCLCache.ContainsKey(cacheKey))
            {
                var newlyCalculatedGain = CalculateMax2CCGainWithoutEnteringOCL(memoryIndex);
                _max2ccGainWithoutEnteringOCLCache.Add(cacheKey, newlyCalculatedGain);
            }
            else if (VerifyMax2ccGainWithoutEnteringOCLCache)
            {
                var currentCachedMax2CCGainWithoutOCL = _max2ccGainWithoutEnteringOCLCache[cacheKey];
                var calculatedMax2ccGainWithoutEnteringOCL = CalculateMax2CCGainWithoutEnteringOCL(memoryIndex);

                VerifyMax2ccGainWithoutEnteringOCL(cacheKey, currentCachedMax2CCGainWithoutOCL, calculatedMax2ccGainWithoutEnteringOCL);

                _max2ccGainWithoutEnteringOCLCache[cacheKey] = calculatedMax2ccGainWithoutEnteringOCL;
                return calculatedMax2ccGainWithoutEnteringOCL;
            }

            return _max2ccGainWithoutEnteringOCLCache[cacheKey];
        }

        /// <summary>
        /// Console applications should set this to true when running any CompareToLG tools.
        /// </summary>
        public static bool VerifyMax2ccGainWithoutEnteringOCLCache { get; set; }

        /// <summary>
        /// Compares a cached gain set with a freshly calculated one and reports any mismatch.
        /// </summary>
        private void VerifyMax2ccGainWithoutEnteringOCL(string key, Dictionary<string, double[]> maxGain, Dictionary<string, double[]> verifyMaxGain)
        {
            // Compares the curves key by key from the cached side, looking each key up in the
            // fresh set. Both sets come from CalculateMax2CCGainWithoutEnteringOCL, which always
            // produces the same three keys. Once one curve differs, the && skips the remaining
            // SequenceEqual calls.
            var isCacheValid = maxGain.Aggregate(true, (current, kvp) => current && kvp.Value.SequenceEqual(verifyMaxGain[kvp.Key]));
            if (isCacheValid)
            {
                return;
            }

            var cachedText = FormatGainCurves(maxGain);
            var calculatedText = FormatGainCurves(verifyMaxGain);

            // A mismatch is only reported, never thrown. Debug.WriteLine is compiled only into
            // DEBUG builds, so release builds give no report at all.
            Debug.WriteLine("_max2ccGainWithoutEnteringOCLCache has bad [" + key + "] value,\ncache:{" + cachedText + "}\n≠ calc:{" + calculatedText + "}");
        }

        private static string FormatGainCurves(Dictionary<string, double[]> gainCurves)
        {
            // Curves are sorted by key so both texts line up, and the numbers use the invariant
            // culture. The result looks like "Average:[1.5,2], Loud:[...], Soft:[...]".
            return string.Join(", ", gainCurves
                .OrderBy(kvp => kvp.Key)
                .Select(kvp => kvp.Key + ":[" + string.Join(",", kvp.Value.Select(d => d.ToString(CultureInfo.InvariantCulture)).ToArray()) + "]"));
        }

        /// <summary>
        /// Builds a cache key from every setting that influences the max2cc gain of the memory.
        /// </summary>
        private string GetMax2ccGainWithoutEnteringOCLKey(int memoryIndex)
        {
            // Builds a 17/31 polynomial hash over every setting the calculation reads. Int
            // overflow wraps in the default unchecked context. The memory index is not itself
            // hashed, so two memories whose hashed settings match share one entry, and different
            // settings are told apart only through this 32-bit value.
            var memory = GetMemory(memoryIndex);
            var keyBuilder = new StringBuilder();
            int hash = 17;

            // The firmware memory that holds this memory's gain parameters; all per-channel values
            // below are read from it.
            var firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);
            var overallGain = this.GetParamValue(firmwareMemory, ParamIdentifier.OverallGain, 0);

            // The acoustic option belongs to the model rather than the memory, so a change of
            // connector, vent, tube or ear part changes every memory's key.
            var acousticOption = Model.AcousticOptionWithVent;
            var connector = acousticOption.ConnectorType;
            var vent = acousticOption.Vent;
            var tubeSize = acousticOption.TubeSizeString;
            var earpieceType = acousticOption.EarpieceType;
            var earbudType = acousticOption.EarbudType;

            hash = hash * 31 + overallGain.GetHashCode();
            hash = hash * 31 + connector.GetHashCode();
            hash = hash * 31 + vent.GetHashCode();
            hash = hash * 31 + tubeSize.GetHashCode();
            hash = hash * 31 + earpieceType.GetHashCode();
            hash = hash * 31 + earbudType.GetHashCode();

            // Each DSP channel adds seven gain-shaping values in a fixed order; reordering these
            // lines would change every key.
            foreach (var dspChannel in memory.Channels.Cast<HIAChannel>().SelectMany(hiaChannel => hiaChannel.DSPChannels))
            {
                var tk3 = this.GetParamValue(firmwareMemory, ParamIdentifier.DSPChannelInformation_TK3, dspChannel.ChannelIndex);
                var tk2 = this.GetParamValue(firmwareMemory, ParamIdentifier.DSPChannelInformation_TK2, dspChannel.ChannelIndex);
                var tk1 = this.GetParamValue(firmwareMemory, ParamIdentifier.DSPChannelInformation_TK1, dspChannel.ChannelIndex);
                var k40 = this.GetParamValue(firmwareMemory, ParamIdentifier.DSPChannelInformation_K40, dspChannel.ChannelIndex);
                var inputFog85 = this.GetParamValue(firmwareMemory, ParamIdentifier.DSPChannelInformation_InputFOG85, dspChannel.ChannelIndex);
                var ks = this.GetParamValue(firmwareMemory, ParamIdentifier.DSPChannelInformation_KS, dspChannel.ChannelIndex);
                var channelMpo = this.GetParamValue(firmwareMemory, ParamIdentifier.ChannelMPO, dspChannel.ChannelIndex);

                hash = hash * 31 + tk3.GetHashCode();
                hash = hash * 31 + tk2.GetHashCode();
                hash = hash * 31 + tk1.GetHashCode();
                hash = hash * 31 + k40.GetHashCode();
                hash = hash * 31 + inputFog85.GetHashCode();
                hash = hash * 31 + ks.GetHashCode();
                hash = hash * 31 + channelMpo.GetHashCode();
            }

            // The soft and loud gain positions of each channel are included too, so moving either
            // adjustment gives a new key.
            foreach (IChannel channel in memory.Channels)
            {
                var gainSoft = ((IPositionAdjustment)channel.Adjustments["GSoft"]).Position;
                var gainLoud = ((IPositionAdjustment)channel.Adjustments["GLoud"]).Position;

                hash = hash * 31 + gainSoft.GetHashCode();
                hash = hash * 31 + gainLoud.GetHashCode();
            }

            // The hash becomes "~" plus eight upper-case hex digits, for example -1 gives
            // "~FFFFFFFF".
            keyBuilder.AppendFormat(CultureInfo.InvariantCulture, "~{0:X8}", hash);
            return keyBuilder.ToString();
        }

        /// <summary>
        /// Calculates the soft, average and loud max2cc gain curves without entering OCL.
        /// </summary>
        private Dictionary<string, double[]> CalculateMax2CCGainWithoutEnteringOCL(int memoryIndex)
        {
            // Computes loud gain from the model response at a flat input, then derives average and
            // soft gain from the TK3/TK2 and TK2/TK1 differences, each capped at the maximum
            // channel gain, and finally shifts all three by a hardware offset from FOG50.
            const double twoThirds = 0.6666666666666667;

            var memory = GetMemory(memoryIndex);
            var engineeringInstrument = (EngineeringInstrument)this;

            // Every curve frequency gets an input level of 50, and the model is asked for the
            // speech-stimulus Max2ccGain response at those levels.
            var inputLevels = new Curve(Model.FrequencySetProvider.CurveFrequencies);
            inputLevels.SetAllTo(50);

            var loudResponse = ((IModelCalculation)engineeringInstrument.Model).CalculateResponse(
                ModelCalculationType.Max2ccGain,
                StimulisMode.Speech,
                memoryIndex,
                (SortedList<int, double>)inputLevels);

            // The first channel's MaxChannelGain caps every frequency. For example, with a cap of
            // 50, a response of 55 becomes 50 and a response of 30 stays 30.
            var maxChannelGain = ((HIAChannel)memory.Channels.First()).MaxChannelGain;
            var loudGain = loudResponse.Select(r => Math.Min(r.Value, maxChannelGain)).ToArray();

            var tk3s = new List<double>();
            var tk2s = new List<double>();
            var tk1s = new List<double>();
            var firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);

            foreach (var dspChannel in memory.Channels.Cast<HIAChannel>().SelectMany(hiaChannel => hiaChannel.DSPChannels))
            {
                tk3s.Add(this.GetParamValue(firmwareMemory, ParamIdentifier.DSPChannelInformation_TK3, dspChannel.ChannelIndex));
                tk2s.Add(this.GetParamValue(firmwareMemory, ParamIdentifier.DSPChannelInformation_TK2, dspChannel.ChannelIndex));
                tk1s.Add(this.GetParamValue(firmwareMemory, ParamIdentifier.DSPChannelInformation_TK1, dspChannel.ChannelIndex));
            }

            // Per-channel arrays are paired with loud-gain points by position, so point i is
            // matched with the i-th DSP channel. With TK3 60 and TK2 45 the step is 10, so a loud
            // gain of 30 gives an average gain of min(50, 40) = 40.
            var maxGainModerateDiff = tk3s.Select((tk3, i) => twoThirds * (tk3 - tk2s[i])).ToArray();
            var averageGain = loudGain.Select((lg, i) => Math.Min(maxChannelGain, lg + maxGainModerateDiff[i])).ToArray();

            // Soft gain adds two thirds of TK2 minus TK1 on top of average gain. With TK2 45 and
            // TK1 30 the step is 10, so an average of 40 gives min(50, 50) = 50.
            var maxGainDiff = tk2s.Select((tk2, i) => twoThirds * (tk2 - tk1s[i])).ToArray();
            var softGain = averageGain.Select((mg, i) => Math.Min(maxChannelGain, mg + maxGainDiff[i])).ToArray();

            var fog50 = (SortedList<int, double>)GetFOG50(memoryIndex);
            // Hardware gain is FOG50 minus the channel gain cap, so a FOG50 of 35 with a cap of 50
            // gives -15. The first point is then overwritten with the second point's value.
            var hardwareGain = fog50.Values.Select(v => v - maxChannelGain).ToArray();
            hardwareGain[0] = hardwareGain[1];

            var hardwareGainCurve = new Curve(fog50.Keys.ToArray(), hardwareGain);
            // Resampling onto the loud response frequencies, with flat extension at the ends, lets
            // the hardware offsets be added index by index below.
            hardwareGainCurve = Curve.SpectralConvert(hardwareGainCurve, loudResponse.Keys.ToArray(), ExtensionMethod.Flat);
            var hardwareGainValues = ((SortedList<int, double>)hardwareGainCurve).Values.ToArray();

            // The same offset is added to all three curves, so a loud gain of 30 with an offset of
            // -15 becomes 15.
            softGain = softGain.Select((gain, i) => gain + hardwareGainValues[i]).ToArray();
            averageGain = averageGain.Select((gain, i) => gain + hardwareGainValues[i]).ToArray();
            loudGain = loudGain.Select((gain, i) => gain + hardwareGainValues[i]).ToArray();

            return new Dictionary<string, double[]>
            {
                { "Soft", softGain },
                { "Average", averageGain },
                { "Loud", loudGain }
            };
        }
        #endregion
        #endregion

        #endregion

        /// <summary>
        /// Memory indicator manager; only available when the instrument supports it.
        /// </summary>
        public MemoryIndicatorManager MemoryIndicatorMgr
        {
            get
            {
                // Accessing this manager on an instrument without Gen3SpeechTones throws instead
                // of returning null.
                if (_memoryIndicatorManager == null)
                {
                    throw new NotSupportedException("MemoryIndicatorManager is not supported for this type of instrument.");
                }
                return _memoryIndicatorManager;
            }
        }

        #region ± Remote Control

        public override double RetrieveRemoteControlAddressFromCurrentView(IAudiologyInstrument otherInstrument)
        {
            // When the other instrument is of this same type, its RemoteControlAddress is read
            // directly from RAM_HIA1; any other instrument type is handled by the base class.
            var teslaInstrument = otherInstrument as TeslaInstrument;
            if (teslaInstrument != null)
            {
                return teslaInstrument.GetParamValue(MemoryTypeID.RAM_HIA1, ParamIdentifier.RemoteControlAddress, 0);
            }
            return base.RetrieveRemoteControlAddressFromCurrentView(otherInstrument);
        }

        public override void RestoreRemoteControlAddressFromCurrentView(double sessionRemoteControlAddress)
        {
            // The address is restored only when the RemoteControl feature is supported and a
            // remote control accessory is enabled. With the feature but no accessory, the remote
            // control feature is switched off instead. The adjustment refresh runs in every case.
            if (Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl))
            {
                if (this.IsAnyRemoteControlAccessoryEnabled())
                {
                    this.SetParamValue(MemoryTypeID.RAM_HIA1, ParamIdentifier.RemoteControlAddress, sessionRemoteControlAddress);
                }
                else
                {
                    InstrumentRemoteControlFeature.IsEnabled = false;
                }
            }
            RefreshRemoteControlAdjustment();
        }

        #endregion

        #region ± Modeling Helpers

        public override IAdjacentChannelConstraintEnforcer GetAdjacentChannelConstraintEnforcer()
        {
            if (_adjacentChannelConstraintEnforcer == null)
            {
                // Enforcement is suppressed unless the DisableAdjacentChannelConstraint setting is
                // explicitly false: a missing setting (null) counts as true. The suppression scope
                // is begun once here and is not ended in this class.
                _adjacentChannelConstraintEnforcer = new TeslaAdjacentChannelConstraintEnforcer(1);
                var disableConstraint = SDKAppSettings.GetAppSettingBool("DisableAdjacentChannelConstraint");
                if (disableConstraint ?? true)
                {
                    _adjacentChannelConstraintEnforcer.BeginEnforcementSuppressionScope();
                }
            }
            return _adjacentChannelConstraintEnforcer;
        }

        public override IModeledGainResponseProvider GetModeledGainResponseProvider()
        {
            // Built once from the current Model in gain view and reused until ChildDispose clears
            // it.
            return _modeledGainResponseProvider ?? (_modeledGainResponseProvider = new TeslaModeledGainResponseProvider(Model, ViewMode.Gain));
        }

        protected override void MarkCachedModelAsDirty(int memoryIndex)
        {
            // Only music MECO memories have their modeled data reset, and only once the provider
            // has been created; no other memory is reset here.
            if (GetMemory(memoryIndex).IsMusicMECOMemory() && _modeledGainResponseProvider != null)
            {
                _modeledGainResponseProvider.ResetModeledData(memoryIndex);
            }
        }

        protected override void ChildDispose()
        {
            // Base disposal runs first. The provider is then disposed and set to null, so a later
            // GetModeledGainResponseProvider call would build a new one.
            base.ChildDispose();
            if (_modeledGainResponseProvider != null)
            {
                _modeledGainResponseProvider.Dispose();
                _modeledGainResponseProvider = null;
            }
        }

        #endregion

        #region ± Indicator Tone Helpers

        public override ParamIdentifier GetParameterForVCorTinnitusIndicatorTones(string adjustment)
        {
            // Adjustment names beginning with "Tinnitus" are resolved through the tinnitus helpers
            // using the instrument's tinnitus index; every other name is handled by the base
            // class.
            if (adjustment.StartsWith("Tinnitus"))
            {
                return TinnitusCommonAdjustmentFunctions.GetFirmwareParameterBasedOnTinnitusIndexAndAdj(this, adjustment);
            }
            return base.GetParameterForVCorTinnitusIndicatorTones(adjustment);
        }

        /// <summary>
        /// Sets the beep tone frequency for indicators that need special handling.
        /// </summary>
        /// <returns>True when the indicator was handled here.</returns>
        private bool TeslaDetermineBeepToneFrequencies(IIndicator indicator)
        {
            // Installed by the constructor as the beep-tone special-case hook. Volume control and
            // accessory volume tones get frequency position 2, while memory and tinnitus tones get
            // position 3. User button tones report true without changing their position, so
            // whatever position they hold is kept. Returning false reports the indicator as not
            // handled here.
            switch (indicator.ID)
            {
                case IndicatorID.VCIncrease:
                case IndicatorID.VCDecrease:
                case IndicatorID.VCMax:
                case IndicatorID.VCMin:
                    ((IPositionAdjustment)indicator.Frequency).Position = 2;
                    return true;
                case IndicatorID.Memory1:
                case IndicatorID.Memory2:
                case IndicatorID.Memory3:
                case IndicatorID.Memory4:
                case IndicatorID.Memory5:
                case IndicatorID.Memory6:
                    ((IPositionAdjustment)indicator.Frequency).Position = 3;
                    return true;
                case IndicatorID.TinnitusStep:
                case IndicatorID.TinnitusVolumeDown:
                case IndicatorID.TinnitusMax:
                case IndicatorID.TinnitusMin:
                    ((IPositionAdjustment)indicator.Frequency).Position = 3;
                    return true;
                case IndicatorID.AccessoryVolumeStep:
                case IndicatorID.StreamVolumeDown:
                case IndicatorID.AccessoryVolumeMax:
                    ((IPositionAdjustment)indicator.Frequency).Position = 2;
                    return true;
                case IndicatorID.UserButtonTone1:
                case IndicatorID.UserButtonTone2:
                case IndicatorID.UserButtonTone3:
                case IndicatorID.UserButtonTone4:
                    return true;
                default:
                    return false;
            }
        }

        public override double MaxIndicatorSpeechLevelIn_dB(ProductType productType)
        {
            // With Gen3SpeechTones the speech indicator range is 45 to 95 dB, otherwise 60 to 110
            // dB. The product type argument is not consulted by either bound.
            if (Definition.SupportsAudiologyFeature(AudiologyFeature.Gen3SpeechTones))
            {
                return 95;
            }
            return 110;
        }

        public override double MinIndicatorSpeechLevelIn_dB(ProductType productType)
        {
            if (Definition.SupportsAudiologyFeature(AudiologyFeature.Gen3SpeechTones))
            {
                return 45;
            }
            return 60;
        }

        #endregion

        #region ± Final Settings Helper Overrides

        /// <summary>
        /// Subtracts the auto-acclimatization gain offsets from the final settings of every memory.
        /// </summary>
        /// <param name="DSPChannelCount">Number of DSP channels to update</param>
        public override void SubtractGainOffsetsFromFinalSettingsOnStopAutoAcc(int DSPChannelCount)
        {
            // The same per-channel offsets, taken from DebugDEMmeasurementSettings, are subtracted
            // in every memory from KS, InputFOG85 and K40. For example, an offset of 3 turns a KS
            // of 20 into 17. Each call subtracts again, so calling twice removes 6. The channel
            // count comes from the caller.
            foreach (var memory in GetAllMemories())
            {
                var firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);
                for (int i = 0; i < DSPChannelCount; i++)
                {
                    var gainOffset = this.GetParamValue(MemoryTypeID.DebugDEMmeasurementSettings,
                                                        ParamIdentifier.gainOffsetsToAccountForAutoAccObstructionRamp,
                                                        i);

                    var startDB = this.GetParamValue(firmwareMemory,
                                                     ParamIdentifier.DSPChannelInformation_KS,
                                                     i);
                    this.SetParamValue(firmwareMemory,
                                       ParamIdentifier.DSPChannelInformation_KS,
                                       i,
                                       startDB - gainOffset,
                                       false);

                    var endDB = this.GetParamValue(firmwareMemory,
                                                   ParamIdentifier.DSPChannelInformation_InputFOG85,
                                                   i);
                    this.SetParamValue(firmwareMemory,
                                       ParamIdentifier.DSPChannelInformation_InputFOG85,
                                       i,
                                       endDB - gainOffset,
                                       false);

                    var minGainDB = this.GetParamValue(firmwareMemory,
                                                       ParamIdentifier.DSPChannelInformation_K40,
                                                       i);
                    this.SetParamValue(firmwareMemory,
                                       ParamIdentifier.DSPChannelInformation_K40,
                                       i,
                                       minGainDB - gainOffset,
                                       false);
                }
            }
        }
        #endregion

        #region ± Impedance Helpers

        #region ~ Feature Overrides

        protected override bool SupportsWidebandOCLPLus()
        {
            // True only when none of the wireless features or the newer 2.4 GHz product family
            // applies and WidebandOCLPlusEnable is defined in DebugApplicationSettings.
            return !Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessHearingAid)
                   && !Definition.SupportsAudiologyFeature(AudiologyFeature.NXTL_200_2_4GhzWirelessCore)
                   && !Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer2_4GHz()
                   && this.GetParamDefinition(MemoryTypeID.DebugApplicationSettings, ParamIdentifier.WidebandOCLPlusEnable, 0) != null;
        }


        protected override bool? SupportsWidebandOCL()
        {
            // Returns null for product families older than the Napa generation, before any
            // parameter is read.
            if (!Definition.AudiologyInstrumentConfig.ProductFamily.IsNapaOrNewer())
            {
                return null;
            }

            // An ABLNotOn value of exactly 1 in the product info block turns wideband OCL off.
            if (this.GetParamDefinition(MemoryTypeID.RAM_ProductInfo, ParamIdentifier.ABLNotOn, 0) != null
                && GetParamValue(MemoryTypeID.RAM_ProductInfo, ParamIdentifier.ABLNotOn, 0) == 1.0)
            {
                return false;
            }

            // Wideband is enabled when the WidebandOCLDisable parameter is undefined or reads 0;
            // any other value, such as 1, gives false.
            var enableWideband = this.GetParamDefinition(MemoryTypeID.DebugApplicationSettings, ParamIdentifier.WidebandOCLDisable, 0) == null
                                 || GetParamValue(MemoryTypeID.DebugApplicationSettings, ParamIdentifier.WidebandOCLDisable, 0) == 0.0;

            return enableWideband;
        }

        protected override bool? SupportsDynamicReserveGain()
        {
            // The result is three-valued but never false: null when there is no ReserveGain
            // adjustment, when a rotary volume control is enabled or when no volume control intent
            // is enabled, and true only for an enabled intent without a rotary control.
            if (base.Adjustments["ReserveGain"] == null)
            {
                return null;
            }

            if (UserControlManager.IsRotaryVolumeControlEnabled)
            {
                return null;
            }

            if (UserControlManager.IsAnyVolumeControlIntentEnabled)
            {
                return true;
            }

            return null;
        }
        #endregion

        #endregion

        /////////////////////////////////////////////////////////////////////////
        // Things that happen when fitting formula changes
        /////////////////////////////////////////////////////////////////////////
        #region  FittingFormula

        public override void OnFittingFormulaChanged(FittingFormula previousFittingFormula, FittingFormula newFittingFormula)
        {
            // Update the SpatialHearingEnable Adjustment Enable State
            foreach (var instrumentMemory in GetAllMemories())
            {
                // The previous and new formulas are not consulted; every memory's spatial hearing
                // adjustment re-evaluates its enabled state and position from that memory's
                // environment.
                if (instrumentMemory.Adjustments["SpatialHearingEnabled"] 
                    is HIASpatialHearingEnabledAdjustment spatialHearingEnabled)
                {
                    spatialHearingEnabled.DetermineEnabledStateAndPosition(instrumentMemory.MemoryEnvironment);
                }
            }
        }
        #endregion

        #region ± Indicators Manager overrides
        /// <summary>Set when an indicator playback set-up was asked for while stream boost memory updates were suppressed.</summary>
        private bool m_updateToStreamBoostMemorySuppressed;

        public override void ConfigureForIndicatorPlaybackIfNecessary()
        {
            // The exits run in a fixed order. First, updates are being ignored or the instrument
            // lacks AutoStreamingIndicators. Next, an identity MDA of version 1.3 or later reports
            // the aid on the charger. Last, there is no auto-streaming memory in a streaming
            // environment.
            if (UpdatesToStreamBoostMemoryIgnored || !this.Has(AudiologyFeature.AutoStreamingIndicators))
            {
                return;
            }

            if (IdentityMDA is IAudiologyIdentityMdaV1 identityMdaV1
                && identityMdaV1.IsMinimumVersion(1, 3)
                && identityMdaV1.AidState == AidStateEnum.ChargerOn)
            {
                return;
            }

            // 1. Identify the streaming mem.
            IMemory autoStreamingMemory = GetAllMemories().FirstOrDefault(m => m.IsAutoStreamingMemory);
            // The environment comes from a V1 fitting MDA; when there is none, both comparisons
            // are against null and the method returns.
            if (autoStreamingMemory == null
                || !((FittingMDA as IFittingMdaV1)?.GetMemoryEnvironment(autoStreamingMemory.MemoryIndex) == MemoryEnvironment.Streaming
                     || (FittingMDA as IFittingMdaV1)?.GetMemoryEnvironment(autoStreamingMemory.MemoryIndex) == MemoryEnvironment.StreamingE2E))
            {
                return;
            }

            // While stream boost updates are suppressed, the request is only recorded in
            // m_updateToStreamBoostMemorySuppressed and no configuration happens.
            if (UpdatesToStreamBoostMemorySuppressed)
            {
                m_updateToStreamBoostMemorySuppressed = true;
                return;
            }

            // 2. Temporarily set it so we can change attributes of the streaming mem just as if it is active,
            //    without firing the model selection changed event since the actual selected model didnt change
            try
            {
                // Model-changed and position-changed events are suppressed for the streaming
                // memory so it can be configured as if active. The finally block ends the
                // suppression even if configuration throws.
                BeginModelChangedAndAdjPosChangedEventSuppression(autoStreamingMemory.MemoryIndex);
                // Using a null resource does nothing, so a new adjustment transaction is opened
                // only when none is already in progress.
                using (CurrentlyInAdjustmentChangeTransaction ? null : BeginAdjustmentChangeTransaction(true))
                {
                    using (BeginIgnoreUpdatesToStreamBoostMemoryTransaction())
                    {
                        // The ignore transaction keeps the early check on
                        // UpdatesToStreamBoostMemoryIgnored in force during configuration, and
                        // indicator synchronization for memory changes is suppressed while the
                        // memory configures itself.
                        SynchronizeIndicatorsForMemoryChangedSuppressor.Suppress(() => autoStreamingMemory.ConfigureForIndicatorPlayback());
                    }
                }
            }
            finally
            {
                EndModelChangedAndAdjPosChangedEventSuppression(autoStreamingMemory.MemoryIndex);
            }
        }

        #endregion

        #region Indicator Voice Phrase Pointers

        public override Dictionary<IndicatorID, int> GetIndicatorVoicePhrasePointers()
        {
            // Returns an empty dictionary without Gen3SpeechTones. Otherwise, only Gen3 speech
            // indicators whose frequency adjustment is present contribute their voice phrase
            // identifier; the cast throws if that adjustment has another type.
            Dictionary<IndicatorID, int> savedVoicePhrasePointer = new Dictionary<IndicatorID, int>();
            if (this.Has(AudiologyFeature.Gen3SpeechTones))
            {
                foreach (var indicatorId in this.IndicatorMgr.Indicators.Keys.Where(IndicatorGroupTypeExtensions.IsGen3SpeechIndicator))
                {
                    var frequency = (HIABeepTonesFrequencyAdjustmentBase)this.IndicatorMgr.Indicators[indicatorId].Frequency;
                    if (frequency != null)
                    {
                        savedVoicePhrasePointer[indicatorId] = frequency.VoicePhraseIdentifier;
                    }
                }
            }
            return savedVoicePhrasePointer;
        }

        public override void RestoreDisabledIndicatorVoicePhrasePointers(Dictionary<IndicatorID, int> savedVoicePhrasePointers)
        {
            // A null dictionary or a missing Gen3SpeechTones feature leaves everything unchanged.
            if (savedVoicePhrasePointers == null || !this.Has(AudiologyFeature.Gen3SpeechTones))
            {
                return;
            }

            foreach (var savedItem in savedVoicePhrasePointers)
            {
                // Only indicators that still exist and are disabled (Enable position 0) get their
                // saved voice phrase back; enabled indicators keep their current identifier.
                if ( this.IndicatorMgr.Indicators.ContainsKey(savedItem.Key)
                     && this.IndicatorMgr.Indicators[savedItem.Key].Enable.Position == 0 )
                {
                    var frequency = (HIABeepTonesFrequencyAdjustmentBase)this.IndicatorMgr.Indicators[savedItem.Key].Frequency;
                    if (frequency != null)
                    {
                        frequency.VoicePhraseIdentifier = savedItem.Value;
                    }
                }
            }
        }
        #endregion
    }
}

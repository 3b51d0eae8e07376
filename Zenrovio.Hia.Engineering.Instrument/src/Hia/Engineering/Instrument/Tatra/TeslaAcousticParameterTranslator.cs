/*
 * Translates fitting parameters between acoustic values and the digital values stored in firmware,
 * extending an inherited translator. The two public conversion methods first record the parameter
 * identifier and channel in instance fields, then switch on the identifier. Compression thresholds
 * and a group of signal-level parameters are shifted by a model response point, and speech levels
 * go through speech-level helpers. Each indicator tone level is converted as a single tone or as a
 * tone sequence, chosen by a firmware countdown or enable value. Identifiers not handled here fall
 * through to the inherited conversions, and overridden constants, a speech-translator factory,
 * phrase lookups and a serialization filter adjust the inherited behaviour.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    ///     The AcousticParameterTranslator facilitates the conversion of acoustic application parameters into compatible
    ///     firmware parameters.
    /// </summary>
    public class TeslaAcousticParameterTranslator : TatraAcousticParameterTranslator
    {
        #region Firmware Constants

        /// <summary>
        ///     Gets the firmware defined bandwidth
        /// </summary>
        protected override int FirmwareBandwidth
        {
            get
            {
                // Fixed at 10000. Because the property is an override, every read of
                // FirmwareBandwidth through an instance of this class yields this value, including
                // reads made from inherited members.
                return 10000;
            }
        }

        /// <summary>
        ///     Gets the number of frequencies defined in the model
        /// </summary>
        protected override int ModelElementFrequencyCount
        {
            get
            {
                // Fixed at 100 model frequencies and returned unchanged on every read, with no
                // dependence on memory or channel.
                return 100;
            }
        }

        /// <summary>
        ///     Gets the maximum number of T-Class channels allowable in the firmware
        /// </summary>
        protected override int FirmwareChannelCount
        {
            get
            {
                // Returns 24 on every read, replacing the inherited value wherever
                // FirmwareChannelCount is read through this instance.
                return 24;
            }
        }

        /// <summary>
        ///     Gets the number of frequencies used in the calculation of Environmental Detection thresholds
        /// </summary>
        protected override int EnvironmentalDetectionFrequencyCount
        {
            get
            {
                // Equal to ModelElementFrequencyCount at 100, yet a separate override, so changing
                // one of them leaves the other at 100.
                return 100;
            }
        }

        /// <summary>
        /// Gets the spl->fpl adjust offset in dB (new for Tesla)
        /// </summary>
        protected override double RecSpecsAdjOffset
        {
            // Returns a fixed 38.0 on every read, with no dependence on memory, channel or
            // parameter.
            get { return 38.0; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Converts the specified parameter from digital to acoustic.
        /// </summary>
        /// <param name="memoryTypeId">memory region identifier</param>
        /// <param name="acousticParameterId">acoustic parameter identifier</param>
        /// <param name="digitalValue">the digital value</param>
        /// <param name="channelIndex">the channel index</param>
        /// <returns>the acoustic value</returns>
        public override double ConvertDigitalToAcoustic(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic acousticParameterId, double digitalValue, int channelIndex)
        {
            // Stores the identifier being converted in an instance field before dispatching, so
            // any member run during this call can read which parameter is current. Each call
            // overwrites the previous value, so the field only describes the most recent
            // conversion.
            m_currentAcousticParameterId = acousticParameterId;
            // The channel is stored next to the identifier. Both fields are set before the switch,
            // so they already hold this call's values when any helper or inherited conversion
            // runs.
            m_channelIndex = channelIndex;
            double acousticResult;
            // Dispatches on the acoustic identifier. C# forbids duplicate case labels, so each
            // identifier reaches exactly one branch, and the order of the cases does not change
            // the result.
            switch (acousticParameterId)
            {
                // Compression thresholds from both the regular and the AEC music sets share one
                // conversion. That conversion depends only on memory and channel, not on which of
                // the six identifiers was passed.
                case ParamIdentifierAcoustic.AECMusicTK1:
                case ParamIdentifierAcoustic.AECMusicTK2:
                case ParamIdentifierAcoustic.AECMusicTK3:
                case ParamIdentifierAcoustic.TK1:
                case ParamIdentifierAcoustic.TK2:
                case ParamIdentifierAcoustic.TK3:
                    // Adds the OutputGain model response for this memory and channel to the
                    // digital threshold, so the result moves with the modelled gain of the current
                    // fitting.
                    acousticResult = ConvertThresholdFromDigitalToAcoustic(memoryTypeId, digitalValue, channelIndex);
                    break;
                // Gain-at-compression-threshold values for both sets use the inherited conversion.
                // It receives memory, value and channel, but not the identifier.
                case ParamIdentifierAcoustic.AECMusicGTK1:
                case ParamIdentifierAcoustic.AECMusicGTK2:
                case ParamIdentifierAcoustic.AECMusicGTK3:
                case ParamIdentifierAcoustic.GTK1:
                case ParamIdentifierAcoustic.GTK2:
                case ParamIdentifierAcoustic.GTK3:
                    acousticResult = ConvertGainAtCompThresholdFromDigitalToAcoustic(memoryTypeId, digitalValue, channelIndex);
                    break;
                // Every indicator speech level here is converted by the speech-level helper.
                // Unlike the threshold helpers, it is given the identifier;
                // GetSpeechParameterIndex below maps many of these identifiers to a stored phrase
                // index.
                case ParamIdentifierAcoustic.StandByIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.PowerDownIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCPositionIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.SelfDiagSuccessIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.SelfDiagFailureIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.FollowUpReminderIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.CueIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TelecoilIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCMaxIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCMinIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCIncreaseIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCDecreaseIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DtmfLockIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.PowerOnIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.CapSwitchWakeUpIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DTMFUnlockIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TVSNoiseControlToggleOnIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.PhoneAlertIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.GenericFailSpeechLevel:
                case ParamIdentifierAcoustic.NoiseControlIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCDefaultIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCIntermediateIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TinnitusVCDefaultIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TinnitusVCIntermediateIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TinnitusVCMaxIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TinnitusVCMinIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DtmfUnlockIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.LowBatteryWarningIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.MemoryChangeIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.SpecialFeatureIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.StandbyIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DtmfEEFailIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.BalanceDefaultIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.BalanceIntermediateIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.BalanceMaxIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.BalanceMinIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.StartXStrmIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.StopXStrmIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.AlertIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DtmfTimeoutAlertIndicatorSpeechLevel:
                    // The identifier is passed first and the channel before the value, an argument
                    // order that differs from the threshold helpers.
                    acousticResult = ConvertSpeechLevelFromDigitalToAcoustic(acousticParameterId, channelIndex, digitalValue);
                    break;
                // FBCIStimulusScalar is converted from the digital value alone; memory and channel
                // are not passed to this helper.
                case ParamIdentifierAcoustic.FBCIStimulusScalar:
                    acousticResult = ConvertNoiseGeneratorLevelFromDigitalToAcoustic(digitalValue);
                    break;
                // Indicator tone levels follow one pattern. A firmware countdown value for the
                // indicator, read in this memory and channel, selects the conversion. A countdown
                // of 0 converts a single tone level from the indicator gain parameter. Any other
                // value converts a tone sequence from the gain and its matching increment
                // parameter.
                case ParamIdentifierAcoustic.VCDefaultIndicatorLevel:
                    // Example: with a countdown of 0, the single-tone branch runs with
                    // VivaldiCapSwitchIndicatorGain alone. With a countdown of 3, the sequence
                    // branch runs with VivaldiCapSwitchIndicatorGainInc as well.
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.VivaldiCapSwitchCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.VivaldiCapSwitchIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.VivaldiCapSwitchIndicatorGain, ParamIdentifier.VivaldiCapSwitchIndicatorGainInc);
                    break;
                // Same countdown test as the default level, using the Inter countdown, gain and
                // increment parameters.
                case ParamIdentifierAcoustic.VCIntermediateIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.VivaldiCapSwitchInterCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.VivaldiCapSwitchInterIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.VivaldiCapSwitchInterIndicatorGain, ParamIdentifier.VivaldiCapSwitchInterIndicatorGainInc);
                    break;
                // The maximum level follows the same pattern with the Max countdown, gain and
                // increment parameters.
                case ParamIdentifierAcoustic.VCMaxIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.VivaldiCapSwitchMaxCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.VivaldiCapSwitchMaxIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.VivaldiCapSwitchMaxIndicatorGain, ParamIdentifier.VivaldiCapSwitchMaxIndicatorGainInc);
                    break;
                // The minimum level takes its countdown, gain and increment from the
                // LowVolotageCapSwitch family, not from a VivaldiCapSwitch-named family like the
                // other three VC levels.
                case ParamIdentifierAcoustic.VCMinIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.LowVolotageCapSwitchCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.LowVolotageCapSwitchIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.LowVolotageCapSwitchIndicatorGain, ParamIdentifier.LowVolotageCapSwitchIndicatorGainInc);
                    break;
                // The tinnitus set mirrors the four VC cases but reads its own countdown, gain and
                // increment parameters, so changing one set's firmware values does not affect the
                // other's conversion.
                case ParamIdentifierAcoustic.TinnitusVCDefaultIndicatorLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.TinnitusVivaldiCapSwitchCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.TinnitusVivaldiCapSwitchIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.TinnitusVivaldiCapSwitchIndicatorGain, ParamIdentifier.TinnitusVivaldiCapSwitchIndicatorGainInc);
                    break;
                // The intermediate tinnitus level uses the TinnVivalCapSwitchInter parameter
                // family for all three inputs.
                case ParamIdentifierAcoustic.TinnitusVCIntermediateIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.TinnVivalCapSwitchInterCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.TinnVivalCapSwitchInterIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.TinnVivalCapSwitchInterIndicatorGain, ParamIdentifier.TinnVivalCapSwitchInterIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.TinnitusVCMaxIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.TinnitusVivaldiCapSwitchMaxCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.TinnitusVivaldiCapSwitchMaxIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.TinnitusVivaldiCapSwitchMaxIndicatorGain, ParamIdentifier.TinnitusVivaldiCapSwitchMaxIndicatorGainInc);
                    break;
                // The minimum tinnitus level reads the TinnitusVivaldiCapSwitchMin family, in line
                // with the tinnitus default and max cases.
                case ParamIdentifierAcoustic.TinnitusVCMinIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.TinnitusVivaldiCapSwitchMinCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.TinnitusVivaldiCapSwitchMinIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.TinnitusVivaldiCapSwitchMinIndicatorGain, ParamIdentifier.TinnitusVivaldiCapSwitchMinIndicatorGainInc);
                    break;
                // Balance levels follow the same countdown pattern with the Balance parameter
                // families.
                case ParamIdentifierAcoustic.BalanceDefaultIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.BalanceVivaldiCapSwitchCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.BalanceVivaldiCapSwitchIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.BalanceVivaldiCapSwitchIndicatorGain, ParamIdentifier.BalanceVivaldiCapSwitchIndicatorGainInc);
                    break;
                // The intermediate balance level reads parameters named
                // BalanceVivaldCapSwitchInter, which differ in spelling from the other balance
                // cases.
                case ParamIdentifierAcoustic.BalanceIntermediateIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.BalanceVivaldCapSwitchInterCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.BalanceVivaldCapSwitchInterIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.BalanceVivaldCapSwitchInterIndicatorGain, ParamIdentifier.BalanceVivaldCapSwitchInterIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.BalanceMaxIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.BalanceVivaldiCapSwitchMaxCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.BalanceVivaldiCapSwitchMaxIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.BalanceVivaldiCapSwitchMaxIndicatorGain, ParamIdentifier.BalanceVivaldiCapSwitchMaxIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.BalanceMinIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.BalanceVivaldiCapSwitchMinCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.BalanceVivaldiCapSwitchMinIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.BalanceVivaldiCapSwitchMinIndicatorGain, ParamIdentifier.BalanceVivaldiCapSwitchMinIndicatorGainInc);
                    break;
                // The stream start and stop indicators use their own countdown parameters, but the
                // rule is the same: 0 means one tone, and anything else means a sequence.
                case ParamIdentifierAcoustic.StartXStrmIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.StartXStrmIndicatorCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.StartXStrmIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.StartXStrmIndicatorGain, ParamIdentifier.StartXStrmIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.StopXStrmIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.StopXStrmIndicatorCountdown, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.StopXStrmIndicatorGain, true);
                    else
                        acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.StopXStrmIndicatorGain, ParamIdentifier.StopXStrmIndicatorGainInc);
                    break;
                // The phone alert tone is always treated as a sequence, with no countdown check,
                // using WarbleToneGain and WarbleIndicatorGainInc.
                case ParamIdentifierAcoustic.PhoneAlertIndicatorToneLevel:
                    acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.WarbleToneGain, ParamIdentifier.WarbleIndicatorGainInc);
                    break;
                // The power-on tone is always a single tone from PowerOnToneGain. It passes the
                // same true flag as the countdown-0 branches.
                case ParamIdentifierAcoustic.PowerOnIndicatorToneLevel:
                    acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.PowerOnToneGain, true);
                    break;
                // Memory change departs from the countdown pattern:
                // TelecoilPathMemChangeIndicEnable selects the branch instead.
                case ParamIdentifierAcoustic.MemoryChangeIndicatorToneLevel:
                    // When the enable value is 0, the tone is a single level from
                    // StreamMemIndicatorGain. Otherwise, the telecoil sequence conversion works
                    // from StreamMemIndicatorGainInc and also receives the channel, which the
                    // plain sequence conversion does not.
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.TelecoilPathMemChangeIndicEnable, channelIndex) == 0)
                        acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.StreamMemIndicatorGain, true);
                    else
                        acousticResult = ConvertTelecoilSequenceLevelFromDigitalToAcoustic(memoryTypeId, ParamIdentifier.StreamMemIndicatorGainInc, digitalValue, channelIndex);
                    break;
                // The remaining warning and alert tones are converted as sequences with no
                // condition, each from its own gain and increment pair.
                case ParamIdentifierAcoustic.LowBatteryWarningIndicatorToneLevel:
                    acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.LowBatteryWarningToneGain, ParamIdentifier.LowBatteryWarningToneGainInc);
                    break;
                // The DTMF unlock tone takes its pair from the DtmfWarbleIndicatorTk parameters
                // rather than from a Gain-named pair.
                case ParamIdentifierAcoustic.DtmfUnlockIndicatorToneLevel:
                    acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.DtmfWarbleIndicatorTk, ParamIdentifier.DtmfWarbleIndicatorTkInc);
                    break;
                case ParamIdentifierAcoustic.SpecialFeatureIndicatorToneLevel:
                    acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.SpecialFeatureGetIndicatorGain, ParamIdentifier.SpecialFeatureGetIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.GenericFailIndicatorToneLevel:
                    acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.GenericFailIndicatorGain, ParamIdentifier.GenericFailIndicatorGainInc);
                    break;
                // Standby is a single tone from IdlIndicatorGain, with no countdown check.
                case ParamIdentifierAcoustic.StandbyIndicatorToneLevel:
                    acousticResult = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.IdlIndicatorGain, true);
                    break;
                case ParamIdentifierAcoustic.DtmfEEFailIndicatorToneLevel:
                    acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.DtmfEEFailIndicatorGain, ParamIdentifier.DtmfEEFailIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.DtmfTimeoutAlertIndicatorToneLevel:
                    acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.TimeoutWarbleIndicatorGain, ParamIdentifier.TimeoutWarbleIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.AlertIndicatorToneLevel:
                    acousticResult = ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.AppUIWarbleToneGain, ParamIdentifier.AppUIWarbleIndicatorGainInc);
                    break;
                // These six gain-reduction levels and DtmfWolaMagThresholdHigh go to
                // DigitalToAcousticPlaceholder, which adds a fixed offset to the digital value.
                case ParamIdentifierAcoustic.EnvDetMaximumWNOGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumWNOGainReductionLevels:
                case ParamIdentifierAcoustic.EnvDetMaximumWNDGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumWNDGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMaximumMNGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumMNGainReductionLevels:
                case ParamIdentifierAcoustic.DtmfWolaMagThresholdHigh:
                    acousticResult = DigitalToAcousticPlaceholder(acousticParameterId, memoryTypeId, digitalValue, channelIndex);
                    break;
                // Seventeen level and bound parameters share the WOLA conversion, which adds the
                // OutputFivePointFlatGain model response rather than the OutputGain response used
                // for thresholds.
                case ParamIdentifierAcoustic.AutoDirectLevelLow:
                case ParamIdentifierAcoustic.AutoDirectInitialLevel:
                case ParamIdentifierAcoustic.EnvAdaptOwnSpeechMaxLevel:
                case ParamIdentifierAcoustic.EnvAdaptOwnSpeechMinLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvAdaptMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvDetOwnSpeechMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvAdaptOwnSpeechMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvAdaptMachNoiseMaxLevel:
                case ParamIdentifierAcoustic.EnvAdaptMachNoiseMinLevel:
                case ParamIdentifierAcoustic.EnvAdaptWindNoiseMaxLevel:
                case ParamIdentifierAcoustic.EnvAdaptWindNoiseMinLevel:
                case ParamIdentifierAcoustic.E2E_DD_MaxOmniTHreshold:
                case ParamIdentifierAcoustic.SoundLevelLowerBound:
                case ParamIdentifierAcoustic.SoundLevelUpperBound:
                case ParamIdentifierAcoustic.LevelLowMediumStatisticsThreshold:
                case ParamIdentifierAcoustic.LevelMediumHighStatisticsThreshold:
                    // The literal 2 is passed as the channel index, so the response point is
                    // computed at channel 2 whatever channel the caller gave. The caller's channel
                    // still reached m_channelIndex above.
                    acousticResult = ConvertWOLAParameterFromDigitalToAcoustic(memoryTypeId, digitalValue, 2);
                    break;
                // Any identifier not listed falls back to the inherited conversion, which receives
                // the caller's memory, identifier, value and channel unchanged.
                default:
                    acousticResult = base.ConvertDigitalToAcoustic(memoryTypeId, acousticParameterId, digitalValue, channelIndex);
                    break;
            }

            // A single return after the switch. Every branch assigns acousticResult, as C#'s
            // definite-assignment rule requires before the variable is read here.
            return acousticResult;
        }

        /// <summary>
        ///     Converts the specified parameter from acoustic to digital.
        /// </summary>
        /// <param name="memoryTypeId">memory region identifier</param>
        /// <param name="acousticParameterId">acoustic parameter identifier</param>
        /// <param name="acousticValue">the acoustic value</param>
        /// <param name="channelIndex">the channel index</param>
        /// <returns>the digital value</returns>
        public override double ConvertAcousticToDigital(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic acousticParameterId, double acousticValue, int channelIndex)
        {
            // Records the identifier, and on the next line the channel, before dispatch, just as
            // the digital-to-acoustic direction does. A conversion in either direction therefore
            // leaves both fields describing the latest call.
            m_currentAcousticParameterId = acousticParameterId;
            m_channelIndex = channelIndex;
            double digitalResult;
            // Case labels are unique here too, so case order has no effect on which conversion
            // runs.
            switch (acousticParameterId)
            {
                // Thresholds in this direction use a different helper from the reverse direction
                // and pass the acoustic identifier cast to ParamIdentifier. The cast keeps the
                // underlying number, so it selects whichever ParamIdentifier member has the same
                // numeric value.
                case ParamIdentifierAcoustic.AECMusicTK1:
                case ParamIdentifierAcoustic.AECMusicTK2:
                case ParamIdentifierAcoustic.AECMusicTK3:
                case ParamIdentifierAcoustic.TK1:
                case ParamIdentifierAcoustic.TK2:
                case ParamIdentifierAcoustic.TK3:
                    digitalResult = ConvertCompressionThresholdFromAcousticToDigital(memoryTypeId, acousticValue, channelIndex, (ParamIdentifier)acousticParameterId);
                    break;
                // Gain at compression threshold again depends only on memory, value and channel,
                // matching the reverse direction.
                case ParamIdentifierAcoustic.AECMusicGTK1:
                case ParamIdentifierAcoustic.AECMusicGTK2:
                case ParamIdentifierAcoustic.AECMusicGTK3:
                case ParamIdentifierAcoustic.GTK1:
                case ParamIdentifierAcoustic.GTK2:
                case ParamIdentifierAcoustic.GTK3:
                    digitalResult = ConvertGainAtCompThresholdFromAcousticToDigital(memoryTypeId, acousticValue, channelIndex);
                    break;
                // Speech levels go through the speech-level helper with false as an extra last
                // argument; the digital-to-acoustic call has no such argument.
                case ParamIdentifierAcoustic.StandByIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.PowerDownIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCPositionIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.SelfDiagSuccessIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.SelfDiagFailureIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.FollowUpReminderIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.CueIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TelecoilIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCMaxIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCMinIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCIncreaseIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCDecreaseIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DtmfLockIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.PowerOnIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.CapSwitchWakeUpIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DTMFUnlockIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TVSNoiseControlToggleOnIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.PhoneAlertIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.GenericFailSpeechLevel:
                case ParamIdentifierAcoustic.NoiseControlIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCDefaultIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCIntermediateIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TinnitusVCDefaultIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TinnitusVCIntermediateIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TinnitusVCMaxIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TinnitusVCMinIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DtmfUnlockIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.LowBatteryWarningIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.MemoryChangeIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.SpecialFeatureIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.StandbyIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DtmfEEFailIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.BalanceDefaultIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.BalanceIntermediateIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.BalanceMaxIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.BalanceMinIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.StartXStrmIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.StopXStrmIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.AlertIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DtmfTimeoutAlertIndicatorSpeechLevel:
                    digitalResult = ConvertSpeechLevelFromAcousticToDigital(acousticParameterId, channelIndex, acousticValue, false);
                    break;
                // FBCIStimulusScalar is converted with ParamIdentifier.FbcR1St as an extra
                // argument, while the digital-to-acoustic direction passes only the value.
                case ParamIdentifierAcoustic.FBCIStimulusScalar:
                    digitalResult = ConvertNoiseGeneratorLevelFromAcousticToDigital(acousticValue, ParamIdentifier.FbcR1St);
                    break;
                // These are the same seventeen identifiers as the WOLA group in
                // ConvertDigitalToAcoustic. Here they are converted by subtracting the response
                // and clamping.
                case ParamIdentifierAcoustic.AutoDirectLevelLow:
                case ParamIdentifierAcoustic.AutoDirectInitialLevel:
                case ParamIdentifierAcoustic.EnvAdaptOwnSpeechMaxLevel:
                case ParamIdentifierAcoustic.EnvAdaptOwnSpeechMinLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvAdaptMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvDetOwnSpeechMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvAdaptOwnSpeechMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvAdaptMachNoiseMaxLevel:
                case ParamIdentifierAcoustic.EnvAdaptMachNoiseMinLevel:
                case ParamIdentifierAcoustic.EnvAdaptWindNoiseMaxLevel:
                case ParamIdentifierAcoustic.EnvAdaptWindNoiseMinLevel:
                case ParamIdentifierAcoustic.E2E_DD_MaxOmniTHreshold:
                case ParamIdentifierAcoustic.SoundLevelLowerBound:
                case ParamIdentifierAcoustic.SoundLevelUpperBound:
                case ParamIdentifierAcoustic.LevelLowMediumStatisticsThreshold:
                case ParamIdentifierAcoustic.LevelMediumHighStatisticsThreshold:
                    // Channel 2 and OwnSpeechMddInFrontNeckPl are passed for every identifier in
                    // the group, so all seventeen are clamped to the same firmware range, whatever
                    // their own limits are.
                    digitalResult = ConvertWOLAParameterFromAcousticToDigital(memoryTypeId, acousticValue, 2, ParamIdentifier.OwnSpeechMddInFrontNeckPl);
                    break;
                // Each tone case below tests the same countdown parameter as its counterpart in
                // ConvertDigitalToAcoustic. A value converted out and back therefore takes the
                // same single-tone or sequence branch, as long as the countdown has not changed
                // between the calls.
                case ParamIdentifierAcoustic.VCDefaultIndicatorLevel:
                    // The single-tone conversion receives two true flags here, one more argument
                    // than the matching digital-to-acoustic call.
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.VivaldiCapSwitchCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.VivaldiCapSwitchIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.VivaldiCapSwitchIndicatorGain, ParamIdentifier.VivaldiCapSwitchIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.VCIntermediateIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.VivaldiCapSwitchInterCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.VivaldiCapSwitchInterIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.VivaldiCapSwitchInterIndicatorGain, ParamIdentifier.VivaldiCapSwitchInterIndicatorGainInc);
                    break;
                // The maximum level reads the Max countdown, gain and increment, as in the reverse
                // switch.
                case ParamIdentifierAcoustic.VCMaxIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.VivaldiCapSwitchMaxCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.VivaldiCapSwitchMaxIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.VivaldiCapSwitchMaxIndicatorGain, ParamIdentifier.VivaldiCapSwitchMaxIndicatorGainInc);
                    break;
                // The minimum level again reads the LowVolotageCapSwitch family for all three
                // inputs.
                case ParamIdentifierAcoustic.VCMinIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.LowVolotageCapSwitchCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.LowVolotageCapSwitchIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.LowVolotageCapSwitchIndicatorGain, ParamIdentifier.LowVolotageCapSwitchIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.TinnitusVCDefaultIndicatorLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.TinnitusVivaldiCapSwitchCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.TinnitusVivaldiCapSwitchIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.TinnitusVivaldiCapSwitchIndicatorGain, ParamIdentifier.TinnitusVivaldiCapSwitchIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.TinnitusVCIntermediateIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.TinnVivalCapSwitchInterCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.TinnVivalCapSwitchInterIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.TinnVivalCapSwitchInterIndicatorGain, ParamIdentifier.TinnVivalCapSwitchInterIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.TinnitusVCMaxIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.TinnitusVivaldiCapSwitchMaxCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.TinnitusVivaldiCapSwitchMaxIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.TinnitusVivaldiCapSwitchMaxIndicatorGain, ParamIdentifier.TinnitusVivaldiCapSwitchMaxIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.TinnitusVCMinIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.TinnitusVivaldiCapSwitchMinCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.TinnitusVivaldiCapSwitchMinIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.TinnitusVivaldiCapSwitchMinIndicatorGain, ParamIdentifier.TinnitusVivaldiCapSwitchMinIndicatorGainInc);
                    break;
                // The balance cases keep the same parameter families as their digital-to-acoustic
                // counterparts, including the BalanceVivaldCapSwitchInter spelling for the
                // intermediate level.
                case ParamIdentifierAcoustic.BalanceDefaultIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.BalanceVivaldiCapSwitchCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.BalanceVivaldiCapSwitchIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.BalanceVivaldiCapSwitchIndicatorGain, ParamIdentifier.BalanceVivaldiCapSwitchIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.BalanceIntermediateIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.BalanceVivaldCapSwitchInterCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.BalanceVivaldCapSwitchInterIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.BalanceVivaldCapSwitchInterIndicatorGain, ParamIdentifier.BalanceVivaldCapSwitchInterIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.BalanceMaxIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.BalanceVivaldiCapSwitchMaxCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.BalanceVivaldiCapSwitchMaxIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.BalanceVivaldiCapSwitchMaxIndicatorGain, ParamIdentifier.BalanceVivaldiCapSwitchMaxIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.BalanceMinIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.BalanceVivaldiCapSwitchMinCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.BalanceVivaldiCapSwitchMinIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.BalanceVivaldiCapSwitchMinIndicatorGain, ParamIdentifier.BalanceVivaldiCapSwitchMinIndicatorGainInc);
                    break;
                // The stream start and stop cases keep the same countdown rule as the reverse
                // direction.
                case ParamIdentifierAcoustic.StartXStrmIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.StartXStrmIndicatorCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.StartXStrmIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.StartXStrmIndicatorGain, ParamIdentifier.StartXStrmIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.StopXStrmIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.StopXStrmIndicatorCountdown, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.StopXStrmIndicatorGain, true, true);
                    else
                        digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.StopXStrmIndicatorGain, ParamIdentifier.StopXStrmIndicatorGainInc);
                    break;
                // The phone alert tone is an unconditional sequence, as in the reverse direction.
                case ParamIdentifierAcoustic.PhoneAlertIndicatorToneLevel:
                    digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.WarbleToneGain, ParamIdentifier.WarbleIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.PowerOnIndicatorToneLevel:
                    digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.PowerOnToneGain, true, true);
                    break;
                // The enable test matches the reverse direction. The non-zero branch calls
                // ConvertTelecoilToneSequenceLevelFromAcousticToDigital, passing the increment
                // parameter and channel in the same positions as its digital-to-acoustic
                // counterpart.
                case ParamIdentifierAcoustic.MemoryChangeIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.TelecoilPathMemChangeIndicEnable, channelIndex) == 0)
                        digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.StreamMemIndicatorGain, true, true);
                    else
                        digitalResult = ConvertTelecoilToneSequenceLevelFromAcousticToDigital(memoryTypeId, ParamIdentifier.StreamMemIndicatorGainInc, acousticValue, channelIndex);
                    break;
                case ParamIdentifierAcoustic.LowBatteryWarningIndicatorToneLevel:
                    digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.LowBatteryWarningToneGain, ParamIdentifier.LowBatteryWarningToneGainInc);
                    break;
                case ParamIdentifierAcoustic.DtmfUnlockIndicatorToneLevel:
                    digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.DtmfWarbleIndicatorTk, ParamIdentifier.DtmfWarbleIndicatorTkInc);
                    break;
                // GenericFail and SpecialFeature appear in the opposite order from the other
                // switch. Because labels are unique, the order has no effect.
                case ParamIdentifierAcoustic.GenericFailIndicatorToneLevel:
                    digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.GenericFailIndicatorGain, ParamIdentifier.GenericFailIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.SpecialFeatureIndicatorToneLevel:
                    digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.SpecialFeatureGetIndicatorGain, ParamIdentifier.SpecialFeatureGetIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.StandbyIndicatorToneLevel:
                    digitalResult = ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.IdlIndicatorGain, true, true);
                    break;
                case ParamIdentifierAcoustic.DtmfEEFailIndicatorToneLevel:
                    digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.DtmfEEFailIndicatorGain, ParamIdentifier.DtmfEEFailIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.DtmfTimeoutAlertIndicatorToneLevel:
                    digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.TimeoutWarbleIndicatorGain, ParamIdentifier.TimeoutWarbleIndicatorGainInc);
                    break;
                case ParamIdentifierAcoustic.AlertIndicatorToneLevel:
                    digitalResult = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.AppUIWarbleToneGain, ParamIdentifier.AppUIWarbleIndicatorGainInc);
                    break;
                // The placeholder group maps to AcousticToDigitalPlaceholder, which returns the
                // firmware minimum for the parameter.
                case ParamIdentifierAcoustic.EnvDetMaximumWNOGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumWNOGainReductionLevels:
                case ParamIdentifierAcoustic.EnvDetMaximumWNDGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumWNDGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMaximumMNGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumMNGainReductionLevels:
                case ParamIdentifierAcoustic.DtmfWolaMagThresholdHigh:
                    digitalResult = AcousticToDigitalPlaceholder(acousticParameterId, memoryTypeId, acousticValue, channelIndex);
                    break;
                // Unlisted identifiers are passed unchanged to the inherited acoustic-to-digital
                // conversion.
                default:
                    digitalResult = base.ConvertAcousticToDigital(memoryTypeId, acousticParameterId, acousticValue, channelIndex);
                    break;
            }

            // Every branch assigns digitalResult before this single return.
            return digitalResult;
        }

        /// <summary>
        ///     Processes the processing of converting a non-envelope related wola parameter acoustic
        ///     value to digital value.
        /// </summary>
        /// <param name="memoryTypeId">The current memory index</param>
        /// <param name="acousticValue">value to convert</param>
        /// <param name="channelIndex"> Channel Id to interpret a parameter in </param>
        /// <param name="paramIdentifier"> Parameter Id - associated with min/max values</param>
        /// <returns>digital value</returns>
        private double ConvertWOLAParameterFromAcousticToDigital(MemoryTypeID memoryTypeId, double acousticValue, int channelIndex, ParamIdentifier paramIdentifier)
        {
            // Translates the memory type into the index the model calculation takes. Both WOLA
            // helpers and the threshold conversion do this before querying the model.
            int memoryIndex = ConvertMemoryTypeIDToMemoryIndex(memoryTypeId);
            // Computes the OutputFivePointFlatGain response for this memory and channel. The
            // explicit cast throws InvalidCastException if m_Model does not implement
            // IModelCalculation.
            ModelElement freq = ((IModelCalculation)m_Model).CalculateResponsePoint(ModelCalculationType.OutputFivePointFlatGain, memoryIndex, channelIndex);

            // Subtracts the response, reversing ConvertWOLAParameterFromDigitalToAcoustic.
            // Example: acoustic 65 with a response of 20 gives 45.
            double adjustedAcousticValue = acousticValue - freq.Value;

            // The bounds come from VolatileMemory01 for the passed parameter and channel, not from
            // memoryTypeId, so the same range applies whatever memory is being converted.
            double minValue = m_FirmwareDefinition.GetMinValue(MemoryTypeID.VolatileMemory01, paramIdentifier, channelIndex);
            double maxValue = m_FirmwareDefinition.GetMaxValue(MemoryTypeID.VolatileMemory01, paramIdentifier, channelIndex);
            // Clamps to the lower bound first and then to the upper bound. With a range of -10 to
            // 40, 45 becomes 40 and -15 becomes -10. If min exceeded max, the result would always
            // end at max, because Math.Min runs last.
            adjustedAcousticValue = Math.Max(minValue, adjustedAcousticValue);
            adjustedAcousticValue = Math.Min(maxValue, adjustedAcousticValue);


            // Only this direction clamps, so a round trip keeps a digital value only inside the
            // range. Example: digital 50 with response 20 becomes acoustic 70, then digital 40
            // when the maximum is 40.
            return adjustedAcousticValue;
        }

        /// <summary>
        /// Gets the Speech translator for SPL
        /// </summary>
        /// <returns>the speech translator</returns>
        protected override TatraSpeechLevelAcousticTranslator GetSpeechTranslator()
        {
            // Creates a new speech translator on every call, passing this translator together with
            // m_Model and m_FirmwareDefinition.
            return new TeslaSpeechLevelAcousticTranslator(this, m_Model, m_FirmwareDefinition);
        }

        #endregion Public Methods

        #region Private Conversion Methods

        /// <summary>
        /// Convert the threshold value from digital to acoustic (dB SPL).
        /// </summary>
        /// <param name="memoryTypeId">memory region identifier</param>
        /// <param name="digitalThresholdValue">the digital threshold value</param>
        /// <param name="channelIndex">the channel index</param>
        /// <returns>the acoustic threshold value</returns>
        private double ConvertThresholdFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalThresholdValue, int channelIndex)
        {
            int memoryIndex = ConvertMemoryTypeIDToMemoryIndex(memoryTypeId);
            // Uses the OutputGain calculation, whereas the WOLA conversions use
            // OutputFivePointFlatGain. Swapping them would shift thresholds by the difference
            // between the two responses.
            ModelElement freq = ((IModelCalculation)m_Model).CalculateResponsePoint(ModelCalculationType.OutputGain, memoryIndex, channelIndex);
            // Example: a digital threshold of -40 with a response value of 95 gives 55. No
            // clamping is applied in this direction.
            double acousticValue = digitalThresholdValue + freq.Value;

            return acousticValue;
        }

        /// <summary>
        /// Processes the processing of converting a non envelope related wola parameter digital
        /// value to acoustic value.
        /// </summary>
        /// <param name="memoryTypeId">The current memory index</param>
        /// <param name="digitalThresholdValue">value to convert</param>
        /// <param name="channelIndex"> Channel Id to interpret a parameter in </param>
        /// <returns>acoustic value</returns>
        private double ConvertWOLAParameterFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalThresholdValue, int channelIndex)
        {
            int memoryIndex = ConvertMemoryTypeIDToMemoryIndex(memoryTypeId);
            // Uses the same OutputFivePointFlatGain calculation as the acoustic-to-digital helper,
            // so the two directions add and subtract the same response.
            ModelElement freq = ((IModelCalculation)m_Model).CalculateResponsePoint(ModelCalculationType.OutputFivePointFlatGain, memoryIndex, channelIndex);
            // Example: digital 45 with a response of 20 gives 65, reversing the example in the
            // acoustic-to-digital helper. The result is not clamped.
            double acousticValue = digitalThresholdValue + freq.Value;

            return acousticValue;
        }

        /// <summary>
        /// Acoustic To Digital Placeholder
        /// </summary>
        /// <param name="acousticParameterId">acoustic parameter id</param>
        /// <param name="memoryTypeId">memory type id</param>
        /// <param name="acousticValue">acoustic value</param>
        /// <param name="channelIndex">channel index</param>
        /// <returns>the digital value</returns>
        private double AcousticToDigitalPlaceholder(ParamIdentifierAcoustic acousticParameterId, MemoryTypeID memoryTypeId, double acousticValue, int channelIndex)
        {
            // Returns the firmware minimum for the identifier cast to ParamIdentifier, in the
            // caller's memory and channel. The cast keeps the numeric value, so both enums must
            // use the same number for the intended parameter.
            double result = m_FirmwareDefinition.GetMinValue(memoryTypeId, (ParamIdentifier)acousticParameterId, channelIndex);
            return result;
        }

        /// <summary>
        /// Digital To Acoustic Placeholder
        /// </summary>
        /// <param name="acousticParameterId">acoustic parameter id</param>
        /// <param name="memoryTypeId">memory type id</param>
        /// <param name="digitalValue">digital value</param>
        /// <param name="channelIndex">channel index</param>
        /// <returns>the acoustic value</returns>
        private double DigitalToAcousticPlaceholder(ParamIdentifierAcoustic acousticParameterId, MemoryTypeID memoryTypeId, double digitalValue, int channelIndex)
        {
            // Adds a fixed 110.0 to the digital value, independent of memory, channel and
            // identifier. Example: digital -30 gives 80.
            double result = digitalValue + 110.0;
            return result;
        }

        /// <summary>
        /// Get the index of the speech parameter, used for speech levels
        /// </summary>
        /// <param name="param">ParamIdentifierAcoustic</param>
        /// <param name="channelIndex">ChannelIndex</param>
        /// <returns>index</returns>
        protected override int GetSpeechParameterIndex(ParamIdentifierAcoustic param, int channelIndex)
        {
            // Starts at 0, but every case, including default, assigns it before it is read.
            double paramIndex = 0;

            // Most phrase indices are read from NaturalMemory at channel 0. Only the memory
            // change, DTMF timeout alert and alert indicators read at the caller's channel.
            switch (param)
            {
                case ParamIdentifierAcoustic.VCDefaultIndicatorSpeechLevel:
                    // Each case reads the stored phrase index parameter of its indicator. The
                    // value is read as a number and converted to int at the end.
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.VivaldiCapSwitchIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.VCIntermediateIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.VivaldiCapSwitchInterIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.TinnitusVCDefaultIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.TinnitusVivaldiCapSwitchIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.TinnitusVCIntermediateIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.TinnitusVivaldiCapSwitchInterIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.TinnitusVCMaxIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.TinnitusVivaldiCapSwitchMaxIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.TinnitusVCMinIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.TinnitusVivaldiCapSwitchMinIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.MemoryChangeIndicatorSpeechLevel:
                    // Memory change reads StreamMemIndicatorPhraseIndex per channel, so different
                    // channels can yield different indices.
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.StreamMemIndicatorPhraseIndex, channelIndex);
                    break;
                case ParamIdentifierAcoustic.LowBatteryWarningIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.LowBatteryWarningTtsIndex, 0);
                    break;
                case ParamIdentifierAcoustic.DtmfUnlockIndicatorSpeechLevel:
                    // DtmfUnlockIndicatorSpeechLevel uses DtmfTtsVoicePhraseSetId as its index,
                    // not a PhraseIndex-named parameter.
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.DtmfTtsVoicePhraseSetId, 0);
                    break;
                case ParamIdentifierAcoustic.StandbyIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.IdlIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.DtmfEEFailIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.DtmfEEFailIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.BalanceDefaultIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.BalanceVivaldiCapSwitchIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.BalanceIntermediateIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.BalanceVivaldiCapSwitchInterIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.BalanceMaxIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.BalanceVivaldiCapSwitchMaxIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.BalanceMinIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.BalanceVivaldiCapSwitchMinIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.StartXStrmIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.StartXStrmIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.StopXStrmIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.StopXStrmIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.SpecialFeatureIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.SpecialFeatureGetTtsIndicatorPhraseIndex, 0);
                    break;
                case ParamIdentifierAcoustic.DtmfTimeoutAlertIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.TimeoutWarbleIndicatorPhraseIndex, channelIndex);
                    break;
                case ParamIdentifierAcoustic.AlertIndicatorSpeechLevel:
                    paramIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.NaturalMemory, ParamIdentifier.AppUIWarbleIndicatorPhraseIndex, channelIndex);
                    break;
                default:
                    // Identifiers not named here use the inherited lookup. This includes speech
                    // levels that the conversion switches route to the speech helper but this
                    // switch does not list.
                    paramIndex = base.GetSpeechParameterIndex(param, channelIndex);
                    break;
            }

            // Convert.ToInt32 rounds a double to the nearest integer with ties to even, so 2.5
            // gives 2 and 3.5 gives 4. It throws OverflowException outside the int range.
            int index = Convert.ToInt32(paramIndex);
            return index;
        }

        /// <summary>
        /// Gets the digital level of the AIP warping phrase (accounting for Tesla level drop defect)
        /// </summary>
        /// <param name="SpeechSetSyllabusID_VoicePhraseId">The phrase</param>
        /// <returns>Digital value of phrase level (as float) 16-bit fixed: (1/65546)*Value</returns>
        public override double GetPhraseDigitalLevel(int SpeechSetSyllabusID_VoicePhraseId)
        {
            //if the device supports low battery reminders, return correct level, else return old incorrect level for backward compatability
            if (m_FirmwareDefinition.ParamExists(MemoryTypeID.NaturalMemory, ParamIdentifier.LowBatteryWarningIndicatorGain, 0))
            {
                // When LowBatteryWarningIndicatorGain exists in NaturalMemory at channel 0, the
                // phrase level is looked up as for the low battery speech level.
                return GetPhraseDigitalLevel(SpeechSetSyllabusID_VoicePhraseId, ParamIdentifierAcoustic.LowBatteryWarningIndicatorSpeechLevel);
            }
            else
            {
                // Otherwise, the level is looked up as for the power-on speech level. Which branch
                // runs depends only on the firmware definition, not on the phrase id.
                return GetPhraseDigitalLevel(SpeechSetSyllabusID_VoicePhraseId, ParamIdentifierAcoustic.PowerOnIndicatorSpeechLevel);
            }
        }
        #endregion
        #region AIP Serialization

        /// <summary>
        /// Determines whether [can serialize as acoustic] [the specified parameter identifier].
        /// </summary>
        /// <param name="parameterIdentifier">The parameter identifier.</param>
        /// <returns>
        ///   <c>true</c> if [can serialize as acoustic] [the specified parameter identifier]; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanSerializeAsAcoustic(ParamIdentifier parameterIdentifier)
        {
            // Returns true only if the inherited check accepts the identifier and it is none of
            // the seven excluded warble and envelope parameters. The inherited check runs first,
            // and && skips the inequality tests when it returns false. Example:
            // WarbleIndicatorFreq gives false even when the inherited check accepts it.
            if (base.CanSerializeAsAcoustic(parameterIdentifier) && parameterIdentifier != ParamIdentifier.WarbleIndicatorGain &&
                parameterIdentifier != ParamIdentifier.WarbleIndicatorGainStep && parameterIdentifier != ParamIdentifier.WarbleIndicatorDuration &&
                parameterIdentifier != ParamIdentifier.WarbleIndicatorFreq && parameterIdentifier != ParamIdentifier.WarbleIndicatorFreqInc &&
                parameterIdentifier != ParamIdentifier.AppUIWarbleIndicatorDuration &&
                parameterIdentifier != ParamIdentifier.EnvelopeAdapt_ForceHighROSpecPowerRange)
            {
                return true;
            }
            else
                return false;
        }

        #endregion
    }
}

/*
 * Computes per-ear correction values for a hearing instrument, decides whether noise and expansion
 * features are active, maps programmer types, and turns wireless discovery records into
 * WirelessAidDiscoveryInfo objects. Each correction getter keeps a separate cached array for each
 * side, filled from model data or instrument parameters. Some caches are rebuilt only when the
 * array is null, while others also have an "is current" flag that this code only ever sets to
 * true. The discovery converters call ParseAidInfo first, which picks a version-specific binder
 * from the MDA header. They then call GetWirelessProtocol, which reads the _programmer field.
 * FillWirelessDiscoveryMdaBlock resets the WirelessMDA parameters to defaults before filling them
 * in.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using log4net;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Framework;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Engineering.FirmwareCommunications;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    public partial class HIAProgrammingService : IProgrammingService, IDisposable, IHearingAidFirmwareUpgradeProgress
    {
        /// <summary>
        /// Returns the energy-averaged sum of hearing threshold and noise floor, in dB, for one DSP
        /// band. The whole per-side array is built on first use and kept from then on. Nothing in
        /// this method rebuilds it once it is non-null, so later changes to the model data are not
        /// picked up here.
        /// </summary>
        internal double GetAverageInputStageVariance(Side side, EngineeringInstrument engineeringInstrument, int dspBand)
        {
            // Local alias for the chosen side's cache, so the same code path serves both ears; it
            // is written back to the side's field after it is filled.
            double[] averageInputStageVariance;
            if (side == Side.Right)
                averageInputStageVariance = _rightAverageInputStageVariance;
            else
                averageInputStageVariance = _leftAverageInputStageVariance;

            if (averageInputStageVariance == null)
            {
                // One slot per row of dspBandFrequencies, so dspBand must be a valid row index
                // into that table or the final array read throws.
                averageInputStageVariance = new double[dspBandFrequencies.GetLength(0)];
                // Both value sets are keyed by the same integers that are compared against the
                // band edges. The noise floor is read with the threshold key, so each threshold
                // key must also exist in the noise floor set, or SortedList's indexer throws
                // KeyNotFoundException.
                SortedList<int, double> noiseFloorResponse =
                    engineeringInstrument.Model.ModelData.GetValueSet(ModelDataComponent.NoiseFloor);
                SortedList<int, double> hearingThresholdResponse =
                    engineeringInstrument.Model.ModelData.GetValueSet(ModelDataComponent.HearingThresholdCorrection);
                // Convolve Hearing Thesholds (HTG) with Noise Floor Targets (NFT)

                for (int dspBandIndex = 0; dspBandIndex < dspBandFrequencies.GetLength(0); dspBandIndex++)
                {
                    // count and intermediate are reset for every band, so each band averages only
                    // the keys that fall inside its own range.
                    int count = 0;
                    double intermediate = 0.0;
                    foreach (int key in hearingThresholdResponse.Keys)
                    {
                        // Band edges are inclusive on both sides, so a key equal to a shared edge
                        // is counted in both neighbouring bands. Keys 125, 250 and 750 are always
                        // skipped, even when they lie inside a band.
                        if (key >= dspBandFrequencies[dspBandIndex].LowFrequency && key <= dspBandFrequencies[dspBandIndex].HighFrequency &&
                                key != 125 && key != 250 && key != 750)
                        {
                            count++;
                            double hearingThresholds = hearingThresholdResponse[key];
                            double noiseFloor = noiseFloorResponse[key];
                            // The dB sum is turned into a linear amplitude (10^(dB/20)) so that
                            // the values are averaged as amplitudes, not as dB.
                            double powerIndicator = (hearingThresholds + noiseFloor)/20.0;
                            intermediate += (Math.Pow(10, powerIndicator));

                        }

                    }
                    // A band with no matching keys gets 0 instead of reaching Log10(0/0), which
                    // would give NaN.
                    if (count == 0)
                    {
                        averageInputStageVariance[dspBandIndex] = 0;
                    }
                    else
                    {
                        // Example: two keys with sums of 0 dB and 20 dB give amplitudes 1 and 10.
                        // Their mean is 5.5, and 20·log10(5.5) ≈ 14.81 dB, which is above the
                        // plain dB mean of 10.
                        averageInputStageVariance[dspBandIndex] = 20 * Math.Log10(intermediate / count);
                    }

                }
                if (side == Side.Right)
                    _rightAverageInputStageVariance = averageInputStageVariance;
                else
                    _leftAverageInputStageVariance = averageInputStageVariance;
            }

            // Returned from the cached array, so calls after the first do no model-data lookups.
            return (averageInputStageVariance[dspBand]);
        }

        /// <summary>
        /// Returns the IGS parameter for one DSP band. All bands for the side are read from the
        /// instrument on the first call and then cached with no invalidation here.
        /// </summary>
        private double GetIGS(Side side, EngineeringInstrument engineeringInstrument, int dspBand)
        {
            double[] inputLevelAtGainSettingAdjustment;
            if (side == Side.Right)
                inputLevelAtGainSettingAdjustment = _rightIGS;
            else
                inputLevelAtGainSettingAdjustment = _leftIGS;

            if (inputLevelAtGainSettingAdjustment == null)
            {
                inputLevelAtGainSettingAdjustment = new double[dspBandFrequencies.GetLength(0)];
                // The parameter index is i + 1, so band 0 reads the entry at index 1. The array
                // has as many entries as dspBandFrequencies has rows.
                for (int i = 0; i < inputLevelAtGainSettingAdjustment.Length; i++)
                    inputLevelAtGainSettingAdjustment[i] = engineeringInstrument.GetParamValue((MemoryTypeID)537,
                            ParamIdentifier.IGS, i + 1);
                if (side == Side.Right)
                    _rightIGS = inputLevelAtGainSettingAdjustment;
                else
                    _leftIGS = inputLevelAtGainSettingAdjustment;
            }
            return (inputLevelAtGainSettingAdjustment[dspBand]);
        }

        /// <summary>
        /// Returns the equalization band gain for a band from the AAPC memory chosen by
        /// memoryIndex. The per-side array is rebuilt when it is null or when the side's "is
        /// current" flag is false. Once cached, the same array is returned for any memoryIndex
        /// until that flag is cleared.
        /// </summary>
        private double GetBandGain(Side side, EngineeringInstrument engineeringInstrument, int memoryIndex, int dspBand)
        {
            // These underscore-named locals are copies, not the fields; the fields are updated
            // separately in the side branch below.
            double[] _equalizationBandGain;
            bool _equalizationBandGainIsCurrent;
            if (side == Side.Right)
            {
                _equalizationBandGain = _rightEqualizationBandGain;
                _equalizationBandGainIsCurrent = _rightEqualizationBandGainIsCurrent;
            }
            else
            {
                _equalizationBandGain = _leftEqualizationBandGain;
                _equalizationBandGainIsCurrent = _leftEqualizationBandGainIsCurrent;
            }
            if (_equalizationBandGain==null || !_equalizationBandGainIsCurrent)
            {
                // Preset to AAPCMemory1 so that a memoryIndex outside 0..3 falls back to the first
                // memory, because the switch has no default case.
                MemoryTypeID memoryType = MemoryTypeID.AAPCMemory1;
                switch (memoryIndex)
                {
                    case 0: memoryType = MemoryTypeID.AAPCMemory1; break;
                    case 1: memoryType = MemoryTypeID.AAPCMemory2; break;
                    case 2: memoryType = MemoryTypeID.AAPCMemory3; break;
                    case 3: memoryType = MemoryTypeID.AAPCMemory4; break;
                }
                _equalizationBandGain = new double[dspBandFrequencies.GetLength(0)];
                // As with IGS, the parameter index is one-based (i + 1) while the array index is
                // zero-based.
                for (int i = 0; i < _equalizationBandGain.Length; i++)
                    _equalizationBandGain[i] = engineeringInstrument.GetParamValue(
                        memoryType, ParamIdentifier.EqualizationBandGain, i + 1);
                // Sets only the local copy; the side-specific assignments below are the ones that
                // persist.
                _equalizationBandGainIsCurrent = true;
                if (side == Side.Right)
                {
                    _rightEqualizationBandGain = _equalizationBandGain;
                    _rightEqualizationBandGainIsCurrent = true;
                }
                else
                {
                    _leftEqualizationBandGain = _equalizationBandGain;
                    _leftEqualizationBandGainIsCurrent = true;
                }
            }
            return (_equalizationBandGain[dspBand]);
        }

        /// <summary>
        /// Returns the input-stage manual calibration for a band, read once per side and then
        /// cached while the array stays non-null.
        /// </summary>
        private double GetManualCalibration(Side side, EngineeringInstrument engineeringInstrument, int dspBand)
        {
            double[] manualCalibration;
            if (side == Side.Right)
                manualCalibration = _rightManualCalibration;
            else
                manualCalibration = _leftManualCalibration;
            if (manualCalibration == null)
            {
                manualCalibration = new double[dspBandFrequencies.GetLength(0)];
                // Firmware definitions at or after Faraday1V10 carry the ManualCalibration
                // parameters. Older definitions get an array of zeros, so adding this value
                // changes nothing for them.
                if (engineeringInstrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.Faraday1V10) >= 0)
                {
                    for (int x = 0; x < manualCalibration.Length; x++)
                        manualCalibration[x] = engineeringInstrument.GetParamValue(
                            MemoryTypeID.ManualCalibration,
                            ParamIdentifier.InputStageManualCalibration, x + 1);
                }
                else
                {
                    // A new double array already holds zeros, so this loop only makes the fallback
                    // explicit.
                    for (int x = 0; x < manualCalibration.Length; x++)
                        manualCalibration[x] = 0;
                }
                if (side == Side.Right)
                    _rightManualCalibration = manualCalibration;
                else
                    _leftManualCalibration = manualCalibration;
            }

            return (manualCalibration[dspBand]);
        }
        /// <summary>
        /// Returns the energy-averaged receiver response, in dB, for one DSP band at a 74 dB SPL
        /// input. Acoustic plumbing is added when the instrument has a plumbing item. The per-side
        /// array is rebuilt when it is null or when the side's correction flag is false.
        /// </summary>
        internal double GetAverageReceiverSensitivity(Side side, IAudiologyInstrument audiologyInstrument, EngineeringInstrument engineeringInstrument, int dspBand)
        {
            double[] averageReceiverSensitivity;
            bool _receiverSensitivityCorrectionIsCurrent;
            if (side == Side.Right)
            {
                averageReceiverSensitivity = _rightAverageReceiverSensitivity;
                _receiverSensitivityCorrectionIsCurrent = _rightReceiverSensitivityCorrectionsAreCurrent;
            }
            else
            {
                averageReceiverSensitivity = _leftAverageReceiverSensitivity;
                _receiverSensitivityCorrectionIsCurrent = _leftReceiverSensitivityCorrectionsAreCurrent;
            }

            if (averageReceiverSensitivity == null || !_receiverSensitivityCorrectionIsCurrent )
            {
                averageReceiverSensitivity = new double[dspBandFrequencies.GetLength(0)];
                SortedList<int, double> receiverResponseCorrection =
                    engineeringInstrument.Model.ModelData.GetValueSet(ModelDataComponent.ReceiverResponseCorrection);
                // Stays null when there is no plumbing item. The loop below reads it only under
                // the same condition, so the null is never indexed.
                SortedList<int, double> acousticPlumbingCorrection = null;
                if (audiologyInstrument.Model.AcousticPlumbingItem != null)
                {
                    acousticPlumbingCorrection =
                        engineeringInstrument.Model.ModelData.GetValueSet(ModelDataComponent.AcousticPlumbing);
                }
                // Convolve Receiver Responses (RRC + APC + 74dB SPL) 
                // 74dBSPL is what we use as our speech input level into all of our corrections until we DESIGN an Input Stage Correction table otherwise

                for (int dspBandIndex = 0; dspBandIndex < averageReceiverSensitivity.Length; dspBandIndex++)
                {
                    int count = 0;
                    double intermediate = 0.0;
                    foreach (int key in receiverResponseCorrection.Keys)
                    {
                        if (key >= dspBandFrequencies[dspBandIndex].LowFrequency && key <= dspBandFrequencies[dspBandIndex].HighFrequency &&
                                key != 125 && key != 250 && key != 750)
                        {
                            count++;
                            // Holds the plumbing correction for this key, or 0 when there is no
                            // plumbing item. When there is one, the key must also exist in the
                            // plumbing set.
                            double receiverResponses = 0;
                            if (audiologyInstrument.Model.AcousticPlumbingItem != null)
                            {
                                receiverResponses = acousticPlumbingCorrection[key];
                            }
                            // Example: a receiver correction of 10 dB with plumbing of −4 dB gives
                            // 80 dB. That becomes an amplitude of 10^4, and for a single key
                            // 20·log10(10^4) returns 80 dB.
                            double powerIndicator = (receiverResponseCorrection[key] + receiverResponses + 74.0) / 20.0;
                            intermediate += (Math.Pow(10.0, powerIndicator));

                        }
                    }
                    // A band with no in-range keys yields 0 instead of the log of 0/0.
                    if (count == 0)
                    {
                        averageReceiverSensitivity[dspBandIndex] = 0;
                    }
                    else
                    {
                        averageReceiverSensitivity[dspBandIndex] = 20 * Math.Log10(intermediate / count);
                    }

                }
                if (side == Side.Right)
                {
                    _rightAverageReceiverSensitivity = averageReceiverSensitivity;
                    _rightReceiverSensitivityCorrectionsAreCurrent = true;
                }
                else
                {
                    _leftAverageReceiverSensitivity = averageReceiverSensitivity;
                    _leftReceiverSensitivityCorrectionsAreCurrent = true;
                }
            }

            return (averageReceiverSensitivity[dspBand]);
        }
        /// <summary>
        /// Returns the ExpansionStartingPoint parameter for one DSP channel of the chosen memory.
        /// The per-side cache records which memory it was read from and is rebuilt when the flag is
        /// false or memoryIndex differs from that stored index.
        /// </summary>
        internal double GetGainAtExpansionThreshold(Side side, IAudiologyInstrument audiologyInstrument, EngineeringInstrument engineeringInstrument, int channel, int memoryIndex)
        {
            double[] gainAtExpansionThreshold;
            int gainAtExpansionThresholdMemoryIndex;
            bool _gainAtExpansionThresholdIsCurrent;

            if (side == Side.Right)
            {
                gainAtExpansionThreshold = _rightGainAtExpansionThreshold;
                gainAtExpansionThresholdMemoryIndex = _rightGainAtExpansionThresholdMemoryIndex;
                _gainAtExpansionThresholdIsCurrent = _rightGainAtExpansionThresholdIsCurrent;
            }
            else
            {
                gainAtExpansionThreshold = _leftGainAtExpansionThreshold;
                gainAtExpansionThresholdMemoryIndex = _leftGainAtExpansionThresholdMemoryIndex;
                _gainAtExpansionThresholdIsCurrent = _leftGainAtExpansionThresholdIsCurrent;
            }

            if (!_gainAtExpansionThresholdIsCurrent || memoryIndex != gainAtExpansionThresholdMemoryIndex)
            {
                // The size comes from the DSPChannelCount of the instrument's first memory. The
                // casts require Memories to be a List<IMemory> whose first item is an HIAMemory,
                // or they throw InvalidCastException.
                gainAtExpansionThreshold = new double[((HIAMemory)((List<IMemory>)audiologyInstrument.Memories)[0]).DSPChannelCount];
                gainAtExpansionThresholdMemoryIndex = memoryIndex;
                MemoryTypeID memoryType;
                // Any memoryIndex outside 0..3 reads AAPCMemory1. The original memoryIndex is
                // still stored, so a repeated call with that value hits the cache.
                switch (memoryIndex)
                {
                    case 0: memoryType = MemoryTypeID.AAPCMemory1; break;
                    case 1: memoryType = MemoryTypeID.AAPCMemory2; break;
                    case 2: memoryType = MemoryTypeID.AAPCMemory3; break;
                    case 3: memoryType = MemoryTypeID.AAPCMemory4; break;
                    default: memoryType = MemoryTypeID.AAPCMemory1; break;
                }
                // Unlike the band getters, the parameter index here is i itself, not i + 1. The
                // value is read through HIAInstrument, so audiologyInstrument must be one.
                for (int i = 0; i < gainAtExpansionThreshold.Length; i++)
                    gainAtExpansionThreshold[i] =
                            ((HIAInstrument)audiologyInstrument).GetParamValue(memoryType,
                                                                         ParamIdentifier.ExpansionStartingPoint, i);
                if (side == Side.Right)
                {
                    _rightGainAtExpansionThreshold = gainAtExpansionThreshold;
                    _rightGainAtExpansionThresholdMemoryIndex = gainAtExpansionThresholdMemoryIndex;
                    _rightGainAtExpansionThresholdIsCurrent = true;
                }
                else
                {
                    _leftGainAtExpansionThreshold = gainAtExpansionThreshold;
                    _leftGainAtExpansionThresholdMemoryIndex = gainAtExpansionThresholdMemoryIndex;
                    _leftGainAtExpansionThresholdIsCurrent = true;
                }
            }

            // channel must be below the first memory's DSPChannelCount.
            return gainAtExpansionThreshold[channel];
        }
        /// <summary>
        /// Returns the side's cached volume-control gain. activeMemory is used only when the cache
        /// is rebuilt, which happens when the side's flag is false; while the flag is true, the
        /// stored value is returned whatever memory is passed.
        /// </summary>
        internal double GetVolumeControlGain(Side side, IAudiologyInstrument audiologyInstrument, int activeMemory)
        {
            double volumeControlGain;
            bool _volumeControlGainIsCurrent;
            if (side == Side.Right)
            {
                volumeControlGain = _rightVolumeControlGain;
                _volumeControlGainIsCurrent = _rightVolumeControlGainIsCurrent;
            }
            else
            {
                volumeControlGain = _leftVolumeControlGain;
                _volumeControlGainIsCurrent = _leftVolumeControlGainIsCurrent;
            }
            if (!_volumeControlGainIsCurrent)
            {
                // Delegates to the static lookup, which can return 0 when no volume adjustment
                // exists. That 0 is then cached like any real value.
                double vc = (GetVolumeControlValue(audiologyInstrument, activeMemory));
                volumeControlGain = vc;
                _volumeControlGainIsCurrent = true;
                if (side == Side.Right)
                {
                    _rightVolumeControlGain = volumeControlGain;
                    _rightVolumeControlGainIsCurrent = _volumeControlGainIsCurrent;
                }
                else
                {
                    _leftVolumeControlGain = volumeControlGain;
                    _leftVolumeControlGainIsCurrent = _volumeControlGainIsCurrent;
                }
            }

            return (volumeControlGain);
        }
        /// <summary>
        /// pulls the volume control gain from the active memory.. if that is  not available
        /// pulls if off the VolumeControlManager
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="activeMemory"></param>
        /// <returns></returns>
        public static double GetVolumeControlValue(IAudiologyInstrument audiologyInstrument, int activeMemory)
        {

            // The memory's VirtualVolumeControl adjustment takes priority. The
            // VolumeControlManager's gain adjustment is used only when the memory has none. If
            // both are null the method returns 0.
            IAdjustment adj = null;
            IAdjustment VVCResult = audiologyInstrument.GetMemory(activeMemory).Adjustments["VirtualVolumeControl"];
            if (VVCResult != null)
            {
                adj = VVCResult;
            }
            else
            {
                // use the volume control off the VolumeControlManager
                adj = audiologyInstrument.VolumeControlManager.GainAdjustment;
            }
            if (adj != null)
            {
                return adj.Value;
            }
            return 0D;
        }

        /// <summary>
        /// Builds a per-channel result that is true only where the firmware flag is set and the
        /// memory's expansion control is at a non-zero position. The output has the same length as
        /// expansionPerChannel.
        /// </summary>
        internal bool[] GetSynchronizedExpansionActiveState(IAudiologyInstrument audiologyInstrument, bool[] expansionPerChannel, int memoryIndex)
        {
            // Adjustments is checked for null, so a missing name is handled as "not present".
            // QuietGainReduction is tried only when Expansion is absent.
            IAdjustment expansionActive = audiologyInstrument.GetMemory(memoryIndex).Adjustments["Expansion"];

            if (expansionActive == null)
            {
                expansionActive = audiologyInstrument.GetMemory(memoryIndex).Adjustments["QuietGainReduction"];
            }

            bool[] AND = new bool[expansionPerChannel.Length];
            for (int i = 0; i < expansionPerChannel.Length; i++)
            {
                // With neither adjustment present, every channel reports inactive, whatever the
                // input flags say.
                if (expansionActive == null)
                {
                    AND[i] = false;
                }
                else
                {
                    // Any non-zero position counts as on. The adjustment must implement
                    // IPositionAdjustment, or the cast throws.
                    AND[i] = ((IPositionAdjustment)expansionActive).Position != 0 && expansionPerChannel[i];
                }
            }
            return AND;
        }

        /// <summary>
        /// Returns true only when the firmware reports wind noise handling as active and the memory
        /// has a WindNoiseGainReduction adjustment at a non-zero position.
        /// </summary>
        internal bool GetSynchronizedWindNoiseActiveState(IAudiologyInstrument audiologyInstrument, bool isWindNoiseActive, int memoryIndex)
        {
            // Bail out early if the algorithm is not enabled.
            if (isWindNoiseActive == false)
            {
                return false;
            }

            // This line is reached only when isWindNoiseActive is true, so the repeated check in
            // the return changes nothing. A missing adjustment gives false.
            IAdjustment windNoiseReductionActive = audiologyInstrument.GetMemory(memoryIndex).Adjustments["WindNoiseGainReduction"];
            return (isWindNoiseActive == true) && (windNoiseReductionActive != null) && (((IPositionAdjustment)windNoiseReductionActive).Position != 0);
        }

        /// <summary>
        /// Same pattern as the wind check, using the MachineNoiseGainReduction adjustment. Both the
        /// enabled flag and a non-zero position are required.
        /// </summary>
        internal bool GetSynchronizedMachineNoiseActiveState(IAudiologyInstrument audiologyInstrument, bool isMachineNoiseActive, int memoryIndex)
        {
            // Bail out early if the algorithm is not enabled.
            if (isMachineNoiseActive == false)
            {
                return false;
            }

            IAdjustment machineNoiseReductionActive = audiologyInstrument.GetMemory(memoryIndex).Adjustments["MachineNoiseGainReduction"];
            return (isMachineNoiseActive == true) && (machineNoiseReductionActive != null) && (((IPositionAdjustment)machineNoiseReductionActive).Position != 0);
        }

        /// <summary>
        /// Returns true when the algorithm is enabled and the noise-reduction control is at a
        /// non-zero position. OtherSpeechGainReduction is looked up first, then NoiseManagement.
        /// </summary>
        internal bool GetSynchronizedSpeechInNoiseActiveState(IAudiologyInstrument ai, bool isSpeechInNoiseActive, int memoryIndex)
        {
            // Bail out early if the algorithm is not enabled.
            if (isSpeechInNoiseActive == false)
            {
                return false;
            }

            // Configs with 2 mics
            IAdjustment speechInNoiseReductionActive = ai.GetMemory(memoryIndex).Adjustments["OtherSpeechGainReduction"];

            // Configs with 1 mic
            if (speechInNoiseReductionActive == null)
            {
                speechInNoiseReductionActive = ai.GetMemory(memoryIndex).Adjustments["NoiseManagement"];
            }

            return (speechInNoiseReductionActive != null) && (((IPositionAdjustment)speechInNoiseReductionActive).Position != 0);
        }

        /// <summary>
        /// Returns true when the algorithm is enabled and the control is at a non-zero position.
        /// NoiseOnlyGainReduction is looked up first, then SingleMicNoiseReduction.
        /// </summary>
        internal bool GetSynchronizedNoiseOnlyActiveState(IAudiologyInstrument ai, bool isNoiseOnlyActive, int memoryIndex)
        {
            // Bail out early if the algorithm is not enabled.
            if (isNoiseOnlyActive == false)
            {
                return false;
            }

            // Configs with 2 mics
            IAdjustment noiseOnlyReductionActive = ai.GetMemory(memoryIndex).Adjustments["NoiseOnlyGainReduction"];

            // Configs with 1 mic
            if (noiseOnlyReductionActive == null)
            {
                noiseOnlyReductionActive = ai.GetMemory(memoryIndex).Adjustments["SingleMicNoiseReduction"];
            }

            return (noiseOnlyReductionActive != null) && (((IPositionAdjustment)noiseOnlyReductionActive).Position != 0);
        }

        /// <summary>
        /// Tries three adjustment names in turn: NoiseManagement, then OtherSpeechGainReduction,
        /// then SingleMicNoiseReduction. The first two are in the reverse order of the
        /// speech-in-noise check, so when a memory has both, the two checks read different
        /// controls.
        /// </summary>
        internal bool GetSynchronizedOtherNoiseActiveState(IAudiologyInstrument audiologyInstrument, bool isOtherNoiseActive, int memoryIndex)
        {
            // Bail out early if the algorithm is not enabled.
            if (isOtherNoiseActive == false)
            {
                return false;
            }

            // Configs with 1 mic
            IAdjustment otherNoiseReductionActive = audiologyInstrument.GetMemory(memoryIndex).Adjustments["NoiseManagement"];

            // Configs with 2 mics
            if (otherNoiseReductionActive == null)
            {
                otherNoiseReductionActive = audiologyInstrument.GetMemory(memoryIndex).Adjustments["OtherSpeechGainReduction"];
            }

            if (otherNoiseReductionActive == null)
            {
                otherNoiseReductionActive = audiologyInstrument.GetMemory(memoryIndex).Adjustments["SingleMicNoiseReduction"];
            }

            return (isOtherNoiseActive == true) && (otherNoiseReductionActive != null) && (((IPositionAdjustment)otherNoiseReductionActive).Position != 0);
        }

        #region RealTimeControl
        /// <summary>
        /// Applies the model corrections to the real-time data for the specified side.
        /// </summary>
        /// <param name="side">The side for which to correct the real-time values.</param>
        /// <param name="audiologyInstrument"></param>
        /// <param name="uncorrectedRTD">The uncorrected real-time data.</param>
        /// <param name="currentMemoryIndex"></param>
        /// <param name="isSpeedPort"></param>
        /// <returns>
        /// The corrected real-time data, or null when there is no instrument.
        /// </returns>
        public IRealTimeData ApplyModelCorrectionsToRealTimeData(Side side, IAudiologyInstrument audiologyInstrument, IRealTimeData uncorrectedRTD, int currentMemoryIndex, bool isSpeedPort)
        {
            // Delegates the correction to the firmware-specific programming service chosen by the
            // instrument's platform and firmware IDs. The FirmwareConfig must be a
            // HiaFirmwareConfiguration for the cast to succeed.
            if (audiologyInstrument != null)
            {
                FirmwareConfig firmwareConfig = ((HiaFirmwareConfiguration)audiologyInstrument.FirmwareConfig).FirmwareConfig;
                IFirmwareProgrammingService firmwareProgrammingService =
                    GetFirmwareProgrammingService(firmwareConfig.PlatformID, firmwareConfig.FirmwareID);
                IRealTimeData rawRTD = firmwareProgrammingService.ApplyModelCorrectionsToRealTimeData(side, audiologyInstrument, uncorrectedRTD, currentMemoryIndex, isSpeedPort);
                return rawRTD;
            }
            return null;
        }
        #endregion RealTimeControl


	#region Private methods
	    /// <summary>
		/// Gets the type of the audiology programmer.
		/// </summary>
		/// <param name="programmer">The programmer.</param>
		/// <returns></returns>
        [Obsolete("GetProgrammerType() is deprecated, please use ProgrammerHandleParser.ParseHandle(handle).ProgrammerType instead")]
		private Zenrovio.Hia.Audiology.Communications.ProgrammerType GetAudiologyProgrammerType(IProgrammer programmer)
		{

			// Direct types map one-to-one. BLEProgrammer is refined by the handle's
			// BLEProgrammerType property, and anything unmatched falls through to Undefined.
			Zenrovio.Hia.HardwareProgrammer.ProgrammerType engProgType = programmer.Type;
			switch (engProgType)
			{
				case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.Cti39:
					return Zenrovio.Hia.Audiology.Communications.ProgrammerType.Cti39;
				case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.Fse:
					return Zenrovio.Hia.Audiology.Communications.ProgrammerType.Fse;
				case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.FSE000106:
					return Zenrovio.Hia.Audiology.Communications.ProgrammerType.Ufs1;
				case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.FSE000151:
					return Zenrovio.Hia.Audiology.Communications.ProgrammerType.Ufs2;
				case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.FSE000154PCHE:
					return Zenrovio.Hia.Audiology.Communications.ProgrammerType.Ufs3;
				case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.Noahlink:
					return Zenrovio.Hia.Audiology.Communications.ProgrammerType.Noahlink;
				case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.Healthcareserver:
					return Zenrovio.Hia.Audiology.Communications.ProgrammerType.Healthcareserver;
                case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.BLEProgrammer:
				{
					// Each comparison lower-cases the property with the invariant culture, so
					// "NoahlinkWireless" and "noahlinkwireless" both match. The property is read
					// again for every comparison.
					if (programmer.Handle.Properties["BLEProgrammerType"].ToLowerInvariant() == "noahlinkwireless")
					{
						return Zenrovio.Hia.Audiology.Communications.ProgrammerType.NoahlinkWireless;
                    }
                    if (programmer.Handle.Properties["BLEProgrammerType"].ToLowerInvariant() == "noahlinkwireless2")
                    {
                        return Zenrovio.Hia.Audiology.Communications.ProgrammerType.NoahlinkWireless2;
                    }
                    if (programmer.Handle.Properties["BLEProgrammerType"].ToLowerInvariant() == "trulink")
                    {
                        return Zenrovio.Hia.Audiology.Communications.ProgrammerType.Trulink;
                    }
                    if (programmer.Handle.Properties["BLEProgrammerType"].ToLowerInvariant() == "nordicble")
                    {
                        return Zenrovio.Hia.Audiology.Communications.ProgrammerType.NordicBLEDongle;
                    }
                    if (programmer.Handle.Properties["BLEProgrammerType"].ToLowerInvariant() == "zenvatec")
                    {
                        return Zenrovio.Hia.Audiology.Communications.ProgrammerType.ZenvaTec;
                    }
                    // A BLE programmer whose property matches none of the five names leaves the
                    // switch and returns Undefined.
                    break;
				}
				default:
					break;
			}
			return Zenrovio.Hia.Audiology.Communications.ProgrammerType.Undefined;
		}

        /// <summary>
		/// Maps the engineering programmer type to the audiology programmer type.
		/// </summary>
		/// <param name="engProgType">Type of the eng prog.</param>
		/// <returns></returns>
		private Zenrovio.Hia.Audiology.Communications.ProgrammerType MapToAudiologyProgrammerType(Zenrovio.Hia.HardwareProgrammer.ProgrammerType engProgType)
		{
			// Works from the enum value alone, with no handle to inspect. Because of that, every
			// BLEProgrammer maps to Trulink, unlike GetAudiologyProgrammerType, which can tell the
			// BLE subtypes apart. Types not listed stay Undefined.
			Zenrovio.Hia.Audiology.Communications.ProgrammerType audiologyProgType = Zenrovio.Hia.Audiology.Communications.ProgrammerType.Undefined;
			if (engProgType == Zenrovio.Hia.HardwareProgrammer.ProgrammerType.Undefined)
				audiologyProgType = Zenrovio.Hia.Audiology.Communications.ProgrammerType.Undefined;
			else if (Zenrovio.Hia.HardwareProgrammer.ProgrammerType.Cti39 == engProgType)
				audiologyProgType = Zenrovio.Hia.Audiology.Communications.ProgrammerType.Cti39;
			else if (Zenrovio.Hia.HardwareProgrammer.ProgrammerType.Fse == engProgType)
				audiologyProgType = Zenrovio.Hia.Audiology.Communications.ProgrammerType.Fse;
			else if (Zenrovio.Hia.HardwareProgrammer.ProgrammerType.FSE000106 == engProgType)
				audiologyProgType = Zenrovio.Hia.Audiology.Communications.ProgrammerType.Ufs1;
			else if (Zenrovio.Hia.HardwareProgrammer.ProgrammerType.FSE000151 == engProgType)
				audiologyProgType = Zenrovio.Hia.Audiology.Communications.ProgrammerType.Ufs2;
			else if (Zenrovio.Hia.HardwareProgrammer.ProgrammerType.FSE000154PCHE == engProgType)
				audiologyProgType = Zenrovio.Hia.Audiology.Communications.ProgrammerType.Ufs3;
			else if (Zenrovio.Hia.HardwareProgrammer.ProgrammerType.Noahlink == engProgType)
				audiologyProgType = Zenrovio.Hia.Audiology.Communications.ProgrammerType.Noahlink;
			else if (Zenrovio.Hia.HardwareProgrammer.ProgrammerType.Healthcareserver == engProgType)
				audiologyProgType = Zenrovio.Hia.Audiology.Communications.ProgrammerType.Healthcareserver;
            else if (Zenrovio.Hia.HardwareProgrammer.ProgrammerType.BLEProgrammer == engProgType)
                audiologyProgType = Zenrovio.Hia.Audiology.Communications.ProgrammerType.Trulink;

			return audiologyProgType;
		}

		/// <summary>
		/// Converts the Enginnering Wireless Aid List to an Audiology WirelessAidDiscoveryInfo structure.
		/// </summary>
		/// <param name="tempAidList"></param>
		/// <returns></returns>
		private WirelessAidDiscoveryInfo[] ConvertAidList(Dictionary<string, AidDiscoveryData> tempAidList)
		{
			// Builds one WirelessAidDiscoveryInfo for each dictionary entry. The dictionary key
			// becomes the connection address. Entries whose vendor data fails to parse with one of
			// the three caught exceptions are logged and left out, so the result can be shorter
			// than the input.
			List<WirelessAidDiscoveryInfo> aidList = new List<WirelessAidDiscoveryInfo>();

            foreach (KeyValuePair<string, AidDiscoveryData> kvp in tempAidList)
			{
                // The header fields come straight from the discovery data. ParseAidInfo then fills
                // the remaining fields from VendorData.
                WirelessAidDiscoveryInfo aidInfo = new WirelessAidDiscoveryInfo(
                        kvp.Value.BatteryLevel,
                        kvp.Value.BatteryPercent,
                        kvp.Value.IsBatteryLevelCritical,
                        kvp.Value.AvgSignalLevel,
                        kvp.Value.AvgNoiseLevel,
                        kvp.Value.SelfAnnounced,
                        kvp.Value.MustConnectUnsecure,
                        kvp.Value.IsPublicAddress,
                        kvp.Value.ApplicationId);
                
                try
                {
                    // Parsing runs before Add, so an entry that throws during parsing is never
                    // added to the list.
                    ParseAidInfo(kvp.Value.VendorData, aidInfo);
                    aidList.Add(aidInfo);
    			    // GetWirelessProtocol throws a plain Exception for programmer types other than
    			    // BLE, FSE000151 and FSE000154PCHE. None of the catch blocks handle that type,
    			    // so it leaves this method and no array is returned.
    			    aidInfo.Protocol = GetWirelessProtocol();
    			    // Only Figaro450 also records a node address, taken from DeviceAddress; other
    			    // protocols set just the connection address.
    			    if (aidInfo.Protocol == WirelessProtocol.Figaro450 )
    			    {
    				    aidInfo.ConnectionAddress = kvp.Key.ToString();
    				    aidInfo.NodeAddress = kvp.Value.DeviceAddress;
    			    }
    			    else
    			    {
    				    aidInfo.ConnectionAddress = kvp.Key.ToString();
    			    }
	            }
                catch (MdaFormatException exc)
                {
                    // Logged with the invariant culture so log text is the same on every locale;
                    // continue moves on to the next entry.
                    m_log.Error(String.Format(CultureInfo.InvariantCulture, "Invalid Format - SKIPPED!: {0}", exc.ToString()));
				    continue;
                }
                catch (MdaHasInvalidDevelopmentVersionException exc)
                {
                    m_log.Error(String.Format(CultureInfo.InvariantCulture, "BAD VERSION - SKIPPED!: {0}", exc.ToString()));
                    continue;
                }
                catch (NotSupportedException exc)
                {
                    m_log.Error(String.Format(CultureInfo.InvariantCulture, "BAD DISCOVERY DATA - SKIPPED!: {0}", exc.ToString()));
                    continue;
                }

			} // foreach

			return aidList.ToArray();
		}

        /// <summary>
        /// Converts a single discovery record. Unlike ConvertAidList, a caught parse failure is
        /// only logged, and the partly filled aidInfo is still returned rather than dropped.
        /// </summary>
        private WirelessAidDiscoveryInfo ConvertAid(string connectionAddr, AidDiscoveryData aidDiscoveryData)
		{
            WirelessAidDiscoveryInfo aidInfo = new WirelessAidDiscoveryInfo(
                        aidDiscoveryData.BatteryLevel,
                        aidDiscoveryData.BatteryPercent,
                        aidDiscoveryData.IsBatteryLevelCritical,
                        aidDiscoveryData.AvgSignalLevel,
                        aidDiscoveryData.AvgNoiseLevel,
                        aidDiscoveryData.SelfAnnounced,
                        aidDiscoveryData.MustConnectUnsecure,
                        aidDiscoveryData.IsPublicAddress,
                        aidDiscoveryData.ApplicationId);
 
            try
            {
                ParseAidInfo(aidDiscoveryData.VendorData, aidInfo);

                // Protocol is set after parsing. If parsing throws one of the caught exceptions,
                // Protocol and the addresses are never assigned.
                aidInfo.Protocol = GetWirelessProtocol();
                if (aidInfo.Protocol == WirelessProtocol.Bluetooth_Low_Energy)
                {
                    aidInfo.ConnectionAddress = connectionAddr;
                    // For BLE, the node address falls back to the connection address when the
                    // parsed value is null. Trailing NUL characters are then trimmed, and the
                    // paired address is trimmed the same way only when it is not null.
                    aidInfo.NodeAddress = (aidInfo?.NodeAddress ?? connectionAddr).TrimEnd('\0');
                    aidInfo.PairedInstrumentAddress = (aidInfo?.PairedInstrumentAddress)?.TrimEnd('\0');   
                }
            }
            catch (MdaFormatException exc)
            {
                m_log.Error(String.Format(CultureInfo.InvariantCulture, "Invalid Format - SKIPPED!: {0}", exc.ToString()));
            }
            catch (MdaHasInvalidDevelopmentVersionException exc)
            {
                m_log.Error(String.Format(CultureInfo.InvariantCulture, "BAD VERSION - SKIPPED!: {0}", exc.ToString()));
            }
            catch (NotSupportedException exc)
            {
                m_log.Error(String.Format(CultureInfo.InvariantCulture, "BAD DISCOVERY DATA - SKIPPED!: {0}", exc.ToString()));
            }

            return aidInfo;

        }

		/// <summary>
		/// Parses the Wireless Discovery Aid Data
		/// </summary>
		/// <param name="data"></param>
		/// <param name="aidInfo"></param>
		private void ParseAidInfo(byte[] data, WirelessAidDiscoveryInfo aidInfo)
		{
			// Empty vendor data leaves aidInfo with only its header fields and throws nothing.
			if (data.Length != 0)
			{
				IByteBuffer buf = new ByteBuffer(data);
                // The MDA object is created from the buffer. A result that is null or does not
                // implement IWirelessDiscoveryMda is reported as an invalid version using the
                // first data byte.
                IWirelessDiscoveryMda mda = WirelessDiscoveryMdaBase.CreateFromBuffer(buf) as IWirelessDiscoveryMda;

                if (mda != null)
                {
                    // Check that we have enough data for the current version's MDA
                    if (buf.Length < mda.MdaByteLength)
                    {
                        string error = String.Format(CultureInfo.InvariantCulture, "Invalid WirelessDiscoveryMda data length: {0}", data.Length);
                        m_log.Warn(error);
                        throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Invalid WirelessDicoveryMda data. The Wireless Discovery data could not be parsed because the byte buffer which came in was of insufficient length.  {0}", data.Length));
                    }

                    // Each version has its own binder. From version 6 on, Bluetooth and
                    // non-Bluetooth layouts are handled separately. Any version outside 1..9
                    // throws MdaHasInvalidDevelopmentVersionException, which both converters
                    // catch.
                    switch (mda.Version)
                    {
                        case 1:
                            Version1BindFields(buf, aidInfo, mda);
                            break;
                        case 2:
                            Version2BindFields(buf, aidInfo, mda);
                            break;
                        case 3:
                            Version3BindFields(buf, aidInfo, mda);
                            break;
                        case 4:
                            Version4BindFields(buf, aidInfo, mda);
                            break;
                        case 5:
                            Version5BindFields(buf, aidInfo, mda);
                            break;
                        case 6:
                            if (mda.IsBluetooth)
                                Version6BLEBindFields(buf, aidInfo, mda);
                            else
                                Version6BindFields(buf, aidInfo, mda);
                            break;
                        case 7:
                            if (mda.IsBluetooth)
                                Version7BLEBindFields(buf, aidInfo, mda);
                            else
                                Version7BindFields(buf, aidInfo, mda);
                            break;
                        case 8:
                            if (mda.IsBluetooth)
                                Version8BLEBindFields(buf, aidInfo, mda);
                            else
                                Version8BindFields(buf, aidInfo, mda);
                            break;
                        case 9:
                            if (mda.IsBluetooth)
                                Version9BLEBindFields(buf, aidInfo, mda);
                            else
                                Version9BindFields(buf, aidInfo, mda);
                            break;
                        default:
                            string error = String.Format(CultureInfo.InvariantCulture, "Invalid WirelessDiscoveryMda Version: {0}", mda.Version );
                            m_log.Warn(error);
                            throw new MdaHasInvalidDevelopmentVersionException(error);
                   }

                    //
                    // Calculate the battery percentage for Li-Ion battery (Otter product family).
                    //
                    if (((ProductFamily)aidInfo.ProductFamilyID).IsOtterProductFamily())
                    {
                        // Runs after binding because it needs the parsed ProductFamilyID and
                        // BatteryVoltage. For that family it replaces whatever BatteryPercent the
                        // header or binder supplied.
                        CalculateBatteryPercentageForLithiumIonBattery(aidInfo);
                    }
                }
                else
				{
					string error = String.Format(CultureInfo.InvariantCulture, "Invalid WirelessDiscoveryMda version: {0}", data[0] );
					m_log.Warn(error);
					throw new MdaHasInvalidDevelopmentVersionException(error);
				}

			}
		}
        

        /// <summary>
        /// Maps voltage to percent in four straight-line segments between the points 1.07, 1.21,
        /// 1.25, 1.30 and 1.35, each segment covering 25 percent. Values are clamped to 0 below
        /// 1.07 and to 100 at or above 1.35.
        /// </summary>
        private void CalculateBatteryPercentageForLithiumIonBattery(
            WirelessAidDiscoveryInfo aidInfo)
        {
            double batteryVoltage = aidInfo.BatteryVoltage;

            if (batteryVoltage < 1.07)
            {
                aidInfo.BatteryPercent = 0.0;
            }
            else if (batteryVoltage < 1.21)
            {
                aidInfo.BatteryPercent = 0.0 +
                    25.0 * (batteryVoltage - 1.07) / (1.21 - 1.07);
            }
            else if (batteryVoltage < 1.25)
            {
                // Example: 1.23 lies in the 1.21–1.25 segment, so the result is 25 + 25 × (0.02 /
                // 0.04) = 37.5 percent.
                aidInfo.BatteryPercent = 25.0 +
                    25.0 * (batteryVoltage - 1.21) / (1.25 - 1.21);
            }
            else if (batteryVoltage < 1.30)
            {
                aidInfo.BatteryPercent = 50.0 +
                    25.0 * (batteryVoltage - 1.25) / (1.30 - 1.25);
            }
            else if (batteryVoltage < 1.35)
            {
                aidInfo.BatteryPercent = 75.0 +
                    25.0 * (batteryVoltage - 1.30) / (1.35 - 1.30);
            }
            else
            {
                aidInfo.BatteryPercent = 100.0;
            }
        }


        /// <summary>
        /// Derives the protocol from the current _programmer's type. It throws for every other
        /// type, which the discovery converters do not catch.
        /// </summary>
        private WirelessProtocol GetWirelessProtocol()
        {
            switch (_programmer.Type)
            {
                case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.BLEProgrammer:
                    return WirelessProtocol.Bluetooth_Low_Energy;

				case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.FSE000151:
                case Zenrovio.Hia.HardwareProgrammer.ProgrammerType.FSE000154PCHE:
                    return WirelessProtocol.Figaro450;
            }
            throw new Exception("Unable to determine wireless protocol from the programmer type!");
        }

        #endregion Private methods

        #region Protected Methods

        /// <summary>
		/// Called right before we are going to program a manual fit.  This will give a
		/// dll like the Pylon an opportunity to build all of the MDA entries if necessary.
		/// </summary>
		/// <param name="engineeringInstrument"></param>
		internal virtual void FillWirelessDiscoveryMdaBlock(EngineeringInstrument engineeringInstrument)
		{
			// Passed by ref to both Populate steps, so each one can add to the same value in turn.
			int fwFeatures = 0;

			//this will set the param values to default for the mda block
			engineeringInstrument.ParamValues.SetParametersToDefault(MemoryTypeID.WirelessMDA);

            //.... Get the identity values - ProductFamilyID and ProductID.
            PopulateIdentityMDAEntries(engineeringInstrument, ref fwFeatures);

            //.... Get the Fitting Values - UML/Volume, Aux Port, AGC function.

            PopulateFittingMDAEntries(engineeringInstrument, ref fwFeatures);

            //.... Get the Instrument Capabilities
            engineeringInstrument.SetParamValue(MemoryTypeID.WirelessMDA, ParamIdentifier.BaseBlockFeatures, 0, 4.0);
            
		}
        #endregion

    }
}

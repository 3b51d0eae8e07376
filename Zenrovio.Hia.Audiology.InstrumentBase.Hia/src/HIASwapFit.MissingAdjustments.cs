/*
 * Fills in engineering parameters on a destination instrument for features whose adjustment exists
 * on the source but not on the destination, using a default instrument as the source of values.
 * The private post-processing method first reaches the EngineeringInstrument of all three
 * instruments. It then runs a fixed series of independent blocks: a USB mode value chosen by
 * circuit support, default values for noise, E2E and memory-count settings, tinnitus memory
 * control resets, and tinnitus volume and stimulus handling. Defaults come from the default
 * instrument. The source is read only for adjustment presence, feature support and tinnitus
 * values. A second helper copies seven tinnitus gain offset and vector values from one engineering
 * instrument index to another.
 */
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public partial class HIASwapFit : SwapFitBase
    {
        /// <summary>
        /// Sets parameters for features that have an adjustment on the source
        /// but none on the destination. If any additional parameters need to be
        /// set for unsupported features, they should be set here.
        /// </summary>
        /// <param name="aiSource">Current source instrument</param>
        /// <param name="aiDestination">New destination instrument that feature is being set on</param>
        /// <param name="aiDefault">Instrument holding the default parameter values</param>
        private void DoSwapFitPostProcessingForMissingAdjustments(IAudiologyInstrument aiSource,
            IAudiologyInstrument aiDestination, IAudiologyInstrument aiDefault)
        {
            // All three casts require HIAInstrument. Any other IAudiologyInstrument throws
            // InvalidCastException here, before any parameter is written, so such a call leaves
            // the destination untouched.
            var destinationFirmware = ((HIAInstrument)aiDestination).EngineeringInstrument;
            var sourceFirmware = ((HIAInstrument)aiSource).EngineeringInstrument;
            var defaultFirmware = ((HIAInstrument)aiDefault).EngineeringInstrument;
            // The USB mode parameter is moved to 1 when the destination definition supports the
            // Simple or Host circuit feature, and to 0 otherwise. Each branch writes only when the
            // parameter exists and currently holds the opposite value, so any other stored value,
            // such as 2, is left as it is.
            if (aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.Simple) ||
                aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.Host))
            {
                // ParamExists is checked before GetParamValue so a firmware without this parameter
                // skips the block instead of reading it. The read uses the overload without an
                // index, while the write names index 0 explicitly.
                if (destinationFirmware.FirmwareData.ParamExists(MemoryTypeID.ConnexxParameter,
                        ParamIdentifier.ConnexxUSBMode, 0) &&
                    destinationFirmware.GetParamValue(MemoryTypeID.ConnexxParameter,
                        ParamIdentifier.ConnexxUSBMode) == 0)
                {
                    destinationFirmware.SetParamValue(MemoryTypeID.ConnexxParameter,
                        ParamIdentifier.ConnexxUSBMode, 0, 1);
                }
            }
            else
            {
                // This mirrors the branch above: a stored 1 becomes 0, and a stored 0 or any other
                // value is not written.
                if (destinationFirmware.FirmwareData.ParamExists(MemoryTypeID.ConnexxParameter,
                        ParamIdentifier.ConnexxUSBMode, 0) &&
                    destinationFirmware.GetParamValue(MemoryTypeID.ConnexxParameter,
                        ParamIdentifier.ConnexxUSBMode) == 1)
                {
                    destinationFirmware.SetParamValue(MemoryTypeID.ConnexxParameter,
                        ParamIdentifier.ConnexxUSBMode, 0, 0);
                }
            }

            // Presence is judged only on memory 0 of each instrument. The block runs when the
            // destination's first memory has no WindNoiseGainReduction adjustment and the source's
            // first memory has one. If both have it, or neither does, nothing in this block is
            // written.
            if (aiDestination.Memories[0].Adjustments["WindNoiseGainReduction"] == null &&
                aiSource.Memories[0].Adjustments["WindNoiseGainReduction"] != null)
            {
                //CLI parameter 698 wind noise general gain reduction
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                    ParamIdentifier.GeneralGainReductionForWindNoiseConnexx, 0))
                {
                    // The default is read once, from the start-range memory type of the default
                    // instrument, and existence is also checked there rather than on the
                    // destination firmware. The same value is then written to four consecutive
                    // memory type IDs, start through start + 3. For a default of 6, all four
                    // destination slots end up holding 6.
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.GeneralGainReductionForWindNoiseConnexx);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.GeneralGainReductionForWindNoiseConnexx,
                        defaultValue);
                    // The offsets +1 to +3 are added to the memory type ID itself. These writes
                    // therefore rely on the three IDs after the start range being valid memory
                    // types in the destination firmware.
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 1,
                        ParamIdentifier.GeneralGainReductionForWindNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 2,
                        ParamIdentifier.GeneralGainReductionForWindNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 3,
                        ParamIdentifier.GeneralGainReductionForWindNoiseConnexx,
                        defaultValue);
                }

                //CLI parameter 660 mid frequency gain reduction
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                    ParamIdentifier.MidFrequencyGainReductionForWindNoiseConnexx, 0))
                {
                    // The mid frequency value uses the same read-once, write-four pattern as the
                    // general gain reduction above. The two ParamExists checks are independent, so
                    // one value can be written while the other is skipped.
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.MidFrequencyGainReductionForWindNoiseConnexx);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.MidFrequencyGainReductionForWindNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 1,
                        ParamIdentifier.MidFrequencyGainReductionForWindNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 2,
                        ParamIdentifier.MidFrequencyGainReductionForWindNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 3,
                        ParamIdentifier.MidFrequencyGainReductionForWindNoiseConnexx,
                        defaultValue);
                }
            }

            // Machine noise uses the same memory-0 presence test and the same four-slot default
            // write as the wind noise block. Both blocks can run in one call because their
            // conditions are independent.
            if (aiDestination.Memories[0].Adjustments["MachineNoiseGainReduction"] == null &&
                aiSource.Memories[0].Adjustments["MachineNoiseGainReduction"] != null)
            {
                //CLI parameter 661 general gain reduction
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                    ParamIdentifier.GeneralGainReductionForMachineNoiseConnexx, 0))
                {
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.GeneralGainReductionForMachineNoiseConnexx);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.GeneralGainReductionForMachineNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 1,
                        ParamIdentifier.GeneralGainReductionForMachineNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 2,
                        ParamIdentifier.GeneralGainReductionForMachineNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 3,
                        ParamIdentifier.GeneralGainReductionForMachineNoiseConnexx,
                        defaultValue);
                }

                //CLI parameter 699 mid frequency gain reduction
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                    ParamIdentifier.MidFrequencyGainReductionForMachineNoiseConnexx, 0))
                {
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.MidFrequencyGainReductionForMachineNoiseConnexx);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.MidFrequencyGainReductionForMachineNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 1,
                        ParamIdentifier.MidFrequencyGainReductionForMachineNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 2,
                        ParamIdentifier.MidFrequencyGainReductionForMachineNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 3,
                        ParamIdentifier.MidFrequencyGainReductionForMachineNoiseConnexx,
                        defaultValue);
                }
            }

            // The single microphone block writes up to four parameters. Each has its own
            // ParamExists check on the default instrument, so a firmware that defines only some of
            // them receives only those.
            if (aiDestination.Memories[0].Adjustments["SingleMicNoiseReduction"] == null &&
                aiSource.Memories[0].Adjustments["SingleMicNoiseReduction"] != null)
            {
                //Cli Parameter 756 - GENERAL GAIN REDUCTION
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                    ParamIdentifier.GeneralGainReductionForSingleMicNoiseConnexx, 0))
                {
                    // This general gain reduction has its own identifier, separate from the wind
                    // and machine noise ones, even though the four-slot layout is the same.
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.GeneralGainReductionForSingleMicNoiseConnexx);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.GeneralGainReductionForSingleMicNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 1,
                        ParamIdentifier.GeneralGainReductionForSingleMicNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 2,
                        ParamIdentifier.GeneralGainReductionForSingleMicNoiseConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 3,
                        ParamIdentifier.GeneralGainReductionForSingleMicNoiseConnexx,
                        defaultValue);
                }

                //Cli Parameter 785 - MID FREQUENCY GAIN REDUCTION
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                    ParamIdentifier.MidFrequencyGainReductionForSingleMicNoise, 0))
                {
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.MidFrequencyGainReductionForSingleMicNoise);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.MidFrequencyGainReductionForSingleMicNoise,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 1,
                        ParamIdentifier.MidFrequencyGainReductionForSingleMicNoise,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 2,
                        ParamIdentifier.MidFrequencyGainReductionForSingleMicNoise,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 3,
                        ParamIdentifier.MidFrequencyGainReductionForSingleMicNoise,
                        defaultValue);
                }

                //Cli Parameter 760 - HIGH FREQUENCY SPEECH FOCUS
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                    ParamIdentifier.HighFrequencySpeechFocusConnexx, 0))
                {
                    // High frequency speech focus is gated by the single microphone adjustment's
                    // presence, not by an adjustment of its own.
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.HighFrequencySpeechFocusConnexx);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.HighFrequencySpeechFocusConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 1,
                        ParamIdentifier.HighFrequencySpeechFocusConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 2,
                        ParamIdentifier.HighFrequencySpeechFocusConnexx,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 3,
                        ParamIdentifier.HighFrequencySpeechFocusConnexx,
                        defaultValue);
                }

                //CLI parameter 1501 Personalized noise (nc) clarity
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                    ParamIdentifier.PersonalizedNCClarity, 0))
                {
                    // Like the other defaults here, the clarity value is copied unchanged from the
                    // default instrument. The source instrument's own setting is not carried over.
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.PersonalizedNCClarity);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.PersonalizedNCClarity,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 1,
                        ParamIdentifier.PersonalizedNCClarity,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 2,
                        ParamIdentifier.PersonalizedNCClarity,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 3,
                        ParamIdentifier.PersonalizedNCClarity,
                        defaultValue);
                }
            }

            //Cli Parameter 8428 - E2E Wind Noise Management Enabled (mapped from wind noise management)
            if (aiDestination.Adjustments["E2EWindNoiseManagementEnabled"] == null &&
                aiSource.Adjustments["E2EWindNoiseManagementEnabled"] != null)
            {
                // From here on, the presence test uses the instrument-level Adjustments collection
                // instead of memory 0's collection. These E2E adjustments are therefore looked up
                // on the instrument itself.
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                    ParamIdentifier.E2EWindNoiseManagementEnabled, 0))
                {
                    // A default of 0 is written like any other value. The write happens whenever
                    // the parameter exists in the default firmware, whatever the destination
                    // currently holds.
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.E2EWindNoiseManagementEnabled);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.E2EWindNoiseManagementEnabled,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 1,
                        ParamIdentifier.E2EWindNoiseManagementEnabled,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 2,
                        ParamIdentifier.E2EWindNoiseManagementEnabled,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 3,
                        ParamIdentifier.E2EWindNoiseManagementEnabled,
                        defaultValue);
                }
            }

            //Cli Parameter 8427 - E2E Machine Noise Enabled (mapped from machine noise management)
            if (aiDestination.Adjustments["E2EMachineNoiseEnabled"] == null &&
                aiSource.Adjustments["E2EMachineNoiseEnabled"] != null)
            {
                // Machine noise enable follows the E2E wind noise pattern: an instrument-level
                // presence test, a default read at the start range, then four writes.
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                    ParamIdentifier.E2EMachineNoiseEnabled, 0))
                {
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.E2EMachineNoiseEnabled);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.E2EMachineNoiseEnabled,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 1,
                        ParamIdentifier.E2EMachineNoiseEnabled,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 2,
                        ParamIdentifier.E2EMachineNoiseEnabled,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 3,
                        ParamIdentifier.E2EMachineNoiseEnabled,
                        defaultValue);
                }
            }

            //Cli Parameter 8423 - E2E Dynamic Directionality Enabled (mapped from directionality config)
            if (aiDestination.Adjustments["E2EDynamicDirectionalityEnabled"] == null &&
                aiSource.Adjustments["E2EDynamicDirectionalityEnabled"] != null)
            {
                // One presence test on the directionality adjustment drives two parameter writes,
                // dynamic directionality and the wind noise feature flag. Each write has its own
                // existence check.
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                    ParamIdentifier.E2EDynamicDirectionalityEnabled, 0))
                {
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.E2EDynamicDirectionalityEnabled);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.E2EDynamicDirectionalityEnabled,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 1,
                        ParamIdentifier.E2EDynamicDirectionalityEnabled,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 2,
                        ParamIdentifier.E2EDynamicDirectionalityEnabled,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 3,
                        ParamIdentifier.E2EDynamicDirectionalityEnabled,
                        defaultValue);
                }

                //Cli Parameter 8867 - E2E Wind Noise Feature Enabled (mapped from Directional Look Enabled)
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                    ParamIdentifier.E2EWindNoiseFeatureEnabled, 0))
                {
                    // The wind noise feature flag is gated by the directionality adjustment's
                    // presence, not by any wind noise adjustment.
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.E2EWindNoiseFeatureEnabled);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID,
                        ParamIdentifier.E2EWindNoiseFeatureEnabled,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 1,
                        ParamIdentifier.E2EWindNoiseFeatureEnabled,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 2,
                        ParamIdentifier.E2EWindNoiseFeatureEnabled,
                        defaultValue);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.WorkableAreaParamStartRangeMemoryTypeID + 3,
                        ParamIdentifier.E2EWindNoiseFeatureEnabled,
                        defaultValue);
                }
            }

            //Cli Parameter 8406 - E2E Volume Control Enabled (mapped from E2E Manual Program Enabled)
            if (aiDestination.Adjustments["E2EVolumeControlEnabled"] == null &&
                aiSource.Adjustments["E2EVolumeControlEnabled"] != null)
            {
                // Unlike the workable-area parameters above, these Connexx parameters are written
                // once, without an index, to a single memory type rather than across four
                // consecutive ones.
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.ConnexxParameter,
                    ParamIdentifier.E2EVolumeControlEnabled, 0))
                {
                    // If the default firmware lacks this parameter, no write happens, but the beep
                    // tone reset below can still run because it is not inside this check.
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.ConnexxParameter,
                        ParamIdentifier.E2EVolumeControlEnabled);
                    destinationFirmware.SetParamValue(MemoryTypeID.ConnexxParameter,
                        ParamIdentifier.E2EVolumeControlEnabled, defaultValue);
                }

                // The beep tone reset sits inside this block, so it needs the volume control
                // adjustment to be missing on the destination and present on the source. It then
                // also needs the destination's volume control manager to report that no volume
                // control is enabled.
                if (!aiDestination.VolumeControlManager.IsAnyVolumeControlEnabled)
                {
                    // Each of the six beep tone adjustments is checked for null on its own. When
                    // present, it is cast to IPositionAdjustment and set to position 0. A present
                    // adjustment that is not an IPositionAdjustment would throw
                    // InvalidCastException.
                    if (aiDestination.Adjustments["VCMaxBeepTonesEnabled"] != null)
                    {
                        ((IPositionAdjustment)aiDestination.Adjustments["VCMaxBeepTonesEnabled"]).Position = 0;
                    }

                    if (aiDestination.Adjustments["VCMinBeepTonesEnabled"] != null)
                    {
                        ((IPositionAdjustment)aiDestination.Adjustments["VCMinBeepTonesEnabled"]).Position = 0;
                    }

                    if (aiDestination.Adjustments["VCIncreaseBeepTonesEnabled"] != null)
                    {
                        ((IPositionAdjustment)aiDestination.Adjustments["VCIncreaseBeepTonesEnabled"]).Position = 0;
                    }

                    if (aiDestination.Adjustments["VCDecreaseBeepTonesEnabled"] != null)
                    {
                        ((IPositionAdjustment)aiDestination.Adjustments["VCDecreaseBeepTonesEnabled"]).Position = 0;
                    }

                    if (aiDestination.Adjustments["VCIntermediateBeepTonesEnabled"] != null)
                    {
                        ((IPositionAdjustment)aiDestination.Adjustments["VCIntermediateBeepTonesEnabled"]).Position = 0;
                    }

                    if (aiDestination.Adjustments["VolumeControlBeepTonesEnabled"] != null)
                    {
                        ((IPositionAdjustment)aiDestination.Adjustments["VolumeControlBeepTonesEnabled"]).Position = 0;
                    }
                }
            }

            //Cli Parameter 8405 - E2E Number Of Memories (mapped from total memories)
            if (aiDestination.Adjustments["E2EMemoriesEnabled"] == null &&
                aiSource.Adjustments["E2EMemoriesEnabled"] != null)
            {
                // Only the default value is written here. The source's own memory count value
                // plays no part beyond making the presence test pass.
                if (defaultFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.ConnexxParameter,
                    ParamIdentifier.E2EMemoriesEnabled, 0))
                {
                    double defaultValue = defaultFirmware.GetParamValue(
                        MemoryTypeID.ConnexxParameter,
                        ParamIdentifier.E2EMemoriesEnabled);
                    destinationFirmware.SetParamValue(MemoryTypeID.ConnexxParameter,
                        ParamIdentifier.E2EMemoriesEnabled, defaultValue);
                }
            }

            // For source-then-destination order, a FirstOnly result from CheckInstruments clears
            // the destination's memory control parameters and, where possible, its display pair.
            if (IAudiologyInstrumentExtensions.CheckInstruments(AudiologyFeature.TinnitusPlayerControl, aiSource, aiDestination) ==
                IAudiologyInstrumentExtensions.CheckInstrumentsResult.FirstOnly)
            {
                // The existence of Standby alone gates three writes. PowerUp and EarlyPowerUp are
                // written to 0 at index 0 without checks of their own.
                if (destinationFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.MemoryControlsParamStartRangeMemoryTypeID,
                    ParamIdentifier.Standby, 0))
                {
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.MemoryControlsParamStartRangeMemoryTypeID,
                        ParamIdentifier.Standby, 0, 0);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.MemoryControlsParamStartRangeMemoryTypeID,
                        ParamIdentifier.PowerUp, 0, 0);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.MemoryControlsParamStartRangeMemoryTypeID,
                        ParamIdentifier.EarlyPowerUp, 0, 0);
                }

                // Likewise, MemoryControlsPause gates the writes of Pause, NextTrack and
                // NextChryonId, all set to 0 at index 0.
                if (destinationFirmware.FirmwareData.ParamExists(
                    MemoryTypeID.MemoryControlsParamStartRangeMemoryTypeID,
                    ParamIdentifier.MemoryControlsPause, 0))
                {
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.MemoryControlsParamStartRangeMemoryTypeID,
                        ParamIdentifier.MemoryControlsPause, 0, 0);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.MemoryControlsParamStartRangeMemoryTypeID,
                        ParamIdentifier.MemoryControlsNextTrack, 0, 0);
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.MemoryControlsParamStartRangeMemoryTypeID,
                        ParamIdentifier.MemoryControlsNextChryonId, 0, 0);
                }

                // DisplayPair exists only on IFittingMdaV2. The is test skips other fitting MDA
                // implementations, and also a null FittingMDA, since is returns false for null.
                if (aiDestination.FittingMDA is IFittingMdaV2)
                {
                    (aiDestination.FittingMDA as IFittingMdaV2).DisplayPair = 0;
                }
            }

            // When both instruments support the automatic acclimatization gain offset, three
            // things happen: the offsets are swapped, the standby volume is copied, and the player
            // volume bound is either copied or rescaled. A SecondOnly result resets the
            // destination's acclimatization state instead. Any other result runs nothing in this
            // section.
            if (IAudiologyInstrumentExtensions.SupportedByBoth(AudiologyFeature.TinnitusAutomaticAccGainOffset, aiSource, aiDestination))
            {
                // The standby volume read and write are not scaled. The raw source value at index
                // 0 goes to the destination even when the two ranges differ.
                SwapAutoAccGainOffsetsAndVectors(aiSource, aiDestination);
                //Scale SoundManager standbyVolume from Source to Destination

                //get original value
                double origStandbyVol = sourceFirmware.GetParamValue(
                    MemoryTypeID.TinnitusSystemParamStartRangeMemoryTypeID,
                    ParamIdentifier.TinnitusSystemStandbyVolume, 0);   //CLI param 9251
                //Write to new device
                destinationFirmware.SetParamValue(
                    MemoryTypeID.TinnitusSystemParamStartRangeMemoryTypeID,
                    ParamIdentifier.TinnitusSystemStandbyVolume, 0, origStandbyVol); //CLI param 9251

                //The default value used will be 40 max because the source SM
                //has max of 40.  But that value is no longer user settable
                //on destination because its max is 25.  The code below
                //will scale the source default value from 40 max to
                //whatever the destination default is. e.g. 25/40
                if (sourceFirmware.FirmwareData.GetParamDefinition(
                        MemoryTypeID.TinnitusSystemParamStartRangeMemoryTypeID,
                        ParamIdentifier.TinnitusSystemPlayerVolumeBound, 0).MaxValue ==
                    destinationFirmware.FirmwareData.GetParamDefinition(
                        MemoryTypeID.TinnitusSystemParamStartRangeMemoryTypeID,
                        ParamIdentifier.TinnitusSystemPlayerVolumeBound, 0).MaxValue)
                {
                    //Write to new device (direct)
                    double origDefaultVol = sourceFirmware.GetParamValue(
                        MemoryTypeID.TinnitusSystemParamStartRangeMemoryTypeID,
                        ParamIdentifier.TinnitusSystemPlayerVolumeBound, 0); //CLI param 9252

                    //Write to new device
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.TinnitusSystemParamStartRangeMemoryTypeID,
                        ParamIdentifier.TinnitusSystemPlayerVolumeBound, 0,
                        origDefaultVol);
                }
                else
                {
                    //The default value used will be 40 max because the source SM
                    //has max of 40.  But that value is no longer user settable
                    //on destination because its max is 25.  The code below
                    //will scale the source default value from 40 max to
                    //whatever the destination default is. e.g. 25/40

                    //get original value
                    double origDefaultVol = sourceFirmware.GetParamValue(
                        MemoryTypeID.TinnitusSystemParamStartRangeMemoryTypeID,
                        ParamIdentifier.TinnitusSystemPlayerVolumeBound, 0); //CLI param 9252

                    //Now scale it so that the proportion of the max setting (40) is
                    //the same as the destination players max (for example 25)
                    double newDefaultVol = 0;
                    // Worked example: a source bound of 30 with a source maximum value of 40 gives
                    // a factor of 0.75. With a destination maximum of 25 that is 18.75, floored to
                    // 18. The branch was chosen by comparing the bound parameter's definition
                    // MaxValue on each side, while the factor uses the value of the separate
                    // maximum-value parameter, so the two sources of a maximum can disagree.
                    double scaleFactor =
                        origDefaultVol /
                        sourceFirmware.GetParamValue(
                            MemoryTypeID.ConnexxParameter,
                            ParamIdentifier.TinnitusSystemPlayerVolumeMaxValue, 0); //9243

                    // Only a factor up to 1.0 is scaled. Above 1.0, or when the factor is NaN,
                    // newDefaultVol keeps its starting value of 0. A bound sitting at the source
                    // maximum is written to the destination as the destination maximum.
                    if (scaleFactor <= 1.0)
                    {
                        //We have to round it.  e.g. 40 * .25 = 10.0
                        //We can't set it to 10, silly!  The destination 
                        //device only has 0 to 25.

                        //First, calculcate the non-rounded value
                        newDefaultVol = scaleFactor * destinationFirmware.GetParamValue(MemoryTypeID.ConnexxParameter, ParamIdentifier.TinnitusSystemPlayerVolumeMaxValue, 0);//CLI identifier 9243 is "TinnitusPlayerVolumeMaxvalue"

                        //Next, round the value down
                        newDefaultVol = System.Convert.ToDouble(System.Math.Floor(newDefaultVol), CultureInfo.InvariantCulture);
                    }

                    //Write to new device
                    destinationFirmware.SetParamValue(
                        MemoryTypeID.TinnitusSystemParamStartRangeMemoryTypeID,
                        ParamIdentifier.TinnitusSystemPlayerVolumeBound, 0,
                        newDefaultVol);
                }
            }
            else if (IAudiologyInstrumentExtensions.CheckInstruments(AudiologyFeature.TinnitusAutomaticAccGainOffset, aiSource, aiDestination) ==
                     IAudiologyInstrumentExtensions.CheckInstrumentsResult.SecondOnly)
            {
                //Source is not supported, so need to reset some of the fields stored in NOAH
                ((HIAInstrument)aiDestination).ResetAutoAcclimatization();
            }

            //Cli Parameter 8838 - TS Auto Stim Shape (mapped from tinnitus stimulus shape)
            if (IAudiologyInstrumentExtensions.SupportedByBoth(AudiologyFeature.TinnitusPlayer,
                aiSource, aiDestination) &&
                !IAudiologyInstrumentExtensions.SupportedByBoth(AudiologyFeature.TinnitusTonalTNM, aiSource, aiDestination))
            {
                //Handle cases where the source device does not support the Auto Stim feature but the destination does
                IEnumerable<IMemory> destMems = aiDestination.GetAllMemories();
                // This loop runs only when both instruments support the tinnitus player and at
                // least one lacks tonal TNM. Every destination memory is visited. TinnitusEnabled
                // is dereferenced without a null check, so each memory is expected to carry that
                // adjustment, while a missing stimulus shape just skips that memory.
                foreach (IMemory destMem in destMems)
                {
                    IMemoryAdjustment tinnitusEnabled = destMem.Adjustments[
                        "TinnitusEnabled"];
                    // The shape is written only for memories whose TinnitusEnabled position is 1.
                    // Any other position leaves the stimulus shape unchanged.
                    IMemoryAdjustment stimShape = destMem.Adjustments[
                        "TinnitusStimulusShape"];

                    //Normally, becoming Auto Stim will be sending White Noise
                    if (((IPositionAdjustment)tinnitusEnabled).Position == 1 &&
                        stimShape != null)
                    {
                        ((IPositionAdjustment)stimShape).Position = 2;
                    }
                }
            }
        }

        /// <summary>
        /// Copies seven tinnitus gain values from eiSource at indexSource into eiDest at indexDest,
        /// with no scaling or range check. Each value takes one read and one write. The
        /// low-frequency offset uses the tinnitus system memory type and the other six use the
        /// Connexx parameter memory type. Every write uses the same memory type and identifier as
        /// its read.
        /// </summary>
        private void CopyGainOffsetsAndVectors(EngineeringInstrument eiSource,
            EngineeringInstrument eiDest, int indexSource, int indexDest)
        {
            // deviceGainOffsetLf                    (FittingData)   index 9236
            double sourceDGOLF = eiSource.GetParamValue(
                MemoryTypeID.TinnitusSystemParamStartRangeMemoryTypeID,
                ParamIdentifier.DeviceGainOffsetLF, indexSource);
            // The source and destination indices are independent, so a value can move between
            // different slots. For example, indexSource 1 and indexDest 0 copy slot 1 of the
            // source into slot 0 of the destination.
            eiDest.SetParamValue(
                MemoryTypeID.TinnitusSystemParamStartRangeMemoryTypeID,
                ParamIdentifier.DeviceGainOffsetLF, indexDest, sourceDGOLF);

            // deviceGainOffsetMF                    (FittingData)   index 9237
            double sourceDGOMF = eiSource.GetParamValue(
                MemoryTypeID.ConnexxParameter,
                ParamIdentifier.DeviceGainOffsetMF, indexSource);
            // The mid and high offsets follow the same read-then-write step. Each parameter is
            // read into its own local before being written, so no value depends on an earlier
            // write in this method.
            eiDest.SetParamValue(
                MemoryTypeID.ConnexxParameter,
                ParamIdentifier.DeviceGainOffsetMF, indexDest, sourceDGOMF);

            // deviceGainOffsetHF                    (FittingData)   index 9238
            double sourceDGOHG = eiSource.GetParamValue(
                MemoryTypeID.ConnexxParameter,
                ParamIdentifier.DeviceGainOffsetHF, indexSource);
            eiDest.SetParamValue(
                MemoryTypeID.ConnexxParameter,
                ParamIdentifier.DeviceGainOffsetHF, indexDest, sourceDGOHG);

            // deviceGainVectorPassiveLf             (ReadbackData)  index 9239
            double sourceDGVPassiveLF = eiSource.GetParamValue(
                MemoryTypeID.ConnexxParameter,
                ParamIdentifier.DeviceGainVectorPassiveLF, indexSource);
            // The passive gain vectors are copied low, mid, then high, in the same way as the
            // offsets, with the value passed through unchanged.
            eiDest.SetParamValue(
                MemoryTypeID.ConnexxParameter,
                ParamIdentifier.DeviceGainVectorPassiveLF, indexDest,
                sourceDGVPassiveLF);

            // deviceGainVectorPassiveMf             (ReadbackData)  index 9240
            double sourceDGVPassiveMF = eiSource.GetParamValue(
                MemoryTypeID.ConnexxParameter,
                ParamIdentifier.DeviceGainVectorPassiveMF, indexSource);
            eiDest.SetParamValue(
                MemoryTypeID.ConnexxParameter,
                ParamIdentifier.DeviceGainVectorPassiveMF, indexDest,
                sourceDGVPassiveMF);

            // deviceGainVectorPassiveHf             (ReadbackData)  index 9241
            double sourceDGVPassiveHF = eiSource.GetParamValue(
                MemoryTypeID.ConnexxParameter,
                ParamIdentifier.DeviceGainVectorPassiveHF, indexSource);
            eiDest.SetParamValue(
                MemoryTypeID.ConnexxParameter,
                ParamIdentifier.DeviceGainVectorPassiveHF, indexDest,
                sourceDGVPassiveHF);

            // deviceGainVectorLf                    (ReadbackData)  index 9242
            double sourceDGVLF = eiSource.GetParamValue(
                MemoryTypeID.ConnexxParameter,
                ParamIdentifier.DeviceGainVectorLF, indexSource);
            // The non-passive low-frequency vector follows the same pattern and is the last write
            // the method performs.
            eiDest.SetParamValue(
                MemoryTypeID.ConnexxParameter,
                ParamIdentifier.DeviceGainVectorLF, indexDest, sourceDGVLF);
        }
    }
}

/*
 * Carries settings from a source instrument to a destination during a swap fit, for cases the
 * standard policy processing leaves out. DoSwapFitPostProcessingForParameters moves the ATR enable
 * value across memories and turns ATR on for each quiet destination memory whose matching source
 * memory has it on. SwapAutoAccGainOffsetsAndVectors maps per-channel adaptive gain offsets and
 * vectors between instruments with equal, 16 or 24 DSP channels, averaging where channels merge.
 * SetDestinationUserControlGesture sorts each destination gesture by its match in the source, then
 * copies it, resets it from a defaults instrument or leaves it, and ends with the volume-control
 * adjustments that gestures don't cover.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public partial class HIASwapFit : SwapFitBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(HIASwapFit));

        #region PostProcessing

        /// <summary>
        /// Do the swap fit for parameters with non standard post processing.
        /// Force some adjustment which is not handled by standard policy processing
        /// </summary>
        /// <param name="aiSource"></param>
        /// <param name="aiDestination"></param>
        private void DoSwapFitPostProcessingForParameters(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            // The cast throws InvalidCastException if the destination is not an HIAInstrument, so
            // this method only works between HIA instruments; the source is cast the same way
            // below.
            var id = (HIAInstrument)aiDestination;

            // Copy ATR to the destination if both instruments have E2EDynamicDirectionalityEnabled and it is turned on in the destination
            if (aiSource.Adjustments["E2EDynamicDirectionalityEnabled"] != null
                && aiDestination.Adjustments["E2EDynamicDirectionalityEnabled"] != null
                && aiDestination.Adjustments["E2EDynamicDirectionalityEnabled"].Position == (int)OnOff.On)
            {
                // Brainstrain uses different memory address as well as V5 labs.
                var paramMemoryAddressSource = aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.E2EControlWithDynamicDirectionality) ||
                                               aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.AccessoryInputSupport)
                    ? ParamIdentifier._ATR_Enable_E2E
                    : ParamIdentifier._ATR_Enable;
                // Source and destination choose their identifiers separately, so the value may
                // cross identifiers: a source with neither feature reads _ATR_Enable, while a
                // destination with E2EControlWithDynamicDirectionality writes _ATR_Enable_E2E.
                var paramMemoryAddressDestination = aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.E2EControlWithDynamicDirectionality) ||
                                                    aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.AccessoryInputSupport)
                    ? ParamIdentifier._ATR_Enable_E2E
                    : ParamIdentifier._ATR_Enable;

                // check if night memory is defined in instrument definition
                var source_ei = (HIAInstrument)aiSource;
                // Both instruments have to define the night-memory parameter before anything is
                // copied. Each instrument is checked under its own identifier.
                if (source_ei.GetParamDefinition(MemoryTypeID.memory_night, paramMemoryAddressSource, 0) != null
                    && id.GetParamDefinition(MemoryTypeID.memory_night, paramMemoryAddressDestination, 0) != null)
                {
                    // Walks the destination's memories and looks up the source memory at the same
                    // index; indices the source lacks return null and are skipped, so a
                    // destination with more memories keeps its own values there.
                    foreach (var memory in aiDestination.GetAllMemories())
                    {
                        var memorySource = aiSource.GetMemory(memory.MemoryIndex);
                        if (memorySource != null)
                        {
                            // One firmware memory type, derived from the destination index, is
                            // used for both the read and the write, so each value lands in the
                            // memory it came from.
                            var memoryType = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);
                            // Read under the source's own identifier, then written unchanged under
                            // the destination's identifier on the next line.
                            var taps = source_ei.GetParamValue(memoryType, paramMemoryAddressSource);
                            id.SetParamValue(memoryType, paramMemoryAddressDestination, taps);
                        }
                    }
                }
            }

            // This pass is independent of the block above and runs whether or not that block
            // copied anything.
            foreach (var memory in aiDestination.GetAllMemories())
            {
                // Only quiet-environment memories are handled; every other environment is left as
                // the standard processing set it.
                if (memory.MemoryEnvironment.Equals(MemoryEnvironment.Quiet))
                {
                    // The matching index is -1 when no source memory corresponds, and the null
                    // source memory then makes the condition below false through the
                    // null-conditional access.
                    var matchingSourceMemoryIndex = GetMatchingMemoryIndexInSourceInstrument(memory.MemoryIndex, aiSource, aiDestination);
                    var sourceMemory = matchingSourceMemoryIndex == -1 ? null : aiSource.GetMemory(matchingSourceMemoryIndex);
                    if (sourceMemory?.Adjustments["ATREnabled"] != null
                        && sourceMemory.Adjustments["ATREnabled"].Position == (int)OnOff.On) // enable ATR in destination seperately for sub memory in const memory type
                    {
                        // This pass only switches ATR on, never off, so a destination memory
                        // already on stays on even when the source memory is off.
                        if (aiDestination.Has(AudiologyFeature.ATRandSideTone))
                        {
                            // Builds the indicator name from the 1-based memory number: memory
                            // index 0 gives "Memory1" and index 3 gives "Memory4". Enum.Parse
                            // throws ArgumentException when IndicatorID has no member of that
                            // name.
                            var memoryIndicator = (IndicatorID)Enum.Parse(typeof(IndicatorID), "Memory" + (memory.MemoryIndex + 1));
                            aiDestination.IndicatorMgr.Indicators[memoryIndicator].Enable.Position = (int)OnOff.On;
                        }
                        else
                        {
                            // Without the ATR-and-side-tone feature the enable flag lives in the
                            // universal audiology block, one element per memory, so the memory
                            // index picks the element and 1 turns it on.
                            id.SetParamValue(MemoryTypeID.universal_aud, ParamIdentifier.ATR_Enable, memory.MemoryIndex, 1, false);
                        }
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Swap Auto Acc gain offset portion of memory.
        /// <para>sharingStartIndex - end.</para>
        /// </summary>
        /// <param name="aiSource">Source fitting.</param>
        /// <param name="aiDest">Destination fitting.</param>
        private void SwapAutoAccGainOffsetsAndVectors(IAudiologyInstrument aiSource, IAudiologyInstrument aiDest)
        {
            // Both casts require HIA instruments, and the channel counts below need Memories[0] to
            // exist on each side.
            var eiDest = ((HIAInstrument) aiDest).EngineeringInstrument;
            var eiSource = ((HIAInstrument) aiSource).EngineeringInstrument;
            // The channel count is the total of DSP channels across every channel of the first
            // memory, for example 8 channels with 2 DSP channels each give 16.
            var sourceChannel = aiSource.Memories[0].Channels.Sum(x => ((HIAChannel) x).DSPChannels.Length);
            var destChannel = aiDest.Memories[0].Channels.Sum(x => ((HIAChannel) x).DSPChannels.Length);

            // Equal counts copy index to index; any count pair other than the three handled here
            // leaves the destination's offsets and vectors unchanged.
            if (sourceChannel == destChannel)
            {
                for (var i = 0; i < sourceChannel; i++)
                    CopyGainOffsetsAndVectors(eiSource, eiDest, i, i);
            }
            else if (sourceChannel == 16 && destChannel == 24)
            {
                // Expanding from 16 to 24: index 0 maps to 0, each index from 1 to 8 fills two
                // neighbours (1 to 1 and 2, 8 to 15 and 16), and 9 to 15 shift up by 8 to fill 17
                // to 23, so all 24 destination indices get written.
                CopyGainOffsetsAndVectors(eiSource, eiDest, 0, 0);
                for (var i = 1; i < 9; i++)
                {
                    CopyGainOffsetsAndVectors(eiSource, eiDest, i, 2 * i - 1);
                    CopyGainOffsetsAndVectors(eiSource, eiDest, i, 2 * i);
                }
                for (var i = 9; i < 16; i++)
                    CopyGainOffsetsAndVectors(eiSource, eiDest, i, i + 8);
            }
            else if (sourceChannel == 24 && destChannel == 16)
            {
                // Shrinking from 24 to 16: 0 to 9 copy straight, and the remaining 14 source
                // indices merge into destinations 10 to 15 as averages, so every source index is
                // read once.
                for (var i = 0; i < 10; i++)
                    CopyGainOffsetsAndVectors(eiSource, eiDest, i, i);
                // Three source channels merge here: source values 2, 4 and 6 at indices 10, 11 and
                // 12 would write 4 at destination index 10.
                CopyGainOffsetsAndVectors(eiSource, eiDest, new[] {10, 11, 12}, 10);
                CopyGainOffsetsAndVectors(eiSource, eiDest, 13, 11);
                CopyGainOffsetsAndVectors(eiSource, eiDest, new[] {14, 15, 16}, 12);
                CopyGainOffsetsAndVectors(eiSource, eiDest, new[] {17, 18}, 13);
                CopyGainOffsetsAndVectors(eiSource, eiDest, new[] {19, 20}, 14);
                CopyGainOffsetsAndVectors(eiSource, eiDest, new[] {21, 22, 23}, 15);
            }
        }
        /// <summary>
        /// For each parameter, sums the values at every source index, divides by the number of
        /// indices and writes that mean at one destination index. The offset limit comes from the
        /// universal_aud_identical block and the six vectors from memory_pref00 only, so vectors in
        /// other memories are not touched. An empty index array gives 0.0 divided by 0, which is
        /// NaN; the shown callers pass two or three indices.
        /// </summary>
        private void CopyGainOffsetsAndVectors(EngineeringInstrument eiSource, EngineeringInstrument eiDest, int[] indexSource, int indexDest)
        {
            var avgGainOffset = 0.0;
            foreach (var i in indexSource)
            {
                avgGainOffset += eiSource.GetParamValue(MemoryTypeID.universal_aud_identical,
                    ParamIdentifier.AdaptiveGainOffsetLimit, i);
            }
            // Division is in double, so with source values 3 and 4 at two indices the mean is 3.5,
            // not 3.
            avgGainOffset = avgGainOffset / indexSource.Length;
            eiDest.SetParamValue(MemoryTypeID.universal_aud_identical, ParamIdentifier.AdaptiveGainOffsetLimit,
                indexDest, avgGainOffset);
            // The same sum-then-divide step repeats for vectors 1 to 6, each read and written at
            // the same memory and indices as the others.
            var averageVector_1 = 0.0;
            foreach (var i in indexSource)
            {
                averageVector_1 += eiSource.GetParamValue(MemoryTypeID.memory_pref00, ParamIdentifier.AdaptiveGainVector_1,
                    i);
            }
            averageVector_1 = averageVector_1 / indexSource.Length;
            eiDest.SetParamValue(MemoryTypeID.memory_pref00, ParamIdentifier.AdaptiveGainVector_1, indexDest, averageVector_1);
            double averageVector_2 = 0.0;
            foreach (var i in indexSource)
            {
                averageVector_2 += eiSource.GetParamValue(MemoryTypeID.memory_pref00, ParamIdentifier.AdaptiveGainVector_2,
                    i);
            }
            averageVector_2 = averageVector_2 / indexSource.Length;
            eiDest.SetParamValue(MemoryTypeID.memory_pref00, ParamIdentifier.AdaptiveGainVector_2, indexDest, averageVector_2);
            double averageVector_3 = 0.0;
            foreach (var i in indexSource)
            {
                averageVector_3 += eiSource.GetParamValue(MemoryTypeID.memory_pref00, ParamIdentifier.AdaptiveGainVector_3,
                    i);
            }
            averageVector_3 = averageVector_3 / indexSource.Length;
            eiDest.SetParamValue(MemoryTypeID.memory_pref00, ParamIdentifier.AdaptiveGainVector_3, indexDest, averageVector_3);
            double averageVector_4 = 0.0;
            foreach (var i in indexSource)
            {
                averageVector_4 += eiSource.GetParamValue(MemoryTypeID.memory_pref00, ParamIdentifier.AdaptiveGainVector_4,
                    i);
            }
            averageVector_4 = averageVector_4 / indexSource.Length;
            eiDest.SetParamValue(MemoryTypeID.memory_pref00, ParamIdentifier.AdaptiveGainVector_4, indexDest, averageVector_4);
            double averageVector_5 = 0.0;
            foreach (var i in indexSource)
            {
                averageVector_5 += eiSource.GetParamValue(MemoryTypeID.memory_pref00, ParamIdentifier.AdaptiveGainVector_5,
                    i);
            }
            averageVector_5 = averageVector_5 / indexSource.Length;
            eiDest.SetParamValue(MemoryTypeID.memory_pref00, ParamIdentifier.AdaptiveGainVector_5, indexDest, averageVector_5);
            double averageVector_6 = 0.0;
            foreach (var i in indexSource)
            {
                averageVector_6 += eiSource.GetParamValue(MemoryTypeID.memory_pref00, ParamIdentifier.AdaptiveGainVector_6,
                    i);
            }
            averageVector_6 = averageVector_6 / indexSource.Length;
            eiDest.SetParamValue(MemoryTypeID.memory_pref00, ParamIdentifier.AdaptiveGainVector_6, indexDest, averageVector_6);
        }
        #region User Controls Swap Fit
        /// <summary>
        /// Do the swap-fit for user controls assuming that the destination device has the exact same functions available
        /// and are in the exact same order as the source device.
        /// </summary>
        /// <param name="aiSource">The instrument providing the settings</param>
        /// <param name="aiDestination">The instrument receiving the settings.</param>
        /// <param name="aiDefaults">The instrument to use as defaults.</param>
        private void SetDestinationUserControlGesture(
            IAudiologyInstrument aiSource,
            IAudiologyInstrument aiDestination,
            IAudiologyInstrument aiDefaults)
        {
            // Matching below is by gesture name only, so source and destination gestures pair up
            // whatever their order in these sequences.
            IEnumerable<IGestureAdjustment> userControlsSource = aiSource.UserControlManager.GestureAdjustments;
            IEnumerable<IGestureAdjustment> userControlsDestination = aiDestination.UserControlManager.GestureAdjustments;
            // Holds the latest classification; it is overwritten for each destination gesture and
            // means nothing after the loop.
            UserControlTransferType userControlTransferType = UserControlTransferType.Unknown;  
            //Reset the reserve gain adjustment when the destination has neither gestures nor a physical volume control.
            if (userControlsDestination.Count() == 0 && aiDestination.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.None)
            {
                (aiDestination.Adjustments[AdjustmentID.ReserveGain] as IMinMaxMeasurableAdjustment)?.SetToMin();
            }

            // Each destination gesture looks up two candidates: the exact name, and the name with
            // every "Tx" removed, so "GestureTxTap" also looks for "GestureTap". A name without
            // "Tx" finds the same gesture twice, and with duplicate names FirstOrDefault takes the
            // first.
            foreach (IGestureAdjustment gda in userControlsDestination)
            {
                IGestureAdjustment matchedGesture = userControlsSource.FirstOrDefault(x => x.Name == gda.Name);
                IGestureAdjustment matchedGestureToGestureTx = userControlsSource.FirstOrDefault(x => x.Name ==
                                                                                                      gda.Name.Replace("Tx",
                                                                                                          ""));
                // The Tx-stripped match only counts when there is no exact match and the
                // destination gesture is an NFMI transmitter.
                userControlTransferType = GetUserControlSwapFitType(matchedGesture, gda, matchedGestureToGestureTx);

                // DirectCopy with no exact match only arises from the transmitter path, where the
                // Tx-stripped source gesture is set to HearingAidPower, so that gesture becomes
                // the one copied.
                if (userControlTransferType == UserControlTransferType.DirectCopy && matchedGesture == null)
                {
                    matchedGesture = matchedGestureToGestureTx;
                }

                switch (userControlTransferType)
                {
                    // Reached only when the source has no gesture of this name and the destination
                    // gesture is not an NFMI transmitter; the defaults instrument must hold an
                    // adjustment under the same name, or the lookup returns null and reading
                    // Position throws.
                    case UserControlTransferType.DestinationDefaults:
                    {
                        gda.Position =
                            aiDefaults.Adjustments[gda.Name].Position;
                    }

                        break;
                    case UserControlTransferType.DirectCopy:
                        DirectCopyGestureAdjustments(aiSource, aiDestination, gda, matchedGesture);
                        break;
                    case UserControlTransferType.DestinationDefaultFunction:
                        // matchedGesture is always non-null on this path. The destination
                        // gesture receives the default function.
                        SetFunctionToDefaultDestinationFunction(aiDefaults, gda, matchedGesture);
                        break;
                    // Leaves the destination gesture exactly as it was before the swap fit.
                    case UserControlTransferType.DoNotCopy:
                        break;
                    // GetUserControlSwapFitType never returns Unknown or RemoteOnly, so this
                    // branch is reached only if that method gains a new result that is not handled
                    // here.
                    default:
                        throw new ArgumentException($"Unknown swap fit user action for User controls:{userControlTransferType}",
                            "transferType");
                }
            }

            // Runs after every gesture is handled, even when the destination has no gestures at
            // all.
            HandleNonGestureVCAdjustments(aiSource, aiDestination, aiDefaults);
        }


        /// <summary>
        /// Sets the function for control
        /// </summary>
        /// <param name="aiDefaults">the default instrument to use</param>
        /// <param name="destinationGesture">The destination Gesture</param>
        /// <param name="sourceGesture">The source Gesture</param>
        private void SetFunctionToDefaultDestinationFunction(IAudiologyInstrument aiDefaults,
            IGestureAdjustment destinationGesture, IGestureAdjustment sourceGesture)
        {
            // The default function is looked up by the destination gesture's name; if the defaults
            // instrument has no such gesture, the destination gesture keeps its current function.
            IGestureAdjustment defaultInstrumentMatchingDestinationGesture = 
                aiDefaults.UserControlManager.GestureAdjustments.FirstOrDefault(g => g.Name == destinationGesture.Name);
            if (defaultInstrumentMatchingDestinationGesture != null)
            {
                // The Try result is ignored, so a function the gesture cannot take leaves it
                // unchanged without any error.
                destinationGesture.TrySetGestureToUserControlFunctionGroup(defaultInstrumentMatchingDestinationGesture
                    .PositionAsUserControlFunction);
            }
        }


        /// <summary>
        /// Handles the post processing of volume controls which don't fall into the scope of the gestures table in the GDL.
        /// </summary>
        /// <param name="aiSource">The instrument providing the settings</param>
        /// <param name="aiDestination">The instrument receiving the settings.</param>
        /// <param name="aiDefaults">The instrument to use as defaults.</param>
        private void HandleNonGestureVCAdjustments(IAudiologyInstrument aiSource,
            IAudiologyInstrument aiDestination, IAudiologyInstrument aiDefaults)
        {
            var vcAdjustmentsToConsider = GetNonGestureVCAdjustments(aiDestination);
            // Here the variable acts only as a flag: it becomes RemoteOnly or stays Unknown, and
            // no other value is used.
            UserControlTransferType userControlTransferType = UserControlTransferType.Unknown;

            //don't copy settings over when going to a remote destination from a non-remote source.
            if (aiSource.VolumeControlManager.VolumeControlType != PhysicalVolumeControlType.Remote &&
                aiDestination.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.Remote)
            {
                // For example, a source with a physical control and a Remote destination: every
                // name below then takes its default value even when the source holds that
                // adjustment.
                userControlTransferType = UserControlTransferType.RemoteOnly;
            }

            //vc adjustments not based on gestures
            foreach (string name in vcAdjustmentsToConsider)
            {
                // Names the destination lacks are skipped. For the rest, the source position wins
                // unless the remote flag is set, then the default; with neither available the
                // destination keeps its current value.
                if (aiDestination.Adjustments[name] != null)
                {
                    if (aiSource.Adjustments[name] != null && userControlTransferType != UserControlTransferType.RemoteOnly)
                    {
                        CopyAdjustmentPosition(aiSource.Adjustments[name], aiDestination.Adjustments[name]);
                    }
                    else if (aiDefaults.Adjustments[name] != null)
                    {
                        aiDestination.Adjustments[name].Position =
                            aiDefaults.Adjustments[name].Position;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the Gesture Position directly.
        /// </summary>
        /// <param name="aiSource">The instrument providing the settings</param>
        /// <param name="aiDestination">The instrument receiving the settings.</param>
        /// <param name="destinationGesture">The gesture on the destination   to direct copy to</param>
        /// <param name="sourceGesture">The source gesture position to copy</param>
        private void DirectCopyGestureAdjustments(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, IGestureAdjustment destinationGesture,
            IGestureAdjustment sourceGesture)
        {
            // Needs both instruments to support IdealOrig, while the NullVC condition below needs
            // only one of them to support NullVCControl.
            bool isDestinationRealTime = aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.IdealOrig)
                                         && aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.IdealOrig);
            bool isDestinationNullVC = aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.NullVCControl) ||
                                       aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.NullVCControl);

            if (isDestinationRealTime && isDestinationNullVC)
            {
                // Assumes the destination holds a ReserveGain adjustment; the lookup result is
                // used without a null check.
                aiDestination.Adjustments[AdjustmentID.ReserveGain].Position = (int)OnOff.Off;
            }
            CopyAdjustmentPosition(sourceGesture, destinationGesture);

            // Runs once for every gesture that is copied directly, writing the same five flags
            // each time; if no gesture is copied directly, the E2E links are not carried over at
            // all.
            SetE2EGestureControls(aiSource, aiDestination);
        }

        /// <summary>
        /// Carries over most E2E settings, not all
        /// </summary>
        /// <param name="aiSource"></param>
        /// <param name="aiDestination"></param>
        private static void SetE2EGestureControls(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            // Five side-linking flags are copied one to one: memory, volume, tinnitus, mute and
            // accessory stream. Any other E2E setting on the manager keeps its destination value.
            aiDestination.UserControlManager.SidesLinkedForE2EMemoryControl =
                aiSource.UserControlManager.SidesLinkedForE2EMemoryControl;
            aiDestination.UserControlManager.SidesLinkedForE2EVolumeControl =
                aiSource.UserControlManager.SidesLinkedForE2EVolumeControl;
            aiDestination.UserControlManager.SidesLinkedForE2ETinnitusControl =
                aiSource.UserControlManager.SidesLinkedForE2ETinnitusControl;
            aiDestination.UserControlManager.SidesLinkedForE2EMuteControl =
                aiSource.UserControlManager.SidesLinkedForE2EMuteControl;
            aiDestination.UserControlManager.SidesLinkedForE2EAccessoryStream =
                aiSource.UserControlManager.SidesLinkedForE2EAccessoryStream;
        }

        /// <summary>
        /// Gestures = basic Gesture Device Enable Switch
        /// </summary>
        /// <param name="sourceGesture">The matching gesture on the source - null if it does not exist</param>
        /// <param name="destinationGesture">The gesture on the destination</param>
        /// <param name="sourceNonTransmitterGesture">The source gesture without the transmitter part of the name - null if not found</param>
        private UserControlTransferType GetUserControlSwapFitType(IGestureAdjustment sourceGesture, IGestureAdjustment destinationGesture,
            IGestureAdjustment sourceNonTransmitterGesture = null)
        {
            // Decision order: with no exact match, a transmitter gesture copies only when the
            // Tx-stripped source gesture is set to HearingAidPower and otherwise is not copied,
            // while a non-transmitter gesture takes the destination defaults. With a match,
            // compatible gestures copy directly and others take the default function.
            if (sourceGesture == null)
            {
                if (destinationGesture.IsNFMITransmitterGesture)
                {
                    //If the destination has defined an NFMI transmitting gesture, but the default doesn't, we 
                    //should only set it if it matches a non NFMI gesture.
                    if (sourceNonTransmitterGesture != null &&
                        sourceNonTransmitterGesture.PositionAsUserControlFunction ==
                        UserControlFunction.HearingAidPower)
                    {
                        return UserControlTransferType.DirectCopy;
                    }

                    return UserControlTransferType.DoNotCopy;
                }

                return UserControlTransferType.DestinationDefaults;
            }

            // Even when names match, an incompatible pair does not copy its position; the
            // destination only gets the defaults instrument's function for that gesture.
            if (UserControlGesturesAreDirectlyCompatible(sourceGesture, destinationGesture))
                return UserControlTransferType.DirectCopy;

            return UserControlTransferType.DestinationDefaultFunction;

        }

        /// <summary>
        /// Contains 33 names: every beep-tone enabled, frequency and level name in
        /// allVCIndicatorAdjustments, the six GestureTx press and tap names, ReserveGain and a few
        /// feature switches. ReserveGain is listed here but is still set directly by this file's
        /// gesture code.
        /// </summary>
        private readonly IEnumerable<string> _excludedAdjustments = new List<string>
        {
            AdjustmentID.VoiceLanguage,
            AdjustmentID.FeedbackCancellation,
            AdjustmentID.FeedbackCancellationSensitivity,
            AdjustmentID.FeedbackCancellationMidFrequencyManagement,
            AdjustmentID.SelfDiagEnable,
            AdjustmentID.VCDecreaseBeepTonesEnabled,
            AdjustmentID.VCDecreaseBeepTonesFrequency,
            AdjustmentID.VCDecreaseBeepTonesLevel,
            AdjustmentID.VCIncreaseBeepTonesEnabled,
            AdjustmentID.VCIncreaseBeepTonesFrequency,
            AdjustmentID.VCIncreaseBeepTonesLevel,
            AdjustmentID.VCIntermediateBeepTonesEnabled,
            AdjustmentID.VCIntermediateBeepTonesFrequency,
            AdjustmentID.VCIntermediateBeepTonesLevel,
            AdjustmentID.VCMaxBeepTonesEnabled,
            AdjustmentID.VCMaxBeepTonesFrequency,
            AdjustmentID.VCMaxBeepTonesLevel,
            AdjustmentID.VCMinBeepTonesEnabled,
            AdjustmentID.VCMinBeepTonesFrequency,
            AdjustmentID.VCMinBeepTonesLevel,
            AdjustmentID.VolumeControlBeepTonesEnabled,
            AdjustmentID.VolumeControlBeepTonesFrequency,
            AdjustmentID.VolumeControlBeepTonesLevel,        
            AdjustmentID.DynamicVolumeControl,
            AdjustmentID.ReserveGain,
            AdjustmentID.FallDetectionEnabled,
            AdjustmentID.GestureTxShortPress,
            AdjustmentID.GestureTxExtendedPress,
            AdjustmentID.GestureTxShortPressE2E,
            AdjustmentID.GestureTxExtendedPressE2E,
            AdjustmentID.GestureTxTap,
            AdjustmentID.GestureTxTapE2E,
            AdjustmentID.BinauralNoiseReductionEnabled
        };
        /// <summary>
        /// The six level names here are a subset of both allVCIndicatorAdjustments and
        /// _excludedAdjustments.
        /// </summary>
        private readonly IEnumerable<string> vcLevelAdjustments = new List<string>()
        {
            AdjustmentID.VCDecreaseBeepTonesLevel,
            AdjustmentID.VCIncreaseBeepTonesLevel,
            AdjustmentID.VCIntermediateBeepTonesLevel,
            AdjustmentID.VCMaxBeepTonesLevel,
            AdjustmentID.VCMinBeepTonesLevel,
            AdjustmentID.VolumeControlBeepTonesLevel
        };
        /// <summary>
        /// Eighteen names: enabled, frequency and level for each of the decrease, increase,
        /// intermediate, max, min and general volume-control beep tones.
        /// </summary>
        private readonly IEnumerable<string> allVCIndicatorAdjustments = new List<string>
        {
            AdjustmentID.VCDecreaseBeepTonesEnabled,
            AdjustmentID.VCDecreaseBeepTonesFrequency,
            AdjustmentID.VCDecreaseBeepTonesLevel,
            AdjustmentID.VCIncreaseBeepTonesEnabled,
            AdjustmentID.VCIncreaseBeepTonesFrequency,
            AdjustmentID.VCIncreaseBeepTonesLevel,
            AdjustmentID.VCIntermediateBeepTonesEnabled,
            AdjustmentID.VCIntermediateBeepTonesFrequency,
            AdjustmentID.VCIntermediateBeepTonesLevel,
            AdjustmentID.VCMaxBeepTonesEnabled,
            AdjustmentID.VCMaxBeepTonesFrequency,
            AdjustmentID.VCMaxBeepTonesLevel,
            AdjustmentID.VCMinBeepTonesEnabled,
            AdjustmentID.VCMinBeepTonesFrequency,
            AdjustmentID.VCMinBeepTonesLevel,
            AdjustmentID.VolumeControlBeepTonesEnabled,
            AdjustmentID.VolumeControlBeepTonesFrequency,
            AdjustmentID.VolumeControlBeepTonesLevel
        };
        /// <summary>
        /// Sixteen tinnitus bands numbered 0 to 15, plus AutoAccDuration, which also appears in
        /// ExcludeIfSupportedInDestinationOnly.
        /// </summary>
        private readonly IEnumerable<string> dynamicTaperAdj = new List<string>()
        {
            AdjustmentID.TinnitusBand0,
            AdjustmentID.TinnitusBand1,
            AdjustmentID.TinnitusBand2,
            AdjustmentID.TinnitusBand3,
            AdjustmentID.TinnitusBand4,
            AdjustmentID.TinnitusBand5,
            AdjustmentID.TinnitusBand6,
            AdjustmentID.TinnitusBand7,
            AdjustmentID.TinnitusBand8,
            AdjustmentID.TinnitusBand9,
            AdjustmentID.TinnitusBand10,
            AdjustmentID.TinnitusBand11,
            AdjustmentID.TinnitusBand12,
            AdjustmentID.TinnitusBand13,
            AdjustmentID.TinnitusBand14,
            AdjustmentID.TinnitusBand15,
            AdjustmentID.AutoAccDuration

        };
        /// <summary>
        /// Instance readonly fields like this one are built again for every HIASwapFit and are
        /// typed as IEnumerable, so callers see them as read-only sequences.
        /// </summary>
        private readonly IEnumerable<string> ExcludeIfSupportedInDestinationOnly = new List<string>()
        {
            AdjustmentID.AutoAcclimatization,
            AdjustmentID.AutoAccDuration,
            AdjustmentID.DataLogEnabled
        };
        #endregion

        /// <summary>
        /// GetUserControlSwapFitType returns only DirectCopy, DestinationDefaults,
        /// DestinationDefaultFunction and DoNotCopy. Unknown is the starting value of local
        /// variables, and RemoteOnly is used only as the remote flag in
        /// HandleNonGestureVCAdjustments.
        /// </summary>
        private enum UserControlTransferType
        {
            Unknown = 0,
            DirectCopy = 1,
            DestinationDefaults = 2,
            DestinationDefaultFunction = 3,
            RemoteOnly = 4,
            DoNotCopy = 5
        }
    }
}

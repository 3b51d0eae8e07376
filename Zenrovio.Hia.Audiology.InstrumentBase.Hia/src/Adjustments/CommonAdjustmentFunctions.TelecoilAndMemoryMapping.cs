/*
 * Static helpers for configuring a hearing instrument's firmware parameters and adjustments. The
 * largest part decides, for one memory, which adjustments are zeroed, disabled or re-enabled,
 * based on whether the telecoil is active and on the direct audio input type. Smaller parts do the
 * following: write branding parameters into the branding memory, pass crossover positions through
 * to the fitting interface, and compute straight-line gain values. They also format gain
 * parameters for debugging, translate between memory indices 0–5 and firmware memory IDs, and set
 * instrument-wide rules for EnableMT, memory environments and touch volume control. Adjustments
 * are looked up by string name, and each step skips a feature whose lookup yields null.
 * GetGainValues relies on GetFirmwareMemory for its index mapping, and GetMemoryIndex is the
 * inverse of both mapping methods.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Memory;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.Definition;

    public partial class CommonAdjustmentFunctions
    {
        /// <summary>
        /// Shared log4net logger for this class. In this file only
        /// LoadSelfCheckBaselineBrandingParameters writes to it, and only at Info level.
        /// </summary>
        private static readonly log4net.ILog DebugLogger = log4net.LogManager.GetLogger(typeof(CommonAdjustmentFunctions));

        /// <summary>
        /// Writes the branding parameters for SelfCheck instruments to the branding memory.
        /// </summary>
        /// <param name="hiaInstrument">Instrument that is getting ued.</param>
        public static void LoadSelfCheckBaselineBrandingParameters(HIAInstrument hiaInstrument)
        {
            // Picks the parameter source. The thin-tube list is used only when the style is BTE
            // and the plumbing item reports IsThinTube as true. Because of the null-conditional
            // comparison, a missing plumbing item falls through to reading the branding memory
            // block.
            List<Engineering.Firmware.ParameterState> brandingParams = (hiaInstrument.Definition.AudiologyInstrumentConfig.Style.IsBTE() && hiaInstrument.Model.AcousticPlumbingItem?.IsThinTube == true) ? GetBrandingParametersForThinTubeBTE(hiaInstrument) : GetBrandingParametersByMemoryBlock(hiaInstrument, Engineering.Firmware.Memory.MemoryTypeID.MemoryBranding);

            // An empty list is only logged, not treated as an error. The loop below then writes
            // nothing, but the change notification still fires.
            if (brandingParams.Count == 0)
            {
                DebugLogger.Info("LoadSelfCheckBaselineBrandingParameters: No Branding Parameters were found for SelfCheck baseline");
            }

            // Whichever source supplied them, every parameter is written into MemoryBranding under
            // its own identifier and value.
            foreach (Engineering.Firmware.ParameterState paramState in brandingParams)
            {
                hiaInstrument.SetParamValue(Engineering.Firmware.Memory.MemoryTypeID.MemoryBranding,
                                            paramState.ParamIdentifier,
                                            paramState.Value);
            }

            // Raised once after all writes rather than once per parameter, so listeners see the
            // whole branding set at once. It fires even when the list was empty.
            hiaInstrument.FireParameterDataChanged();
        }

        /// <summary>
        /// Set the position of the crossover bank for the specified memory
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <param name="fittingV1"></param>
        /// <param name="position"></param>
        public static void SetCrossoverPosition(int memoryIndex, IFittingMdaV1 fittingV1, int position)
        {
            // Always addresses crossover slot 0 of the given memory. The position is passed
            // through unchanged, with no range check here.
            fittingV1.SetMemoryCrossover(memoryIndex,0,position);
        }

        /// <summary>
        /// Get the position of the crossover bank for the specified memory.
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <param name="fittingV1"></param>
        /// <returns></returns>
        public static int GetCrossoverPosition(int memoryIndex, IFittingMdaV1 fittingV1)
        {
            // Reads back the same slot 0 that SetCrossoverPosition writes, so the two methods form
            // a matching pair for one memory.
            return fittingV1.GetMemoryCrossover(memoryIndex,0);
        }

        /// <summary>
        /// Common method for calculating the GHI from the LoudTaper table knowing the position and corresponding GLO value and minimum
        /// tool GHI value. The method basically applies interpolation to the specified loudTaper table to find what GHI value maps
        /// to the specified GLO and corresponding minToolGHI.
        /// </summary>
        /// <param name="loudInput"></param>
        /// <param name="loudGain"></param>
        /// <param name="compressionThreshhold"></param>
        /// <param name="noiseManagementThreshold"></param>
        /// <param name="gLO"></param>
        /// <returns></returns>
        public static double CalculateGHI(double loudInput, double loudGain, double compressionThreshhold, double noiseManagementThreshold, double gLO)
        {
            // The starting value is overwritten by the next statement. The result is the straight
            // line through the points (compressionThreshhold, gLO) and (loudInput, loudGain),
            // evaluated at noiseManagementThreshold. Example: with loudInput 90, loudGain 10,
            // threshold 50, gLO 20 and noise threshold 70, the slope is (20−10)/(50−90) = −0.25,
            // and the result is −0.25·70 + (20 + 12.5) = 15. If compressionThreshhold equals
            // loudInput, the double division yields Infinity or NaN instead of throwing.
            double slope = 0;            

            // Calculate the slope between the position corresponding to the min tool GHI and the default HL position.
            slope = (gLO - loudGain) / (compressionThreshhold - loudInput);

            // Use this slope and other known values to calculate GHI.
            return (slope * noiseManagementThreshold) + (gLO - (slope * compressionThreshhold));
        }


        /// <summary>
        /// Take a vote on the position.  If all the positions are the same, it assumes
        /// the user has the gain set to low-confidence values.  This #1 vote should be the
        /// nominal position.  If very moderately sloping loss is selected, the position will
        /// be 1.
        /// </summary>
        /// <param name="positions"></param>
        /// <returns></returns>
        public static int VoteOnPosition(int[] positions)
        {
            // Both start at -1. An empty array, or one whose values are all -1 or lower, therefore
            // returns -1 rather than a valid index.
            int currentLargestPosition = -1;
            int winningIndex = -1;
            // Scans once from left to right. The result is the index of the largest position, not
            // the position value itself.
            for (int i = 0; i < positions.Length; i++)
            {
                // The strict comparison keeps the earliest index on ties. For [2, 5, 5, 1] the
                // result is 1, not 2.
                if (positions[i] > currentLargestPosition)
                {
                    currentLargestPosition = positions[i];
                    winningIndex = i;
                }
            }

            // The caller gets an index into positions, which it must dereference itself to obtain
            // the winning position.
            return winningIndex;
        }

        /// <summary>
        /// Helper method for debugging that prints the values of TKLO, TKHI, GLO, GHI and the input levels to
        /// the console, together with the old position and the position matching the recalculated gain.
        /// </summary>
        /// <param name="hiaInstrument"></param>
        /// <param name="eCurrentMemory"></param>
        /// <param name="dblGLO"></param>
        /// <param name="dblGHI"></param>
        /// <param name="channel"></param>
        /// <param name="taper"></param>
        /// <param name="position"></param>
        public static void PrintChannelGainValues(HIAInstrument hiaInstrument, 
                                                  Engineering.Firmware.Memory.MemoryTypeID eCurrentMemory, 
                                                  double dblGLO,
                                                  double dblGHI,
                                                  IChannel channel,
                                                  Taper taper,
                                                  int position)
        {
            // Reads every value from the memory passed in, for this channel's index. The AG and
            // OSPL90 acoustic values stand in as the low and high gain inputs for the
            // recalculation below.
            double dblTKLO = hiaInstrument.GetParamValue(eCurrentMemory, Engineering.Firmware.ParamIdentifier.TKLO, channel.ChannelIndex);
            double dblTKHI = hiaInstrument.GetParamValue(eCurrentMemory, Engineering.Firmware.ParamIdentifier.TKHI, channel.ChannelIndex);
            double dblCG = hiaInstrument.GetParamValue(eCurrentMemory, Engineering.Firmware.ParamIdentifier.CG, channel.ChannelIndex);
            double dblLGI = hiaInstrument.GetParamValue(eCurrentMemory, Engineering.Instrument.ParamIdentifierAcoustic.AG, channel.ChannelIndex);
            double dblHGI = hiaInstrument.GetParamValue(eCurrentMemory, Engineering.Instrument.ParamIdentifierAcoustic.OSPL90, channel.ChannelIndex);
            // Input levels come from the model reached through the channel's parent chain, not
            // from the hiaInstrument argument. The two are assumed to describe the same
            // instrument.
            double dblSoftLevel = channel.ParentMemory.ParentInstrument.Model.SoftInputLevel;
            double dblLoudLevel = channel.ParentMemory.ParentInstrument.Model.LoudInputLevel;

            // Only the threshold, gain and level values are printed. CG and the two acoustic
            // inputs are read solely for the recalculation.
            System.Console.WriteLine("Current TKLO on SetLoudPosition = " + dblTKLO);
            System.Console.WriteLine("Current GHI on SetLoudPosition = " + dblGHI);
            System.Console.WriteLine("Current GLO on SetLoudPosition = " + dblGLO);
            System.Console.WriteLine("Current TKHI on SetLoudPosition = " + dblTKHI);
            System.Console.WriteLine("Current Loud Input Level = " + dblLoudLevel);
            System.Console.WriteLine("Current Soft Input Level = " + dblSoftLevel);

            //The GHI asked for is GHI target which is GHI target is the desired OSPL90
            double dblNewWideBandAG = 0;
            // Both outputs are filled by the out arguments. Only the wideband AG feeds the
            // position check below.
            double dblNewOSPL90TargetValue = 0;
            // Converts the low and high gain parameters plus soft and loud input levels back into
            // a wideband AG and an OSPL90 target.
            GainCalculator.CalculateAdjustmentsFromParams(dblLGI,
                                                          dblHGI,
                                                            dblGLO,
                                                            dblGHI,
                                                            channel.ParentMemory.ParentInstrument.Model.SoftInputLevel,
                                                            channel.ParentMemory.ParentInstrument.Model.LoudInputLevel,
                                                          out dblNewWideBandAG,
                                                          out dblNewOSPL90TargetValue);

            //I need to convert the AG differenc back into a parameter neede for RIC only.
            double dblNewGLO = dblNewWideBandAG - dblCG;
            // The wideband AG minus the channel gain CG gives the GLO the taper must hold.
            // Example: AG 30 and CG 12 give GLO 18, and the nearest taper position for 18 becomes
            // the new position.
            int iOldPosition = position;
            // The taper returns whichever of its positions has the value closest to the recomputed
            // GLO, so the match need not be exact.
            int iNewPosition = taper.FindNearestPositionForValue(dblNewGLO);

            // The comparison is only printed. Nothing is written back to the instrument or the
            // taper here.
            System.Console.WriteLine("OldPosition " + iOldPosition + " should = " + iNewPosition + " NewPosition");
        }

        /// <summary>
        /// To Get the Gain Values
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        public static string GetGainValues(HIAInstrument ai)
        {
            // Covers memory indices 0, 1 and 2 only, so Memory4, telephone and MemoryAny never
            // appear in this text. Each memory contributes the four channel blocks built by the
            // overload below.
            return GetGainValues(ai, 0) + GetGainValues(ai, 1) + GetGainValues(ai, 2);
        }

        /// <summary>
        /// To Get the Gain Values
        /// </summary>
        /// <param name="ai"></param>
        /// <param name="memoryIndex"></param>
        /// <returns></returns>
        public static string GetGainValues(HIAInstrument ai, int memoryIndex)
        {
            // Assumes every listed memory has channels 0 to 3. Blocks are concatenated in channel
            // order, and each ends with a line break.
            return GetGainValues(ai, memoryIndex, 0) + GetGainValues(ai, memoryIndex, 1) + GetGainValues(ai, memoryIndex, 2) + GetGainValues(ai, memoryIndex, 3);
        }

        /// <summary>
        /// To Get the Gain Values
        /// </summary>
        /// <param name="ai"></param>
        /// <param name="memoryIndex"></param>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        public static string GetGainValues(HIAInstrument ai, int memoryIndex, int channelIndex)
        {
            // Indices outside 0–5 throw AudiologyException here, before any parameter is read.
            Engineering.Firmware.Memory.MemoryTypeID memory = GetFirmwareMemory(memoryIndex);

            double dblTKLO = ai.GetParamValue(memory, Engineering.Firmware.ParamIdentifier.TKLO, channelIndex);
            double dblTKHI = ai.GetParamValue(memory, Engineering.Firmware.ParamIdentifier.TKHI, channelIndex);
            double dblGLO = ai.GetParamValue(memory, Engineering.Firmware.ParamIdentifier.GLO, channelIndex);
            double dblGHI = ai.GetParamValue(memory, Engineering.Firmware.ParamIdentifier.GHI, channelIndex);


            // The header uses 1-based numbers for display. Memory index 0 with channel index 2
            // prints as "Mem 1 Channel 3".
            System.Text.StringBuilder builder = new System.Text.StringBuilder("Mem " + (memoryIndex + 1) + " Channel " + (channelIndex + 1) + "\r\n");

            // The direct casts require that both the GSoft and GLoud adjustments exist on this
            // channel and implement IPositionAdjustment. Otherwise building the string fails.
            builder.Append("  Soft Position = " + ((IPositionAdjustment)ai.GetMemory(memoryIndex).Channels[channelIndex].Adjustments["GSoft"]).Position + "   Loud Position = " + ((IPositionAdjustment)ai.GetMemory(memoryIndex).Channels[channelIndex].Adjustments["GLoud"]).Position + "\r\n");

            // The as cast yields null for a channel that is not an HIAChannel, and the band loop
            // below would then throw a NullReferenceException.
            HIAChannel channel = ai.GetMemory(memoryIndex).Channels[channelIndex] as HIAChannel;

            // Adds one line per contained band, in the order GetContainedBands returns them.
            foreach (HIABandAdjustment band in channel.GetContainedBands())
            {
                builder.Append("  Band" + band.BandIndex + " Position" + band.Position + "\r\n");
            }

            // These firmware values were read at the top of the method, before the adjustment
            // positions. The two sections describe the same memory and channel.
            builder.Append("   ***Firmware Parameters****\r\n");
            builder.Append("   TKLO = " + dblTKLO + "\r\n");
            builder.Append("   TKHI = " + dblTKHI + "\r\n");
            builder.Append("   GLO  = " + dblGLO + "\r\n");
            builder.Append("   GHI  = " + dblGHI + "\r\n");

            return builder.ToString();
        }

        /// <summary>
        /// Slope of the line through (X1, Y1) and (X2, Y2). Swapping the two points gives the same
        /// result because numerator and denominator both change sign. Example: (0, 10) and (4, 2)
        /// give (10−2)/(0−4) = −2. Equal X values give Infinity or NaN.
        /// </summary>
        public static double CalculateSlope(double X1,
                                            double Y1,
                                            double X2,
                                            double Y2)
        {
            return (Y1 - Y2) / (X1 - X2);
        }

        /// <summary>
        /// Returns the Firmware representation of the memory by index.
        /// </summary>
        /// <param name="memoryIndex">The index.</param>
        /// <returns>The Firmware memory type ID</returns>
        /// <exception cref="AudiologyException">memoryIndex</exception>
        public static Engineering.Firmware.Memory.MemoryTypeID GetFirmwareMemory(int memoryIndex)
        {
            // Indices 0–3 map to Memory1–Memory4, 4 to the telephone memory and 5 to MemoryAny.
            // Every other value, including negatives, throws.
            switch (memoryIndex)
            {
                case 0: // Memory1
                    return Engineering.Firmware.Memory.MemoryTypeID.Memory1;
                case 1: // Memory2
                    return Engineering.Firmware.Memory.MemoryTypeID.Memory2;
                case 2: // Memory3
                    return Engineering.Firmware.Memory.MemoryTypeID.Memory3;
                case 3: // Memory4
                    return Engineering.Firmware.Memory.MemoryTypeID.Memory4;
                case 4: // MemoryT
                    return Engineering.Firmware.Memory.MemoryTypeID.MemoryTelephone;
                case 5: // MemoryAny
                    return Engineering.Firmware.Memory.MemoryTypeID.MemoryAny;
                default:
                    // The message is formatted with the current culture, so how the index is
                    // written may follow the user's locale.
                    throw new AudiologyException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Memory Index {0} is not valid.", memoryIndex));
            }
        }

        /// <summary>
        /// Same index scheme as GetFirmwareMemory, but returning EEPROM IDs. Index 5 still returns
        /// the plain MemoryAny, since the mapping has no EEPROM counterpart for it.
        /// </summary>
        public static Engineering.Firmware.Memory.MemoryTypeID GetFirmwareMemoryAsEEPROM(int memoryIndex)
        {
            switch (memoryIndex)
            {
                case 0: // Memory1
                    return Engineering.Firmware.Memory.MemoryTypeID.EEPROMMemory1;
                case 1: // Memory2
                    return Engineering.Firmware.Memory.MemoryTypeID.EEPROMMemory2;
                case 2: // Memory3
                    return Engineering.Firmware.Memory.MemoryTypeID.EEPROMMemory3;
                case 3: // Memory4
                    return Engineering.Firmware.Memory.MemoryTypeID.EEPROMMemory4;
                case 4: // MemoryT
                    return Engineering.Firmware.Memory.MemoryTypeID.EEPROMMemoryTelephone;
                case 5: // MemoryAny
                    return Engineering.Firmware.Memory.MemoryTypeID.MemoryAny;
                default:
                    throw new AudiologyException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Memory Index {0} is not valid.", memoryIndex));
            }
        }

        /// <summary>
        /// The integer index of the memory.
        /// </summary>
        /// <param name="memoryTypeID"></param>
        /// <returns></returns>
        public static int GetMemoryIndex(Engineering.Firmware.Memory.MemoryTypeID memoryTypeID)
        {
            // Inverse of both index mappings. The EEPROM and working-memory IDs of one memory
            // collapse to the same index, so GetMemoryIndex(GetFirmwareMemoryAsEEPROM(2)) returns
            // 2.
            switch (memoryTypeID)
            {
                case Engineering.Firmware.Memory.MemoryTypeID.EEPROMMemory1:
                case Engineering.Firmware.Memory.MemoryTypeID.Memory1:
                    {
                        return 0;
                    }
                case Engineering.Firmware.Memory.MemoryTypeID.EEPROMMemory2:
                case Engineering.Firmware.Memory.MemoryTypeID.Memory2:
                    {
                        return 1;
                    }
                case Engineering.Firmware.Memory.MemoryTypeID.EEPROMMemory3:
                case Engineering.Firmware.Memory.MemoryTypeID.Memory3:
                    {
                        return 2;
                    }
                case Engineering.Firmware.Memory.MemoryTypeID.EEPROMMemory4:
                case Engineering.Firmware.Memory.MemoryTypeID.Memory4:
                    {
                        return 3;
                    }
                case Engineering.Firmware.Memory.MemoryTypeID.EEPROMMemoryTelephone:
                case Engineering.Firmware.Memory.MemoryTypeID.MemoryTelephone:
                    {
                        return 4;
                    }
                // MemoryAny maps back to 5, which closes the round trip for the one ID both
                // forward mappings share.
                case Engineering.Firmware.Memory.MemoryTypeID.MemoryAny:
                    {
                        return 5;
                    }
                // Any ID outside the listed memories, such as MemoryBranding, has no index and
                // throws.
                default:
                    throw new AudiologyException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Memory {0} is not valid for a memory index.", memoryTypeID));
            }
        }

        /// <summary>
        /// Sets the "dependent" adjustments for autocoil telecoil.
        /// </summary>
        /// <param name="memory">The memory.</param>
        /// <param name="isCoilActive">Whether the coil is active.</param>
        public static void SetDependentAdjustmentsForAutocoilTelecoil(IMemory memory, bool isCoilActive)
        {
            // A disabled memory is left completely untouched. No adjustment is read or changed for
            // it.
            if (!memory.Enabled)
            {
                return;
            }
            // Every feature is fetched by name from this memory's adjustments. The as casts give
            // null when an entry is not of the expected type, and each step below checks for null,
            // so absent features are simply skipped.
            MemoryAdjustments adjustments = memory.Adjustments;
            HIADirectionalityAdjustment directionality = adjustments["Directionality"] as HIADirectionalityAdjustment;
            HIADirectionalLowFrequencyRollOffAdjustment directionalLowFrequencyRollOff = adjustments["DirectionalLowFrequencyRollOff"] as HIADirectionalLowFrequencyRollOffAdjustment;
            HIAFeedbackCancellationAdjustment feedbackCancellation = adjustments["FeedbackCancellation"] as HIAFeedbackCancellationAdjustment;
            HIAOwnSpeechGainReductionAdjustment ownSpeechGainReduction = adjustments["OwnSpeechGainReduction"] as HIAOwnSpeechGainReductionAdjustment;
            HIAOtherSpeechGainReductionAdjustment otherSpeechGainReduction = adjustments["OtherSpeechGainReduction"] as HIAOtherSpeechGainReductionAdjustment;
            HIAMachineNoiseGainReductionAdjustment machineNoiseGainReductionAdjustment = adjustments["MachineNoiseGainReduction"] as HIAMachineNoiseGainReductionAdjustment;
            HIAWindNoiseGainReductionAdjustment windNoiseGainReduction = adjustments["WindNoiseGainReduction"] as HIAWindNoiseGainReductionAdjustment;
            HIANoiseManagementAdjustment noiseManagement = adjustments["NoiseManagement"] as HIANoiseManagementAdjustment;
            HIANoiseOnlyGainReduction noiseOnlyGainReductionAdjustment = adjustments["NoiseOnlyGainReduction"] as HIANoiseOnlyGainReduction;
            HIAEnableMTAdjustment enableMT = adjustments["EnableMT"] as HIAEnableMTAdjustment;
            HIADirectAudioInputAdjustment directAudioInput = adjustments["DirectAudioInput"] as HIADirectAudioInputAdjustment;
            HIAQuietGainReductionAdjustment quietGainReduction = adjustments["QuietGainReduction"] as HIAQuietGainReductionAdjustment;
            HIAExpansionAdjustment expansion = adjustments["Expansion"] as HIAExpansionAdjustment;
            HIATelephoneEnabledAdjustment telephoneEnabled = adjustments["TelephoneEnabled"] as HIATelephoneEnabledAdjustment;
            HIASingleMicNoiseReductionAdjustment singleMicNoiseReductionAdjustment = adjustments["SingleMicNoiseReduction"] as HIASingleMicNoiseReductionAdjustment;
            HIAMusicAdaptationAdjustment musicAdaptation = adjustments["MusicAdaptation"] as HIAMusicAdaptationAdjustment;
            INoiseReductionAdjustment monauralNoiseReductionAdjustment = adjustments["MonauralNoiseReduction"] as INoiseReductionAdjustment;
            INoiseReductionAdjustment binauralNoiseReductionAdjustment = adjustments["BinauralNoiseReductionEnabled"] as INoiseReductionAdjustment;

            // With the coil active, features are switched off. With the coil inactive, they are
            // switched back on according to the direct audio input type. Positions are mostly
            // zeroed when disabling and left alone when enabling.
            if (isCoilActive)
            {
                // Telecoil turns off Directional LFRO, Directionality, MNGR, WNGR, NOGR, OSGR and OOGR
                if (directionalLowFrequencyRollOff != null)
                {
                    // Only the roll-off position is reset. Its enabled state is not changed.
                    directionalLowFrequencyRollOff.SetPositionInternally(0);
                }

                #region SetDirectionality
                if (directionality != null)
                {
                    // Position is zeroed before disabling, so directionality is off in both
                    // respects.
                    directionality.SetPositionInternally(0);
                    directionality.SetEnabledInternal(false);
                }

                #endregion

                #region SetDirectAudioInput(DAI)
                if (directAudioInput != null)
                {
                    // The DAI adjustment's integer position is read as a DAIType, and that value
                    // chooses which features keep running alongside the coil.
                    DAIType DAIPosition = (DAIType)directAudioInput.Position;
                    switch (DAIPosition)
                    {
                        // Without DAI, feedback cancellation stays enabled with the coil, but
                        // position 2 is lowered to 1. Positions 0 and 1 are kept.
                        case DAIType.None:
                            {
                                if (feedbackCancellation != null)
                                {
                                    if (feedbackCancellation.Position == 2)
                                    {
                                        feedbackCancellation.SetPositionInternally(1);
                                    }
                                    feedbackCancellation.SetEnabledInternal(true);
                                }
                                break;
                            }
                        // DAI Off and DAI On both zero and disable quiet gain reduction, expansion
                        // and feedback cancellation together.
                        case DAIType.Off:
                        case DAIType.On:
                            {
                                if (quietGainReduction != null)
                                {
                                    quietGainReduction.SetPositionInternally(0);
                                    quietGainReduction.SetEnabledInternal(false);
                                }
                                if (expansion != null)
                                {
                                    expansion.SetPositionInternally(0);
                                    expansion.SetEnabledInternal(false);
                                }
                                if (feedbackCancellation != null)
                                {
                                    feedbackCancellation.SetPositionInternally(0);
                                    feedbackCancellation.SetEnabledInternal(false);
                                }
                                break;
                            }
                        // For any other DAI value, feedback cancellation follows EnableMT. At
                        // position 1, a position of 0 is raised to 1 and the feature enabled.
                        // Otherwise the feature is zeroed and disabled.
                        default:
                            {
                                if (feedbackCancellation != null)
                                {
                                    bool isEnableMTOn = enableMT != null && enableMT.Position == 1;
                                    if (isEnableMTOn)
                                    {
                                        // Enable FBC when Enable MT/FM is ON
                                        if (feedbackCancellation.Position == 0)
                                        {
                                            feedbackCancellation.SetPositionInternally(1);
                                        }
                                        feedbackCancellation.SetEnabledInternal(true);
                                    }
                                    else
                                    {
                                        feedbackCancellation.SetPositionInternally(0);
                                        feedbackCancellation.SetEnabledInternal(false);
                                    }
                                }
                                break;
                            }
                    }
                }
                else if (feedbackCancellation != null)
                {
                    // the goal here is to not lose the E2E TI Regens. hack of course, but we are at the end of the lifecycle
                    bool isEnableMTOn = enableMT != null && enableMT.Position == 1;
                    // This rule applies when the memory has no DAI adjustment. It matches the
                    // default DAI case, except that with EnableMT off the E2E streaming settings
                    // below can still keep feedback cancellation enabled.
                    if (isEnableMTOn)
                    {
                        // Enable FBC when Enable MT/FM is ON
                        if (feedbackCancellation.Position == 0)
                        {
                            feedbackCancellation.SetPositionInternally(1);
                        }
                        feedbackCancellation.SetEnabledInternal(true);
                    }
                    else
                    {
                        // Both E2E adjustments are null-checked before the casts in the condition
                        // below, so a memory without them takes the disabling path.
                        var adjMemory = memory.Adjustments["E2EPhoneStreamingMicGain"];
                        var adjMemory1 = memory.Adjustments["E2EPhoneStreamingMode"];
                        // Feedback cancellation stays enabled, with its position untouched, only
                        // when the mic gain is not Off and the mode is not AlwaysMicMode. For
                        // example, mic gain On with AlwaysMicMode still disables it.
                        if (adjMemory != null
                            && (((IPositionAdjustment)adjMemory).Position != (int)OnOff.Off)
                            && adjMemory1 != null
                            && (((IPositionAdjustment)adjMemory1).Position != (int)E2EPhoneStreamingMode.AlwaysMicMode))
                        {
                            feedbackCancellation.SetEnabledInternal(true);
                        }
                        else
                        {
                            feedbackCancellation.SetPositionInternally(0);
                            feedbackCancellation.SetEnabledInternal(false);
                        }
                    }
                }
                #endregion
                // Own Speech turns off 
                if (ownSpeechGainReduction != null)
                {
                    // From here on, whatever the DAI type, each speech and noise feature is zeroed
                    // and disabled while the coil is active.
                    ownSpeechGainReduction.SetPositionInternally(0);
                    ownSpeechGainReduction.SetEnabledInternal(false);
                }

                // Other Speech
                if (otherSpeechGainReduction != null)
                {
                    otherSpeechGainReduction.SetPositionInternally(0);
                    otherSpeechGainReduction.SetEnabledInternal(false);
                }

                // Noise Only Gain Reduction
                if (noiseOnlyGainReductionAdjustment != null)
                {
                    noiseOnlyGainReductionAdjustment.SetPositionInternally(0);
                    noiseOnlyGainReductionAdjustment.SetEnabledInternal(false);
                }

                // Machine Noise Gain Reduction
                if (machineNoiseGainReductionAdjustment != null)
                {
                    machineNoiseGainReductionAdjustment.SetPositionInternally(0);
                    machineNoiseGainReductionAdjustment.SetEnabledInternal(false);
                }

                // Wind Noise Gain Reduction
                if (windNoiseGainReduction != null)
                {
                    windNoiseGainReduction.SetPositionInternally(0);
                    windNoiseGainReduction.SetEnabledInternal(false);
                }

                // Noise Management
                if (noiseManagement != null)
                {
                    // Noise management is reset through its Position property rather than
                    // SetPositionInternally, and it is reset the same way in the coil-off branch.
                    noiseManagement.Position = 0;
                    noiseManagement.SetEnabledInternal(false);
                }

                if (singleMicNoiseReductionAdjustment != null)
                {
                    singleMicNoiseReductionAdjustment.SetPositionInternally(0);
                    // Single-mic noise reduction is disabled through its coil-specific method
                    // rather than SetEnabledInternal.
                    singleMicNoiseReductionAdjustment.SetEnabledBasedOnCoil(false);
                }

                if (monauralNoiseReductionAdjustment != null)
                {
                    // Assumes the adjustment also implements
                    // IMemoryEnvironmentDependentAdjustment. Its enabled state is derived from the
                    // Telecoil environment, not set directly.
                    monauralNoiseReductionAdjustment.SetPositionInternally(0);
                    (monauralNoiseReductionAdjustment as IMemoryEnvironmentDependentAdjustment).SetEnabledStateForMemoryEnvironment(MemoryEnvironment.Telecoil);
                }

                if (binauralNoiseReductionAdjustment != null)
                {
                    // Handled in the same way as monaural noise reduction: the position is zeroed
                    // and the enabled state is derived from the Telecoil environment.
                    binauralNoiseReductionAdjustment.SetPositionInternally(0);
                    (binauralNoiseReductionAdjustment as IMemoryEnvironmentDependentAdjustment).SetEnabledStateForMemoryEnvironment(MemoryEnvironment.Telecoil);
                }

                if (musicAdaptation != null)
                {
                    // Music adaptation only has its position reset. Its enabled state is left as
                    // it was.
                    musicAdaptation.SetPositionInternally(0);
                }
            }
            else
            {
                #region Turn On Adjustments When Telecoil Is OFF
                // Every DAI case below ends with return, so the common re-enable block at the end
                // of this branch runs only for memories without a DAI adjustment.
                if (directAudioInput != null)
                {
                    DAIType DAIPosition = (DAIType)directAudioInput.Position;
                    switch (DAIPosition)
                    {
                        // Without DAI, turning the coil off does not restore the microphone
                        // features. Directionality and all speech and noise reduction features are
                        // zeroed and disabled. Only quiet gain reduction, expansion and feedback
                        // cancellation come back.
                        case DAIType.None:
                            {
                                if (directionalLowFrequencyRollOff != null)
                                {
                                    directionalLowFrequencyRollOff.SetPositionInternally(0);
                                }

                                if (directionality != null)
                                {
                                    directionality.SetPositionInternally(0);
                                    directionality.SetEnabledInternal(false);
                                }

                                if (ownSpeechGainReduction != null)
                                {
                                    ownSpeechGainReduction.SetPositionInternally(0);
                                    ownSpeechGainReduction.SetEnabledInternal(false);
                                }

                                if (otherSpeechGainReduction != null)
                                {
                                    otherSpeechGainReduction.SetPositionInternally(0);
                                    otherSpeechGainReduction.SetEnabledInternal(false);
                                }

                                if (noiseOnlyGainReductionAdjustment != null)
                                {
                                    noiseOnlyGainReductionAdjustment.SetPositionInternally(0);
                                    noiseOnlyGainReductionAdjustment.SetEnabledInternal(false);
                                }

                                if (noiseManagement != null)
                                {
                                    noiseManagement.Position = 0;
                                    noiseManagement.SetEnabledInternal(false);
                                }

                                if (machineNoiseGainReductionAdjustment != null)
                                {
                                    machineNoiseGainReductionAdjustment.SetPositionInternally(0);
                                    machineNoiseGainReductionAdjustment.SetEnabledInternal(false);
                                }

                                if (windNoiseGainReduction != null)
                                {
                                    windNoiseGainReduction.SetPositionInternally(0);
                                    windNoiseGainReduction.SetEnabledInternal(false);
                                }

                                if (singleMicNoiseReductionAdjustment != null)
                                {
                                    singleMicNoiseReductionAdjustment.SetPositionInternally(0);
                                    // Unlike the coil-active path, single-mic noise reduction is
                                    // disabled here through SetEnabledInternal rather than its
                                    // coil-specific method.
                                    singleMicNoiseReductionAdjustment.SetEnabledInternal(false);
                                }

                                if (quietGainReduction != null)
                                {
                                    quietGainReduction.SetEnabledInternal(true);
                                }

                                if (expansion != null)
                                {
                                    expansion.SetEnabledInternal(true);
                                }

                                if (feedbackCancellation != null)
                                {
                                    // Feedback cancellation is capped at position 1 in the same
                                    // way as in the coil-active DAI None case.
                                    if (feedbackCancellation.Position == 2)
                                    {
                                        feedbackCancellation.SetPositionInternally(1);
                                    }
                                    feedbackCancellation.SetEnabledInternal(true);
                                }
                                // Returning here skips the common re-enable block at the end of
                                // the method.
                                return;
                            }
                        // With DAI On, directionality stays zeroed and disabled. Feedback
                        // cancellation and the speech and noise features are re-enabled with their
                        // current positions.
                        case DAIType.On:
                            {
                                if (directionalLowFrequencyRollOff != null && memory.Enabled)
                                {
                                    directionalLowFrequencyRollOff.SetPositionInternally(0);
                                }
                                if (directionality != null && memory.Enabled)
                                {
                                    directionality.SetPositionInternally(0);
                                    directionality.SetEnabledInternal(false);
                                }
                                if (feedbackCancellation != null)
                                {
                                    feedbackCancellation.SetEnabledInternal(true);
                                }
                                if (ownSpeechGainReduction != null)
                                {
                                    ownSpeechGainReduction.SetEnabledInternal(true);
                                }
                                if (otherSpeechGainReduction != null)
                                {
                                    otherSpeechGainReduction.SetEnabledInternal(true);
                                }
                                if (noiseOnlyGainReductionAdjustment != null)
                                {
                                    noiseOnlyGainReductionAdjustment.SetEnabledInternal(true);
                                }
                                if (machineNoiseGainReductionAdjustment != null)
                                {
                                    machineNoiseGainReductionAdjustment.SetEnabledInternal(true);
                                }
                                if (windNoiseGainReduction != null)
                                {
                                    windNoiseGainReduction.SetEnabledInternal(true);
                                }
                                if (noiseManagement != null)
                                {
                                    noiseManagement.SetEnabledInternal(true);
                                }
                                if (singleMicNoiseReductionAdjustment != null)
                                {
                                    singleMicNoiseReductionAdjustment.SetEnabledBasedOnCoil(true);
                                }
                                if (quietGainReduction != null)
                                {
                                    quietGainReduction.SetEnabledInternal(true);
                                }
                                if (expansion != null)
                                {
                                    expansion.SetEnabledInternal(true);
                                }
                                return;
                            }
                        // DAI Off matches DAI On, except that feedback cancellation is zeroed and
                        // disabled instead of enabled.
                        case DAIType.Off:
                            {
                                if (directionalLowFrequencyRollOff != null && memory.Enabled)
                                {
                                    directionalLowFrequencyRollOff.SetPositionInternally(0);
                                }
                                if (directionality != null && memory.Enabled)
                                {
                                    directionality.SetPositionInternally(0);
                                    directionality.SetEnabledInternal(false);
                                }
                                if (feedbackCancellation != null && memory.Enabled)
                                {
                                    feedbackCancellation.SetPositionInternally(0);
                                    feedbackCancellation.SetEnabledInternal(false);
                                }
                                if (ownSpeechGainReduction != null)
                                {
                                    ownSpeechGainReduction.SetEnabledInternal(true);
                                }
                                if (otherSpeechGainReduction != null)
                                {
                                    otherSpeechGainReduction.SetEnabledInternal(true);
                                }
                                if (noiseOnlyGainReductionAdjustment != null)
                                {
                                    noiseOnlyGainReductionAdjustment.SetEnabledInternal(true);
                                }
                                if (machineNoiseGainReductionAdjustment != null)
                                {
                                    machineNoiseGainReductionAdjustment.SetEnabledInternal(true);
                                }
                                if (windNoiseGainReduction != null)
                                {
                                    windNoiseGainReduction.SetEnabledInternal(true);
                                }
                                if (noiseManagement != null)
                                {
                                    noiseManagement.SetEnabledInternal(true);
                                }
                                if (singleMicNoiseReductionAdjustment != null)
                                {
                                    singleMicNoiseReductionAdjustment.SetEnabledBasedOnCoil(true);
                                }
                                if (quietGainReduction != null)
                                {
                                    quietGainReduction.SetEnabledInternal(true);
                                }
                                if (expansion != null)
                                {
                                    expansion.SetEnabledInternal(true);
                                }
                                return;
                            }
                        // For other DAI values, every feature is re-enabled without touching
                        // positions. Directionality depends on the telephone setting below.
                        default:
                            {
                                if (ownSpeechGainReduction != null)
                                {
                                    ownSpeechGainReduction.SetEnabledInternal(true);
                                }
                                if (otherSpeechGainReduction != null)
                                {
                                    otherSpeechGainReduction.SetEnabledInternal(true);
                                }
                                if (noiseOnlyGainReductionAdjustment != null)
                                {
                                    noiseOnlyGainReductionAdjustment.SetEnabledInternal(true);
                                }
                                if (machineNoiseGainReductionAdjustment != null)
                                {
                                    machineNoiseGainReductionAdjustment.SetEnabledInternal(true);
                                }
                                if (windNoiseGainReduction != null)
                                {
                                    windNoiseGainReduction.SetEnabledInternal(true);
                                }
                                if (noiseManagement != null)
                                {
                                    noiseManagement.SetEnabledInternal(true);
                                }
                                if (singleMicNoiseReductionAdjustment != null)
                                {
                                    singleMicNoiseReductionAdjustment.SetEnabledBasedOnCoil(true);
                                }
                                if (quietGainReduction != null)
                                {
                                    quietGainReduction.SetEnabledInternal(true);
                                }
                                if (expansion != null)
                                {
                                    expansion.SetEnabledInternal(true);
                                }
                                // only disable directionality if telephone coil enabled
                                if (directionality != null)
                                {
                                    // Example: with TelephoneEnabled at position 1, directionality
                                    // stays disabled even though the coil is off. At any other
                                    // position, or if the adjustment is missing, directionality is
                                    // enabled.
                                    if (telephoneEnabled != null && telephoneEnabled.Position == 1)
                                    {
                                        directionality.SetEnabledInternal(false);
                                    }
                                    else
                                    {
                                        directionality.SetEnabledInternal(true);
                                    }
                                }
                                if (feedbackCancellation != null)
                                {
                                    feedbackCancellation.SetEnabledInternal(true);
                                }
                                // As with the other DAI cases, this return keeps the common block
                                // at the end from running.
                                return;
                            }
                    }
                }
                #endregion Turn On Adjustments When Telecoil Is OFF

                #region When Direct Audio Input Is Null
                else
                {
                    // Disable directionality when the telephone coil is enabled or the memory is a coil memory
                    if (telephoneEnabled != null)
                    {
                        // Directionality is disabled when the telephone setting is at 1, or when
                        // the memory is a telecoil environment that does not stream from a
                        // non-acoustic source. If TelephoneEnabled is missing, directionality is
                        // left unchanged.
                        if (telephoneEnabled.Position == 1
                            || (EnumExtensions.GetMemoryEnvironmentType(memory.MemoryEnvironment) == MemoryEnvironmentType.Telecoil
                                && !EnumExtensions.IsReceiveStreamFromNonAcousticEnvironment(memory.MemoryEnvironment)))
                        {
                            if (directionality != null)
                            {
                                directionality.SetEnabledInternal(false);
                            }
                        }
                        else if (directionality != null)
                        {
                            directionality.SetEnabledInternal(true);
                        }
                    }

                    // Enable FBC
                    if (feedbackCancellation != null)
                    {
                        // Feedback cancellation (regeneration) is allowed unless the target
                        // environment is TelephoneED1. Even then, it is allowed when the E2E mic
                        // gain is not Off and the mode is not AlwaysMicMode.
                        bool isRegenEnabled = (memory.TargetMemoryEnvironment != MemoryEnvironment.TelephoneED1);
                        var adjP9 = memory.Adjustments["E2EPhoneStreamingMicGain"];
                        var adjP10 = memory.Adjustments["E2EPhoneStreamingMode"];
                        if (!isRegenEnabled && adjP9 != null
                                   && (((IPositionAdjustment)adjP9).Position != (int)OnOff.Off)
                                   && adjP10 != null
                                   && (((IPositionAdjustment)adjP10).Position != (int)E2EPhoneStreamingMode.AlwaysMicMode))
                        {
                            isRegenEnabled = true;
                        }

                        // Enabling keeps the current position, while disabling also zeroes it, so
                        // a later re-enable starts from position 0.
                        if (isRegenEnabled)
                        {
                            feedbackCancellation.SetEnabledInternal(true);
                        }
                        else
                        {
                            feedbackCancellation.SetPositionInternally(0);
                            feedbackCancellation.SetEnabledInternal(false);
                        }
                    }
                    #endregion
                }

                // Reached only by memories without a DAI adjustment. The speech and noise features
                // are re-enabled with their existing positions, and single-mic noise reduction
                // goes through its coil-specific method.
                if (otherSpeechGainReduction != null)
                {
                    otherSpeechGainReduction.SetEnabledInternal(true);
                }
                if (ownSpeechGainReduction != null)
                {
                    ownSpeechGainReduction.SetEnabledInternal(true);
                }
                if (noiseOnlyGainReductionAdjustment != null)
                {
                    noiseOnlyGainReductionAdjustment.SetEnabledInternal(true);
                }
                if (noiseManagement != null)
                {
                    noiseManagement.SetEnabledInternal(true);
                }
                if (machineNoiseGainReductionAdjustment != null)
                {
                    machineNoiseGainReductionAdjustment.SetEnabledInternal(true);
                }
                if (windNoiseGainReduction != null)
                {
                    windNoiseGainReduction.SetEnabledInternal(true);
                }
                if (singleMicNoiseReductionAdjustment != null)
                {
                    singleMicNoiseReductionAdjustment.SetEnabledBasedOnCoil(true);
                }
                if (quietGainReduction != null)
                {
                    quietGainReduction.SetEnabledInternal(true);
                }
                if (expansion != null)
                {
                    expansion.SetEnabledInternal(true);
                }
            }
        }

        /// <summary>
        /// Sets the enable MT when DTMF changes.
        /// </summary>
        /// <param name="hiaInstrument">The HIA instrument.</param>
        public static void SetEnableMTWhenDTMFChanges(HIAInstrument hiaInstrument)
        {
            // Only memories whose environment counts as a coil environment have EnableMT
            // recalculated. All other memories keep their current value.
            foreach (IMemory memory in hiaInstrument.Memories)
            {
                if (IsCoilMemoryEnvironment(memory.MemoryEnvironment))
                {
                    HIAAdjustmentBase enableMTAdjustment = memory.Adjustments["EnableMT"] as HIAAdjustmentBase;
                    // Both DTMF switches are instrument-wide. They are fetched again for each coil
                    // memory, so every coil memory receives the same result.
                    IInstrumentAdjustment dtmfVolumeControlEnabled = hiaInstrument.Adjustments["DTMFVolumeControlEnabled"];
                    IInstrumentAdjustment dtmfRemoteProgrammingEnable = hiaInstrument.Adjustments["DTMFRemoteProgrammingEnable"];
                    if (enableMTAdjustment != null)
                    {
                        // EnableMT is reset to 0 first and then derived. If both switches exist,
                        // either one at 1 gives 1. If only one exists, its position is copied as
                        // is. If neither exists, it stays 0. Example: volume control 0 and remote
                        // programming 1 give 1.
                        enableMTAdjustment.Position = 0;
                        if (dtmfVolumeControlEnabled != null && dtmfRemoteProgrammingEnable != null)
                        {
                            if (dtmfVolumeControlEnabled.Position == 1 || dtmfRemoteProgrammingEnable.Position == 1)
                            {
                                enableMTAdjustment.Position = 1;
                            }
                        }
                        if (dtmfVolumeControlEnabled != null && dtmfRemoteProgrammingEnable == null)
                        {
                            enableMTAdjustment.Position = dtmfVolumeControlEnabled.Position;
                        }
                        if (dtmfVolumeControlEnabled == null && dtmfRemoteProgrammingEnable != null)
                        {
                            enableMTAdjustment.Position = dtmfRemoteProgrammingEnable.Position;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets remote control by memory environments for push button configuration.
        /// </summary>
        /// <param name="hiaInstrument">The HIA instrument.</param>
        public static void SetMemoryEnvironmentsForPushButtonConfiguration(HIAInstrument hiaInstrument)
        {
            // Only memories with index 1 or 2 are reconsidered. Memory index 0 and index 3 and
            // above keep their environment.
            var adjacentMemories = hiaInstrument.Memories.Where(memory => memory.MemoryIndex != 0).Where(memory => memory.MemoryIndex < 3);
            foreach (IMemory memory in adjacentMemories)
            {
                // Assumes FittingMDA implements IFittingMdaV2. Mixed mode counts as on only when
                // its value is exactly 1.
                bool isPushButtonMixedOn = (hiaInstrument.FittingMDA as IFittingMdaV2).PushButtonMixed == 1;
                // Remote control counts as on only when the adjustment exists and sits at position
                // 1. A missing adjustment counts as off.
                bool isRemoteControlOn = hiaInstrument.Adjustments["RemoteControlEnabled"] != null && ((IPositionAdjustment)hiaInstrument.Adjustments["RemoteControlEnabled"]).Position == 1;
                // A memory still in Primary is moved to Secondary (index 1) or Tertiary (index 2)
                // when memory change, mixed push-button or remote control is on. Memories already
                // in another environment are not touched here.
                if ((hiaInstrument.UserControlManager.IsMemoryChangeEnabled || isPushButtonMixedOn || isRemoteControlOn) && memory.MemoryEnvironment == MemoryEnvironment.Primary)
                {
                     if (memory.MemoryIndex == 1)
                    {
                        memory.MemoryEnvironment = MemoryEnvironment.Secondary;
                    }
                    if (memory.MemoryIndex == 2)
                    {
                        memory.MemoryEnvironment = MemoryEnvironment.Tertiary;
                    }
                }
                // This check runs after the promotion above. With memory change and volume control
                // both enabled but neither mixed mode nor remote on, the memory is promoted and
                // then set straight back to Primary.
                if (hiaInstrument.UserControlManager.IsVolumeControlEnabled || hiaInstrument.UserControlManager.IsUserControlDisabled)
                {
                    if (!isPushButtonMixedOn && !isRemoteControlOn)
                    {
                        memory.MemoryEnvironment = MemoryEnvironment.Primary;
                    }
                }
            }
        }

        /// <summary>
        /// Does touch volume control allow volume control changes.
        /// </summary>
        /// <param name="hiaInstrument">The HIA instrument.</param>
        /// <returns>returns true if volume control changes is allowed, otherwise false</returns>
        public static bool DoesTouchVCAllowVolumeControlChanges(HIAInstrument hiaInstrument)
        {
            // Checks run in order, and the first match returns true. The DTMF volume switch at 1
            // and the cap-switch volume control allow changes on any instrument. The remaining
            // checks apply only when the TouchVC feature is supported.
            IInstrumentAdjustment dtmfvolume = hiaInstrument.Adjustments["DTMFVolumeControlEnabled"];
            if (dtmfvolume != null && dtmfvolume.Position == 1)
            {
                return true;
            }

            if (hiaInstrument.UserControlManager.IsCapSwitchVolumeControlEnabled)
            {
                return true;
            }

            if (hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TouchVC)) // TouchVC denotes IGAS
            {
                if (IsPushButtonMixedON(hiaInstrument)) // Mixed mode.
                {
                    return true;
                }

                // Any enabled volume-control intent allows volume changes. The memory-change check
                // below has no equivalent step.
                if (hiaInstrument.UserControlManager.IsAnyVolumeControlIntentEnabled)
                {
                    return true;
                }

                // Evo 12
                IInstrumentAdjustment remoteEnabled = hiaInstrument.Adjustments["RemoteControlEnabled"];
                // A remote control at position 1 allows volume changes only on TouchVC
                // instruments. A missing adjustment counts as off.
                if (remoteEnabled != null && remoteEnabled.Position == 1)
                {
                    return true;
                }
            }

            // Reached when no check matched, including every non-TouchVC instrument with DTMF
            // volume off and the cap switch disabled.
            return false;
        }

        /// <summary>
        /// Does touch volume control allow memory changes.
        /// </summary>
        /// <param name="hiaInstrument">The HIA instrument.</param>
        /// <returns>returns true if memory changes is allowed, otherwise false</returns>
        public static bool DoesTouchVCAllowMemoryChanges(HIAInstrument hiaInstrument)
        {
            // Memory change enabled on the user control manager wins first. Unlike the volume
            // check, the cap switch and volume-control intents play no part here.
            if (hiaInstrument.UserControlManager.IsMemoryChangeEnabled)
            {
                return true;
            }

            // An enabled DTMF volume switch also allows memory changes, in the same way it allows
            // volume changes.
            IInstrumentAdjustment dtmfvolume = hiaInstrument.Adjustments["DTMFVolumeControlEnabled"];
            if (dtmfvolume != null && dtmfvolume.Position == 1)
            {
                return true;
            }

            if (hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TouchVC)) // TouchVC denotes IGAS
            {
                if (IsPushButtonMixedON(hiaInstrument)) // Mixed mode.
                {
                    return true;
                }

                // Evo 12
                IInstrumentAdjustment remoteEnabled = hiaInstrument.Adjustments["RemoteControlEnabled"];
                // As for volume changes, remote control at position 1 counts only on TouchVC
                // instruments.
                if (remoteEnabled != null && remoteEnabled.Position == 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether is push button mixed is on.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>
        ///   <c>true</c> if is push button mixed on; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsPushButtonMixedON(HIAInstrument ai)
        {
            // Reads mixed mode from the instrument adjustment named PushButtonMixed. The
            // push-button configuration method reads the fitting interface's PushButtonMixed value
            // instead.
            IInstrumentAdjustment pushButtonMixed = ai.Adjustments["PushButtonMixed"];

            // Only position 1 counts as on. A missing adjustment or any other position returns
            // false.
            if (pushButtonMixed != null && pushButtonMixed.Position == 1)
            {
                return true;
            }

            return false;
        }

    }
}

/*
 * Constrains and applies the Tesla GAverage gain per channel. An attempted position is clamped
 * twice: a downward search stops near GSoft's gain, and an upward search stops near GLoud's gain,
 * both judged by slopes between speech kneepoints and taper gains. The result is written as GAvg
 * and a derived SpeechCompRatio for every DSP channel. Adaptive tuning scenario blocks get their
 * GAvg offsets rebuilt against the star-normal memory, using a desired-offset dictionary shared
 * with TeslaGSoftAdjustment's helper. After a real change, music adaptation, the adjacent-channel
 * constraint and the GSoft and GLoud tuning offsets are refreshed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaGAverageAdjustment : TatraDualCompRatioGAverageAdjustment, IAdjacentChannelConstraintEnforcingAdjustment, ISetAdaptiveTuningOffsets
    {
        /// <summary>
        /// Desired adaptive tuning offsets keyed by memory block. This class never reads or writes
        /// it directly; it is only handed to
        /// TeslaGSoftAdjustment.GetDesiredAdaptiveTuningGTKOffset, so whatever that helper stores
        /// lives as long as this adjustment instance.
        /// </summary>
        private readonly Dictionary<MemoryTypeID, double> _desiredAdaptiveTuningGTKOffsetPerMemoryBlock =
            new Dictionary<MemoryTypeID, double>();

        /// <summary>
        /// Sets this adjustment's own position and parameters for an attempted change. The event's
        /// NewPosition is rewritten in place, so the caller receives the position actually used
        /// rather than the one requested.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            //VA-5496: MECO music should use GSoft adjustment
            if (((TeslaMemory)ParentChannel.ParentMemory).IsMusicMECOMemory())
            {
                // A MECO music memory ties GAverage to GSoft. Both m_position and the event take
                // GSoft's position and the method returns at once, which skips clamping, the
                // parameter writes and the tuning offset update.
                var adjustment = ParentChannel.Adjustments["GSoft"];
                m_position = adjustment.Position;
                e.NewPosition = m_position;
                return;
            }

            var ourChannel = (HIAChannel)ParentChannel;
            var instrument = (HIAInstrument)ourChannel.ParentMemory.ParentInstrument;
            var memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(ourChannel.ParentMemory.MemoryIndex);
            var numberOfChannels = ourChannel.DSPChannels.Length;

                var gAvgAd = (IChannelAdjustment) this;
                var gLoudAdjustment = ourChannel.Adjustments["GLoud"];
                var gAvgPos = gAvgAd.Position;
                var gLoudPos = gLoudAdjustment.Position;
                var deltaDbGAverage = ourChannel.MaxChannelGain + (gAvgAd.Taper[gAvgPos]);
                // This is the absolute GLoud gain: its taper entry added to the channel maximum,
                // e.g. MaxChannelGain 40 and a taper entry of -12 give 28. It stays fixed for
                // every DSP channel below.
                var gLoudFittingValue =
                    ourChannel.MaxChannelGain + gLoudAdjustment.Taper[gLoudPos];

                // The lower bound is found first, and the upper search then starts from that
                // result. The upper search only moves up from its start, at least to GSoft's
                // position, so the final position is never below the lower bound's pick.
                e.NewPosition = LowestGainPositionAvailable(e.NewPosition, instrument, ourChannel);
                e.NewPosition = HighestGainPositionAvailable(e.NewPosition, instrument, ourChannel);

                deltaDbGAverage = ourChannel.MaxChannelGain + (Taper[e.NewPosition]);
                for (var ii = 0; ii < numberOfChannels; ++ii)
                {
                    // We haven't changed the parameter value since we only want to change 1 of the parameter values
                    // not the speech, musicStabilityThreshold.
                    instrument.SetParamValue(memoryTypeID, ParamIdentifier.GAvg, ourChannel.DSPChannels[ii].ChannelIndex, deltaDbGAverage, false);
                    var expansionKneepoint = instrument.GetParamValue(memoryTypeID, Engineering.Instrument.ParamIdentifierAcoustic.SpeechExpThresh1, ourChannel.DSPChannels[ii].ChannelIndex); 
                    var thirdKneepoint = instrument.GetParamValue(memoryTypeID, Engineering.Instrument.ParamIdentifierAcoustic.SpeechCompThresh3, ourChannel.DSPChannels[ii].ChannelIndex);
                    // The slope runs from (expansion kneepoint, GAverage gain) to (third
                    // kneepoint, GLoud gain), the same pair the upper search tests. 1 / (slope +
                    // 1) turns it into a ratio: slope -0.5 gives 2, slope -2/3 gives 3 and slope 0
                    // gives 1.
                    var slope = CommonAdjustmentFunctions.CalculateSlope(expansionKneepoint, deltaDbGAverage, thirdKneepoint, gLoudFittingValue);
                    var calculatedSpeechCOmpressionRatio = (1 / (slope + 1));
                    if (double.IsInfinity(calculatedSpeechCOmpressionRatio))
                    {
                        // A slope of exactly -1 makes the denominator zero and the ratio infinite,
                        // so it is rejected rather than written.
                        throw new AudiologyException("The speech compression slope results in a compression ratio of infinity.");
                    }
                    if (calculatedSpeechCOmpressionRatio < 1)
                    {
                        // Ratios below 1 come from slopes above 0 (slope 1 gives 0.5) or below -1
                        // (slope -2 gives -1). Both are floored to 1, so the written ratio is
                        // never less than 1.
                        calculatedSpeechCOmpressionRatio = 1;
                    }
                    instrument.SetParamValue(memoryTypeID, ParamIdentifier.SpeechCompRatio, ourChannel.DSPChannels[ii].ChannelIndex, calculatedSpeechCOmpressionRatio, false);
                }

                // The tuning offsets depend on GAvg, so they are refreshed whenever the memory
                // asks for it, whether or not the position changed.
                if (ourChannel.ParentMemory.ShouldGainChangeForceAdaptiveTuningOffsetUpdate())
                {
                    UpdateAdaptiveTuningOffset();
                }
        }

        /// <summary>
        /// Updates the adaptive tuning offset.
        /// </summary>
        public void UpdateAdaptiveTuningOffset()
        {
            // For every adaptive tuning scenario block and every DSP channel, the scenario's
            // ProClarityGAvgOffset is rebuilt. Star-normal GAvg plus the offset must land on a
            // GAverage taper step inside the clamp bounds and stay at or below the channel's gain
            // limit, unless the star-normal GAvg alone already exceeds it. GAvg, GSoft and GLoud
            // baselines are read from the star-normal memory, not from this channel's memory.
            var ourChannel = (HIAChannel)ParentChannel;
            var instrument = (HIAInstrument)ourChannel.ParentMemory.ParentInstrument;
            var defaultMemoryTypeId = CommonAdjustmentFunctions.GetFirmwareMemory(instrument.FindStarNormalMemoryIndex());
            var gSoftAdjustment = ourChannel.Adjustments["GSoft"];
            var gAvgAdjustment = (IChannelAdjustment)this;

            //Get the gain limit for the processing and tuning channels.  This is different from GAverage!
            var tuningGainLimit = CommonAdjustmentFunctions.GetGainLimitForChannel(ourChannel, instrument, ourChannel.ChannelIndex);
            var productFamily = instrument.Definition.AudiologyInstrumentConfig.ProductFamily;
            var adaptiveTuningScenarioBlocks = CommonAdjustmentFunctions.GetAdaptiveTuningScenarioBlocks(productFamily);
            //Assumes the tuning block has same number of channels as the default block.  
            foreach (MemoryTypeID adaptiveTuningScenario in adaptiveTuningScenarioBlocks)
            {
                foreach (HIAChannelFrequency dspChannel in ourChannel.DSPChannels)
                {
                    var channelIndex = dspChannel.ChannelIndex;
                    var defaultMemoryGAvg = instrument.GetParamValue(defaultMemoryTypeId, ParamIdentifier.GAvg, channelIndex);
                    var tuningMemoryAdaptiveTuningGavgOffset = instrument.GetParamValue(adaptiveTuningScenario, ParamIdentifier.ProClarityGAvgOffset, channelIndex);
                    var originalBlockGavgTotal = defaultMemoryGAvg + tuningMemoryAdaptiveTuningGavgOffset;
                    // The desired offset comes from the shared helper and the per-block
                    // dictionary, not from the offset currently stored in the scenario block.
                    var desiredGavgOffset = TeslaGSoftAdjustment.GetDesiredAdaptiveTuningGTKOffset(_desiredAdaptiveTuningGTKOffsetPerMemoryBlock, instrument, 
                        adaptiveTuningScenario, ParamIdentifier.ProClarityGAvgOffset, channelIndex);

                    //Get the new GAvg
                    var newGAvg = defaultMemoryGAvg + desiredGavgOffset;

                    //If the new sensitivity would be above limit, shift both the tuning GAvg and desieredGavgOffset down.
                    if (newGAvg > tuningGainLimit)
                    {
                        // The offset is cut so the total just meets the limit but never goes
                        // negative. With limit 30, default 25 and desired 8, the offset becomes 5
                        // and the total 30. With default 32 the offset becomes 0 and the total
                        // stays at 32, above the limit.
                        desiredGavgOffset = Math.Max(tuningGainLimit - defaultMemoryGAvg, 0);
                        newGAvg = defaultMemoryGAvg + desiredGavgOffset;
                    }

                    //Find the taper position required to produce the new total GAvg (both default and tuning)
                    var offsetGTKPosition = gAvgAdjustment.Taper.FindNearestPositionForValue(newGAvg - ourChannel.MaxChannelGain);

                    // Lookup the GSoft position required to create a hearing aid response that doesn't decrease with increasing input
                    var originalBlockGSoft = instrument.GetParamValue(adaptiveTuningScenario, ParamIdentifier.ProClarityGSoftOffset, channelIndex);
                    var gSoftDefault = instrument.GetParamValue(defaultMemoryTypeId, ParamIdentifier.GSoft, channelIndex);
                    var gSoftTarget = gSoftDefault + originalBlockGSoft;
                    var gSoftGTKPosition = gSoftAdjustment.Taper.FindNearestPositionForValue(gSoftTarget - ourChannel.MaxChannelGain);

                    // Lookup the GLoud position required to create a hearing aid response that doesn't decrease with increasing input
                    var originalBlockGLoud = instrument.GetParamValue(adaptiveTuningScenario, ParamIdentifier.ProClarityGLoudOffset, channelIndex);
                    var gLoudDefault = instrument.GetParamValue(defaultMemoryTypeId, ParamIdentifier.GLoud, channelIndex);
                    var gLoudTarget = gLoudDefault + originalBlockGLoud;
                    var gLoudGTKPosition = gSoftAdjustment.Taper.FindNearestPositionForValue(gLoudTarget - ourChannel.MaxChannelGain);

                    // The clamp runs on the positions the scenario would produce for GSoft, GLoud
                    // and GAverage, not on the live adjustment positions. The kneepoints still
                    // come from this channel's own memory.
                    var newGTKPosition =
                        LowestGainPositionAvailable(offsetGTKPosition, instrument, ourChannel, gSoftGTKPosition,
                            gLoudGTKPosition, offsetGTKPosition);
                    newGTKPosition = HighestGainPositionAvailable(newGTKPosition, instrument, ourChannel,
                        gSoftGTKPosition, gLoudGTKPosition, offsetGTKPosition);

                    // Snapping to a taper step can move the total away from newGAvg, so the offset
                    // written is derived from the snapped gain.
                    var gTKValue = ourChannel.MaxChannelGain +
                                                  gAvgAdjustment.Taper[newGTKPosition];
                    var newGtkOffset = gTKValue - defaultMemoryGAvg;

                    // This is an exact double comparison. The block is rewritten only when the
                    // snapped total differs from what it already holds, and the local total is
                    // updated so the limit check below sees the new value.
                    if (originalBlockGavgTotal != gTKValue)
                    {
                        instrument.SetParamValue(adaptiveTuningScenario, ParamIdentifier.ProClarityGAvgOffset, channelIndex, newGtkOffset);
                        tuningMemoryAdaptiveTuningGavgOffset = newGtkOffset;
                        originalBlockGavgTotal = defaultMemoryGAvg + tuningMemoryAdaptiveTuningGavgOffset;
                    }
                    // This is a final guard, and it also catches a block that was already over the
                    // limit and left unchanged above. With limit 30, default 25 and a snapped
                    // total of 31, the offset 6 just written is replaced by 5.
                    if (originalBlockGavgTotal > tuningGainLimit)
                    {
                        newGtkOffset = Math.Max(0, tuningGainLimit - defaultMemoryGAvg);
                        instrument.SetParamValue(adaptiveTuningScenario, ParamIdentifier.ProClarityGAvgOffset, channelIndex, newGtkOffset);
                    }

                }
            }
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The base work runs first, then the music adaptation update. That update is skipped
            // when the memory's MusicAdaptation adjustment is not an HIAMusicAdaptationAdjustment.
            base.ChangeThingsThatAffectOtherAdjustments(e);

            var adaptationAdjustment = ParentChannel.ParentMemory.Adjustments[AdjustmentNames.MusicAdaptation] as HIAMusicAdaptationAdjustment;
            if (adaptationAdjustment != null)
                adaptationAdjustment.UpdateGainAdaptation(ParentChannel);

            //only need to enforce adjacent channel constraint on the final setting
            if (e.OldPosition != e.NewPosition)
            {
                // Only a real position change enforces the adjacent-channel constraint and asks
                // GSoft and GLoud to refresh their tuning offsets. GAverage refreshes its own
                // offsets in ChangeThingsThatAffectMyself. Adjustments that do not implement
                // ISetAdaptiveTuningOffsets are skipped by the null-conditional calls.
                ApplyAdjacentChannelConstraint(e.NewPosition);
                if (ParentChannel.ParentMemory.ShouldGainChangeForceAdaptiveTuningOffsetUpdate())
                {
                    //GSoft, GLoud, and GAvg cooperate to make the approrpiate TK
                    (ParentChannel.Adjustments["GSoft"] as ISetAdaptiveTuningOffsets)?.UpdateAdaptiveTuningOffset();
                    (ParentChannel.Adjustments["GLoud"] as ISetAdaptiveTuningOffsets)?.UpdateAdaptiveTuningOffset();
                }
            }
        }

        /// <summary>
        /// This is handed to the adjacent-channel enforcer as a callback, and the sign of offset
        /// picks which siblings are checked. Positive always checks GSoft, preceded by GLoud when
        /// the channel's GAverage sits at GLoud's position. Negative always checks GLoud, preceded
        /// by GSoft when GAverage sits at GSoft's position. Zero returns an empty list.
        /// </summary>
        private static IList<IChannelAdjustment> GetConstrainingAdjustments(IChannel teslaChannel, int offset)
        {
            var gAverage = teslaChannel.Adjustments["GAverage"];
            var gSoft = teslaChannel.Adjustments["GSoft"];
            var gLoud = teslaChannel.Adjustments["GLoud"];
            var constraints = new List<IChannelAdjustment>();
            // if raising GAC we need to check GSoft and GLoud for constraint violation
            if (offset > 0)
            {
                // if GSoft == GAverage, we need to check GLoud too (Tatra's rule stated GLoud == GSoft > = GAverage)
                if (gAverage.Position == gLoud.Position)
                {
                    constraints.Add(gLoud);
                }

                constraints.Add(gSoft);
            }
            // if lowering GAC we need to check GSoft & GLoud for constraint violation
            else if (offset < 0)
            {
                // if GLoud == GAverage, we need to check GSoft too
                if (gAverage.Position == gSoft.Position)
                {
                    constraints.Add(gSoft);
                }

                constraints.Add(gLoud);
            }
            return constraints;
        }

        protected override bool ExternalCancelAdjustment(int newPositionValue)
        {
            // A cancel from the base class stands. Otherwise the attempt is clamped as in
            // ChangeThingsThatAffectMyself, and the change is cancelled when the clamped position
            // equals the current m_position. For example, current 10 and request 12 clamped back
            // to 10 would move nothing.
            var retValue = base.ExternalCancelAdjustment(newPositionValue);
            if (!retValue)
            {
                var currentChannel = (HIAChannel)ParentChannel;
                var currentInstrument = (HIAInstrument)currentChannel.ParentMemory.ParentInstrument;
                var allowableLowestPosition = LowestGainPositionAvailable(newPositionValue, currentInstrument,
                    currentChannel);
                var allowable = HighestGainPositionAvailable(allowableLowestPosition, currentInstrument, currentChannel);
                if (allowableLowestPosition > allowable)
                {
                    // Canceling the new position if the bounds are reversed which will cause a system lockup
                    retValue = true;
                }
                else
                {
                    retValue = allowable == m_position;
                }
            }
            return retValue;
        }


        /// <summary>
        /// Wraps the private search with the live GSoft, GLoud and GAverage positions.
        /// </summary>
        protected override int LowestGainPositionAvailable(int attemptPosition, HIAInstrument currentInstrument,
            HIAChannel channel)
        {
            var gSoftAdjustment = channel.Adjustments["GSoft"];
            var myAdjustment = (IChannelAdjustment)this;
            var gLoudAdjustment = channel.Adjustments["GLoud"];
            return LowestGainPositionAvailable(attemptPosition, currentInstrument, channel,
              gSoftAdjustment.Position, gLoudAdjustment.Position, myAdjustment.Position);
        }

        /// <summary>
        /// The quirk for Tesla is that we can't give 
        /// the lowerst gain for a given input when the GSoftRefers value is outside of allowable bounds.
        /// </summary>
        private int LowestGainPositionAvailable(int attemptPosition, HIAInstrument currentInstrument,
            HIAChannel channel, int softAdjustmentPosition, int loudAdjustmentPosition, int averageAdjustmentPosition)
        {
            //We have to look at all the possibilities
            //in some cases we have to move GAV up to the very top to accomodate TK's being too close for certain inputs (like 80)
            //in other cases we don't go to very top, we just go to something that makes sure we don't violate restrictions (like 30)
            int minAllowedPosition = int.MaxValue;

            var memory = CommonAdjustmentFunctions.GetFirmwareMemory(channel.ParentMemory.MemoryIndex);

            var gSoftAdjustment = channel.Adjustments["GSoft"];
            var gSoftTaperVal = channel.MaxChannelGain + gSoftAdjustment.Taper[softAdjustmentPosition];
            var gAverAdjustment = (IChannelAdjustment)this;
            var gAverTaperVal = channel.MaxChannelGain + gAverAdjustment.Taper[averageAdjustmentPosition];
            var gLoudAdjustment = channel.Adjustments["GLoud"];
            var channelCount = channel.DSPChannels.Length;
            // Each DSP channel is searched separately and the smallest position found is returned.
            // With no DSP channels the result stays int.MaxValue.
            for (var chanCounter = 0; chanCounter < channelCount; ++chanCounter)
            {
                var expansionKneepoint = currentInstrument.GetParamValue(memory, Engineering.Instrument.ParamIdentifierAcoustic.SpeechExpThresh1, channel.DSPChannels[chanCounter].ChannelIndex);
                var lowerKneepoint = currentInstrument.GetParamValue(memory, Engineering.Instrument.ParamIdentifierAcoustic.SpeechCompThresh1, channel.DSPChannels[chanCounter].ChannelIndex);

                // Near-equal expansion and lower compression thresholds leave no span to take the
                // slope over, so the configuration is rejected rather than searched.
                if (Math.Abs(expansionKneepoint - lowerKneepoint) < 0.1)
                {
                    throw new AudiologyException(String.Format(CultureInfo.InvariantCulture,
                           "GAverage expected compression threshold {0} to be 15 db > expansion threshold {1} for channel {2} in memory {3}, PF {4} Style {5} CFP {6} Mtx {7}",
                          expansionKneepoint,
                          lowerKneepoint,
                          channel.ChannelIndex,
                          channel.ParentMemory.MemoryIndex, channel.ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily, channel.ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.Style, channel.ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID, channel.ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.Matrix.ToString()));
                }

                //clocking down we wouldn't want to go above the GSoft refers to normally (the preserve constraint)
                //just so we don't have to iterate more
                if (attemptPosition >= loudAdjustmentPosition)
                {
                    // Capping at GLoud's position changes attemptPosition itself, so the cap also
                    // holds for later DSP channels.
                    attemptPosition = loudAdjustmentPosition;
                }
                int iCounter;
                int actualPosition = attemptPosition;
                // Walks down until GAverage is within 0.1 of GSoft's gain, or until the slope from
                // (lower kneepoint, GSoft gain) to (expansion kneepoint, GAverage gain) reaches
                // -2/3. If neither happens the result is position 0, and a negative start is
                // returned unchanged.
                for (iCounter = attemptPosition; iCounter >= 0; --iCounter)
                {
                    gAverTaperVal = channel.MaxChannelGain + (Taper[iCounter]);
                    actualPosition = iCounter;
                    // If adjustment is close step as close as possible.
                    if (Math.Abs(gAverTaperVal - gSoftTaperVal) < 0.1)
                        break;

                    // stop once the slope is above -2/3
                    var slope =
                        CommonAdjustmentFunctions.CalculateSlope(lowerKneepoint, gSoftTaperVal,
                            expansionKneepoint, gAverTaperVal);

                    // -2/3 is the slope that 1 / (slope + 1) turns into a ratio of 3. The 0.000001
                    // tolerance lets a slope equal to -2/3 within rounding count as reached.
                    if (slope > -2 / 3.0 || Math.Abs(slope - (-2 / 3.0)) < .000001)
                    {
                        break;
                    }
                }
                if (actualPosition < minAllowedPosition)
                {
                    minAllowedPosition = actualPosition;
                }
            }
            return minAllowedPosition;
        }

        /// <summary>
        /// Wraps the private search with the live GSoft, GLoud and GAverage positions.
        /// </summary>
        protected override int HighestGainPositionAvailable(int attemptPosition, HIAInstrument currentInstrument,
            HIAChannel channel)
        {
            var gSoftAdjustment = channel.Adjustments["GSoft"];
            var myAdjustment = (IChannelAdjustment)this;
            var gLoudAdjustment = channel.Adjustments["GLoud"];
            return HighestGainPositionAvailable(attemptPosition, currentInstrument, channel,
                gSoftAdjustment.Position, gLoudAdjustment.Position, myAdjustment.Position);
        }

        /// <summary>
        /// Provide the highest possible gain allowable  (based on TK)
        /// </summary>
        /// <param name="attemptPosition">Gain level attempt</param>
        /// <returns>Gain level allowed</returns>
        private int HighestGainPositionAvailable(int attemptPosition, HIAInstrument currentInstrument,
            HIAChannel channel, int softAdjustmentPosition, int loudAdjustmentPosition, int averageAdjustmentPosition)
        {
            // Starting at Int32.MaxValue lets the first DSP channel set the bound. With no DSP
            // channels that value is returned.
            var minAllowedPosition = Int32.MaxValue;
            var memory = CommonAdjustmentFunctions.GetFirmwareMemory(channel.ParentMemory.MemoryIndex);

            var gSoftAdjustment = channel.Adjustments["GSoft"];
            var gAverAdjustment = (IChannelAdjustment)this;
            var gLoudAdjustment = channel.Adjustments["GLoud"];
            var gSoftTaperVal = channel.MaxChannelGain + gSoftAdjustment.Taper[softAdjustmentPosition];
            var gAverTaperVal = channel.MaxChannelGain + gAverAdjustment.Taper[averageAdjustmentPosition];
            var gLoudTaperVal = channel.MaxChannelGain + gLoudAdjustment.Taper[loudAdjustmentPosition];
            var channelCount = channel.DSPChannels.Length;
            for (var chanCounter = 0; chanCounter < channelCount; ++chanCounter)
            {
                var thirdKneepoint = currentInstrument.GetParamValue(memory, Engineering.Instrument.ParamIdentifierAcoustic.SpeechCompThresh3, channel.DSPChannels[chanCounter].ChannelIndex);
                var secondKneepoint = currentInstrument.GetParamValue(memory, Engineering.Instrument.ParamIdentifierAcoustic.SpeechExpThresh1, channel.DSPChannels[chanCounter].ChannelIndex);
                // This is the same near-equal rejection as in the lower search, here between the
                // third compression threshold and the expansion threshold that the slope spans.
                if (Math.Abs(thirdKneepoint - secondKneepoint) < 0.1)
                {
                    throw new AudiologyException(String.Format(CultureInfo.InvariantCulture,
                           "GAverage expected 3rd Threshold Kneepoint {0} to be 15 db > 2nd Threshold Kneepoint {1} for channel {2} in memory {3}, PF {4} Style {5} CFP {6} Mtx {7}",
                          thirdKneepoint,
                          secondKneepoint,
                          channel.ChannelIndex,
                          channel.ParentMemory.MemoryIndex, channel.ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily, channel.ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.Style, channel.ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID, channel.ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.Matrix.ToString()));
                }

                //clocking up we wouldn't want to go below the Soft Adjustment normally (the preserve constraint)
                //just so we don't have to iterate more
                if (attemptPosition <= softAdjustmentPosition)
                {
                    // Raising the start to GSoft's position mutates attemptPosition, so the raised
                    // start also applies to later DSP channels.
                    attemptPosition = softAdjustmentPosition;
                }
                int iCounter;
                int actualPosition = attemptPosition;
                // Walks up until GAverage is within 0.01 of GLoud's gain, or until the slope from
                // (expansion kneepoint, GAverage gain) to (third kneepoint, GLoud gain) reaches
                // -2/3. That is the pair ChangeThingsThatAffectMyself turns into SpeechCompRatio,
                // so a stop on slope means a ratio of at most 3. Without a stop the result is the
                // last taper position, and a start at or past Taper.Count is returned unchanged.
                for (iCounter = attemptPosition; iCounter < Taper.Count; ++iCounter)
                {
                    gAverTaperVal = channel.MaxChannelGain + (Taper[iCounter]);
                    actualPosition = iCounter;
                    // If adjustment is close step as close as possible.
                    if (Math.Abs(gLoudTaperVal - gAverTaperVal) < .01)
                        break;

                    var slope =
                       CommonAdjustmentFunctions.CalculateSlope(secondKneepoint, gAverTaperVal,
                           thirdKneepoint, gLoudTaperVal);

                    if (slope > -2 / 3.0 || Math.Abs(slope - (-2 / 3.0)) < .000001)
                    {
                        break;
                    }
                }
                // The smallest stop over all DSP channels wins, so the most restrictive channel
                // sets the upper result.
                if (actualPosition < minAllowedPosition)
                    minAllowedPosition = actualPosition;
            }
            return minAllowedPosition;
        }

        /// <summary>
        /// Delegates to the instrument's enforcer with this adjustment's name and
        /// GetConstrainingAdjustments as the callback that chooses which sibling adjustments to
        /// check.
        /// </summary>
        public void ApplyAdjacentChannelConstraint(int constrainingPosition)
        {
            var instrument = (HIAInstrument)ParentChannel.ParentMemory.ParentInstrument;
            instrument.GetAdjacentChannelConstraintEnforcer().EnforceAdjacentChannelConstraint(
                ParentChannel, Name, constrainingPosition, GetConstrainingAdjustments);
        }
    }
}

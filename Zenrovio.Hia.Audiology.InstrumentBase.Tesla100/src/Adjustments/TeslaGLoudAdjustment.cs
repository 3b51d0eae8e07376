/*
 * Derives the GLoud, GSoft and GAverage positions of one channel from the firmware gain
 * parameters, and writes loud gain and compression values back when GLoud moves. Two modes are
 * used, chosen per memory by IsMusicMECOMemory. In music mode the channel's average gain must stay
 * within 10 dB of GainTarget, and the OCL limits also apply. In the other mode each loud-gain
 * position is limited by a compression slope of -2/3 against the GAverage gain, and
 * adjacent-channel constraints are enforced. Positions are always moved without parameter writes
 * first, and parameters are written afterwards only for untrusted syncs. Max/min recalculation is
 * wrapped in model-event suppression and can spread to GSoft and to neighbouring channels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// HIAChannelAdjustment for the HIAGLoud parameter.
    /// </summary>
    public class TeslaGLoudAdjustment : TatraGLoudAdjustment, IMusicChannelAdjustment, IAdjacentChannelConstraintEnforcingAdjustment, IMinMaxRecalculable, ISetAdaptiveTuningOffsets
    {
        //Limit the channel gain (average) to the gain target +/- 10 dB when Music MECO is true.
        internal const double MusicGainLimitFromGainTargetConst = 10.0;

        /// <summary>
        /// With trusted set to true, positions are only derived from the parameters; every
        /// parameter write below is guarded by !trusted, so nothing is written back.
        /// </summary>
        protected override void OnSyncPositionWithParametersForBothGSoftAndGLoud(bool trusted)
        {
            if (IsMusicMECOMemory())
            {
                MusicMECOSyncWithParameters(trusted);
                return;
            }
            SpeechMECOSyncWithParameters(trusted);
        }

        /// <summary>
        /// Synchronizes the GLoud, GSoft and GAverage positions with the channel parameters when Music MECO is active.
        /// </summary>
        /// <param name="trusted"></param>
        private void MusicMECOSyncWithParameters(bool trusted)
        {
            var channel = (HIAChannel)ParentChannel;
            var instrument = (HIAInstrument)channel.ParentMemory.ParentInstrument;
            // Maps the memory index to the firmware memory block that every GetParamValue and
            // SetParamValue call in this method addresses.
            MemoryTypeID memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentChannel.ParentMemory.MemoryIndex);

            HIAChannelAdjustmentBase adjGLoud = this;
            var adjGSoft = (TeslaGSoftAdjustment)ParentChannel.Adjustments["GSoft"];
            var adjGAvg = (HIAChannelAdjustmentBase)ParentChannel.Adjustments["GAverage"];

            // The flag is true when an INonAcousticTargetMatchVariableProvider service is
            // registered, and only then can the music gain-limit search below run.
            var isAdjacentChannelConstraintSuppressed = instrument.ExternalServices.GetService<INonAcousticTargetMatchVariableProvider>() != null;
            // Constraints run only on an untrusted sync, while the memory's gain-control
            // suppressor is inactive and the service above is present.
            var shouldApplyGainControlConstraints = !trusted && !IsGainControlConstraintSuppressed && isAdjacentChannelConstraintSuppressed;

            int numberOfHwChannels = channel.DSPChannels.Length;
            // One vote counter per taper position; each DSP channel adds one vote for the position
            // nearest its value, and VoteOnPosition turns the counts into a single position.
            int[] bins = new int[Taper.Count];

            for (var ch = 0; ch < numberOfHwChannels; ch++)
            {
                var p = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.GAverageLCCgMluss, channel.DSPChannels[ch].ChannelIndex);
                // Taper values are offsets from MaxChannelGain, so the absolute parameter is made
                // relative before the lookup; for example, a parameter of 25 dB with
                // MaxChannelGain 40 looks up -15.
                var normp = p - channel.MaxChannelGain;
                var index = adjGLoud.Taper.FindNearestPositionForValue(normp);
                bins[index]++;
            }

            int mc = CommonAdjustmentFunctions.VoteOnPosition(bins);

            if (adjGLoud.Position != mc)
            {
                // Moves only the position; the matching parameter writes happen further down,
                // after any constraint has adjusted mc.
                adjGLoud.SetPositionInternallyWithoutParameterChanges(mc);
            }

            if (shouldApplyGainControlConstraints)
            {
                // Searches for a GLoud position whose average gain at level 80 lies within plus or
                // minus MusicGainLimitFromGainTarget of GainTarget. GSoft is moved along with it,
                // and the OCL check counts as an extra too-loud condition.
                var gainLoudLimit = MusicMECOSyncGainLimitConstraint(adjGLoud, mc, () => AverageGainForChannel(ParentChannel) - GainTarget,
                                                                     adjGSoft, IsLouderThanMusicMECOOCLLimit);
                if (mc != gainLoudLimit)
                {
                    mc = gainLoudLimit;
                    adjGLoud.SetPositionInternallyWithoutParameterChanges(mc);
                }
            }

            // Absolute loud gain for the chosen position; it is also the floor applied to the
            // soft-gain values read below.
            double sg = Taper[mc] + channel.MaxChannelGain;

            if (!trusted)
            {
                for (var ch = 0; ch < numberOfHwChannels; ch++)
                {
                    instrument.SetParamValue(memoryID, ParamIdentifierAcoustic.GAverageLCCgMluss, channel.DSPChannels[ch].ChannelIndex, sg, false);
                    // In music mode the peak gain factor is fixed at 1.0, while the speech path
                    // derives it from a compression slope.
                    instrument.SetParamValue(memoryID, ParamIdentifierAcoustic.Dsp_USER_KPEAK_GAIN, channel.DSPChannels[ch].ChannelIndex, 1.0, false);
                }
            }
            bins = new int[Taper.Count];
            for (var ch = 0; ch < numberOfHwChannels; ch++)
            {
                var p = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.PCm, channel.DSPChannels[ch].ChannelIndex);
                // PCm values below the loud gain sg are raised to sg before voting, so no channel
                // votes for a GSoft gain under the loud gain.
                p = Math.Max(p, sg); //clip at sg
                p -= channel.MaxChannelGain; //offset
                var index = adjGSoft.Taper.FindNearestPositionForValue(p);
                bins[index]++;
            }
            int posGSoft = CommonAdjustmentFunctions.VoteOnPosition(bins);

            for (var ch = 0; ch < numberOfHwChannels; ch++)
            {
                var thHigh = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.RANGED_CARRY_REGION_LIMIT, channel.DSPChannels[ch].ChannelIndex);
                var thLow = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.RANGED_RAMP_REGION_LIMIT, channel.DSPChannels[ch].ChannelIndex);
                // Thresholds closer than 0.1 dB give no usable slope, so that channel resets the
                // candidate to mc, the GLoud position.
                if (Math.Abs(thHigh - thLow) < 0.1)
                {
                    posGSoft = mc;
                    continue;
                }

                // The candidate carries from one DSP channel to the next, so each channel starts
                // where the previous one ended. The slope is taken between (CARRY limit, this
                // taper's gain at the position) and (RAMP limit, sg).
                posGSoft = IncreaseAdjPositionUntilItHasAValidCompressionSlope(this, -2.0 / 3.0, channel.MaxChannelGain, posGSoft, thLow, sg, thHigh, out double cslope);
            }
            posGSoft = adjGSoft.HighestPositionAllChannelsAgreeOn(posGSoft, true, channel, instrument);

            if (adjGSoft.Position != posGSoft)
            {
                adjGSoft.SetPositionInternallyWithoutParameterChanges(posGSoft);
            }

            // In music mode GAverage is kept on the same position as GSoft.
            if (adjGAvg.Position != posGSoft)
            {
                adjGAvg.SetPositionInternallyWithoutParameterChanges(posGSoft);
            }

            if (shouldApplyGainControlConstraints)
            {
                // A second limit search for GSoft, measured at level 65 against GSoft's own
                // GainTarget, with no partner adjustment and no extra constraint.
                var gainSoftLimit = MusicMECOSyncGainLimitConstraint(adjGSoft, posGSoft,
                                                                     () => TeslaGSoftAdjustment.AverageGainForChannel(ParentChannel, 65) - adjGSoft.GainTarget,
                                                                     null, null);
                if (posGSoft != gainSoftLimit)
                {
                    posGSoft = gainSoftLimit;
                    adjGSoft.SetPositionInternallyWithoutParameterChanges(posGSoft);
                    // GAverage follows GSoft again so the two stay equal after the search.
                    adjGAvg.SetPositionInternallyWithoutParameterChanges(posGSoft);
                }
            }

            var gsg = adjGSoft.Taper[posGSoft] + channel.MaxChannelGain;
            if (!trusted)
            {
                for (var ch = 0; ch < numberOfHwChannels; ch++)
                {
                    // The value returned by the PCm write is reused for PcVm, so both parameters
                    // receive the same value as PCm returned it.
                    gsg = instrument.SetParamValue(memoryID, ParamIdentifierAcoustic.PCm, channel.DSPChannels[ch].ChannelIndex, gsg, false);
                    instrument.SetParamValue(memoryID, ParamIdentifierAcoustic.PcVm, channel.DSPChannels[ch].ChannelIndex, gsg, false);
                }
            }
        }

        /// <summary>
        /// Walks a position one step at a time while a modeled gain difference is outside the
        /// plus-or-minus limit. It steps up when the gain is too loud and down when it is too
        /// quiet. It stops when the gain is within limits, when it crosses from one side to the
        /// other, or when the modeled gain stops changing. It returns the initial position if it
        /// leaves 0..MaxPosition. It always restores the adjustments before returning.
        /// </summary>
        private int MusicMECOSyncGainLimitConstraint(HIAChannelAdjustmentBase adj, int initialPosition, Func<double> gainDiff, HIAAdjustmentBase otherAdj = null, Func<bool> additionalMaxConstraint = null)
        {
            IMemory memory = adj.ParentChannel.ParentMemory;
            IModeledGainResponseProvider generator = ((HIAInstrument)memory.ParentInstrument).GetModeledGainResponseProvider();

            int positionToTest = initialPosition;
            int lastPosition = initialPosition;

            double lastGainDiff = 0.0;

            int? increment = null;
            int iterationCount = 0;

            // The modeled response is reset before the first measurement, so gainDiff reflects the
            // positions as they stand now; it is reset again after each move and after the final
            // restore.
            generator.ResetModeledData(memory.MemoryIndex);
            while (true)
            {
                double diff = gainDiff();
                // The extra constraint can only mark the gain as too loud; isTooLoudOrQuiet,
                // despite its name, means above the maximum limit or flagged by that constraint.
                var isTooLoud = additionalMaxConstraint != null && additionalMaxConstraint();
                var isTooQuiet = IsBelowMinimumGainLimit(diff);
                var isTooLoudOrQuiet = IsAboveMaximumGainLimit(diff) || isTooLoud;

                // Also stops when the difference equals that of the previous pass, meaning the
                // move did not change the modeled gain, unless the extra constraint still reports
                // too loud. On the first pass the comparison is against 0.0.
                if ((!isTooQuiet && !isTooLoudOrQuiet) || (Math.Abs(diff - lastGainDiff) <= double.Epsilon && !isTooLoud))
                {
                    // A successful gain adjustment.  Stop adjusting.
                    break;
                }

                lastGainDiff = diff;
                positionToTest = lastPosition;

                if (increment == null)
                {
                    // This is the first valid increment we have determined, so remember it.
                    // The positive or negative offset is dependent on whether or not we are under or over limit.
                    // For example, it is possible that we are already on the maximum gain limit, in
                    // which case we need to head downwards.
                    increment = isTooLoudOrQuiet ? 1 : -1;
                }

                if (increment.Value == -1 & isTooLoudOrQuiet || increment.Value == 1 & isTooQuiet)
                {
                    // We have crossed the threshold from under limit to over limit or vice versa.  Stop adjusting.
                    break;
                }

                // Example: starting too loud sets the increment to +1; if a later pass finds the
                // gain too quiet, the crossing check above ends the loop before this step.
                lastPosition = lastPosition + increment.Value;

                // Leaving 0..MaxPosition abandons the search and reports the starting position.
                if (lastPosition < 0 || lastPosition > adj.MaxPosition)
                {
                    // Return the initial position.
                    positionToTest = initialPosition;
                    break;
                }

                iterationCount++;

                if (otherAdj != null)
                {
                    // The partner moves without parameter writes, while adj moves with
                    // SetPositionInternally, so the model sees its new gain on the next
                    // measurement.
                    otherAdj.SetPositionInternallyWithoutParameterChanges(lastPosition);
                }

                adj.SetPositionInternally(lastPosition);
                generator.ResetModeledData(memory.MemoryIndex);
            }

            // When any step was taken, both adjustments go back to initialPosition and the model
            // is reset, so the search leaves no trace; the caller then applies the returned
            // position itself.
            if (iterationCount > 0)
            {
                if (otherAdj != null)
                {
                    otherAdj.SetPositionInternallyWithoutParameterChanges(initialPosition);
                }

                adj.SetPositionInternally(initialPosition);
                generator.ResetModeledData(memory.MemoryIndex);
            }

            return positionToTest;
        }

        /// <summary>
        /// Derives the positions in the order GAverage, then GLoud, then GSoft. Each later stage is
        /// clipped against sg, the gain of the voted GAverage position, and the loud stage also
        /// yields the per-channel peak gain factor.
        /// </summary>
        private void SpeechMECOSyncWithParameters(bool trusted)
        {
            var channel = (HIAChannel)ParentChannel;
            var instrument = (HIAInstrument)channel.ParentMemory.ParentInstrument;
            MemoryTypeID memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(channel.ParentMemory.MemoryIndex);

            var adjGLoud = this;
            var adjGAvg = (HIAGAverageAdjustment)channel.Adjustments["GAverage"];
            var adjGSoft = (TeslaGSoftAdjustment)channel.Adjustments["GSoft"];

            int numberOfHwChannels = channel.DSPChannels.Length;
            int[] bins = new int[Taper.Count];

            for (var ch = 0; ch < numberOfHwChannels; ch++)
            {
                // PCm is voted on the GAverage taper to fix mc, the GAverage position.
                var p = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.PCm, channel.DSPChannels[ch].ChannelIndex);
                var normp = p - channel.MaxChannelGain;
                var index = adjGAvg.Taper.FindNearestPositionForValue(normp);
                bins[index]++;
            }

            int mc = CommonAdjustmentFunctions.VoteOnPosition(bins);

            if (adjGAvg.Position != mc)
            {
                adjGAvg.SetPositionInternallyWithoutParameterChanges(mc);
            }

            double sg = adjGAvg.Taper[mc] + channel.MaxChannelGain;
            if (!trusted)
            {
                for (var ch = 0; ch < numberOfHwChannels; ch++)
                {
                    instrument.SetParamValue(memoryID, ParamIdentifierAcoustic.PCm, channel.DSPChannels[ch].ChannelIndex, sg, false);
                }
            }

            bins = new int[Taper.Count];
            for (var ch = 0; ch < numberOfHwChannels; ch++)
            {
                var th = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.GAverageLCCgMluss, channel.DSPChannels[ch].ChannelIndex);

                // Loud gain is capped at sg, so no channel votes for a GLoud gain above the
                // average gain.
                th = Math.Min(th, sg);

                var normp = th - channel.MaxChannelGain;
                var index = adjGLoud.Taper.FindNearestPositionForValue(normp);
                bins[index]++;
            }

            int posGLoud = CommonAdjustmentFunctions.VoteOnPosition(bins);

            var cslopes = new double[numberOfHwChannels];
            for (var ch = 0; ch < numberOfHwChannels; ch++)
            {
                var thHigh = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.RANGED_CARRY_REGION_LIMIT, channel.DSPChannels[ch].ChannelIndex);
                var thLow = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.RANGED_RAMP_REGION_LIMIT, channel.DSPChannels[ch].ChannelIndex);
                if (Math.Abs(thHigh - thLow) < 0.1)
                {
                    // Coincident thresholds reset the candidate to mc, and a slope of 0 gives a
                    // peak gain factor of 1 below.
                    posGLoud = mc;
                    cslopes[ch] = 0.0;
                    continue;
                }

                // Steps the position down from the running candidate until the slope between (RAMP
                // limit, sg) and (CARRY limit, the loud gain at the position) is acceptable;
                // cslopes[ch] keeps the last slope computed for this channel.
                posGLoud = DecreaseGAdjPositionUntilItHasAValidCompressionSlope(this, -2.0 / 3.0, channel.MaxChannelGain, posGLoud, thHigh, sg, thLow, ref cslopes[ch]);
            }

            // With isMusicMECO false this checks the candidate against the GAverage position and
            // slope limit across all DSP channels and keeps the lowest result.
            posGLoud = adjGLoud.LowestPositionAllChannelsAgreeOn(posGLoud, false, channel, instrument);

            if (adjGLoud.Position != posGLoud)
            {
                adjGLoud.SetPositionInternallyWithoutParameterChanges(posGLoud);
            }

            var slg = adjGLoud.Taper[posGLoud] + channel.MaxChannelGain;

            if (!trusted)
            {
                for (var ch = 0; ch < numberOfHwChannels; ch++)
                {
                    instrument.SetParamValue(memoryID, ParamIdentifierAcoustic.GAverageLCCgMluss, channel.DSPChannels[ch].ChannelIndex, slg, false);
                    // Converts the slope into a factor clamped to 1..3. For example, a slope of
                    // -0.5 gives 1/0.5 = 2, -2/3 gives 3, and 0 gives 1.
                    var cslope = 1.0 / (cslopes[ch] + 1.0);
                    cslope = Math.Max(Math.Min(cslope, 3), 1);
                    instrument.SetParamValue(memoryID, ParamIdentifierAcoustic.Dsp_USER_KPEAK_GAIN, channel.DSPChannels[ch].ChannelIndex, cslope, false);
                }
            }

            bins = new int[Taper.Count];
            for (var ch = 0; ch < numberOfHwChannels; ch++)
            {
                var pcvm = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.PcVm, channel.DSPChannels[ch].ChannelIndex);
                // PcVm is raised to at least sg before voting, as in the music path.
                pcvm = Math.Max(pcvm, sg); //clip at sg
                var normp = pcvm - channel.MaxChannelGain;
                var index = adjGSoft.Taper.FindNearestPositionForValue(normp);

                bins[index]++;
            }
            int posg = CommonAdjustmentFunctions.VoteOnPosition(bins);

            for (var ch = 0; ch < numberOfHwChannels; ch++)
            {
                // The GSoft slope uses the FLOOR and CARRY region limits instead of CARRY and
                // RAMP.
                var thHigh = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.RANGED_FLOOR_REGION_LIMIT, channel.DSPChannels[ch].ChannelIndex);
                var thLow = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.RANGED_CARRY_REGION_LIMIT, channel.DSPChannels[ch].ChannelIndex);
                if (Math.Abs(thHigh - thLow) < 0.1)
                {
                    // Coincident thresholds here reset the candidate to mc, the GAverage position.
                    posg = mc;
                    continue;
                }
                posg = IncreaseAdjPositionUntilItHasAValidCompressionSlope(this, -2.0 / 3.0, channel.MaxChannelGain, posg, thLow, sg, thHigh, out double cslope);
            }
            posg = adjGSoft.HighestPositionAllChannelsAgreeOn(posg, false, channel, instrument);
            if (adjGSoft.Position != posg)
            {
                adjGSoft.SetPositionInternallyWithoutParameterChanges(posg);
            }
            var gsg = adjGSoft.Taper[posg] + channel.MaxChannelGain;
            if (!trusted)
            {
                for (var ch = 0; ch < numberOfHwChannels; ch++)
                {
                    instrument.SetParamValue(memoryID, ParamIdentifierAcoustic.PcVm, channel.DSPChannels[ch].ChannelIndex, gsg, false);
                }
            }
        }


        /// <summary>
        /// Increments the position of the gain adjustment to bring the compression slope down within the limit.
        /// </summary>
        /// <param name="gainAdj">The adjustment.</param>
        /// <param name="maxCompressionSlope">The maximum compression slope.</param>
        /// <param name="maxChannelGain">The maximum channel gain.</param>
        /// <param name="x2">The second knee point x coordinate.</param>
        /// <param name="y2">The second knee point y coordinate.</param>
        /// <param name="x1">The first knee point x coordinate.</param>
        /// <param name="positionToStartWith">The position to start with.</param>
        /// <param name="compressionSlope">Upon return, will hold the compression slope found.</param>
        /// <returns>Returns the position for which the compression slope was within the limit.</returns>
        /// <exception cref="AudiologyException">Thrown if the slope was not found.</exception>
        protected static int IncreaseAdjPositionUntilItHasAValidCompressionSlope(HIAChannelAdjustmentBase gainAdj, double maxCompressionSlope, double maxChannelGain, int positionToStartWith, double x2, double y2, double x1, out double compressionSlope)
        {
            int newPosition = positionToStartWith;
            bool theSlopeWasWithinTheExternalCompressionLimit = false;

            do
            {
                var targetSystemGain = gainAdj.Taper[newPosition] + maxChannelGain;

                // Slope between (x1, the gain at the tested position) and (x2, y2).
                compressionSlope = CommonAdjustmentFunctions.CalculateSlope(x1, targetSystemGain, x2, y2);

                // A slope is accepted when it is above the maximum or within 1e-6 of it. With
                // -2/3, a slope of -0.5 is accepted, while -0.7 is rejected and the next higher
                // position is tried.
                if (compressionSlope > maxCompressionSlope || Math.Abs(compressionSlope - maxCompressionSlope) < 1e-6)
                {
                    theSlopeWasWithinTheExternalCompressionLimit = true;
                }
                else
                {
                    newPosition += 1;
                }
            } while (!theSlopeWasWithinTheExternalCompressionLimit && newPosition >= 0);

            if (!theSlopeWasWithinTheExternalCompressionLimit)
            {
                throw new AudiologyException(String.Format(CultureInfo.CurrentCulture, "{0} could not find a valid compression slope between positions {1} and 0. Compression slope is {2}.", gainAdj.Name, positionToStartWith, compressionSlope));
            }

            return newPosition;
        }

        /// <summary>
        /// Moves down from the start position (more gain) until the compression slope from the
        /// first knee point (x1, y1) to (x2, taper gain) is no steeper than the maximum
        /// compression slope: the downward twin of
        /// IncreaseAdjPositionUntilItHasAValidCompressionSlope, whose message it shares.
        /// </summary>
        /// <exception cref="AudiologyException">Thrown if no position down to 0 has a valid slope.</exception>
        protected static int DecreaseGAdjPositionUntilItHasAValidCompressionSlope(HIAChannelAdjustmentBase gainAdj, double maxCompressionSlope, double maxChannelGain, int positionToStartWith, double x2, double y1, double x1, ref double compressionSlope)
        {
            int newPosition = positionToStartWith;
            bool theSlopeWasWithinTheExternalCompressionLimit = false;

            do
            {
                var targetSystemGain = gainAdj.Taper[newPosition] + maxChannelGain;

                // Here the tested position supplies the y value at x2, while (x1, y1) is fixed.
                compressionSlope = CommonAdjustmentFunctions.CalculateSlope(x1, y1, x2, targetSystemGain);

                if (compressionSlope > maxCompressionSlope || Math.Abs(compressionSlope - maxCompressionSlope) < 1e-6)
                {
                    theSlopeWasWithinTheExternalCompressionLimit = true;
                }
                else
                {
                    // Each rejected slope moves one position down; the loop ends when a slope is
                    // accepted or the position passes below 0.
                    newPosition -= 1;
                }
            } while (!theSlopeWasWithinTheExternalCompressionLimit && newPosition >= 0);

            if (!theSlopeWasWithinTheExternalCompressionLimit)
            {
                throw new AudiologyException(String.Format(CultureInfo.CurrentCulture, "{0} could not find a valid compression slope between positions {1} and 0. Compression slope is {2}.", gainAdj.Name, positionToStartWith, compressionSlope));
            }

            return newPosition;
        }


        /// <summary>
        /// The attempted position is constrained before anything is written, and the constrained
        /// value replaces e.NewPosition inside the internal method.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyselfInternal(e, IsMusicMECOMemory());
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Base behaviour runs first, and the Tesla-specific follow-ups come after it.
            base.ChangeThingsThatAffectOtherAdjustments(e);

            bool shouldForceAdaptiveTuningOffsetUpdate = ParentChannel.ParentMemory.ShouldGainChangeForceAdaptiveTuningOffsetUpdate();

            // When the memory asks for it, the adaptive tuning offsets of GAverage and GSoft are
            // refreshed, because a loud-gain change moves the gains their offsets are measured
            // against.
            if (shouldForceAdaptiveTuningOffsetUpdate)
            {
                (ParentChannel.Adjustments["GAverage"] as ISetAdaptiveTuningOffsets)?.UpdateAdaptiveTuningOffset();
                (ParentChannel.Adjustments["GSoft"] as ISetAdaptiveTuningOffsets)?.UpdateAdaptiveTuningOffset();
            }

            var musicAdaptAdj = ParentChannel.ParentMemory.Adjustments["MusicAdaptation"] as HIAMusicAdaptationAdjustment;
            // The music adaptation update runs only when the memory has a MusicAdaptation
            // adjustment of that type; the cast otherwise yields null and the call is skipped.
            musicAdaptAdj?.UpdateGainAdaptation(ParentChannel);                        

            // The adjacent-channel constraint runs only when the position actually changed.
            if (e.OldPosition != e.NewPosition)
            {
                ApplyAdjacentChannelConstraint(e.NewPosition);
            }
        }

        /// <summary>
        /// The offset argument is not used; the method only fits the callback shape that
        /// EnforceAdjacentChannelConstraint takes, and returns this channel's GAverage and GSoft as
        /// the constraining adjustments.
        /// </summary>
        private static IList<IChannelAdjustment> GetConstrainingAdjustments(IChannel teslaChannel, int offset)
        {
            return new List<IChannelAdjustment>
            {
                teslaChannel.Adjustments["GAverage"],
                teslaChannel.Adjustments["GSoft"]
            };
        }

        private void ChangeThingsThatAffectMyselfInternal(AdjustmentPositionChangeAttemptedEventArgs e, bool isMusicMECO)
        {
            var channel = (HIAChannel) ParentChannel;
            var instrument = (HIAInstrument) channel.ParentMemory.ParentInstrument;
            var constrainingPosition = LowestPositionAllChannelsAgreeOn(e.NewPosition, isMusicMECO, channel,
                                                                        instrument);
            // Writing the constrained position back into the event args makes the change land on
            // that position rather than on the one requested.
            e.NewPosition = constrainingPosition;

            SetGainValue(isMusicMECO, channel, constrainingPosition, instrument);
        }

        private void SetGainValue(bool isMusicMECO, HIAChannel channel, int position, HIAInstrument instrument)
        {
            // Converts the taper offset into an absolute loud gain before the parameters are
            // written.
            var loudGain = channel.MaxChannelGain + Taper[position];
            SetGainValue(isMusicMECO, channel, instrument, loudGain);
            bool shouldForceAdaptiveTuningOffsetUpdate = channel.ParentMemory.ShouldGainChangeForceAdaptiveTuningOffsetUpdate();

            if (shouldForceAdaptiveTuningOffsetUpdate)
            {
                UpdateAdaptiveTuningOffset();
            }
        }
        
        /// <summary>
        /// For each adaptive tuning memory block and each DSP channel, recomputes the GTK offset
        /// that is added to the normal memory's loud gain. The offset is limited by the channel
        /// gain limit and by the -2/3 compression slope against the attack gain, which is the
        /// normal PCm plus its TK offset.
        /// </summary>
        public void UpdateAdaptiveTuningOffset()
        {
            var channel = (HIAChannel)ParentChannel;
            var instrument = (HIAInstrument)channel.ParentMemory.ParentInstrument;
            int starNormalMemoryIndex = instrument.FindStarNormalMemoryIndex();
            MemoryTypeID normalMemoryID = CommonAdjustmentFunctions.GetFirmwareMemory(starNormalMemoryIndex);
            var adjGAverage = ParentChannel.Adjustments["GAverage"];
            var adjGSoft = this;
            // This limit comes from GetGainLimitForChannel and is separate from
            // channel.MaxChannelGain, which only converts taper offsets to absolute gains.
            double maxChannelGain = CommonAdjustmentFunctions.GetGainLimitForChannel(channel, instrument, ParentChannel.ChannelIndex);
                     
            foreach (MemoryTypeID adaptiveTuningMemoryID in CommonAdjustmentFunctions.GetAdaptiveTuningScenarioBlocks(instrument.Definition.AudiologyInstrumentConfig.ProductFamily))
            {
                foreach (HIAChannelFrequency hwChannel in channel.DSPChannels)
                {
                    int hwChannelIndex = hwChannel.ChannelIndex;
                    var pcm = instrument.GetParamValue(normalMemoryID, ParamIdentifierAcoustic.GAverageLCCgMluss, hwChannelIndex);
                    var atgOffset = instrument.GetParamValue(adaptiveTuningMemoryID, ParamIdentifierAcoustic.Dsp_DYNTH_GTK_OFFSET, hwChannelIndex);
                    // Current adaptive loud gain: the normal-memory loud gain plus the block's
                    // offset.
                    double currentAtgLoudGta = pcm + atgOffset;

                    //ensure that we don't exceed the limit
                    double limitTKValue = TeslaGSoftAdjustment.GetDesiredAdaptiveTuningGTKOffset(_desiredAdaptiveTuningGTKOffsetPerMemoryBlock, instrument, adaptiveTuningMemoryID, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)ParamIdentifierAcoustic.Dsp_DYNTH_GTK_OFFSET, hwChannelIndex);
                    double desiredLoudGta = pcm + limitTKValue;

                    // Example: pcm 30 and a desired offset of 8 give 38, which is above a limit of
                    // 35, so the offset becomes 5 and the loud gain 35. With pcm 37 the offset
                    // becomes 0, never negative.
                    if (desiredLoudGta > maxChannelGain) // we need to pump things down
                    {
                        limitTKValue = Math.Max(maxChannelGain - pcm, 0); // the limit might vary per device, maintaining the limit as the channel gain limit.
                        desiredLoudGta = pcm + limitTKValue; // reset the updated `DesiredLoudgta`
                    }

                    // adjGSoft refers to this adjustment, so the GLoud taper quantizes the desired
                    // loud gain here.
                    int loudAdjustmentPosition = adjGSoft.Taper.FindNearestPositionForValue(desiredLoudGta - channel.MaxChannelGain);

                    var pcvm = instrument.GetParamValue(normalMemoryID, ParamIdentifierAcoustic.PCm, hwChannelIndex);
                    var tkOffset =
                        instrument.GetParamValue(adaptiveTuningMemoryID, ParamIdentifierAcoustic.Dsp_DYNTH_TK_OFFSET,
                                                 hwChannelIndex);
                    var currentAtkGta = pcvm + tkOffset;
                    var attackAdjustmentPosition = adjGAverage.Taper.FindNearestPositionForValue(currentAtkGta - channel.MaxChannelGain);
                    // The attack gain is quantized to the nearest GAverage taper value and serves
                    // as the fixed point of the slope check.
                    double limitGainTkAttack = adjGAverage.Taper[attackAdjustmentPosition] + channel.MaxChannelGain;

                    int finalCompressionAdjustmentPosition;
                    if (loudAdjustmentPosition > attackAdjustmentPosition)
                    {
                        var th2 = instrument.GetParamValue(normalMemoryID,
                                                           ParamIdentifierAcoustic.RANGED_RAMP_REGION_LIMIT,
                                                           hwChannelIndex);
                        var th1 = instrument.GetParamValue(normalMemoryID,
                                                           ParamIdentifierAcoustic.RANGED_CARRY_REGION_LIMIT,
                                                           hwChannelIndex);


                        // Walks the GLoud position down from the loud position until the slope
                        // between (CARRY limit, attack gain) and (RAMP limit, loud gain) is within
                        // -2/3.
                        finalCompressionAdjustmentPosition = AdjustPositionUpToGetWithinCompressionLimit(
                            loudAdjustmentPosition, channel, this, loudAdjustmentPosition, th2, th1,
                            limitGainTkAttack);
                    }
                    else
                    {
                        // Otherwise the attack position is used directly as the GLoud taper index.
                        finalCompressionAdjustmentPosition = attackAdjustmentPosition;
                        
                    }
                    var newLoudGta = channel.MaxChannelGain +
                                     ((IAdjustment) adjGSoft).Taper[finalCompressionAdjustmentPosition];

                    // The new offset is expressed relative to the normal-memory loud gain pcm.
                    var newDesiredAtgLoudGta = newLoudGta - pcm;
                    
                    // The comparison is exact; the offset is written only when the gain changes,
                    // and the local values are updated so the final check sees what was written.
                    if (currentAtgLoudGta != newLoudGta)
                    {
                        instrument.SetParamValue(adaptiveTuningMemoryID, ParamIdentifierAcoustic.Dsp_DYNTH_GTK_OFFSET,
                                                 hwChannelIndex, newDesiredAtgLoudGta, false);
                        atgOffset = newDesiredAtgLoudGta;
                        currentAtgLoudGta = pcm + atgOffset;
                    }

                    // Final guard: the offset is clamped so that pcm plus offset does not exceed
                    // the limit, and never below 0.
                    if (currentAtgLoudGta > maxChannelGain)
                    {
                        var limitValue = maxChannelGain - pcm;
                        var withinLimitValue = Math.Max(0.0, limitValue);
                        instrument.SetParamValue(adaptiveTuningMemoryID, ParamIdentifierAcoustic.Dsp_DYNTH_GTK_OFFSET, hwChannelIndex, withinLimitValue, false);
                    }
                }
            }
        }

        private static void SetGainValue(bool isMusicMECO, HIAChannel channel, HIAInstrument instrument, double loudGain)
        {
            var adjustment = channel.Adjustments["GAverage"];
            var adjustmentPosition = adjustment.Position;

            // Uses the current GAverage position rather than the parameter value as the fixed
            // point of the slope.
            var gAverageGain = channel.MaxChannelGain + adjustment.Taper[adjustmentPosition];


            int numberOfHwChannels = channel.DSPChannels.Length;

            MemoryTypeID memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(channel.ParentMemory.MemoryIndex);

            double[] cslopes = new double[numberOfHwChannels];
            for (int chan = 0; chan < numberOfHwChannels; chan++)
            {
                if (isMusicMECO) //Tesla extension (GLoud does not set GAverage)
                {
                    instrument.SetParamValue(memoryID, ParamIdentifierAcoustic.GAverageLCCgMluss, channel.DSPChannels[chan].ChannelIndex, loudGain, false);
                    instrument.SetParamValue(memoryID, ParamIdentifierAcoustic.Dsp_USER_KPEAK_GAIN, channel.DSPChannels[chan].ChannelIndex, 1.0, false);
                }
                else
                {
                    var th2 = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.RANGED_RAMP_REGION_LIMIT, channel.DSPChannels[chan].ChannelIndex);
                    var th1 = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.RANGED_CARRY_REGION_LIMIT, channel.DSPChannels[chan].ChannelIndex);

                    // Slope between (CARRY limit, average gain) and (RAMP limit, loud gain).
                    cslopes[chan] = CommonAdjustmentFunctions.CalculateSlope(th1, gAverageGain, th2, loudGain);

                    var cslope = (1.0 / ((cslopes[chan]) + 1.0));

                    // A slope of exactly -1 makes the denominator zero, so the ratio becomes
                    // infinite and the write is refused with an exception.
                    if (double.IsInfinity(cslope))
                    {
                        throw new AudiologyException("The compression slope results in a compression ratio of infinity.");
                    }
                    else if (cslope < 1.0 && System.Math.Abs(1d - cslope) < 0.01)
                    {
                        //avoid values slightly below 1
                        cslope = 1.0;
                    }

                    instrument.SetParamValue(memoryID, ParamIdentifierAcoustic.GAverageLCCgMluss, channel.DSPChannels[chan].ChannelIndex, loudGain, false);
                    instrument.SetParamValue(memoryID, ParamIdentifierAcoustic.Dsp_USER_KPEAK_GAIN, channel.DSPChannels[chan].ChannelIndex, cslope, false);
                }
            }
        }

        private int LowestPositionAllChannelsAgreeOn(int position, bool isMusicMECO, HIAChannel channel,
            HIAInstrument currentInstrument)
        {
            // The loud position is compared with GSoft in music mode and with GAverage otherwise,
            // always using the RAMP limit for loud and the CARRY limit for the other gain.
            var otherAdjustmentCollection = isMusicMECO ? "GSoft" : "GAverage";
            
            var otherGainAdjustment = channel.Adjustments[otherAdjustmentCollection];
            const ParamIdentifier otherThreshold = (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)ParamIdentifierAcoustic.RANGED_CARRY_REGION_LIMIT;
            const ParamIdentifier loudThreshold = (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)ParamIdentifierAcoustic.RANGED_RAMP_REGION_LIMIT;

            var constrainingPosition = CanLoudCompressFurther(position, currentInstrument, channel, otherGainAdjustment,
                                                              loudThreshold, otherThreshold);

            return constrainingPosition;
        }

        private bool ConstrainedCancelAdjustment(int newPositionValue)
        {
            var channel = (HIAChannel)ParentChannel;
            var instrument = (HIAInstrument)channel.ParentMemory.ParentInstrument;
            var isMusicMECO = IsMusicMECOMemory();            

            var constrainingPosition = LowestPositionAllChannelsAgreeOn(newPositionValue, isMusicMECO, channel, instrument);
            
            // The move is cancelled when the constraint pulls the requested position back onto the
            // current one, because the position would not change.
            return constrainingPosition == m_position;
        }

        private bool IsMusicMECOMemory()
        {
            return ParentChannel.ParentMemory.IsMusicMECOMemory();
        }

        protected override bool ExternalCancelAdjustment(int newPositionValue)
        {
            // Base cancellation wins; the Tesla checks run only when the base allows the move and
            // gain-control constraints are not suppressed.
            var result = base.ExternalCancelAdjustment(newPositionValue);

            if (!result && !IsGainControlConstraintSuppressed)
            {
                if (IsMusicMECOMemory())
                {
                    // In music mode a step to a lower position, which is louder, is cancelled when
                    // already at max, and a step to a higher position is cancelled when already at
                    // min.
                    result = (newPositionValue < m_position) ? IsMax : IsMin;
                }

                if (!result)
                {
                    result = ConstrainedCancelAdjustment(newPositionValue);
                }

                if (result && IsMusicMECOMemory())
                {
                    // After a music-mode cancel, this adjustment and GSoft recompute their max and
                    // min flags.
                    RecalculateMinMax(RecalcFlags.Self | RecalcFlags.Tandem);
                }
            }            

            return result;
        }

        /// <summary>
        /// For each DSP channel it finds the lowest acceptable loud position and returns the
        /// smallest of them. An attempt at or below the other adjustment's position yields that
        /// position, and a higher attempt is walked down until the slope against the other gain is
        /// within -2/3.
        /// </summary>
        private int CanLoudCompressFurther(int attemptPosition,
            HIAInstrument currentInstrument, HIAChannel channel, IAdjustment otherGainAdjustment,
            ParamIdentifier loudThresholdParamIdentifier, ParamIdentifier otherThresholdParamIdentifier)
        {
            MemoryTypeID memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(channel.ParentMemory.MemoryIndex);

            var otherGainPosition = otherGainAdjustment.Position;
            var otherGain = channel.MaxChannelGain + otherGainAdjustment.Taper[otherGainPosition];

            // Starts at int.MaxValue so the first channel sets the minimum; a channel with no DSP
            // channels returns int.MaxValue.
            int minimumPosition = int.MaxValue;
            var numberOfChannels = channel.DSPChannels.Length;
            for (var index = 0; index < numberOfChannels; index++)
            {
                var otherThreshold = currentInstrument.GetParamValue(memoryID, otherThresholdParamIdentifier, channel.DSPChannels[index].ChannelIndex);
                var th2 = currentInstrument.GetParamValue(memoryID, loudThresholdParamIdentifier, channel.DSPChannels[index].ChannelIndex);

                int startPosition, newPosition = attemptPosition;

                if (attemptPosition <= otherGainPosition)
                {
                    // Example: attempt 5 with the other position at 8 yields 8, so GLoud does not
                    // end below the other adjustment's position.
                    newPosition = otherGainPosition;
                }
                else
                {
                    startPosition = attemptPosition;

                    newPosition = AdjustPositionUpToGetWithinCompressionLimit(
                    startPosition, channel, this, newPosition, th2, otherThreshold,
                    otherGain);
                }

                if (newPosition < minimumPosition)
                {
                    minimumPosition = newPosition;
                }
            }

            return minimumPosition;
        }

        /// <summary>
        /// Tests positions from startPosition down to 0 and returns the first one whose slope is
        /// within the limit. If none qualifies it returns 0. The incoming newPosition is returned
        /// only when startPosition is negative and the loop does not run.
        /// </summary>
        private static int AdjustPositionUpToGetWithinCompressionLimit(
            int startPosition, HIAChannel channel, IChannelAdjustment adjGLoud, int newPosition, double loudThreshold,
            double otherThreshold, double otherGain)
        {
            for (var testPosition = startPosition; testPosition >= 0; testPosition--)
            {
                newPosition = testPosition;
                var loudGain = channel.MaxChannelGain + adjGLoud.Taper[newPosition];
                var compressionSlope = CommonAdjustmentFunctions.CalculateSlope(otherThreshold, otherGain, loudThreshold,
                                                                                loudGain);
                if (IsSlopeWithinCompressionLimit(compressionSlope))
                {
                    break;
                }
            }

            return newPosition;
        }

        internal static bool IsSlopeWithinCompressionLimit(double slope)
        {
            // Accepts slopes above -2/3 or within 1e-6 of it; for example, -0.6 passes and -0.7
            // fails.
            return (slope > -2.0 / 3.0 || Math.Abs(slope - -2.0 / 3.0) < 0.000001);
        }

        private bool IsAboveMaximumGainLimit(double differenceFromGainTarget)
        {
            // Both limits are inclusive: an average gain of 72 dB against a target of 62 dB gives
            // a difference of exactly 10, which already counts as above the limit.
            return differenceFromGainTarget >= MusicGainLimitFromGainTarget;
        }

        private bool IsBelowMinimumGainLimit(double differenceFromGainTarget)
        {
            return differenceFromGainTarget <= -MusicGainLimitFromGainTarget;
        }

        private static double AverageGainForChannel(IChannel channel)
        {
            // GLoud measures the average at level 80, while the GSoft limit search uses 65.
            return TeslaGSoftAdjustment.AverageGainForChannel(channel, 80);
        }

        protected override void OnRecalculateIsMax()
        {
            var memory = (HIAInstrument)ParentChannel.ParentMemory.ParentInstrument;
            // Model-changed and position-changed events are suppressed while the base recomputes
            // the max flag, and the finally block always ends the suppression, even when the base
            // throws.
            memory.BeginModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);
            try
            {
                base.OnRecalculateIsMax();
            }
            finally
            {
                memory.EndModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);
            }
        }

        protected override void OnRecalculateIsMin()
        {
            var memory = (HIAInstrument)ParentChannel.ParentMemory.ParentInstrument;
            memory.BeginModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);
            try
            {
                base.OnRecalculateIsMin();
            }
            finally
            {
                memory.EndModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);
            }
        }

        protected override void OnForceRecalculateIsMax()
        {
            // The forced variants are what RecalculateMinMax calls in music mode; they get the
            // same event suppression.
            var memory = (HIAInstrument)ParentChannel.ParentMemory.ParentInstrument;
            memory.BeginModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);
            try
            {
                base.OnForceRecalculateIsMax();
            }
            finally
            {
                memory.EndModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);
            }
        }

        protected override void OnForceRecalculateIsMin()
        {
            var memory = (HIAInstrument)ParentChannel.ParentMemory.ParentInstrument;
            memory.BeginModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);
            try
            {
                base.OnForceRecalculateIsMin();
            }
            finally
            {
                memory.EndModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);
            }
        }

        protected override bool IsAdjustmentAtMax()
        {
            // At max when the base says so, when the music gain or OCL limit is reached, or when a
            // one-step move to a lower position would be cancelled externally or by the
            // constraint.
            return base.IsAdjustmentAtMax() || 
                   IsLouderThanMusicMECOGainLimit() || 
                   IsLouderThanMusicMECOOCLLimit() || 
                   IsExternalCancel(-1) || 
                   IsConstrainedCancel(-1);
        }

        protected override bool IsAdjustmentAtMin()
        {
            // At min uses the opposite direction, a one-step move to a higher position, and has no
            // OCL check.
            return base.IsAdjustmentAtMin() || 
                   IsQuieterThanMusicMECOGainLimit() || 
                   IsExternalCancel(1) || 
                   IsConstrainedCancel(1);
        }

        private bool IsLouderThanMusicMECOOCLLimit()
        {
            if (IsGainControlConstraintSuppressed || !IsMusicMECOMemory())
            {
                return false;
            }

            var channel = (HIAChannel) ParentChannel;
            var instrument = (HIAInstrument) ParentChannel.ParentMemory.ParentInstrument;
            var numberOfChannels = channel.DSPChannels.Length;
            var memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(channel.ParentMemory.MemoryIndex);
            // Gain one step louder than now, clamped at position 0; the check asks whether that
            // step would pass the OCL limit.
            var gain = channel.MaxChannelGain + Taper[Math.Max(0, Position - 1)];

            for (var index = 0; index < numberOfChannels; index++)
            {
                var outputLimitLevel = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.RANGED_RAMP_REGION_LIMIT, channel.DSPChannels[index].ChannelIndex);
                var oclLimit = instrument.GetParamValue(memoryID, ParamIdentifierAcoustic.OCLThreshold, channel.DSPChannels[index].ChannelIndex) + instrument.EngineeringInstrument.GetAppliedOCLPlusOffset() ;
                // Example: an OCL threshold of 120 plus an offset of 0 and a RAMP limit of 90
                // allow gain up to 30; a gain of 31 in any DSP channel marks max.
                if (gain > oclLimit - outputLimitLevel)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsLouderThanMusicMECOGainLimit()
        {
            if (IsGainControlConstraintSuppressed || !IsMusicMECOMemory())
            {
                return false;
            }

            var differenceFromGainTarget = AverageGainForChannel(ParentChannel) - GainTarget;
            var limitHasBeenExceeded = IsAboveMaximumGainLimit(differenceFromGainTarget);
            return limitHasBeenExceeded;
        }

        private bool IsQuieterThanMusicMECOGainLimit()
        {
            if (IsGainControlConstraintSuppressed || !IsMusicMECOMemory())
            {
                return false;
            }

            var differenceFromGainTarget = AverageGainForChannel(ParentChannel) - GainTarget;
            var limitHasBeenExceeded = IsBelowMinimumGainLimit(differenceFromGainTarget);
            return limitHasBeenExceeded;
        }
        
        private bool IsExternalCancel(int positionOffset)
        {
            if (IsGainControlConstraintSuppressed || !IsMusicMECOMemory())
            {
                return false;
            }

            var desiredPosition = Position + positionOffset;
            // If EnsureValidNewPosition changes the requested position, the step leaves the valid
            // range and counts as cancelled.
            var testPosition = EnsureValidNewPosition(desiredPosition);

            if (desiredPosition != testPosition)
            {
                return true;
            }

            return base.ExternalCancelAdjustment(testPosition);
        }

        private bool IsConstrainedCancel(int positionOffset)
        {
            if (IsGainControlConstraintSuppressed || !IsMusicMECOMemory())
            {
                return false;
            }

            var desiredPosition = Position + positionOffset;
            var testPosition = EnsureValidNewPosition(desiredPosition);

            if (desiredPosition != testPosition)
            {
                return true;
            }

            var adjGSoft = ParentChannel.Adjustments["GSoft"];

            // The constraint counts only when GSoft is also at its own limit in the same
            // direction: at max for a louder step, at min for a quieter one.
            var needsGSoftLimit = positionOffset < 0 ? adjGSoft.IsMax : adjGSoft.IsMin;

            var result = ConstrainedCancelAdjustment(testPosition) && needsGSoftLimit;
            return result;
        }

        /// <summary>
        /// The Average gain limit from the gain target
        /// </summary>
        public double GainTarget { get; set; }

        /// <summary>
        /// The Average gain on this channel as determined by the parameters
        /// </summary>
        public double AverageGain => AverageGainForChannel(ParentChannel);

        /// <summary>
        /// The music gain limit from gain target. 
        /// </summary>
        public double MusicGainLimitFromGainTarget => MusicGainLimitFromGainTargetConst;
        public void ApplyAdjacentChannelConstraint(int constrainingPosition)
        {            
            // In music mode adjacent channels are not constrained; the gain limits above take
            // their place.
            if (IsMusicMECOMemory())
            {
                return;
            }

            // When Music MECO is not enabled, apply the adjacent channel constraint.
            ((HIAInstrument)ParentChannel.ParentMemory.ParentInstrument)
                .GetAdjacentChannelConstraintEnforcer()
                .EnforceAdjacentChannelConstraint(ParentChannel, Name, constrainingPosition, GetConstrainingAdjustments);
        }

        /// <summary>
        /// Outside music mode the flags are ignored and only this adjustment recomputes its max and
        /// min, without forcing. In music mode Self forces the recompute, Tandem recomputes GSoft,
        /// and Adjacent recomputes GSoft and GLoud of the channel on each side when that channel
        /// exists.
        /// </summary>
        public void RecalculateMinMax(RecalcFlags recalcFlags = RecalcFlags.Self)
        {
            if (!IsMusicMECOMemory())
            {
                OnRecalculateIsMax();
                OnRecalculateIsMin();
                return;
            }

            if ((recalcFlags & RecalcFlags.Self) == RecalcFlags.Self)
            {
                OnForceRecalculateIsMax();
                OnForceRecalculateIsMin();
            }

            if ((recalcFlags & RecalcFlags.Tandem) == RecalcFlags.Tandem)
            {
                RecalculateOther(ParentChannel.Adjustments["GSoft"] as IMinMaxRecalculable);
            }

            if ((recalcFlags & RecalcFlags.Adjacent) == RecalcFlags.Adjacent)
            {
                var channels = ParentChannel.ParentMemory.Channels;
                int channelIndex = ParentChannel.ChannelIndex;

                // The first and last channels have a neighbour on only one side.
                if (channelIndex > 0)
                {
                    RecalculateOther(channels[channelIndex - 1].Adjustments["GSoft"] as IMinMaxRecalculable);
                    RecalculateOther(channels[channelIndex - 1].Adjustments["GLoud"] as IMinMaxRecalculable);
                }

                if (channelIndex + 1 < channels.Count)
                {
                    RecalculateOther(channels[channelIndex + 1].Adjustments["GSoft"] as IMinMaxRecalculable);
                    RecalculateOther(channels[channelIndex + 1].Adjustments["GLoud"] as IMinMaxRecalculable);
                }
            }
        }

        /// <summary>
        /// Null-tolerant, so missing or non-recalculable neighbours are skipped, and it passes only
        /// Self, so the recompute never spreads further.
        /// </summary>
        private void RecalculateOther(IMinMaxRecalculable minMaxRecalculable)
        {
            if (minMaxRecalculable != null)
            {
                minMaxRecalculable.RecalculateMinMax(RecalcFlags.Self);
            }
        }

        /// <summary>
        /// Read on every access from the memory's suppressor, so a change to the suppressor takes
        /// effect at once.
        /// </summary>
        private bool IsGainControlConstraintSuppressed => ParentChannel.ParentMemory.GetGainControlConstraintSuppressor().IsSuppressed;

        /// <summary>
        /// Keyed by adaptive tuning memory block, and passed to GetDesiredAdaptiveTuningGTKOffset
        /// in UpdateAdaptiveTuningOffset; this class never reads it directly.
        /// </summary>
        private readonly Dictionary<MemoryTypeID, double> _desiredAdaptiveTuningGTKOffsetPerMemoryBlock = new Dictionary<MemoryTypeID, double>();
    }
}

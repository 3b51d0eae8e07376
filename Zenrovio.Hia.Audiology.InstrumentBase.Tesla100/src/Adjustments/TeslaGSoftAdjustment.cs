/*
 * Keeps a channel's soft gain consistent with its louder gain adjustments, the firmware and
 * neighbouring channels. When a new position is requested, it is clamped across every DSP
 * frequency of the channel so the soft gain stays at or below the other gain and within the
 * compression limit. The result is written as the SoftGain parameter, and also as SoftGainMusic in
 * a music MECO memory. Moves are then propagated to GAverage, GLoud, music adaptation and adjacent
 * channels. Separately, adaptive tuning offsets are recomputed per scenario block, and IsMax/IsMin
 * are widened by gain-target, external and constrained checks while band adjustments are kept in
 * step under event suppression.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
    using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;

    /// <summary>
    /// Only a music MECO memory turns on the extra gain-target, cancel and tandem recalculation
    /// rules; other memories use the plain soft-threshold limit and the adjacent-channel
    /// constraint.
    /// </summary>
    public class TeslaGSoftAdjustment : TatraDualCompRatioGSoftAdjustment, IMusicChannelAdjustment, IAdjacentChannelConstraintEnforcingAdjustment, IMinMaxRecalculable, ISetAdaptiveTuningOffsets
    {
        private const ModelConsumerType _modelConsumerType = ModelConsumerType.Adjustments;

        /// <summary>
        /// Update the EDFS based on the new position value
        /// </summary>
        /// <param name="e"></param>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {

            // The position actually applied may be lower than the requested one, because the
            // internal helper clamps it against every frequency of the channel before writing
            // firmware values.
            ChangeThingsThatAffectMyselfInternal(e, IsMusicMECOMemory());
        }
        /// <summary>
        /// Changes things that this adjustment affects on other adjustments
        /// </summary>
        /// <param name="e">Event arguments</param>
        /// <remarks> We will need to call base version in this override 
        /// Base will notify Memory adjustments such as 
        /// Music Adaptation and Environment NC adaptation</remarks>
        /// 
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectOtherAdjustments(e);

            // The memory decides whether a gain change must also refresh the adaptive tuning
            // offsets of the other two gain adjustments; the conditional casts skip any adjustment
            // that does not implement the interface.
            if (ParentChannel.ParentMemory.ShouldGainChangeForceAdaptiveTuningOffsetUpdate())
            {
                (ParentChannel.Adjustments["GAverage"] as ISetAdaptiveTuningOffsets)?.UpdateAdaptiveTuningOffset();
                (ParentChannel.Adjustments["GLoud"] as ISetAdaptiveTuningOffsets)?.UpdateAdaptiveTuningOffset();
            }

            HIAMusicAdaptationAdjustment musicAdaptationAdj = ParentChannel.ParentMemory.Adjustments[AdjustmentNames.MusicAdaptation] as HIAMusicAdaptationAdjustment;
            
            // The music adaptation adjustment lives on the memory, not the channel, and may be
            // absent, so its gain adaptation is refreshed only when it exists.
            if (musicAdaptationAdj != null)
            {
                musicAdaptationAdj.UpdateGainAdaptation(ParentChannel);
            }


            // The adjacent-channel constraint is enforced only on a real move, so a request
            // clamped back to the old position does not disturb neighbouring channels.
            if (e.OldPosition != e.NewPosition)
            {
                ApplyAdjacentChannelConstraint(e.NewPosition);
            }

            // In a music MECO memory the average gain follows the soft gain: GAverage is set to
            // the same position internally.
            if (!IsMusicMECOMemory())
            {
                return;
            }

            HIAChannelAdjustmentBase gAverageAdjustment = ParentChannel.Adjustments["GAverage"] as HIAChannelAdjustmentBase;
            if (gAverageAdjustment != null)
            {
                gAverageAdjustment.SetPositionInternally(e.NewPosition);
            }
            
        }

        /// <summary>
        /// Passed as a callback to the adjacent-channel enforcer, this returns the GAverage and
        /// GLoud adjustments of whichever channel the enforcer asks about.
        /// </summary>
        private static IList<IChannelAdjustment> GetConstrainingAdjustments(IChannel teslaChannel, int offset)
        {
            return new List<IChannelAdjustment>()
            {
                teslaChannel.Adjustments["GAverage"],
                teslaChannel.Adjustments["GLoud"]
            };
        }

        /// <summary>
        /// Clamp first, then write: the firmware soft gain is computed from the clamped position,
        /// never from the raw request.
        /// </summary>
        private void ChangeThingsThatAffectMyselfInternal(AdjustmentPositionChangeAttemptedEventArgs e, bool isMusicMECO)
        {
            HIAChannel channel = (HIAChannel)this.ParentChannel;
            HIAInstrument currentInstrument = (HIAInstrument)ParentChannel.ParentMemory.ParentInstrument;

            int highestPositionAllChannelsAgreeOn = HighestPositionAllChannelsAgreeOn(e.NewPosition,
                isMusicMECO, channel, currentInstrument);
            // Later readers of these event args see the clamped position instead of the requested
            // one.
            e.NewPosition = highestPositionAllChannelsAgreeOn;
            SetGainValue(isMusicMECO, channel, highestPositionAllChannelsAgreeOn, currentInstrument);
        }

        private void SetGainValue(bool isMusicMECO, HIAChannel channel, int position, HIAInstrument instrument)
        {
            // Get the gain of this adjustment by adding the taper value of the position to the max channel gain
            double softGain = channel.MaxChannelGain + Taper[position];
            SetGainValue(isMusicMECO, channel, instrument, softGain);
            // The other gain adjustments' offsets are handled in
            // ChangeThingsThatAffectOtherAdjustments; here only this adjustment's own adaptive
            // tuning offsets are refreshed.
            if (channel.ParentMemory.ShouldGainChangeForceAdaptiveTuningOffsetUpdate())
            {
                UpdateAdaptiveTuningOffset();
            }
        }

        /// <summary>
        /// One channel can span several DSP channels; the same soft gain is written to each
        /// firmware channel index of the memory.
        /// </summary>
        private static void SetGainValue(bool isMusicMECO, HIAChannel channel, HIAInstrument instrument, double softGain)
        {
            // Get number of frequencies within this channel
            int numFreqs = channel.DSPChannels.Length;

            // Get the memory
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(channel.ParentMemory.MemoryIndex);

            for (int i = 0; i < numFreqs; ++i)
            {
                instrument.SetParamValue(memory, ParamIdentifier.SoftGain, channel.DSPChannels[i].ChannelIndex,
                    softGain, false);
                // A music MECO memory keeps a separate music copy of the soft gain, which must
                // match the normal one.
                if (isMusicMECO)
                {
                    instrument.SetParamValue(memory, ParamIdentifier.SoftGainMusic, channel.DSPChannels[i].ChannelIndex,
                        softGain, false);
                }
            }
        }

        /// <summary>
        /// Lazily filled cache of the branded offset for each adaptive tuning block, read through
        /// GetDesiredAdaptiveTuningGTKOffset; the code here only adds entries, so each block's
        /// value is read once per instance.
        /// </summary>
        private readonly Dictionary<MemoryTypeID, double> _desiredAdaptiveTuningGTKOffsetPerMemoryBlock = 
            new Dictionary<MemoryTypeID, double>();

        /// <summary>
        /// Picks which gain adjustment and threshold pair bound the soft gain: GLoud with
        /// CompressionThreshold against MusicMECOCompressionThreshold in a music MECO memory,
        /// otherwise GAverage with SoftThreshold against CompressionThreshold.
        /// </summary>
        internal int HighestPositionAllChannelsAgreeOn(int position, bool isMusicMECO, HIAChannel channel, HIAInstrument currentInstrument)
        {
            string whichGainAdjustmentToLimitWith = isMusicMECO ? "GLoud" : "GAverage";
            IAdjustment whichGainAdjustment = channel.Adjustments[whichGainAdjustmentToLimitWith];
            ParamIdentifier soft = isMusicMECO ? ParamIdentifier.CompressionThreshold : ParamIdentifier.SoftThreshold;
            ParamIdentifier other = isMusicMECO ? ParamIdentifier.MusicMECOCompressionThreshold : ParamIdentifier.CompressionThreshold;
            return CanSoftCompressFurther(position, currentInstrument, channel, whichGainAdjustment, soft, other);
        }

        /// <summary>
        /// Reports whether clamping the requested position lands back on the current one, meaning
        /// the constraint would undo the move completely.
        /// </summary>
        private bool ConstrainedCancelAdjustment(int newPositionValue)
        {
            HIAChannel channel = (HIAChannel)this.ParentChannel;
            HIAInstrument currentInstrument = (HIAInstrument)ParentChannel.ParentMemory.ParentInstrument;
            bool isMusicMemory = IsMusicMECOMemory();
            int newPosition = HighestPositionAllChannelsAgreeOn(newPositionValue, isMusicMemory,
                    channel, currentInstrument);
            return (newPosition == m_position);
        }

        private bool IsMusicMECOMemory()
        {
            return ParentChannel.ParentMemory.IsMusicMECOMemory();
        }

        /// <summary>
        /// Cancels a move when the base cancels it or when the gain constraints forbid it, unless
        /// the memory's gain control constraint suppressor is active.
        /// </summary>
        protected override bool ExternalCancelAdjustment(int newPositionValue)
        {
            bool res = base.ExternalCancelAdjustment(newPositionValue);

            if (!res && !IsGainControlConstraintSuppressed)
            {
                if (IsMusicMECOMemory())
                {
                    // A lower position moves toward max, so it is refused when already at max; a
                    // higher or equal position is refused when at min.
                    if(newPositionValue < m_position)
                    {
                        res = this.IsMax;
                    }
                    else
                    {
                        res = this.IsMin;
                    }
                }

                // Even if the music memory allows the move, it is still refused when clamping
                // would return the same position.
                if(!res)
                {
                    res = ConstrainedCancelAdjustment(newPositionValue);
                }

                // A refused move in a music memory can change the limits of both this adjustment
                // and GLoud, so both recalculate.
                if (res && IsMusicMECOMemory())
                {
                    RecalculateMinMax(RecalcFlags.Self | RecalcFlags.Tandem);
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the most constrained position over all frequencies: the largest per-frequency
        /// candidate wins, starting from int.MinValue so the first candidate is always taken. For
        /// example, candidates 4, 6 and 5 give 6.
        /// </summary>
        private int CanSoftCompressFurther(int position,
            HIAInstrument currentInstrument,
            HIAChannel channel,
            IAdjustment otherGainAdjustment,
            ParamIdentifier softThresholdParamIdentifier,
            ParamIdentifier otherThresholdParamIdentifier)
        {
            /*
             * Find hardware memory
             */
            MemoryTypeID hardwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentChannel.ParentMemory.MemoryIndex);

            /*
             * Assume the worst
             */
            int newPosition = int.MinValue;

            /*
             * Put the interface on a ChannelAdjustment so White/Black List tests pass
             */
            IChannelAdjustment thisChannelAdjustment = this;

            /*
             * Count the number of frequencies in this channel and loop over the frequencies
             */
            int numFreqs = channel.DSPChannels.Length;
            // The other gain adjustment's position and gain do not depend on the frequency; only
            // the two thresholds are read per firmware channel.
            for (int freqIndex = 0; freqIndex < numFreqs; ++freqIndex)
            {
                /*
                 * Get the thresholds for this and the other gain adjustment
                 * as well as the position of the other gain adjustment.
                 */
                double otherThreshold = currentInstrument
                    .GetParamValue(hardwareMemory, otherThresholdParamIdentifier, channel.DSPChannels[freqIndex].ChannelIndex);
                double softThreshold = currentInstrument
                    .GetParamValue(hardwareMemory, softThresholdParamIdentifier, channel.DSPChannels[freqIndex].ChannelIndex);
                int newPositionCandidate = position;
                int otherPosition = otherGainAdjustment.Position;
                double otherGain = channel.MaxChannelGain + otherGainAdjustment.Taper[otherPosition];

                // If the requested position is at or below the other adjustment's position index,
                // the soft gain would be at least as loud, so it is pinned to the other position.
                if (position >= otherPosition)
                {
                    /*
                     * We will always be constrained by the other adjustment if we are louder than it is, by definition
                     */
                    newPositionCandidate = otherPosition;
                }
                else
                {
                    /*
                     * Otherwise, let's see if we exceed MxCR
                     */
                    newPositionCandidate = AdjustPositionDownToGetWithinCompressionLimit(position, channel, 
                        thisChannelAdjustment, newPositionCandidate, softThreshold, otherThreshold, otherGain);
                }

                /*
                 * And if our candidate is more constrained than the one we already have, we take it.
                 */
                if (newPosition < newPositionCandidate)
                {
                    // Larger position indexes are more constrained here, so keeping the maximum
                    // satisfies every frequency at once.
                    newPosition = newPositionCandidate;
                }
            }

            return newPosition;
        }

        /// <summary>
        /// Scans positions upward from startPosition and returns the first whose soft gain gives a
        /// slope that TeslaGLoudAdjustment accepts. If none does, the last taper index is returned;
        /// if startPosition is already past the taper, the passed newPosition comes back unchanged.
        /// Example: with six taper entries and a start of 3, positions 3, 4 and 5 are tried, and if
        /// 4 passes the result is 4.
        /// </summary>
        private static int AdjustPositionDownToGetWithinCompressionLimit(int startPosition, HIAChannel channel,
            IChannelAdjustment adjGSoft, int newPosition, double softThreshold, double otherThreshold, double otherGain)
        {
            for (int i = startPosition; i < adjGSoft.Taper.Count; ++i)
            {
                /*
                 * Walk the position down until we are within MxCR or we run out of positions.
                 */
                newPosition = i;
                double soft = channel.MaxChannelGain + adjGSoft.Taper[newPosition];
                // The slope is measured between the soft point (softThreshold, soft) and the other
                // point (otherThreshold, otherGain).
                if (TeslaGLoudAdjustment.IsSlopeWithinCompressionLimit(CommonAdjustmentFunctions.
                    CalculateSlope(softThreshold, soft, otherThreshold, otherGain)))
                {
                    break;
                }
            }

            // The loop index only grows, so the returned position is never below startPosition
            // when the taper is long enough.
            return newPosition;
        }

        /// <summary>
        /// Recalculates the soft gain offsets of the adaptive tuning scenario blocks so that the adapted soft gain
        /// stays within the compression limit against the average gain and within the gain limit of the channel.
        /// </summary>
        public void UpdateAdaptiveTuningOffset()
        {
            HIAChannel channel = (HIAChannel)ParentChannel;
            HIAInstrument instrument = (HIAInstrument)channel.ParentMemory.ParentInstrument;
            ProductFamily productFamily = instrument.Definition.AudiologyInstrumentConfig.ProductFamily;

            // Current gains and thresholds are always read from the star normal memory, while
            // offsets are read from and written to each scenario block.
            MemoryTypeID starNormalMemory = CommonAdjustmentFunctions.GetFirmwareMemory((instrument as AudiologyInstrumentBase).FindStarNormalMemoryIndex());
            IChannelAdjustment adjGSoft = this as IChannelAdjustment;
            IAdjustment adjGAverage = channel.Adjustments["GAverage"];
            // Every scenario block and frequency is checked against this single channel-wide gain
            // limit.
            double gainLimit = CommonAdjustmentFunctions.GetGainLimitForChannel(channel, instrument, channel.ChannelIndex);
            // For each memory that is updated based on gain changes, we need to update the offset.
            IEnumerable<MemoryTypeID> scenarioBlocks =
                CommonAdjustmentFunctions.GetAdaptiveTuningScenarioBlocks(productFamily);
            // Scenario blocks depend on the product family; each is processed independently for
            // every firmware channel of this channel.
            foreach (MemoryTypeID scenarioBlock in scenarioBlocks)
            {
                foreach (HIAChannelFrequency freq in channel.DSPChannels)
                {
                    int firmwareChannelIndex = freq.ChannelIndex;

                    // Get the offset in the current memory block
                    double offset = instrument.GetParamValue(scenarioBlock,
                        ParamIdentifier.SoftGainAtkLegacyGainOffset, firmwareChannelIndex);
                    double softThreshold = instrument.GetParamValue(starNormalMemory, ParamIdentifier.SoftThreshold,
                        firmwareChannelIndex);
                    // Get the current GST
                    double gst = instrument.GetParamValue(starNormalMemory, ParamIdentifier.SoftGain,
                        firmwareChannelIndex);
                    // Adapted soft gain currently produced by the block: the star normal soft gain
                    // plus the block's legacy offset.
                    double gainAdptd = gst + offset;

                    //Get the branded GTK of the memory block.
                    double desiredGTK = GetDesiredAdaptiveTuningGTKOffset(
                        _desiredAdaptiveTuningGTKOffsetPerMemoryBlock, instrument,
                        scenarioBlock, ParamIdentifier.SoftGainAtkLegacyGainOffset, firmwareChannelIndex);
                    // Apply the delta
                    double gainAdptdAfter = gst + desiredGTK;
                    // Find the position in the gain adjustment. The position we arrive at may land us in a place where
                    // the gain adjustment ratio is falling below the slope - we must prevent this possibility.
                    int gainAdptdAfterAdjPosition = adjGSoft.Taper.FindNearestPositionForValue(gainAdptdAfter - channel.MaxChannelGain);

                    //Also find the compression threshold and the adapted gain of the average gain adjustment
                    double songGT = instrument.GetParamValue(starNormalMemory, ParamIdentifier.CompressionThreshold,
                        firmwareChannelIndex);
                    // The star normal SoftGainMusic plus the block's legacy music offset gives the
                    // target for the average gain adjustment, mapped to its nearest taper
                    // position.
                    double loudGT = instrument.GetParamValue(starNormalMemory, ParamIdentifier.SoftGainMusic,
                        firmwareChannelIndex);

                    double softGainATKOffsetLegacyLN = instrument.GetParamValue(scenarioBlock,
                        ParamIdentifier.SoftGainMusicLegacyGainOffset, firmwareChannelIndex);

                    double gainAdptdAfterLN = loudGT + softGainATKOffsetLegacyLN;
                    int gainAdptdAfterAdjPositionLN = adjGAverage.Taper.FindNearestPositionForValue(gainAdptdAfterLN - channel.MaxChannelGain);

                    // Gain of the average adjustment at that position, used as the upper point
                    // when checking the compression slope.
                    double LNMaxChannelDelta = channel.MaxChannelGain + adjGAverage.Taper[gainAdptdAfterAdjPositionLN];

                    int newPosition;
                    // Same rule as CanSoftCompressFurther: a soft position at or below the average
                    // position index is pinned to it, otherwise it is walked up until the slope is
                    // within the compression limit.
                    if (gainAdptdAfterAdjPosition >= gainAdptdAfterAdjPositionLN)
                    {
                        newPosition = gainAdptdAfterAdjPositionLN; //Soft Gain must be less than Average Gain value.
                    }
                    else
                    {
                        newPosition = AdjustPositionDownToGetWithinCompressionLimit(gainAdptdAfterAdjPosition,
                            channel, adjGSoft, gainAdptdAfterAdjPosition, softThreshold, songGT, LNMaxChannelDelta);
                    }
                    double adjustedMaxChannelDelta = channel.MaxChannelGain + adjGSoft.Taper[newPosition];
                    // The offset that, added to the star normal soft gain, lands exactly on the
                    // chosen taper gain.
                    double newOffset = adjustedMaxChannelDelta - gst;

                    // The block is written only when its current adapted gain differs from the
                    // constrained gain; the local values are updated so the gain limit check below
                    // sees the new offset.
                    if (gainAdptd != adjustedMaxChannelDelta)
                    {
                        instrument.SetParamValue(scenarioBlock, ParamIdentifier.SoftGainAtkLegacyGainOffset, 
                            firmwareChannelIndex, newOffset, false);

                        offset = newOffset;
                        gainAdptd = gst + offset;
                    }

                    /*
                     * If the scenario block is out of bounds, then drop each parameter back by an amount commensurate with being just 
                     * inside the gain limit.
                     */
                    if (gainAdptd > gainLimit)
                    {
                        // Over the limit, the legacy offset is set to just reach the limit and the
                        // other two offsets drop by the same excess, each floored at 0. Example:
                        // gst 20, offset 8, limit 25 gives delta 5 and excess 3, so the legacy
                        // offset becomes 5, a music offset of 4 becomes 1, and an ATK offset of 2
                        // becomes 0.
                        double delta = gainLimit - gst;
                        double amountParamOverBrandingValue = offset - delta;
                        double softGainATKOffset = instrument.GetParamValue(scenarioBlock, ParamIdentifier.SoftGainAtkGainOffset, firmwareChannelIndex);

                        double newSoftGainATKOffsetLegacy = Math.Max(0, delta);
                        double newSoftGainATKOffsetLegacyLN = Math.Max(0, softGainATKOffsetLegacyLN - amountParamOverBrandingValue);
                        double newSoftGainATKOffset = Math.Max(0, softGainATKOffset - amountParamOverBrandingValue);

                        instrument.SetParamValue(scenarioBlock, ParamIdentifier.SoftGainAtkLegacyGainOffset, firmwareChannelIndex, newSoftGainATKOffsetLegacy, false);
                        instrument.SetParamValue(scenarioBlock, ParamIdentifier.SoftGainMusicLegacyGainOffset, firmwareChannelIndex, newSoftGainATKOffsetLegacyLN, false);
                        instrument.SetParamValue(scenarioBlock, ParamIdentifier.SoftGainAtkGainOffset, firmwareChannelIndex, newSoftGainATKOffset, false);

                    }
                }
            }
        }

        /// <summary>
        /// The cache key is the block alone, so the branding value read for the first channel index
        /// requested on a block is returned for every later call on that block, whatever the
        /// channel index or parameter.
        /// </summary>
        internal static double GetDesiredAdaptiveTuningGTKOffset(
            Dictionary<MemoryTypeID, double> desiredAdaptiveTuningGTKOffsetPerMemoryBlock,
            HIAInstrument hiaInstrument, MemoryTypeID adaptiveTuningBlock,
            ParamIdentifier paramId, int firmwareChannelIndex)
        {
            if (!desiredAdaptiveTuningGTKOffsetPerMemoryBlock.ContainsKey(adaptiveTuningBlock))
            {
                desiredAdaptiveTuningGTKOffsetPerMemoryBlock[adaptiveTuningBlock] =
                    CommonAdjustmentFunctions.GetBrandingValueForParameter(hiaInstrument,
                        adaptiveTuningBlock, paramId, firmwareChannelIndex);
            }
            return desiredAdaptiveTuningGTKOffsetPerMemoryBlock[adaptiveTuningBlock];
        }

        /// <summary>
        /// Inclusive on both bounds: with the limit of 10, a difference of exactly 10 counts as at
        /// max and exactly -10 as at min.
        /// </summary>
        private bool IsAboveMaximumGainLimit(double differenceFromGainTarget)
        {
            return differenceFromGainTarget >= MusicGainLimitFromGainTarget;
        }

        private bool IsBelowMinimumGainLimit(double differenceFromGainTarget)
        {
            return differenceFromGainTarget <= -MusicGainLimitFromGainTarget;
        }

        /// <summary>
        /// Uses a fixed input level of 65, shared by the gain limit checks and AverageGain.
        /// </summary>
        private static double AverageGainForChannel(IChannel channel)
        {
            return AverageGainForChannel(channel, 65);
        }

        /// <summary>
        /// Averages the modeled 2cc response of the channel's memory at the given level over the
        /// channel's low-to-high frequency range.
        /// </summary>
        internal static double AverageGainForChannel(IChannel channel, int level)
        {
            return ((AudiologyInstrumentBase)(HIAInstrument)channel.ParentMemory.ParentInstrument)
                .GetModeledGainResponseProvider()
                .GetModeled2ccResponse(channel.ParentMemory.MemoryIndex, level)
                .GetValuesInFrequencyRange(channel.LowFrequency, channel.HighFrequency).Average();
        }

        /// <summary>
        /// Allowed distance in either direction between the channel's average gain and GainTarget
        /// in a music MECO memory. For example, an average of 72 with a target of 60 differs by 12
        /// and counts as at max.
        /// </summary>
        public double MusicGainLimitFromGainTarget => 10;
        /// <summary>
        /// Read by the music MECO gain limit checks; the code here never sets it.
        /// </summary>
        public double GainTarget { get; set; }

        protected override void OnRecalculateIsMax()
        {

            HIAInstrument instrument = (HIAInstrument)ParentChannel.ParentMemory.ParentInstrument;

            // Model-changed and position-changed events for this memory are held back while the
            // limit is recalculated; the finally block always ends the suppression, even if
            // recalculation throws.
            instrument.BeginModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);

            try
            {

                bool originalIsMax = IsMax;

                base.OnRecalculateIsMax();
                // Band adjustments are forced to recompute only when this adjustment's IsMax
                // actually flipped.
                if (originalIsMax != IsMax)
                {
                    CallOnApplicableBands(b => b.ForceRecalculateIsMax());
                }
            }
            finally
            {
                instrument.EndModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);
            }
        }

        /// <summary>
        /// Mirrors OnRecalculateIsMax for the min limit, under the same event suppression.
        /// </summary>
        protected override void OnRecalculateIsMin()
        {

            HIAInstrument instrument = (HIAInstrument)ParentChannel.ParentMemory.ParentInstrument;

            instrument.BeginModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);

            try
            {

                bool originalIsMin = IsMin;

                base.OnRecalculateIsMin();
                if (originalIsMin != IsMin)
                {
                    CallOnApplicableBands(b => b.ForceRecalculateIsMin());
                }
            }
            finally
            {
                instrument.EndModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);
            }
        }

        /// <summary>
        /// Forced variant used by RecalculateMinMax in music memories; it propagates a flip to
        /// bands the same way.
        /// </summary>
        protected override void OnForceRecalculateIsMax()
        {

            HIAInstrument instrument = (HIAInstrument)ParentChannel.ParentMemory.ParentInstrument;

            instrument.BeginModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);

            try
            {

                bool originalIsMax = IsMax;

                base.OnForceRecalculateIsMax();
                if (originalIsMax != IsMax)
                {
                    CallOnApplicableBands(b => b.ForceRecalculateIsMax());
                }
            }
            finally
            {
                instrument.EndModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);
            }
        }

        /// <summary>
        /// Forced min counterpart, with the same suppression and band propagation.
        /// </summary>
        protected override void OnForceRecalculateIsMin()
        {

            HIAInstrument instrument = (HIAInstrument)ParentChannel.ParentMemory.ParentInstrument;

            instrument.BeginModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);

            try
            {

                bool originalIsMin = IsMin;

                base.OnForceRecalculateIsMin();
                if (originalIsMin != IsMin)
                {
                    CallOnApplicableBands(b => b.ForceRecalculateIsMin());
                }
            }
            finally
            {
                instrument.EndModelChangedAndAdjPosChangedEventSuppression(ParentChannel.ParentMemory.MemoryIndex);
            }
        }
        /// <summary>
        /// Runs the action on each band the channel contains; a null parent channel means nothing
        /// happens, and each contained band is cast to HIABandAdjustment by the foreach.
        /// </summary>
        private void CallOnApplicableBands(Action<HIABandAdjustment> bandMethod)
        {
            HIAChannel channel = (HIAChannel)this.ParentChannel;
            if (channel != null)
            {
                var cmdBands = channel.GetContainedBands();

                foreach (HIABandAdjustment band in cmdBands)
                {
                    bandMethod(band);
                }
            }
        }
        /// <summary>
        /// Moving toward max means decreasing the position, so the cancel probes test one position
        /// lower.
        /// </summary>
        protected override bool IsAdjustmentAtMax()
        {
            return base.IsAdjustmentAtMax()
                || IsLouderThanMusicMECOGainLimit()
                || IsExternalCancel(-1)
                || IsConstrainedCancel(-1);
        }
        /// <summary>
        /// Moving toward min means increasing the position, so the cancel probes test one position
        /// higher.
        /// </summary>
        protected override bool IsAdjustmentAtMin()
        {
            return base.IsAdjustmentAtMin()
                || IsQuieterThanMusicMECOGainLimit()
                || IsExternalCancel(1)
                || IsConstrainedCancel(1);
        }
        private bool IsLouderThanMusicMECOGainLimit()
        {
            if (IsGainControlConstraintSuppressed || !IsMusicMECOMemory())
            {
                return false;
            }

            // Compares the modeled average gain against GainTarget; the check only applies in a
            // music MECO memory without constraint suppression.
            double differenceFromGainTarget = AverageGainForChannel(ParentChannel) - GainTarget;
            return IsAboveMaximumGainLimit(differenceFromGainTarget);
        }

        private bool IsQuieterThanMusicMECOGainLimit()
        {
            if (IsGainControlConstraintSuppressed || !IsMusicMECOMemory())
            {
                return false;
            }

            double differenceFromGainTarget = AverageGainForChannel(ParentChannel) - GainTarget;
            return IsBelowMinimumGainLimit(differenceFromGainTarget);
        }

        /// <summary>
        /// Probes whether moving by positionOffset would be cancelled externally, treating an
        /// invalid or rejected position as being at the limit.
        /// </summary>
        private bool IsExternalCancel(int positionOffset)
        {
            if (IsGainControlConstraintSuppressed || !IsMusicMECOMemory())
            {
                return false;
            }

            int offsetPositionTotest = this.Position + positionOffset;

            int adjustedPosition;
            try
            {
                adjustedPosition = this.EnsureValidNewPosition(offsetPositionTotest);
            }
            catch (Exception)
            {
                // A position that cannot be validated counts as a cancel, so the adjustment
                // reports itself at that limit.
                return true;
            }

            // If validation changed the position, the step cannot be taken as requested and counts
            // as a cancel.
            if (offsetPositionTotest != adjustedPosition)
            {
                return true;
            }
            else
            {
                // Calls the base version rather than this class's override, which itself reads
                // IsMax and IsMin.
                return base.ExternalCancelAdjustment(adjustedPosition);
            }
        }

        /// <summary>
        /// A probe step counts as constrained only if clamping returns the current position and
        /// GLoud is also at its limit in the same direction.
        /// </summary>
        private bool IsConstrainedCancel(int positionOffset)
        {
            if (IsGainControlConstraintSuppressed || !IsMusicMECOMemory())
            {
                return false;
            }

            int offsetPositionTotest = this.Position + positionOffset;
            int adjustedPosition;

            try
            {
                adjustedPosition = this.EnsureValidNewPosition(offsetPositionTotest);
            }
            catch (Exception)
            {
                return true;
            }

            if (offsetPositionTotest != adjustedPosition)
            {
                return true;
            }
            else
            {
                IChannelAdjustment loudnessAdjustment = ParentChannel.Adjustments["GLoud"];
                // A negative offset probes the max side, so GLoud's IsMax is checked; otherwise
                // its IsMin.
                bool isAdjustmentAtRectangularLimit = positionOffset < 0 ? loudnessAdjustment.IsMax : loudnessAdjustment.IsMin;
                return ConstrainedCancelAdjustment(adjustedPosition) && isAdjustmentAtRectangularLimit;
            }
        }
        /// <summary>
        /// Modeled average gain of the channel at the fixed level.
        /// </summary>
        public double AverageGain
        {
            get
            {
                return AverageGainForChannel(ParentChannel);
            }
        }

        /// <summary>
        /// The enforcer receives this adjustment's name, the position and a callback that supplies
        /// the constraining GAverage and GLoud adjustments of any channel.
        /// </summary>
        public void ApplyAdjacentChannelConstraint(int constrainingPosition)
        {
            // In a music MECO memory the soft gain must also respect the soft gain music, so the
            // adjacent-channel constraint is not applied.
            if (IsMusicMECOMemory())
            {
                // Soft gain must consider soft gain music
                return;
            }

            ((HIAInstrument)ParentChannel.ParentMemory.ParentInstrument).GetAdjacentChannelConstraintEnforcer().EnforceAdjacentChannelConstraint(ParentChannel, Name,
                constrainingPosition, GetConstrainingAdjustments);
        }

        /// <summary>
        /// Recalculates the min and max
        /// </summary>
        /// <param name="recalcFlags">Flags used to signal which target combinations to call.</param>
        public void RecalculateMinMax(RecalcFlags recalcFlags = RecalcFlags.Self)
        {
            // Always do this as it doesn't depend on other channels.
            if (!IsMusicMECOMemory())
            {
                // Outside music MECO memories the flags are ignored and only the non-forced
                // recalculation of this adjustment runs.
                OnRecalculateIsMax();
                OnRecalculateIsMin();
                return;
            }

            // Always do this as it doesn't depend on other channels.
            if ((recalcFlags & RecalcFlags.Self) == RecalcFlags.Self)
            {
                // Forced recalculation is used so music memories re-evaluate limits even when
                // nothing else signals a change.
                OnForceRecalculateIsMax();
                OnForceRecalculateIsMin();
            }

            //  Loudness limit value choice depends on gain value.
            if ((recalcFlags & RecalcFlags.Tandem) == RecalcFlags.Tandem)
            {
                // Tandem refreshes this channel's GLoud limits, which depend on the soft gain.
                RecalculateOther(ParentChannel.Adjustments["GLoud"] as IMinMaxRecalculable);
            }

            // Soft gain value chooses from one of the channel's gain and splstopout.
            // Therefore in the adjacent channels, we need to re-run the calc at the same time as this adjustment's.
            if ((recalcFlags & RecalcFlags.Adjacent) == RecalcFlags.Adjacent)
            {
                // Adjacent refreshes GSoft and GLoud on the channels just below and above, with
                // bounds checks at the first and last channel.
                Channels channels = ParentChannel.ParentMemory.Channels;
                int idx = ParentChannel.ChannelIndex;

                if (idx > 0)
                {
                    RecalculateOther(channels[idx - 1].Adjustments["GSoft"] as IMinMaxRecalculable);
                    RecalculateOther(channels[idx - 1].Adjustments["GLoud"] as IMinMaxRecalculable);
                }

                if (idx + 1 < channels.Count)
                {
                    RecalculateOther(channels[idx + 1].Adjustments["GSoft"] as IMinMaxRecalculable);
                    RecalculateOther(channels[idx + 1].Adjustments["GLoud"] as IMinMaxRecalculable);
                }
            }
        }

        /// <summary>
        /// Passes only Self, so a recalculation started here never fans out again to tandem or
        /// adjacent channels; adjustments not implementing the interface are skipped.
        /// </summary>
        private void RecalculateOther(IMinMaxRecalculable minMaxRecalculable)
        {
            if (minMaxRecalculable != null)
            {
                minMaxRecalculable.RecalculateMinMax(RecalcFlags.Self);
            }
        }

        /// <summary>
        /// While suppressed, the gain-target, external-cancel and constrained-cancel checks in this
        /// class all report no constraint.
        /// </summary>
        private bool IsGainControlConstraintSuppressed
        {
            get
            {
                return ParentChannel.ParentMemory.GetGainControlConstraintSuppressor().IsSuppressed;
            }
        }
    }
}

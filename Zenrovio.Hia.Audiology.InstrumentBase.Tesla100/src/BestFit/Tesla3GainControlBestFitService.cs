using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.BestFit;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.BestFit
{
    /// <summary>
    /// Tesla variant of the gain best fit. It moves channel or band adjustments one step at a time,
    /// keeping a move only when the RMS error against the target near that channel does not grow.
    /// </summary>
    public class Tesla3GainControlBestFitService : Tatra3GainControlBestFitService
    {
        // This is the distance of a sibling channel (which gets moved at the same time) to
        // a targeted channel, in units of channel indexes. 2 = 1 band. 
        private const int _SiblingChannelDistance = 2;
        /// <summary>
        /// Model center frequency of each channel, filled on the first RMS calculation and indexed
        /// by channel index from then on.
        /// </summary>
        private int[] _targetMatchFrequencies;

        public Tesla3GainControlBestFitService()
            : base()
        {
            // The default upper limit for target matching is 10000 Hz, and
            // GetModelFrequenciesForChannel never goes above that value.
            _maxHighFrequencyForTargetMatch = 10000;
        }

        /// <summary>
        /// The result is cached per channel index, so a different maxHighFrequency on a later call
        /// has no effect once a channel is in the cache.
        /// </summary>
        protected override int[] GetModelFrequenciesForChannel(IMemory memory, int channelIndex, int maxHighFrequency = 10000)
        {
            if (!m_frequenciesForChannel.ContainsKey(channelIndex))
            {
                var channel = memory.Channels[channelIndex];
                // A low edge on an exact multiple of 100 is moved up by 1 Hz. This keeps a shared
                // edge frequency from being counted in two adjacent channels. For example, a 1000
                // Hz low edge becomes 1001.
                var lowFrequency = (channel.LowFrequency % 100 == 0) ? (channel.LowFrequency + 1) : channel.LowFrequency;
                // The high edge is capped at the channel edge, at maxHighFrequency and at 10000
                // Hz, whichever is lowest.
                var highFrequency = Math.Min(Math.Min(channel.HighFrequency, maxHighFrequency), 10000);
                var freqs = memory.ParentInstrument.Model.FrequencySetProvider.ModeledResponseFrequencies
                    .Where(f => (f >= lowFrequency) && (f <= highFrequency)).ToArray();
                m_frequenciesForChannel.Add(channelIndex, freqs);
            }

            return m_frequenciesForChannel[channelIndex];
        }

        private void DumpCurve(IMemory memory, string description, Curve curveToDump, Curve targetCurve)
        {
            var frequenciesForAllChannels = new List<int>();
            for (var i = 0; i < memory.Channels.Count; i++)
            {
                frequenciesForAllChannels.AddRange(GetModelFrequenciesForChannel(memory, i, _maxHighFrequencyForTargetMatch));
            }

            // The header row is written only with the "Target" curve, so the target must be dumped
            // first to get column headings.
            if (description == "Target")
            {
                var firstLine = new StringBuilder();
                firstLine.Append(",");
                foreach (var f in frequenciesForAllChannels)
                {
                    firstLine.Append(f).Append(",");
                }
                firstLine.Append(",");
                for (var i = 0; i < memory.Channels.Count; i++)
                {
                    firstLine.Append(i).Append(",");
                }

                firstLine.Append("\r\n");
                File.AppendAllText(@"e:\temp\Dump.csv", firstLine.ToString());
            }

            // Write the values for this curve
            var line = new StringBuilder();
            line.Append(description).Append(",");
            foreach (var f in frequenciesForAllChannels)
            {
                line.Append(curveToDump[f]).Append(",");
            }

            // Follow the curve values with the contribution to RMS from each channel.
            if (description != "Target")
            {
                line.Append(",");

                for (var i = 0; i < memory.Channels.Count; i++)
                {
                    var rms = CalculateRMSForChannelWidthPlusSiblings(memory.Channels[i], memory, curveToDump, targetCurve);
                    line.Append(rms).Append(",");
                }
            }

            line.Append("\r\n");
            File.AppendAllText(@"e:\temp\Dump.csv", line.ToString());
        }

        /// <summary>
        /// Calculate the RMS for a channel's width, plus some sibling channels (which will be moved at the same time).
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="memory"></param>
        /// <returns></returns>
        private double CalculateRMSForChannelWidthPlusSiblings(IChannel channel, IMemory memory, Curve responseCurve, Curve targetCurve)
        {
            // The window covers _SiblingChannelDistance channels on each side of the channel,
            // clamped to the valid channel range. For channel 0 of 16 the window is channels 0 to
            // 2.
            var lowChannelIndex = channel.ChannelIndex - _SiblingChannelDistance;
            var highChannelIndex = channel.ChannelIndex + _SiblingChannelDistance;

            lowChannelIndex = Math.Max(lowChannelIndex, 0);
            highChannelIndex = Math.Min(highChannelIndex, memory.Channels.Count - 1);

            var frequencies = new List<int>();
            for (var i = lowChannelIndex; i <= highChannelIndex; i++)
            {
                frequencies.AddRange(GetModelFrequenciesForChannel(memory, i, _maxHighFrequencyForTargetMatch));
            }
            return CalculateRMSForFrequencies(frequencies.ToArray(), memory, responseCurve, targetCurve);
        }

        private double CalculateRMSForAllChannels(IMemory memory, Curve responseCurve, Curve targetCurve)
        {
            var frequenciesForAllChannels = new List<int>();
            for (var i = 0; i < memory.Channels.Count; i++)
            {
                frequenciesForAllChannels.AddRange(GetModelFrequenciesForChannel(memory, i, _maxHighFrequencyForTargetMatch));
            }
            return CalculateRMSForFrequencies(frequenciesForAllChannels.ToArray(), memory, responseCurve, targetCurve);
        }

        /// <summary>
        /// Only channel center frequencies inside the given set take part. The result is the root
        /// of the summed squared dB differences, not a mean, so a wider window gives a larger
        /// value.
        /// </summary>
        private double CalculateRMSForFrequencies(int[] frequencies, IMemory memory, Curve responseCurve, Curve targetCurve)
        {
            // The lazy fill takes its centers from the first memory it sees. Later memories reuse
            // those same centers.
            if (_targetMatchFrequencies == null)
            {
                _targetMatchFrequencies = memory.Channels.Select(c => c.ModelCenterFrequency).ToArray();
            }

            // Filter the passed in frequencies to only the center frequencies
            frequencies = _targetMatchFrequencies.Intersect(frequencies).ToArray();

            double expectedValue;
            var squaredAccumulator = 0.0;
            foreach (var frequency in frequencies)
            {
                // Frequencies missing from the target are skipped. If none match, the result is 0.
                if (targetCurve.TryGetValue(frequency, out expectedValue))
                {
                    squaredAccumulator += Math.Pow(responseCurve[frequency] - expectedValue, 2);
                }
            }
            return Math.Sqrt(squaredAccumulator);
        }

        protected override void SetFittingMDA(IAudiologyInstrument instrument, int Memory)
        {
            // Test mode is switched off only for memory 0. Other memories keep whatever test mode
            // they already have.
            var fittingMda = (IFittingMdaV1)instrument.FittingMDA;
            //Only set test mode off if memory == 0.
            if (fittingMda.AidInTestMode && (Memory == 0))
            {   //Tesla does not support fitting in test mode except for memory 0, Normal
                fittingMda.AidInTestMode = false;
            }
        }

        protected override void FineTuneGain(IAudiologyInstrument ai, int memoryIndex, Curve targetCurve, string adjName, int modelCurveIndex)
        {
            var memory = ai.GetMemory(memoryIndex);
            var adjCollection = new IPositionAdjustment[memory.Channels.Count];
            for (var i = 0; i < memory.Channels.Count; i++)
            {
                adjCollection[i] = memory.Channels[i].Adjustments[adjName];
            }
            int inputLevel;
            // Only the average and loud curve indexes are supported. Any other index throws before
            // anything is moved.
            if (modelCurveIndex == Constants.AVERAGE_LEVEL_INDEX) { inputLevel = 65; }
            else if (modelCurveIndex == Constants.LOUD_LEVEL_INDEX) { inputLevel = 80; }
            else { throw new Exception("This function doesn't know how to handle modelCurveIndex of " + modelCurveIndex); }
            AdjustGainCurveToOptimal(memory, targetCurve, inputLevel, adjCollection);
        }

        protected override void FineTuneBands(IAudiologyInstrument ai, int memoryIndex, Curve targetCurve, int levelIndex)
        {
            var memory = ai.GetMemory(memoryIndex);
            var adjCollection = new IPositionAdjustment[memory.Channels.Count];
            for (var i = 0; i < memory.Channels.Count; i++)
            {
                adjCollection[i] = memory.Bands[i].Adjustment;
            }
            // Bands are indexed by channel index here, so the code assumes the memory has at least
            // as many bands as channels.
            AdjustGainCurveToOptimal(memory, targetCurve, 50, adjCollection);
        }

        /// <summary>
        /// Greedy descent. Each round moves every channel one step toward the target, in groups
        /// spaced 2*distance+1 apart so that no two moved channels share a sibling window. Rounds
        /// repeat while the total RMS keeps falling.
        /// </summary>
        private void AdjustGainCurveToOptimal(IMemory memory, Curve targetCurve, int modelInputLevel, IPositionAdjustment[] adjustmentCollectionToMove)
        {
            // Calculate targeted and sibling indexes
            // 16 channels
            // 2 siblings
            // 16 / 5 = 3.2 -> 4 (width) 4 * 5 = 20
            // 0 -> 0,5,10,15
            var width = (int)Math.Ceiling((double)memory.Channels.Count / (double)(_SiblingChannelDistance * 2 + 1));
            // Group k holds channels k, k+5, k+10, and so on, dropping any index at or above the
            // channel count. With 16 channels the groups are {0,5,10,15}, {1,6,11}, {2,7,12},
            // {3,8,13} and {4,9,14}.
            var targetedChannelIndexes = Enumerable.Range(0, (_SiblingChannelDistance * 2) + 1)
                .Select(begin => Enumerable.Range(0, width).Select(step => begin + (step * ((_SiblingChannelDistance * 2) + 1)))
                .Where(channelIndex => channelIndex < memory.Channels.Count).ToArray())
                .ToArray();

            var modelCalcForRMS = new ModelCalculation(
                memory.ParentInstrument.Model,
                base.ModelCalculationForRMS.CalculationType,
                m_targetMatchingConsumerType,
                memory.MemoryIndex,
                new[] { modelInputLevel })
                {
                    AllowCurveCaching = true
                };
            var responseCurve = modelCalcForRMS.CalculateSingleResult().GetResult();

            var calculate = false;

            var recentRMS = new double[memory.Channels.Count];
            var nextMove = new int[memory.Channels.Count];

            int [] bestAdjustmentPositions = null;
            // This starts just above testDifference so the loop body runs at least once.
            var bestDifferenceForCurve = 1000000.000001;
            var testDifference = 1000000.0;

            // Calculate RMS and adjust until we can't do any better.
            while (testDifference < bestDifferenceForCurve)
            {
                // Save the curent RMS as the best without the next adjustments
                bestDifferenceForCurve = testDifference;
                // Save adjustments as best round
                bestAdjustmentPositions = adjustmentCollectionToMove.Select(adj => adj.Position).ToArray();

                foreach (var sectionOfTargetedChannels in targetedChannelIndexes)
                {
                    // The enforcer may move adjacent channels along with the moved one. The scope
                    // records those moves in AffectedAdjustments so that a rejected move can
                    // reverse its siblings too.
                    using (var undoScope = memory.ParentInstrument.GetAdjacentChannelConstraintEnforcer().BeginUndoableEnforcementScope())
                    {
                        // The response is recomputed only when an earlier group left unrecomputed
                        // changes. This avoids a model calculation per group.
                        if (calculate)
                        {
                            responseCurve = modelCalcForRMS.CalculateSingleResult().GetResult();
                            calculate = false;
                        }

                        // This keeps the pre-move response so it can be reused when every move in
                        // the group is rejected.
                        Curve bestResponseCurveForCurve = responseCurve;

                        foreach (var channelIndexInGroup in sectionOfTargetedChannels)
                        {
                            recentRMS[channelIndexInGroup] = CalculateRMSForChannelWidthPlusSiblings(memory.Channels[channelIndexInGroup], memory, responseCurve, targetCurve);
                            nextMove[channelIndexInGroup] = CalculateChannelNextMovement(responseCurve, targetCurve, channelIndexInGroup);

                            // If the next movement puts the adjustment at it's limit, don't make this adjustment.
                            var oldPosition = adjustmentCollectionToMove[channelIndexInGroup].Position;
                            //Tesla uses PerformIPositionAdjustment because it supports IFineTuningAdjustments
                            PerformIPositionAdjustment(adjustmentCollectionToMove[channelIndexInGroup], nextMove[channelIndexInGroup], memory);
                            // An unchanged position means the adjustment is at a limit. A zero
                            // move marks the channel as not moved, so it is skipped during
                            // evaluation.
                            if (adjustmentCollectionToMove[channelIndexInGroup].Position == oldPosition)
                            {
                                nextMove[channelIndexInGroup] = 0;
                            }
                            else
                            {
                                calculate = true;
                            }
                        }

                        if (calculate)
                        {
                            responseCurve = modelCalcForRMS.CalculateSingleResult().GetResult();
                            calculate = false;
                        }

                        var adjustmentMade = false;
                        // Check the difference in this curve from the target. 
                        // If the new curve is not better than the previous then undo the adjustment.
                        foreach (var channelIndexInGroup in sectionOfTargetedChannels)
                        {
                            // The result of this moved a channel.
                            if (nextMove[channelIndexInGroup] != 0)
                            {
                                // keep the sibling bands the same
                                var currentRMSForChannel = CalculateRMSForChannelWidthPlusSiblings(memory.Channels[channelIndexInGroup], memory, responseCurve, targetCurve);
                                // The move is kept when the RMS is equal or lower. Only a strict
                                // increase undoes it.
                                if (Math.Abs(recentRMS[channelIndexInGroup]) < Math.Abs(currentRMSForChannel))
                                {
                                    // This is a worse curve, move it back.
                                    RestoreAdjustmentAndSiblingsToPreviousPositions(
                                        adjustmentCollectionToMove[channelIndexInGroup],
                                        channelIndexInGroup,
                                        nextMove[channelIndexInGroup],
                                        undoScope.AffectedAdjustments,
                                        memory);
                                    calculate = true;
                                }
                                else
                                {
                                    // This is a better curve, keep it.
                                    recentRMS[channelIndexInGroup] = currentRMSForChannel;
                                    adjustmentMade = true;
                                }
                            }
                        }

                        // If no adjustments were kept then reset to the previous curve.
                        if (!adjustmentMade)
                        {
                            // If every move was reverted, the positions match the saved curve
                            // again, so the model call can be skipped.
                            responseCurve = bestResponseCurveForCurve;
                            calculate = false;
                        }
                    } // end scope
                }

                if (calculate)
                {
                    responseCurve = modelCalcForRMS.CalculateSingleResult().GetResult();
                    calculate = false;
                }

                // This is the total error over all channel centers, and it decides whether another
                // round runs.
                testDifference = CalculateRMSForAllChannels(memory, responseCurve, targetCurve);

            }

            // We made an adjustment last round stop, and it is worse than the previous recent difference.
            if (bestDifferenceForCurve < testDifference)
            {
                // Restore the adjustments to their last good round.
                for (var i = 0; i < adjustmentCollectionToMove.Length; i++)
                {
                    adjustmentCollectionToMove[i].Position = bestAdjustmentPositions[i];
                }
            }
        }

        private int CalculateChannelNextMovement(Curve responseCurve, Curve targetCurve, int channelIndex)
        {
            // This relies on _targetMatchFrequencies already being filled by an earlier RMS
            // calculation.
            var targetFrequency = _targetMatchFrequencies[channelIndex];
            double value;
            if (!targetCurve.TryGetValue(targetFrequency, out value))
            {
                // If the target frequency isn't in the target curve,
                // use the key at or below it.
                var lowerFrequency = 0;
                var responseKeyForFrequencyBelow = targetCurve.GetKeyByIndexLessThanOrEqualTo(targetFrequency);
                if (responseKeyForFrequencyBelow == -1)
                {
                    // Nothing below, use the first available target frequency key.
                    lowerFrequency = targetCurve.Keys.ElementAt(0);
                }
                else
                {
                    lowerFrequency = targetCurve.Keys.ElementAt(responseKeyForFrequencyBelow);
                }
                value = targetCurve[lowerFrequency];
            }

            // Always a single step of ±1 and never 0. A response exactly on target is moved down.
            return responseCurve[targetFrequency] - value > 0 ? 1 : -1;
        }

        private void PerformIPositionAdjustment(IPositionAdjustment positionAdjustment, int adjustmentMovement, IMemory memory)
        {
            // Fine tuning adjustments take the delta itself. Other adjustments take an absolute
            // target position.
            IFineTuningAdjustment fineTunableAdjustment = positionAdjustment as IFineTuningAdjustment;
            if (fineTunableAdjustment != null)
            {
                PerformAdjustment(fineTunableAdjustment, adjustmentMovement, memory);
            }
            else
            {
                PerformAdjustment((IAdjustment)positionAdjustment, positionAdjustment.Position + adjustmentMovement, memory);
            }
        }

        private void RestoreAdjustmentAndSiblingsToPreviousPositions(IPositionAdjustment positionAdjustment, int channelIndexToRestore, int adjustmentDeltaThatWasMade, IEnumerable<IPositionAdjustment> affectedAdjustments, IMemory memory)
        {
            PerformIPositionAdjustment(positionAdjustment, adjustmentDeltaThatWasMade * -1, memory);

            // Siblings that the enforcer moved within the sibling distance are shifted back by the
            // same delta. This assumes each one was moved by exactly that delta.
            foreach (var sibling in affectedAdjustments.ToArray())//ToArray because we're modifiying the collection when enumerating over it.
            {
                var channelAdjustment = sibling as IChannelAdjustment;
                if (channelAdjustment != null
                    && channelAdjustment.ParentChannel.ChannelIndex != channelIndexToRestore
                    && Math.Abs(channelAdjustment.ParentChannel.ChannelIndex - channelIndexToRestore) <= _SiblingChannelDistance)
                {
                    sibling.Position -= adjustmentDeltaThatWasMade;
                }
            }
        }

        protected override bool ShouldFineTuneTwice()
        {
            // A single fine-tune pass is used, since AdjustGainCurveToOptimal already iterates
            // until it no longer improves.
            return false;
        }

        protected override int[] GetInputLevelsToUseForTargetMatch(IMemory memory)
        {
            var isCoilReceptionMemory = false;

            // From FIT_Edinburgh firmware on, only Coil, HAC and non-acoustic stream memories
            // count as coil reception. Older firmware uses the broader coil-or-loop test.
            if (memory.ParentInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.FIT_Edinburgh))
            {
                isCoilReceptionMemory = memory.MemoryEnvironment == MemoryEnvironment.Telecoil || memory.MemoryEnvironment == MemoryEnvironment.HAC ||
                                        memory.MemoryEnvironment.IsReceiveStreamFromNonAcousticEnvironment();
            }
            else
            {
                isCoilReceptionMemory = memory.MemoryEnvironment.IsCoilOrLoopEnvironment() ||
                                        memory.MemoryEnvironment.IsReceiveStreamFromNonAcousticEnvironment();
            }

            if (isCoilReceptionMemory)
            {
                // Coil reception memories use 55 for the soft level in place of 50. The average
                // and loud levels stay at 65 and 80.
                return new[] { 55, 65, 80 };
            }
            else
            {
                return new[] { 50, 65, 80 };
            }
        }

        protected override void ApplyLowFrequencyGainLimits(IAudiologyInstrument instrument, int memoryIndex)
        {
            //If no low frequency limiters are landed on, return early.
            var lowFreqLimitFeatures = new[] { AudiologyFeature.MaxASG, AudiologyFeature.SloPee };
            if (!instrument.HasAny(lowFreqLimitFeatures))
            {
                return;
            }

            var memory = instrument.GetMemory(memoryIndex);
            var firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);

            var fineInstrument = (EngineeringInstrument)(HIAInstrument)instrument;

            //Here we get the volume control manager and see if we're using gain or volume and what the max pos is and then find the level control taper at that position.
            //Baseline decisions will subtract this level from the max gain, as adjustments in the level control don't affect the curves returned by model calc.
            var volCtl = instrument.VolumeControlManager.GainAdjustment;
            var vcLevelGainReduction = 0.0;
            if (volCtl != null)
            {
                // The model calculation ignores the level control, so its taper at the highest
                // enabled position is taken off the maximum gain.
                vcLevelGainReduction = volCtl.Taper[volCtl.MaxEnabledPosition];
            }

            //For now, we'll only use the first digital channel.  Instruments that support these features don't use any of these talker channels,
            //so at this time, giving it this special treatment is OK.
            var channel = (HIAChannel)memory.Channels[0];
            var maxGain = channel.MaxDigitalGain - vcLevelGainReduction;

            var hysteresisOffsets = new List<int>();
            var bandAdj = memory.Bands[channel.ChannelIndex].Adjustment;
            // Taper is indexed by level. The gap between entries 1 and 2 is the gain of one band
            // step, used to turn a dB difference into steps.
            var singleBandStep = bandAdj.Taper[1] - bandAdj.Taper[2];//Taper uses levels instead of indexes, so subtraction here will really be proportional to a position delta
            foreach (var fineChannel in channel.DSPChannels)
            {
                // A 0 result is treated as "no limit" for that DSP channel.
                var minAdjLevel = fineInstrument.AcousticParameterTranslator.ConvertAcousticToDigital(firmwareMemory, ParamIdentifierAcoustic.BX_PAR_MAX_ADAPT_SG, 30, fineChannel.ChannelIndex);
                if (minAdjLevel == 0)
                {   //Somehow, this returns 0 sometimes for some memories, in which case do nothing
                    hysteresisOffsets.Add(0);
                    continue;
                }

                // This is the number of band steps needed to lift the level above the gap between
                // maximum gain and the adaptive-gain level. For example, minAdjLevel 10, maxGain
                // 40 and a 3 dB step give ceil(30/3) = 10.
                int trueMaxAdjLevel = (int)Math.Ceiling((minAdjLevel - maxGain) * -1 / singleBandStep);
                hysteresisOffsets.Add(trueMaxAdjLevel);
            }

            var hysteresisPos = 0;
            foreach (var fineChannel in channel.DSPChannels)
            {
                // This indexes hysteresisOffsets by DSP channel index, which assumes those indexes
                // run 0, 1, 2 in the same order as the first loop.
                hysteresisPos = Math.Max(hysteresisPos, hysteresisOffsets[fineChannel.ChannelIndex]);
            }

            // The band position can only be raised here, never lowered below where it already is.
            PerformAdjustment(bandAdj, Math.Max(((IPositionAdjustment)bandAdj).Position, hysteresisPos), null);
        }
    }
}

/*
 * Steps a cloned instrument's per-channel soft, average and loud fine-tuning adjustments toward
 * positions derived from a preset's gain-target offsets, and can write a saved instrument state
 * back into a clone. Init records each channel's GSoft, GAverage and GLoud positions in the
 * current memory as defaults keyed by center frequency, then serializes the instrument.
 * GenerateResponseInClonedInstrument adds half of each negated offset to those defaults and moves
 * the three adjustments one unit at a time inside a single adjustment-change transaction. Reset
 * deserializes the snapshot taken by Init, and UnInit drops it, so Init has to run before either
 * GenerateResponseInClonedInstrument or Reset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    internal class DualCompressionAdjustmentParameterSnapshotGenerator : IParameterSnapshotGenerator
    {
        private ISoundPointTargetVariableProvider targetVariableProvider;
        private ISoundPointCurrentFittingVariableProvider fittingVariableProvider;
        private ISoundPointReferenceVariableProvider referenceVariableProvider;
        private byte[] _instrumentSerialization;
        /// <summary>
        /// Default positions captured by Init, keyed by channel ModelCenterFrequency. The target
        /// positions computed in GenerateResponseInClonedInstrument are offsets from these values.
        /// </summary>
        private Dictionary<int, int> softDefault;
        private Dictionary<int, int> averageDefault;
        private Dictionary<int, int> loudDefault;

        public DualCompressionAdjustmentParameterSnapshotGenerator(ISoundPointProvider soundPointProvider, IAudiologyProviderFactory providerFactory)
        {
            SoundPointProvider = soundPointProvider;
            // MaxChannels only sets the initial capacity; the dictionaries stay empty until Init
            // fills them.
            softDefault = new Dictionary<int, int>(SoundPointProvider.MaxChannels);
            averageDefault = new Dictionary<int, int>(SoundPointProvider.MaxChannels);
            loudDefault = new Dictionary<int, int>(SoundPointProvider.MaxChannels);
            targetVariableProvider = SoundPointProvider.GetProvider<ISoundPointTargetVariableProvider>();
            referenceVariableProvider = SoundPointProvider.GetProvider<ISoundPointReferenceVariableProvider>();
            fittingVariableProvider = SoundPointProvider.GetProvider<ISoundPointCurrentFittingVariableProvider>();
        }

        public bool HandlesDualCompression { get { return true; } } 
        private ISoundPointProvider SoundPointProvider { get; set; }

        public void Init(HIAInstrument hiaInstrument)
        {
            _instrumentSerialization = null;
            
            // Clearing first lets Init run again without Add throwing on keys left from an earlier
            // run. Two channels that share a ModelCenterFrequency within one memory would still
            // make Add throw.
            softDefault.Clear();
            averageDefault.Clear();
            loudDefault.Clear();
            foreach(IChannel channel in ((AudiologyInstrumentBase)hiaInstrument).GetMemory(fittingVariableProvider.CurrentMemoryIndex).Channels)
            {
                softDefault.Add(channel.ModelCenterFrequency, ((IPositionAdjustment)channel.Adjustments["GSoft"]).Position);
                averageDefault.Add(channel.ModelCenterFrequency, ((IPositionAdjustment)channel.Adjustments["GAverage"]).Position);
                loudDefault.Add(channel.ModelCenterFrequency, ((IPositionAdjustment)channel.Adjustments["GLoud"]).Position);
            }
            // The snapshot is taken after the defaults are read. Reset deserializes it into
            // whichever instrument it is given.
            _instrumentSerialization = ((AudiologyInstrumentBase)hiaInstrument).SerializeForUndo();
        }

        public void GenerateResponseInClonedInstrument(HIAInstrument clonedInstrument, SoundPointGainTargetData presetContext)
        {
            // Channels are read from the memory that is current at call time, the same index Init
            // used for the defaults.
            Channels outputChannels = ((AudiologyInstrumentBase)clonedInstrument).GetMemory(fittingVariableProvider.CurrentMemoryIndex).Channels;

            Stopwatch timer = Stopwatch.StartNew();
            // Every channel's changes happen inside one transaction. The using block disposes it
            // even when the rethrown exception below propagates.
            using (var transaction = ((AudiologyInstrumentBase)clonedInstrument).BeginAdjustmentChangeTransaction())
            {
                // I think we would rather have 'Reverse' contiguity, since the BIG filter is typically more useful than disabling a filter that will really cut the volume down
                //  of a cela sound...
                foreach (int modelCenterFrequency in presetContext.SoftTargetGainOffsets.Keys.Reverse())
                {
                    try
                    {
                        // A preset frequency with no matching channel is skipped without error.
                        var channels = outputChannels.Where(channel => channel.ModelCenterFrequency == modelCenterFrequency);
                        if (channels.Count() > 0)
                        {
                            IChannel channel = channels.First();

                            // For each channel, move the dual compression adjustments towards halfway between the target curves and the move the average  towards overall target curve...
                            int softOffset = Convert.ToInt32((presetContext.SoftTargetGainOffsets[modelCenterFrequency] * -1) / 2f) + softDefault[modelCenterFrequency];
                            // Like the soft target above, each target is half the negated offset,
                            // rounded by Convert.ToInt32 to the nearest integer with ties to even,
                            // plus the default. For example, an offset of 5 with a default of 10
                            // gives -2.5, which rounds to -2, so the target is 8. A frequency
                            // missing from any offset dictionary or any default dictionary throws,
                            // and the catch below wraps that error.
                            int averageOffset = Convert.ToInt32((presetContext.AverageTargetGainOffsets[modelCenterFrequency] * -1) / 2f) + averageDefault[modelCenterFrequency];
                            int loudOffset = Convert.ToInt32((presetContext.LoudTargetGainOffsets[modelCenterFrequency] * -1) / 2f) + loudDefault[modelCenterFrequency];


                            IFineTuningAdjustment softAdjustment = channel.SoftFineTuningAdjustment;
                            IFineTuningAdjustment loudAdjustment = channel.LoudFineTuningAdjustment;
                            IFineTuningAdjustment averageAdjustment = ((IDualCompressionChannel)channel).AverageFineTuningAdjustment;

                            // Each pass moves every unfinished adjustment one unit toward its
                            // target, in the order soft, loud, average, so the three move together
                            // rather than one after another.
                            bool continuebumping = true;
                            bool softAchieved = false;
                            bool averageAchieved = false;
                            bool loudAchieved = false;

                            while (continuebumping)
                            {
                                int lastSoftPosition = softAdjustment.Position;
                                int lastAveragePosition = averageAdjustment.Position;
                                int lastLoudPosition = loudAdjustment.Position;

                                if (!softAchieved)
                                    BumpAdjustmentTowardPosition(softAdjustment, softOffset);
                                if (!loudAchieved)
                                    BumpAdjustmentTowardPosition(loudAdjustment, loudOffset);
                                if (!averageAchieved)
                                    BumpAdjustmentTowardPosition(averageAdjustment, averageOffset);

                                // An adjustment counts as achieved when a pass leaves its Position
                                // unchanged. This happens at its target, or when the setter does
                                // not take the new value. The loop ends after a pass that changes
                                // none of the three positions.
                                softAchieved = softAdjustment.Position == lastSoftPosition;
                                averageAchieved = averageAdjustment.Position == lastAveragePosition;
                                loudAchieved = loudAdjustment.Position == lastLoudPosition;
                                continuebumping = !softAchieved || !averageAchieved || !loudAchieved;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The message uses the invariant culture and keeps the original error as
                        // the inner exception.
                        throw new Exception(String.Format(CultureInfo.InvariantCulture, "Unable to set adjustments at center frequency {0}", modelCenterFrequency), ex);
                    }
                }

            }
        }

        /// <summary>
        /// Moves the position by one unit toward the target and leaves it alone when it is already
        /// equal.
        /// </summary>
        private void BumpAdjustmentTowardPosition(IFineTuningAdjustment adj, int targetPos)
        {
            if (adj.Position < targetPos)
                adj.Position++;
            else if (adj.Position > targetPos)
                adj.Position--;
        }
        
        /// <summary>
        /// This depends on the snapshot taken by Init, which UnInit sets back to null.
        /// </summary>
        public void Reset(HIAInstrument clonedInstrument)
        {
            ((AudiologyInstrumentBase)clonedInstrument).DeserializeIntoForUndo(_instrumentSerialization);
        }

        public void UnInit()
        {
            _instrumentSerialization = null;
        }
    }
}

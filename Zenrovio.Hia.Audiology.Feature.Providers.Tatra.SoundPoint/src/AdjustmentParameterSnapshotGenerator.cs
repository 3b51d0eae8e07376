/*
 * Builds gain-adjustment snapshots for SoundPoint by turning preset soft and loud target gain
 * offsets into fine-tuning positions on a cloned instrument. Init reads each channel's "GSoft" and
 * "GLoud" positions in the current memory as per-frequency baselines and keeps an undo
 * serialization of the instrument. GenerateResponseInClonedInstrument then sets positions relative
 * to those baselines inside one adjustment transaction, and Reset restores a clone from the saved
 * serialization. Init must run before the other calls, and UnInit drops the serialization.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    /// <summary>
    /// This is a IParameterSnapshotGenerator that sets adjustments
    /// </summary>
    internal class AdjustmentParameterSnapshotGenerator : IParameterSnapshotGenerator
    {
        #region Fields
        /// <summary>
        /// Undo serialization taken at the end of Init; Reset writes it back into a cloned
        /// instrument.
        /// </summary>
        private byte[] _instrumentSerialization;

        /// <summary>
        /// Baseline soft and loud positions keyed by model center frequency; generated positions
        /// are offsets from these.
        /// </summary>
        private Dictionary<int, int> softDefault;
        private Dictionary<int, int> loudDefault;

        private ISoundPointCurrentFittingVariableProvider FittingVariableProvider;
        #endregion

        #region Constructors
        public AdjustmentParameterSnapshotGenerator(ISoundPointProvider soundPointProvider, IAudiologyProviderFactory providerFactory)
        {
            SoundPointProvider = soundPointProvider;

            FittingVariableProvider = SoundPointProvider.GetProvider<ISoundPointCurrentFittingVariableProvider>();

            softDefault = new Dictionary<int, int>(SoundPointProvider.MaxChannels);
            loudDefault = new Dictionary<int, int>(SoundPointProvider.MaxChannels);
        }
        #endregion

        #region Properties
        private ISoundPointProvider SoundPointProvider { get; set; }

        public bool HandlesDualCompression => false;

        #endregion

        #region Public Methods

        /// <summary>
        /// Initialize this provider.
        /// </summary>
        public void Init(HIAInstrument hiaInstrument)
        {
            // Cleared first so that if reading the channels throws, no earlier serialization is
            // left for Reset.
            _instrumentSerialization = null;

            softDefault.Clear();
            loudDefault.Clear();

            foreach (var channel in hiaInstrument.GetMemory(FittingVariableProvider.CurrentMemoryIndex).Channels)
            {
                // Add throws if two channels share a model center frequency, and the cast fails if
                // the adjustment is not an IPositionAdjustment.
                softDefault.Add(channel.ModelCenterFrequency, ((IPositionAdjustment)(channel.Adjustments["GSoft"])).Position);
                loudDefault.Add(channel.ModelCenterFrequency, ((IPositionAdjustment)(channel.Adjustments["GLoud"])).Position);
            }

            // Serialized only after the baselines are read, so it holds the same instrument state
            // the baselines came from.
            _instrumentSerialization = hiaInstrument.SerializeForUndo();
        }

        /// <summary>
        /// Generate adjustment snapshot
        /// </summary>
        /// <param name="clonedInstrument">The cloned instrument to use to generate new snapshot</param>
        /// <param name="presetContext">The preset context</param>
        public void GenerateResponseInClonedInstrument(HIAInstrument clonedInstrument, SoundPointGainTargetData presetContext)
        {
            var channels = clonedInstrument.GetMemory(FittingVariableProvider.CurrentMemoryIndex).Channels;

            using (clonedInstrument.BeginAdjustmentChangeTransaction())
            {
                // The soft offset keys drive the loop, so LoudTargetGainOffsets needs the same
                // keys or the lookup on the loud line throws.
                foreach (var modelCenterFrequency in presetContext.SoftTargetGainOffsets.Keys.Reverse())
                {
                    try
                    {
                        var inChannels = from channel in channels
                                         where
                                         channel.ModelCenterFrequency == modelCenterFrequency
                                         select channel;

                        // Frequencies with no matching channel are skipped without error.
                        if (inChannels.Count() > 0)
                        {
                            var inChannel = inChannels.First();
                            var softTarget = inChannel.SoftFineTuningAdjustment;

                            // Negates the offset, halves it and rounds with Convert.ToInt32, which
                            // rounds halves to even: offset 6 gives -3, offset 5 gives -2.5 and so
                            // -2, which is then added to the soft baseline.
                            int softPosition = Convert.ToInt32((presetContext.SoftTargetGainOffsets[modelCenterFrequency] * -1) / 2d) + softDefault[modelCenterFrequency];
                            softTarget.Position = softPosition;

                            var loudTarget = inChannel.LoudFineTuningAdjustment;
                            // Loud steps use 1.5: offset 3 gives -2 and offset 4 gives about
                            // -2.67, which rounds to -3, added to the loud baseline.
                            int loudPosition = Convert.ToInt32((presetContext.LoudTargetGainOffsets[modelCenterFrequency] * -1) / 1.5d) + loudDefault[modelCenterFrequency];
                            loudTarget.Position = loudPosition;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, such as a missing key or a rejected position, is rethrown
                        // with the frequency that caused it.
                        throw new Exception(string.Format(CultureInfo.InvariantCulture, "Unable to set adjustments at center frequency {0}", modelCenterFrequency), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Reset the instrument.
        /// </summary>
        public void Reset(HIAInstrument clonedInstrument)
        {
            clonedInstrument.DeserializeIntoForUndo(_instrumentSerialization);
        }

        /// <summary>
        /// Uninitialize the Snapshot generator.
        /// </summary>
        public void UnInit()
        {
            _instrumentSerialization = null;
        }

        #endregion
    }
}

/*
 * Describes one channel within a memory: its parent memory, its adjustment collections, its soft
 * and loud fine tuning, its compression ratio control, its frequency bounds and its ratios.
 * Changes to the compression and expansion ratios are announced through two events.
 * MatrixChangeRefresh lets callers refresh the channel after a matrix change.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IChannel
    {
        IMemory ParentMemory { get; }

        ChannelAdjustments Adjustments { get; }

        /// <summary>
        /// Gets a collection of adjustments which have a constraining effect on each other, in the context of this channel.
        /// </summary>
        MultiAdjustments MultiAdjustments { get; }

        IFineTuningAdjustment SoftFineTuningAdjustment { get; }
        IFineTuningAdjustment LoudFineTuningAdjustment { get; }
        /// <summary>
        /// The compression ratio is exposed only as an up/down control here, not as a full
        /// IAdjustment.
        /// </summary>
        IUpDownAdjustment CompressionRatioAdjustment { get; }

        int LowFrequency { get; }
        int ModelCenterFrequency { get; }
        int HighFrequency { get; }
        int AugmentedLowFrequency { get; }
        int AugmentedHighFrequency { get; }
        int ChannelIndex { get; }

        double CompressionRatio { get; }
        double ExpansionRatio { get; }

        double CompressionThresholdPerformanceNumber { get; }
        FrequencyRangeGroupType FrequencyRangeGroupType { get; }

        event EventHandler CompressionRatioChanged;

        event EventHandler ExpansionRatioChanged;

        void MatrixChangeRefresh();
    }
}

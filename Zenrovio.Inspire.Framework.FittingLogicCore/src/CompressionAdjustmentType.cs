namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// How compression thresholds are adjusted.
    /// </summary>
    public enum CompressionAdjustmentType
    {
        PerChannelThreshold,
        PerMemoryThresholdWithSpectrumType,
        PerMemoryThresholdWithoutSpectrumType,
        // Names that 063 uses.
        Alias,
        Avante,
        Catena,
    }
}

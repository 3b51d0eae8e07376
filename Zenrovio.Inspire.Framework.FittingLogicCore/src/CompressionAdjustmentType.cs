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
        // Names that Zenrovio.Inspire.Main uses.
        Alias,
        Avante,
        Catena,
    }
}

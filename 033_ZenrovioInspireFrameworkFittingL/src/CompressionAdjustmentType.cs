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
        // Other-version names that 063 uses; no file gives their meaning or values.
        Alias,
        Avante,
        Catena,
    }
}

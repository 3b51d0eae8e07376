namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Some of the Memory level adjustments depend of modes (on and off). The adjustments will provide
    /// Memory Syncing based on the bool value of BinauralSyncModeActive.
    /// For example, the Synchronous Accessory Gain functionality will sync with BinauralSyncModeActive = true,
    /// otherwise the adjusments will only need to update the indicator values for remember playabck of voice prompts.
    /// </summary>
    public interface IModeDependentBinauralSyncingAdjustment
    {
        /// <summary>
        /// When true, the adjustment syncs across the memory pair. When false, it only updates
        /// indicator values used for voice prompt playback.
        /// </summary>
        bool BinauralSyncModeActive { get; }
    }
}

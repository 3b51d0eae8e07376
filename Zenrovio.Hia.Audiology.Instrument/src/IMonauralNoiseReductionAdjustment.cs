namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Noise reduction for a single memory. It also syncs across the memory pair according to
    /// BinauralSyncModeActive.
    /// </summary>
    public interface IMonauralNoiseReductionAdjustment : INoiseReductionAdjustment, IMemorySyncronizeAdjustment, IMemoryEnvironmentDependentAdjustment, IBestFitHandlingAdjustment, IAdjustment, IMinMaxMeasurableAdjustment, IPositionAdjustment, IUpDownAdjustment, IModeDependentBinauralSyncingAdjustment, IRefreshEnabledState
    {
        #region Methods

        /// <summary>
        /// Synchronizes the noise reduction mode with changes made outside of this adjustment.
        /// </summary>
        void SyncNoiseReductionModeWithExternalChanges();

        #endregion Methods
    }
}

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Handles the standard NoiseReductionAdjustment and the WindNoiseReductionAdjustment.
    /// In the legacy and SCF UI the Noise Management and Wind Noise adjustments had their own controls.
    /// In Spice the Noise Management and Wind Noise adjustments have been combined into one single slider and uses the same control. The WindAdjustment at that point is set to OHN always.
    /// </summary>
    public interface INoiseReductionAdjustment : IMemorySyncronizeAdjustment, IMemoryEnvironmentDependentAdjustment, IBestFitHandlingAdjustment, IAdjustment, IMinMaxMeasurableAdjustment, IPositionAdjustment, IUpDownAdjustment
    {
        #region Methods
        /// <summary>
        /// Special handling for driving a NR adjustment during the self diag gesture.
        /// </summary>
        /// <param name="newPosition">The new position of the object.</param>
        void SetPositionInternally(int newPosition);

        #endregion Methods
    }
}

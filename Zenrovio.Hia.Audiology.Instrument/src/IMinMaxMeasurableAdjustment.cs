namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// The IMinMaxMeasurableAdjustment interface specifies the protocol for measuring the range of positions of an adjustment as it resolves in firmware.
    /// </summary>
    public interface IMinMaxMeasurableAdjustment
    {
        #region Methods

        /// <summary>
        /// This method indicates to that the adjustment of interest should commence its MinMax measurement sequence.
        /// </summary>
        void BeginMinMaxMeasurement();

        /// <summary>
        /// This method indicates to the adjustment that it should conclude its MinMax measurement sequence.
        /// </summary>
        void EndMinMaxMeasurement();

        /// <summary>
        /// This method sets the adjustment of interest to its maximum value without using the user-facing value setter.
        /// 
        /// EDGE: This method is not intended for use outside of the BeginMinMaxMeasurement/EndMinMaxMeasurement sequence.
        /// </summary>
        void SetToMax();

        /// <summary>
        /// This method sets the adjustment of interest to its minimum value without using the user-facing value setter.
        /// 
        /// EDGE: This method is not intended for use outside of the BeginMinMaxMeasurement/EndMinMaxMeasurement sequence.
        /// </summary>
        void SetToMin();

        #endregion Methods
    }
}

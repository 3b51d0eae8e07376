namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Implemented by adjustments that own taper enabled states.
    /// </summary>
    public interface IRecalculateTaperEnabledStates
    {
        #region Methods

        /// <summary>
        /// Informs the adjustment that affects taper and performance that it should
        /// recalculate taper's enabled state.
        /// </summary>
        void ReCalculateEnabledStates();

        #endregion Methods
    }
}

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Provides services to determine the binaural relationship (or lack thereof)
    /// of a memory's audiology instrument.
    /// </summary>
    public interface IOtherInstrumentProvider
    {
        #region Methods

        /// <summary>
        /// Returns the audiology instrument of the opposite side
        /// with the corresponding memory index.
        /// </summary>
        /// <param name="ai">The audiology instrument of interest.</param>
        /// <returns>The instrument of the opposite lateral direction at the same memory index.</returns>
        IAudiologyInstrument GetOtherInstrument(IAudiologyInstrument ai);

        #endregion Methods
    }
}

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Provides access to indicator presentation properties and methods
    /// </summary>
    public interface IPresentationAdjustment
    {
        #region Properties
        /// <summary>
        /// Gets a value indicating whether speech is available for this presenter.
        /// </summary>
        bool IsSpeechAvailable
        {
            // When false, only tone presentation types are expected to apply.
            get;
        }

        /// <summary>
        /// Gets the currentPresentationType
        /// </summary>
        IndicatorPresentationType CurrentPresentationType
        {
            // One of the IndicatorPresentationType values: pure tone, warble, voice or voice
            // numbers.
            get;
        }

        #endregion Properties
    }
}

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Wireless frequency bands
    /// </summary>
    public enum FrequencyBand
    {
        /// <summary>
        /// DoNotCare is 0, the default value.
        /// </summary>
        DoNotCare = 0,
        UnitedStates = 1,
        Europe = 2,
    }
}

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.NonAcoustic
{
    /// <summary>
    /// Status indicator for nonacoustic settings.
    /// </summary>
    public interface INonAcousticStatus
    {
        /// <summary>
        /// Signals that the best fit was executed.
        /// </summary>
        void ExecutedBestFit();
    }
}

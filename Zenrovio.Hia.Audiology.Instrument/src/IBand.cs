namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// A frequency band; HighFrequency is expected to be at least LowFrequency.
    /// </summary>
    public interface IBand
    {
        int BandIndex { get; }
        double HighFrequency { get; }
        double LowFrequency { get; }

        /// <summary>
        /// Gets the center frequency in Hertz in which to display to an end-user
        /// </summary>
        int DisplayFrequency { get; }
    }
}

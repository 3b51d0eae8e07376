using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus
{
    /// <summary>
    /// Frequency limits and display frequency for one tinnitus band; the values are set only by the
    /// constructor.
    /// </summary>
    internal class TinnitusBand : IBand
    {
        /// <summary>
        /// The high edge comes before the low edge in the parameter list, so callers must pass them
        /// in that order.
        /// </summary>
        public TinnitusBand(int bandIndex, double highFrequency, double lowFrequency, int displayFrequency)
        {
            this.BandIndex = bandIndex;
            this.HighFrequency = highFrequency;
            this.LowFrequency = lowFrequency;
            this.DisplayFrequency = displayFrequency;
        }

        /// <summary>
        /// Gets the BandIndex
        /// </summary>
        public int BandIndex { get; private set; }

        /// <summary>
        /// Gets the HighFrequency
        /// </summary>
        public double HighFrequency { get; private set; }

        /// <summary>
        /// Gets the LowFrequency
        /// </summary>
        public double LowFrequency { get; private set; }

        /// <summary>
        /// Gets the DisplayFrequency
        /// </summary>
        public int DisplayFrequency { get; private set; }
    }
}

using System;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// One band of the firmware's real-time data (input and output levels measured per band).
    /// Each firmware family says from which frequency its bands are dropped while frequency
    /// lowering or spatial hearing is on.
    /// </summary>
    public abstract class RealTimeDataBand
    {
        protected RealTimeDataBand(int bandIndex, double minimumFrequency, double maximumFrequency)
        {
            BandIndex = bandIndex;
            MinimumFrequency = minimumFrequency;
            MaximumFrequency = maximumFrequency;
        }

        /// <summary>
        /// Bands whose lower edge lies at or above this frequency carry no usable data while
        /// frequency lowering is enabled.
        /// </summary>
        protected abstract double MinimumIgnoredFrequencyWithLoweringEnabled { get; }

        public int BandIndex { get; }

        public double MinimumFrequency { get; }

        public double MaximumFrequency { get; }

        public double Width => MaximumFrequency - MinimumFrequency;

        public double CenterFrequency => (MinimumFrequency + MaximumFrequency) / 2.0;

        /// <summary>
        /// Added to a level measured in this band to give the level in a third-octave band at the
        /// band's centre: 10·log10(third-octave width / band width), the third octave being
        /// (10^0.05 - 10^-0.05) times its centre wide, as in TatraCorrections' bandwidth tables.
        /// A 500 Hz wide band centred at 1 kHz gives about -3.4 dB.
        /// </summary>
        public double ThirdOctaveConversionFactor
        {
            get
            {
                double thirdOctaveWidth = CenterFrequency * (Math.Pow(10.0, 0.05) - Math.Pow(10.0, -0.05));
                return 10.0 * Math.Log10(thirdOctaveWidth / Width);
            }
        }

        public bool IgnoredDuringFrequencyLowering => MinimumFrequency >= MinimumIgnoredFrequencyWithLoweringEnabled;

        /// <summary>
        /// Spatial hearing collapses the same high bands as frequency lowering.
        /// </summary>
        public bool IgnoredDuringSpatialHearing => IgnoredDuringFrequencyLowering;
    }
}

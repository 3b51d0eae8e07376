using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Frequency sets of a product whose firmware and product both reach 8 kHz. The firmware
    /// splits the spectrum into sixteen 500 Hz wide channels (edges at 250, 750, ... 7750 Hz,
    /// centres 200, 500, 1000, ... 7500 Hz); the 10 kHz providers derive from this one and
    /// override what differs.
    /// </summary>
    public class EightkHzBandwidthFrequencySetProvider : IFrequencySetProvider
    {
        private const int CurveFrequencyStep = 100;

        private int[] _curveFrequencies;

        /// <summary>
        /// The product reaches as far as its firmware unless a provider says otherwise.
        /// </summary>
        public virtual int ProductBandwidth { get { return FirmwareBandwidth; } }

        public virtual int FirmwareBandwidth { get { return 8000; } }

        public virtual int MaxProductDSPBands { get { return MaxFirmwareDSPBands; } }

        public virtual int MaxFirmwareDSPBands { get { return 16; } }

        public virtual int FrequencyCount { get { return CurveFrequencies.Length; } }

        /// <summary>
        /// 100 Hz steps from 100 Hz up to the firmware bandwidth: 80 points at 8 kHz, 100 at 10 kHz.
        /// Built once per instance.
        /// </summary>
        public virtual int[] CurveFrequencies
        {
            get
            {
                return _curveFrequencies ??
                       (_curveFrequencies = Enumerable.Range(1, FirmwareBandwidth / CurveFrequencyStep)
                                                      .Select(i => i * CurveFrequencyStep).ToArray());
            }
        }

        /// <summary>
        /// Every channel centre of this firmware lies on the 100 Hz grid, so the model answers on
        /// the curve frequencies themselves.
        /// </summary>
        public virtual int[] ModeledResponseFrequencies { get { return CurveFrequencies; } }

        /// <summary>
        /// The third-octave frequencies from 100 Hz to 8 kHz together with the audiometric 750,
        /// 1500, 3000 and 6000 Hz.
        /// </summary>
        public virtual int[] Audiometric100HzThirdOctaveCurveFrequencies
        {
            get { return (int[])Constants.DEFAULT_FREQUENCIES.Clone(); }
        }

        public virtual int[] ThirdOctaveCurveFrequencies
        {
            get { return (int[])Constants.THIRDOCTAVE_FREQUENCIES.Clone(); }
        }

        public virtual int[] FirmwareChannelCenterFrequencies
        {
            get { return new[] { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 }; }
        }

        /// <summary>
        /// The centres are shown as they are, since each is a modelled frequency.
        /// </summary>
        public virtual int[] FirmwareChannelCenterDisplayedFrequencies
        {
            get { return FirmwareChannelCenterFrequencies; }
        }

        public virtual int[] DualCompressionRMSFrequencies
        {
            get { return FirmwareChannelCenterFrequencies; }
        }

        /// <summary>
        /// Fifteen 500 Hz wide bands from 250 Hz to 7750 Hz, one per channel above the lowest.
        /// </summary>
        public virtual IEnumerable<RealTimeDataBand> RealTimeDataBands
        {
            get
            {
                for (int band = 0; band < 15; band++)
                {
                    yield return new EightkHzFirmwareRealTimeDataBand(band, 250.0 + 500.0 * band, 750.0 + 500.0 * band);
                }
            }
        }

        /// <summary>
        /// One tinnitus band per firmware channel: band 0 from 0 to 250 Hz, then 500 Hz wide bands
        /// up to 7750 Hz, each shown at its channel centre.
        /// </summary>
        public virtual IEnumerable<TinnitusBandDefinition> TinnitusBands
        {
            get
            {
                int[] centres = FirmwareChannelCenterFrequencies;
                yield return new TinnitusBandDefinition(0, 0.0, 250.0, centres[0]);
                for (int band = 1; band < centres.Length; band++)
                {
                    yield return new TinnitusBandDefinition(band, 500.0 * band - 250.0, 500.0 * band + 250.0, centres[band]);
                }
            }
        }

        /// <summary>
        /// Audiometer tones the product can play; 8 kHz lies on the edge of its bandwidth.
        /// </summary>
        public virtual int[] AudiometerPlayableFrequencies
        {
            get { return new[] { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000 }; }
        }

        /// <summary>
        /// The lower edge of the real-time band centred at 6 kHz (see EightkHzFirmwareRealTimeDataBand).
        /// </summary>
        public virtual double FrequencyTranslationThreshold { get { return 5750.0; } }

        /// <summary>
        /// Spatial hearing gives up the same high bands as frequency translation.
        /// </summary>
        public virtual double SpatialHearingThreshold { get { return FrequencyTranslationThreshold; } }

        /// <summary>
        /// The WOLA filter bank centres: 500 Hz apart, the first a quarter step above 0 Hz.
        /// </summary>
        public virtual int[] WOLAChannelCenters
        {
            get { return new[] { 125, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 }; }
        }
    }
}

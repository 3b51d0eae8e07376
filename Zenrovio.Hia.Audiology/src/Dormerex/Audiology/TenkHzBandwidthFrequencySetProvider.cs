/*
 * Describes a 10 kHz firmware by overriding the 8 kHz provider. Bandwidth, band counts, channel
 * centres, real-time and tinnitus bands and the translation threshold all change. The inherited
 * CurveFrequencies now run in 100 Hz steps up to 10000 Hz, because the base builds them from
 * FirmwareBandwidth. Most array properties build a new array on each get, while the modelled
 * frequencies are built once and kept.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology
{
    public class TenkHzBandwidthFrequencySetProvider : EightkHzBandwidthFrequencySetProvider
    {
        public override int FirmwareBandwidth { get { return 10000; } }
        public override int MaxProductDSPBands { get { return 24; } }
        public override int MaxFirmwareDSPBands { get { return 24; } }

        /// <summary>
        /// Filled on the first read, after which the same array is returned each time.
        /// </summary>
        private int[] _modeledResponseFrequencies;
        public override int[] ModeledResponseFrequencies
        {
            get
            {
                // Union drops duplicates, so only 150 is added, since 750 already lies on the 100
                // Hz grid. That gives 101 frequencies from 100 to 10000, and sorting places 150
                // between 100 and 200.
                return _modeledResponseFrequencies ??
                       (_modeledResponseFrequencies =
                        CurveFrequencies.Union(new[] { 150, 750 }).OrderBy(f => f).ToArray());
            }
        }

        public override int[] FirmwareChannelCenterFrequencies
        {
            get { return new[] { 200, 500, 800, 1100, 1400, 1700, 2000, 2300, 2700, 3000, 3300, 3600, 3900, 4200, 4500, 4800, 5200, 5600, 6300, 6900, 7500, 8100, 8800, 9400 }; }
        }

        /// <summary>
        /// Matches the channel centres except that 200 becomes 150 and 800 becomes 750, both of
        /// which are modelled frequencies.
        /// </summary>
        public override int[] FirmwareChannelCenterDisplayedFrequencies
        {
            get { return new[] { 150, 500, 750, 1100, 1400, 1700, 2000, 2300, 2700, 3000, 3300, 3600, 3900, 4200, 4500, 4800, 5200, 5600, 6300, 6900, 7500, 8100, 8800, 9400 }; }
        }
        

        /// <summary>
        /// Sixteen centres: the first at 156, then 625 Hz apart from 625 Hz upward.
        /// </summary>
        public override int[] WOLAChannelCenters
        {
            get
            {
                return new[]{156,625,1250,1875,2500,3125,3750,4375,5000,5625,6250,6875,7500,8125,8750,9375}; 
            }
        }

        public override int[] DualCompressionRMSFrequencies
        {
            get
            {
                // Goes through the channel-centre getter, so each call returns a fresh array.
                return FirmwareChannelCenterFrequencies;
            }
        }

        public override int[] AudiometerPlayableFrequencies
        {
            get
            {
                // Adds 8000 Hz to the nine tones of the 8 kHz provider.
                return new int[]
                    {
                        250,
                        500,
                        750,
                        1000,
                        1500,
                        2000,
                        3000,
                        4000,
                        6000,
                        8000
                    };
            }
        }

        public override IEnumerable<RealTimeDataBand> RealTimeDataBands
        {
            get
            {
                // Twenty-three contiguous bands: 312.5 Hz wide from 312.5 to 5312.5 Hz, then 625
                // Hz wide up to 9687.5 Hz. Each band starts where the previous one ends.
                yield return new TenkHzFirmwareRealTimeDataBand(0, 312.5, 625.0);
                yield return new TenkHzFirmwareRealTimeDataBand(1, 625.0, 937.5);
                yield return new TenkHzFirmwareRealTimeDataBand(2, 937.5, 1250.0);
                yield return new TenkHzFirmwareRealTimeDataBand(3, 1250.0, 1562.5);
                yield return new TenkHzFirmwareRealTimeDataBand(4, 1562.5, 1875.0);
                yield return new TenkHzFirmwareRealTimeDataBand(5, 1875.0, 2187.5);
                yield return new TenkHzFirmwareRealTimeDataBand(6, 2187.5, 2500.0);
                yield return new TenkHzFirmwareRealTimeDataBand(7, 2500.0, 2812.5);
                yield return new TenkHzFirmwareRealTimeDataBand(8, 2812.5, 3125.0);
                yield return new TenkHzFirmwareRealTimeDataBand(9, 3125.0, 3437.5);
                yield return new TenkHzFirmwareRealTimeDataBand(10, 3437.5, 3750.0);
                yield return new TenkHzFirmwareRealTimeDataBand(11, 3750.0, 4062.5);
                yield return new TenkHzFirmwareRealTimeDataBand(12, 4062.5, 4375.0);
                yield return new TenkHzFirmwareRealTimeDataBand(13, 4375.0, 4687.5);
                yield return new TenkHzFirmwareRealTimeDataBand(14, 4687.5, 5000.0);
                yield return new TenkHzFirmwareRealTimeDataBand(15, 5000.0, 5312.5);
                yield return new TenkHzFirmwareRealTimeDataBand(16, 5312.5, 5937.5);
                yield return new TenkHzFirmwareRealTimeDataBand(17, 5937.5, 6562.5);
                yield return new TenkHzFirmwareRealTimeDataBand(18, 6562.5, 7187.5);
                yield return new TenkHzFirmwareRealTimeDataBand(19, 7187.5, 7812.5);
                yield return new TenkHzFirmwareRealTimeDataBand(20, 7812.5, 8437.5);
                yield return new TenkHzFirmwareRealTimeDataBand(21, 8437.5, 9062.5);
                yield return new TenkHzFirmwareRealTimeDataBand(22, 9062.5, 9687.5);
            }
        }

        public override IEnumerable<TinnitusBandDefinition> TinnitusBands
        {
            get
            {
                // Sixteen contiguous bands: 0 to 312.5 Hz first, then 625 Hz wide up to 9687.5 Hz.
                // Each carries a display frequency that lies inside it.
                yield return new TinnitusBandDefinition(0, 0.0, 312.5, 150);
                yield return new TinnitusBandDefinition(1, 312.5, 937.5, 600);
                yield return new TinnitusBandDefinition(2, 937.5, 1562.5, 1300);
                yield return new TinnitusBandDefinition(3, 1562.5, 2187.5, 1900);
                yield return new TinnitusBandDefinition(4, 2187.5, 2812.5, 2500);
                yield return new TinnitusBandDefinition(5, 2812.5, 3437.5, 3100);
                yield return new TinnitusBandDefinition(6, 3437.5, 4062.5, 3800);
                yield return new TinnitusBandDefinition(7, 4062.5, 4687.5, 4400);
                yield return new TinnitusBandDefinition(8, 4687.5, 5312.5, 5000);
                yield return new TinnitusBandDefinition(9, 5312.5, 5937.5, 5600);
                yield return new TinnitusBandDefinition(10, 5937.5, 6562.5, 6300);
                yield return new TinnitusBandDefinition(11, 6562.5, 7187.5, 6900);
                yield return new TinnitusBandDefinition(12, 7187.5, 7812.5, 7500);
                yield return new TinnitusBandDefinition(13, 7812.5, 8437.5, 8100);
                yield return new TinnitusBandDefinition(14, 8437.5, 9062.5, 8800);
                yield return new TinnitusBandDefinition(15, 9062.5, 9687.5, 9400);
            }
        }

        /// <summary>
        /// Equals the lower edge of real-time band 19 and of tinnitus band 12. The inherited
        /// SpatialHearingThreshold returns this value too.
        /// </summary>
        public override double FrequencyTranslationThreshold { get { return 7187.5; } }
    }
}

/*
 * Describes the frequency layout for 10 kHz firmware driving a product limited to 8 kHz. It fixes
 * the product bandwidth at 8000 Hz and trims the base class's modeled response frequencies to that
 * limit. It also supplies fixed audiometer frequencies, real-time data bands and tinnitus bands,
 * all ending at or below 7812.5 Hz. The modeled frequencies are computed once and cached; the
 * other lists are rebuilt on every access.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// A frequency details provider for use with 10K firmware running on 8k products
    /// </summary>
    public class TenkHzFirmwareEightkHzProductBandwidthFrequencySetProvider:TenkHzBandwidthFrequencySetProvider
    {
        /// <summary>
        /// Null until ModeledResponseFrequencies is first read, then holds the filtered, sorted
        /// array for the life of the object.
        /// </summary>
        private int[] _modeledResponseFrequencies;

        public override int ProductBandwidth
        {
            get { return 8000; }
        }

        public override int MaxProductDSPBands
        {
            get
            {
                return 21;
            }
        }

        public override int[] ModeledResponseFrequencies
        {
            get
            {
                if (_modeledResponseFrequencies == null)
                {
                    // Keeps base frequencies at or below 8000 Hz, inclusive, and sorts them
                    // ascending; e.g. 8000 is kept and 10000 is dropped. Every later caller gets
                    // this same array instance.
                    _modeledResponseFrequencies = base.ModeledResponseFrequencies
                                                      .Where(fr => fr <= ProductBandwidth)
                                                      .OrderBy(f => f).ToArray();
                }
                return _modeledResponseFrequencies;
            }
        }

        /// <inheritdoc />
        public override int[] AudiometerPlayableFrequencies
        {
            get
            {
                // A new array is built on each call, so a caller that changes its copy does not
                // affect later reads.
                return new[] { 250, 500, 750, 1000, 1500, 2_000, 3_000, 4_000 };
            }
        }

        public override IEnumerable<RealTimeDataBand> RealTimeDataBands
        {
            get
            {
                // Twenty contiguous bands, indices 0 to 19. Bins 0–15 are 312.5 Hz wide and bins
                // 16–19 are 625 Hz wide, ending at 7812.5 Hz. The last band starts at 7187.5 Hz,
                // the minimum ignored frequency TenkHzFirmwareRealTimeDataBand reports.
                yield return new TenkHzFirmwareRealTimeDataBand(0, 312.5, 625); // bin 1  312.5 Hz-625 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(1, 625, 937.5); // bin 2  625 Hz-937.5 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(2, 937.5, 1250); // bin 3  937.5 Hz-1250 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(3, 1250, 1562.5); // bin 4  1250 Hz-1562.5 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(4, 1562.5, 1875); // bin 5  1562.5 Hz-1875 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(5, 1875, 2187.5); // bin 6  1875 Hz-2187.5 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(6, 2187.5, 2500); // bin 7  2187.5 Hz-2500 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(7, 2500, 2812.5); // bin 8  2500 Hz-2812.5 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(8, 2812.5, 3125); // bin 9  2812.5 Hz-3125 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(9, 3125, 3437.5); // bin 10 3125 Hz-3437.5 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(10, 3437.5, 3750); // bin 11 3437.5 Hz-3750 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(11, 3750, 4062.5); // bin 12 3750 Hz-4062.5 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(12, 4062.5, 4375); // bin 13 4062.5 Hz-4375 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(13, 4375, 4687.5); // bin 14 4375 Hz-4687.5 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(14, 4687.5, 5000); // bin 15 4687.5 Hz-5000 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(15, 5000, 5312.5); // bin 16 5000 Hz-5312.5 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(16, 5312.5, 5937.5); // bin 17 5312.5 Hz-5937.5 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(17, 5937.5, 6562.5); // bin 18 5937.5 Hz-6562.5 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(18, 6562.5, 7187.5); // bin 19 6562.5 Hz-7187.5 Hz
                yield return new TenkHzFirmwareRealTimeDataBand(19, 7187.5, 7812.5); // bin 20 7187.5 Hz-7812.5 Hz

            }
        }

        public override IEnumerable<TinnitusBandDefinition> TinnitusBands
        {
            get
            {
                // Thirteen contiguous bands from 0 to 7812.5 Hz; after the first, each is 625 Hz
                // wide. So band 1 (312.5–937.5) spans real-time bins 0 and 1, while bands 9–12
                // match bins 16–19 exactly.
                yield return new TinnitusBandDefinition(0, 0, 312.5, 150);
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
            }
        }

    }
}

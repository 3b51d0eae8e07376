/*
 * Checks the frequency set providers: firmware and product bandwidths, curve and modelled
 * frequencies, real-time data bands and tinnitus bands. The band checks pin the properties callers
 * rely on: contiguous indices and edges, and which bands are ignored during frequency lowering or
 * spatial hearing.
 */
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Audiology.Tests
{
    public class FrequencySetTests
    {
        [Fact]
        public void TenkHzFirmwareOnEightkHzProductKeepsItsModelledFrequenciesWithinTheProduct()
        {
            var provider = new TenkHzFirmwareEightkHzProductBandwidthFrequencySetProvider();

            // With a 10 kHz firmware on an 8 kHz product, curves run to 10 kHz but modelled
            // responses stop at 8 kHz.
            Assert.Equal(10000, provider.FirmwareBandwidth);
            Assert.Equal(8000, provider.ProductBandwidth);
            Assert.Equal(100, provider.FrequencyCount);
            Assert.Equal(10000, provider.CurveFrequencies.Last());
            int[] modelled = provider.ModeledResponseFrequencies;
            Assert.Equal(8000, modelled.Last());
            Assert.Contains(150, modelled);
            Assert.Contains(750, modelled);
            // The modelled frequencies must already be in ascending order.
            Assert.Equal(modelled.OrderBy(f => f), modelled);
            Assert.Equal(20, provider.RealTimeDataBands.Count());
        }

        [Fact]
        public void EightkHzBandsAreContiguousAndDropFromTheTranslationThreshold()
        {
            var provider = new EightkHzBandwidthFrequencySetProvider();
            var bands = provider.RealTimeDataBands.ToArray();

            Assert.Equal(80, provider.CurveFrequencies.Length);
            // Band indices run 0, 1, 2 and so on with no gap, and each band's maximum frequency
            // equals the next band's minimum, so the bands tile the range.
            Assert.Equal(Enumerable.Range(0, bands.Length), bands.Select(b => b.BandIndex));
            Assert.All(bands.Zip(bands.Skip(1), (a, b) => new { a, b }), p => Assert.Equal(p.a.MaximumFrequency, p.b.MinimumFrequency));
            // Frequency lowering and spatial hearing give up the bands from the threshold upward.
            Assert.Equal(bands.Where(b => b.CenterFrequency >= provider.FrequencyTranslationThreshold).Select(b => b.BandIndex),
                         bands.Where(b => b.IgnoredDuringFrequencyLowering).Select(b => b.BandIndex));
            // The first band ignored during spatial hearing is the one centred on 6 kHz.
            Assert.Equal(6000, bands.First(b => b.IgnoredDuringSpatialHearing).CenterFrequency);
            // Compared to two decimal places, since the factor is stored with more precision.
            Assert.Equal(-3.36, bands.Single(b => b.CenterFrequency == 1000).ThirdOctaveConversionFactor, 2);
        }

        [Fact]
        public void TenkHzBandsAreIgnoredFromBand19AndTinnitusBandsTileTheSpectrum()
        {
            var provider = new TenkHzBandwidthFrequencySetProvider();

            // On the 10 kHz provider the first band ignored during frequency lowering is band 19.
            Assert.Equal(19, provider.RealTimeDataBands.First(b => b.IgnoredDuringFrequencyLowering).BandIndex);
            var tinnitus = provider.TinnitusBands.ToArray();
            Assert.Equal(0.0, tinnitus[0].LowFrequency);
            // The tinnitus bands start at 0 Hz and each one starts where the previous one ends.
            Assert.All(tinnitus.Zip(tinnitus.Skip(1), (a, b) => new { a, b }), p => Assert.Equal(p.a.HighFrequency, p.b.LowFrequency));
            var eightk = new EightkHzBandwidthFrequencySetProvider().TinnitusBands.ToArray();
            Assert.Equal(16, eightk.Length);
            // Each display frequency must fall inside its own band's limits.
            Assert.All(eightk, b => Assert.InRange(b.DisplayFrequency, b.LowFrequency, b.HighFrequency));
        }
    }
}

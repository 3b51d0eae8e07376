/*
 * Checks the base taper lookup: the digital volume control taper and its labels, which adjustment
 * names share a taper instance, and that unknown names are rejected.
 */
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Tests
{
    public class HIATaperLookupTests
    {
        private readonly HIATaperLookup lookup = new HIATaperLookup();

        [Fact]
        public void TheDigitalVolumeControlRunsFromFortyDownToZeroInTwoDecibelSteps()
        {
            var taper = lookup.GetAdjustmentTaper("DigitalVolumeControl");
            var labels = lookup.FillPerformanceStringList("DigitalVolumeControl", taper);

            // 21 entries running from 10 down to -30 give a step of (10 - (-30)) / 20 = 2, and at
            // both ends the label reads 30 above the stored value: 40 and 0.
            Assert.Equal(21, taper.Count);
            Assert.Equal(10, taper[0]);
            Assert.Equal(-30, taper[20]);
            Assert.StartsWith("40 ", labels[0]);
            Assert.StartsWith("0 ", labels[20]);
        }

        [Fact]
        public void SoftAverageAndLoudShareOneTaperAndUnknownNamesThrow()
        {
            // Same checks reference identity, so soft and loud at 60 get one shared instance,
            // while soft at 80 gets a different one.
            Assert.Same(lookup.GetAdjustmentTaper("GSoft60"), lookup.GetAdjustmentTaper("GLoud60"));
            Assert.NotSame(lookup.GetAdjustmentTaper("GSoft60"), lookup.GetAdjustmentTaper("GSoft80"));
            Assert.Throws<AudiologyException>(() => lookup.GetAdjustmentTaper("NoSuchAdjustment"));
        }
    }
}

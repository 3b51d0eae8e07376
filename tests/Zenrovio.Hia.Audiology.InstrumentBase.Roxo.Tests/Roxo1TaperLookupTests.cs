/*
 * Checks the tapers and labels this lookup adds for power on and the three gesture adjustments,
 * and that another name falls back to the base lookup. Labels come from the translator, so
 * expected strings are built through it and never written as literal text.
 */
using System;
using System.Linq;
using InspireStringEnums;
using Xunit;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Tests
{
    public class Roxo1TaperLookupTests
    {
        private readonly Roxo1TaperLookup _lookup = new Roxo1TaperLookup();

        [Fact]
        public void PowerOnHasThreeStepsLabelledDefaultMemory1AndLastMemory()
        {
            Taper taper = _lookup.GetAdjustmentTaper("PowerOn");

            // The three stored values 0, 6 and 14 are paired in order with the default, memory 1
            // and last memory labels.
            Assert.Equal(new[] { 0.0, 6.0, 14.0 }, taper.ToArray());
            Assert.Equal(new[]
                {
                    AudiologyTranslator.GetString(AudiologyStringKeys.POWER_ON_DEFAULT),
                    AudiologyTranslator.GetString(AudiologyStringKeys.POWER_ON_MEMORY_1),
                    AudiologyTranslator.GetString(AudiologyStringKeys.POWER_ON_LAST_MEMORY)
                },
                _lookup.FillPerformanceStringList("PowerOn", taper));
        }

        [Fact]
        public void PowerOnTaperOfOtherLengthLabelsOnlyTheDefault()
        {
            // With two entries instead of three, the lookup still gives the first slot the default
            // label but leaves the second null, so callers must expect missing labels.
            string[] labels = _lookup.FillPerformanceStringList("PowerOn", new Taper(new[] { 0.0, 6.0 }));

            Assert.Equal(AudiologyTranslator.GetString(AudiologyStringKeys.POWER_ON_DEFAULT), labels[0]);
            Assert.Null(labels[1]);
        }

        [Theory]
        [InlineData("GestureShortPress")]
        [InlineData("GestureLongPress")]
        [InlineData("GestureRotate")]
        public void GestureTapersHoldEveryUserControlFunction(string adjustmentName)
        {
            // Each enum value becomes one double entry, in the order Enum.GetValues returns them,
            // so adding a member to UserControlFunction changes all three expected gesture tapers.
            double[] expected = Enum.GetValues(typeof(UserControlFunction)).Cast<int>().Select(v => (double)v).ToArray();

            Assert.Equal(expected, _lookup.GetAdjustmentTaper(adjustmentName).ToArray());
        }

        [Fact]
        public void OtherAdjustmentsTakeTheHiaBaseTaper()
        {
            // The tapers are compared by content rather than identity, so the fallback only has to
            // return equal values.
            Assert.Equal(new HIATaperLookup().GetAdjustmentTaper("NoiseManagement").ToArray(),
                _lookup.GetAdjustmentTaper("NoiseManagement").ToArray());
        }
    }
}

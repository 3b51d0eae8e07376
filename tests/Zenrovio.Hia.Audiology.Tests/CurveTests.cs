/*
 * Checks how curves resample onto fixed frequency sets, combine corrections, carry missing points
 * through arithmetic, and fill or extend their ends. Small hand-made curves keep every expected
 * value traceable by hand.
 */
using System;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Audiology.Tests
{
    public class CurveTests
    {
        [Fact]
        public void FixedFrequencySetCurveKeepsSharedPointsInterpolatesOnLogFrequencyAndHoldsTheEnds()
        {
            var source = new Curve(new[] { 500, 2000 }, new[] { 0.0, 12.0 });

            // 1000 Hz lies halfway between 500 and 2000 on a log scale, so it gets the midpoint 6.
            // 250 and 4000 lie outside the source and take the nearest end values, 0 and 12.
            var curve = new FixedFrequencySetCurve(source, new[] { 250, 500, 1000, 2000, 4000 });

            Assert.Equal(new[] { 250, 500, 1000, 2000, 4000 }, curve.Keys);
            // The values are rounded to six places because log interpolation does not give exact
            // doubles.
            Assert.Equal(new[] { 0.0, 0.0, 6.0, 12.0, 12.0 }, curve.Values.Select(v => Math.Round(v, 6)));
            var subset = curve.GetSubset(new[] { 1000, 4000 });
            // The subset keeps the resampled values rather than going back to the source curve.
            Assert.Equal(new[] { 6.0, 12.0 }, subset.Values.Select(v => Math.Round(v, 6)));
        }

        [Fact]
        public void RecdCalculationAddsCorrectionsOnItsOwnFrequencies()
        {
            var frequencies = new[] { 500, 1000, 2000 };
            var recd = new FixedFrequencySetCurveCalculation(new Curve(frequencies), "RECD_HA", string.Empty);
            recd.SetResult(new FixedFrequencySetCurveCalculation(new Curve(frequencies, new[] { 5.0, 7.0, 9.0 }), "Insert RECD", string.Empty));
            // A flat 1 dB source resamples to 1 at each of the three RECD frequencies.
            var tubing = new FixedFrequencySetCurve(new Curve(new[] { 250, 4000 }, new[] { 1.0, 1.0 }), frequencies);

            recd.Add(new FixedFrequencySetCurveCalculation(tubing, "Tubing", string.Empty));
            recd.CopyValuesFrom(new Curve(new[] { 2000 }, new[] { 20.0 }));

            // Adding the tubing gives 6, 8 and 10. CopyValuesFrom then overwrites only 2000 Hz
            // with 20 and leaves the other points alone.
            Assert.Equal(new[] { 6.0, 8.0, 20.0 }, recd.GetResult().Values);
        }

        [Fact]
        public void MissingPointsSpreadThroughCurveArithmetic()
        {
            var reig = new Curve(new[] { 500, 1000 }, new[] { 10.0, 12.0 });
            var transformations = new TatraTransformations(new EightkHzBandwidthFrequencySetProvider());

            Curve rear = transformations.Convert_Real_Ear_Insertion_Gain_To_Real_Ear_Aided_Response(
                reig, new Curve(new[] { 500, 1000 }, new[] { 65.0, 65.0 }), new Curve(new[] { 500 }, new[] { 3.0 }));

            // At 500 Hz, 10 + 65 + 3 = 78. At 1 kHz the third curve has no point, so the sum stays
            // missing rather than treating the gap as 0.
            Assert.Equal(78.0, rear[500]);
            Assert.Equal(Constants.NO_DATA, rear[1000]);
            // 80 matches the provider's 80 curve frequencies.
            Assert.Equal(80, transformations.CreateCurveForInput().Count);
        }

        [Fact]
        public void ThirdOctaveExtrapolationHoldsTheEndValues()
        {
            var corrections = new TatraCorrections(new EightkHzBandwidthFrequencySetProvider());

            Curve full = corrections.ExtrapolateToFull3rdOctave(new Curve(new[] { 500, 1000 }, new[] { 40.0, 50.0 }));

            Assert.Equal(Constants.DEFAULT_FREQUENCIES, full.Keys);
            // Both ends are held flat: 100 Hz takes the 500 Hz value and 8 kHz takes the 1 kHz
            // value.
            Assert.Equal(40.0, full[100]);
            Assert.Equal(50.0, full[8000]);
        }

        [Fact]
        public void InterpolateAtFillsAMissingEndPointFromItsOneNeighbour()
        {
            var curve = new Curve(new[] { 250, 500, 1000, 2000 }, new double[] { Constants.NO_DATA, 10, 20, Constants.NO_DATA });
            // Each end point has one valid neighbour, so it copies that neighbour: 250 takes 10
            // and 2000 takes 20.
            curve.InterpolateAt(250);
            curve.InterpolateAt(2000);
            Assert.Equal(new[] { 10.0, 10, 20, 20 }, curve.Values);
        }
    }
}

/*
 * Checks SpectralConverter, which maps values given at some frequencies onto others. The tests
 * cover interpolation, extension beyond the source range, filling of points marked -32767, the
 * Akima spline and rejection of bad input.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Zenrovio.Framework.Tests
{
    public class SpectralConverterTests
    {
        private static readonly int[] Freqs = { 500, 1000, 2000, 4000 };

        [Fact]
        public void LinearInterpolationIsInLogFrequency()
        {
            double[] result = SpectralConverter.ConvertFrequencySet(new[] { 500, 2000 }, new[] { 0.0, 12.0 }, new[] { 1000 },
                ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension);
            // 1000 Hz is one octave above 500 and one octave below 2000, halfway in log frequency,
            // so the result is 0 + 12 × 0.5 = 6.
            Assert.Equal(6.0, result[0], 9);
        }

        [Fact]
        public void EndsAreExtendedByTheChosenMethod()
        {
            double[] values = { 0, 6, 12, 18 };
            int[] outside = { 250, 8000 };
            Assert.Equal(new[] { 0.0, 18.0 }, SpectralConverter.ConvertFrequencySet(Freqs, values, outside, ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension));
            // Extrapolation continues the end slopes of 6 per octave. 250 is an octave below 500,
            // giving 0 − 6, and 8000 is an octave above 4000, giving 18 + 6.
            double[] extrapolated = SpectralConverter.ConvertFrequencySet(Freqs, values, outside, ExtensionMethod.ExtrapolateEndPoints, ExtensionMethod.ExtrapolateEndPoints);
            Assert.Equal(-6.0, extrapolated[0], 9);
            Assert.Equal(24.0, extrapolated[1], 9);
            // With limits a rising curve is capped at its end value.
            Assert.Equal(18.0, SpectralConverter.ConvertFrequencySet(Freqs, values, new[] { 8000 }, ExtensionMethod.ExtrapolateEndPointsWithLimits, ExtensionMethod.ExtrapolateEndPointsWithLimits)[0], 9);
        }

        [Fact]
        public void MissingPointsAreFilledFromNeighbours()
        {
            // -32767 marks a missing point, and this overload fills the list in place.
            var curve = new SortedList<int, double> { { 500, 0 }, { 1000, -32767 }, { 2000, 12 } };
            SpectralConverter.ConvertFrequencySet(curve, ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension);
            Assert.Equal(6.0, curve[1000], 9);

            // With no known point, the result keeps the marker.
            double[] allMissing = SpectralConverter.ConvertFrequencySet(new[] { 500, 1000 }, new[] { -32767.0, -32767.0 }, new[] { 750 },
                ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension);
            Assert.Equal(-32767.0, allMissing[0]);
        }

        [Fact]
        public void AkimaSplinePassesThroughSourcePoints()
        {
            int[] freqs = { 250, 500, 1000, 2000, 4000, 8000 };
            double[] values = { 10, 15, 20, 30, 25, 20 };
            double[] result = SpectralConverter.ConvertFrequencySet(freqs, values, new[] { 1000, 3000 }, InterpolationMethod.AkimaSpline,
                ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension);
            // 1000 is a source point, so the spline returns its value exactly.
            Assert.Equal(20.0, result[0], 9);
            // 3000 lies between 2000, with value 30, and 4000, with value 25.
            Assert.InRange(result[1], 25.0, 31.0);
        }

        [Fact]
        public void AkimaSplineWithFewerThanFivePointsStillConverts()
        {
            int[] freqs = { 500, 1000, 2000 };
            double[] values = { 0, 6, 12 };
            double[] result = SpectralConverter.ConvertFrequencySet(freqs, values, new[] { 250, 1000, 1414 }, InterpolationMethod.AkimaSpline,
                ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension);
            // 250 is below the range, so horizontal extension gives the first value. 1414 is about
            // half an octave above 1000, so it falls between 6 and 12.
            Assert.Equal(0.0, result[0], 9);
            Assert.Equal(6.0, result[1], 9);
            Assert.InRange(result[2], 6.0, 12.0);
        }

        [Fact]
        public void BadInputIsRejected()
        {
            // Four frequencies with only one value, and then a repeated frequency, both throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => SpectralConverter.ConvertFrequencySet(Freqs, new[] { 1.0 }, Freqs, ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension));
            Assert.Throws<ArgumentException>(() => SpectralConverter.ConvertFrequencySet(new[] { 500, 500 }, new[] { 1.0, 2.0 }, new[] { 500 }, ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension));
        }
    }
}

using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MathNet.Numerics.Interpolation;

namespace Zenrovio.Framework
{
    /// <summary>
    /// Resamples a curve from one set of frequencies to another. NO_DATA marks missing points in
    /// both the input and the output.
    /// </summary>
    public static class SpectralConverter
    {
        private const int NO_DATA = -32767;

        #region public static double[] ConvertFrequencySet(int[] sourceFrequencies, double[] sourceValues, int[] destinationFrequencies)
        /// <summary>
        /// Convert a set of values values (dB, response, etc) from one set of frequencies to another 
        /// </summary>
        /// <param name="sourceFrequencies">Frequencies of the points in source data</param>
        /// <param name="sourceValues">Values by frequency. Data points with values of -32767 are considered invalid and will be discarded.</param>
        /// <param name="destinationFrequencies">Frequencies of the points in calculated data</param>
        /// <returns>A collection of values for each of destinationFrequencies. For values less than the lowest frequeny value of data input the lowest available frequency response value is returned. For values higher than the highest frequency value of data the highest frequeny response value is returned.</returns>
        /// <exception cref="System.ArgumentException">sourceFrequencies and sourceValues must be the same length</exception>
        public static double[] ConvertFrequencySet(int[] sourceFrequencies, double[] sourceValues, int[] destinationFrequencies, ExtensionMethod lowEndExtension, ExtensionMethod highEndExtension)
        {
            InterpolationMethod interpolationMethod = InterpolationMethod.PiecewiseLinear;
            return ConvertFrequencySet_CoreMethod(sourceFrequencies, sourceValues, destinationFrequencies, interpolationMethod, lowEndExtension, highEndExtension);
        }

        public static double[] ConvertFrequencySet(int[] sourceFrequencies, double[] sourceValues, int[] destinationFrequencies, InterpolationMethod interpolationMethod, ExtensionMethod lowEndExtension, ExtensionMethod highEndExtension)
        {
            return ConvertFrequencySet_CoreMethod(sourceFrequencies, sourceValues, destinationFrequencies, interpolationMethod, lowEndExtension, highEndExtension);
        }

        /// <summary>
        /// Piecewise-linear conversion; frequencies outside the valid source points take the end
        /// value where the option is True and are left missing (NO_DATA) where it is False.
        /// </summary>
        public static double[] ConvertFrequencySet(int[] sourceFrequencies, double[] sourceValues, int[] destinationFrequencies, ExtendBelowOption extendBelow, ExtendAboveOption extendAbove)
        {
            double[] values = ConvertFrequencySet(sourceFrequencies, sourceValues, destinationFrequencies, ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension);
            int[] valid = sourceFrequencies.Where((f, i) => sourceValues[i] != NO_DATA).ToArray();
            if (valid.Length == 0)
            {
                return values;
            }

            int lowest = valid.Min();
            int highest = valid.Max();
            for (int i = 0; i < destinationFrequencies.Length; i++)
            {
                if ((extendBelow == ExtendBelowOption.False && destinationFrequencies[i] < lowest)
                    || (extendAbove == ExtendAboveOption.False && destinationFrequencies[i] > highest))
                {
                    values[i] = NO_DATA;
                }
            }
            return values;
        }

        private static double[] ConvertFrequencySet_CoreMethod(int[] sourceFrequencies, double[] sourceValues, int[] destinationFrequencies, InterpolationMethod interpolationMethod, ExtensionMethod lowEndExtension, ExtensionMethod highEndExtension)
        {
            if (sourceFrequencies.Length != sourceValues.Length)
            {
                throw new System.ArgumentException(
                    string.Format(CultureInfo.InvariantCulture,
                        "The length of the Source Frequencies array (={0}) must equal The length of the Source Values array (= {1})", sourceFrequencies.Length, sourceValues.Length));
            }

            System.Collections.Generic.List<int> sourceFrequenciesFiltered = new System.Collections.Generic.List<int>(sourceFrequencies.Length);
            System.Collections.Generic.List<double> sourceValuesFiltered = new System.Collections.Generic.List<double>(sourceValues.Length);

            for (int i = 0; i < sourceValues.Length; i++)
            {
                if (sourceValues[i] == NO_DATA && (lowEndExtension == ExtensionMethod.FailIfNull || highEndExtension == ExtensionMethod.FailIfNull))
                {
                    throw new System.ArgumentException(
                        string.Format(CultureInfo.InvariantCulture, "Source value at {0} Hz is missing (-32767)", sourceFrequencies[i]));
                }

                // Points whose value equals exactly -32767 are dropped before interpolating, so
                // the remaining frequencies must still be ascending.
                if (sourceValues[i] != NO_DATA)
                {
                    sourceFrequenciesFiltered.Add(sourceFrequencies[i]);
                    sourceValuesFiltered.Add(sourceValues[i]);
                }
            }

            if (sourceValuesFiltered.Count == 0)
            {
                // When every point is missing, every output point is NO_DATA rather than an
                // exception being thrown.
                double[] noData = new double[destinationFrequencies.Length];
                for (int i = 0; i < noData.Length; i++)
                {
                    noData[i] = NO_DATA;
                }

                return noData;
            }

            int[] sourceFrequenciesFilteredArray = sourceFrequenciesFiltered.ToArray();
            double[] sourceValuesFilteredArray = sourceValuesFiltered.ToArray();
            double[] destinationValues = new double[destinationFrequencies.Length];
            // A single point cannot define a line, so its value is used for every destination
            // frequency, and the extension methods are ignored.
            if (sourceFrequenciesFilteredArray.Length == 1)
            {
                // We only have one point, so we should return that value for requests for every point.
                for (int i = 0; i < destinationFrequencies.Length; i++)
                {
                    destinationValues[i] = sourceValuesFilteredArray[0];
                }

                return destinationValues;
            }

            switch (interpolationMethod)
            {
                case InterpolationMethod.PiecewiseLinear:
                    LinearlyInterpolateAllValues(destinationFrequencies, lowEndExtension, highEndExtension, sourceFrequenciesFilteredArray, sourceValuesFilteredArray, destinationValues);
                  break;
                case InterpolationMethod.AkimaSpline:
                    // The Akima spline needs at least five points; fewer fall back to piecewise linear.
                    if (sourceFrequenciesFilteredArray.Length < 5)
                    {
                        LinearlyInterpolateAllValues(destinationFrequencies, lowEndExtension, highEndExtension, sourceFrequenciesFilteredArray, sourceValuesFilteredArray, destinationValues);
                        break;
                    }

                    SplineInterpolateAllValues(interpolationMethod, destinationFrequencies, sourceFrequenciesFilteredArray, sourceValuesFilteredArray, destinationValues);
                    break;
                // Any other method leaves every output at 0.
                default:
                    break;
            }

            return destinationValues;
        }

        private static void SplineInterpolateAllValues(InterpolationMethod interpolationMethod, int[] destinationFrequencies, int[] sourceFrequenciesFiltered, double[] sourceValuesFiltered, double[] targetValues)
        {
            double[] sourceFrequenciesFilteredDoubles = new double[sourceFrequenciesFiltered.Length];
            for (int i = 0; i < sourceFrequenciesFilteredDoubles.Length; i++)
            {
                sourceFrequenciesFilteredDoubles[i] = System.Convert.ToDouble(sourceFrequenciesFiltered[i]);
            }

            if (interpolationMethod == InterpolationMethod.AkimaSpline)
            {
                // Here are the data,in order by orginal X values.
                var interpolation = CubicSpline.InterpolateAkima(sourceFrequenciesFilteredDoubles, sourceValuesFiltered);

                for (int i = 0; i < targetValues.Length; i++)
                {
                    targetValues[i] = interpolation.Interpolate(System.Convert.ToDouble(destinationFrequencies[i]));
                }
            }
            else
            {
                for (int i = 0; i < targetValues.Length; i++)
                {
                    targetValues[i] = double.NaN;
                }
            }
        }

        private static void LinearlyInterpolateAllValues(int[] destinationFrequencies, ExtensionMethod lowEndExtension, ExtensionMethod highEndExtension, int[] sourceFrequenciesFiltered, double[] sourceValuesFiltered, double[] targetValues)
        {
            for (int i = 0; i < destinationFrequencies.Length; i++)
            {
                // The result is clamped so that low+1 is always valid. Destinations outside the
                // source range use the end segment and are extrapolated along it.
                int lowFrequencyIndex = FindInterval(sourceFrequenciesFiltered, destinationFrequencies[i]);
                int highFrequencyIndex = lowFrequencyIndex + 1;

                double lowFrequency = sourceFrequenciesFiltered[lowFrequencyIndex];
                double highFrequency = sourceFrequenciesFiltered[highFrequencyIndex];
                double lowValue = sourceValuesFiltered[lowFrequencyIndex];
                double highValue = sourceValuesFiltered[highFrequencyIndex];

                double destinationFrequency = destinationFrequencies[i];

                // Duplicate source frequencies would make the slope divide by zero, so they are
                // rejected. FindInterval also requires ascending order.
                if (sourceFrequenciesFiltered[lowFrequencyIndex] == sourceFrequenciesFiltered[highFrequencyIndex])
                {
                    throw new System.ArgumentException(
                        string.Format(CultureInfo.InvariantCulture,
                            "Source Frequency {0} = {1} must not be equal to Source Frequency {2} = {3})", lowFrequencyIndex, sourceFrequenciesFiltered[lowFrequencyIndex], highFrequencyIndex, sourceFrequenciesFiltered[highFrequencyIndex]));
                }

                double interpolatedValue = LinearlyInterpolateOneValue(lowFrequency, lowValue,
                                                                        highFrequency, highValue,
                                                                        destinationFrequency);

                if (destinationFrequency < sourceFrequenciesFiltered[0])
                {
                    double extensionValue = sourceValuesFiltered[0];
                    switch (lowEndExtension)
                    {
                        case ExtensionMethod.HorizontalExtension:
                        case ExtensionMethod.Flat:
                            interpolatedValue = extensionValue;
                            break;
                        case ExtensionMethod.ExtrapolateEndPointsWithLimits:
                        case ExtensionMethod.LimitingIgnoreNulls:
                            // This keeps the smaller of the end value and the extrapolation. For
                            // example, with an end value of 10 and an extrapolated 14, the result
                            // is 10. It caps rises, but it does not lift falls.
                            interpolatedValue = System.Math.Min(extensionValue, interpolatedValue);
                            break;
                        default:
                            break;
                    }
                }
                else if (destinationFrequency > sourceFrequenciesFiltered[sourceFrequenciesFiltered.Length - 1])
                {
                    double extensionValue = sourceValuesFiltered[sourceFrequenciesFiltered.Length - 1];
                    switch (highEndExtension)
                    {
                        case ExtensionMethod.HorizontalExtension:
                        case ExtensionMethod.Flat:
                            interpolatedValue = extensionValue;
                            break;
                        case ExtensionMethod.ExtrapolateEndPointsWithLimits:
                        case ExtensionMethod.LimitingIgnoreNulls:
                            // The same Min rule applies at the high end, so a curve that falls
                            // past its last point keeps falling.
                            interpolatedValue = System.Math.Min(extensionValue, interpolatedValue);
                            break;
                        default:
                            break;
                    }
                }

                targetValues[i] = interpolatedValue;
            }
        }

        /// <summary>
        /// Finds the index of the largest value in  a sorted array that is less than or equal to the target value.
        /// </summary>
        /// <param name="sortedArray">An array sorted by  value.</param>
        /// <param name="itemToLocate">The value to search for in the array.</param>
        /// <returns>The index of the largest value in  a sorted array that is less than or equal to the target value. In cases where the specified itemToLocate is not found a value of -1 will be returned.</returns>
        /// <remarks>Taken largely from System.Array.BinarySearch</remarks>
        private static int FindInterval(System.Array sortedArray, object itemToLocate)
        {
            int locatedInterval;

            int index = System.Array.BinarySearch(sortedArray, itemToLocate);

            if (index < 0)
            {
                // ~index is the insertion point, so subtracting 1 gives the last element below the
                // target. For [250,500,1000] and a target of 700, the insertion point is 2, so the
                // result is 1.
                locatedInterval = ~index - 1;
            }
            else
            {
                locatedInterval = index;
            }

            int lowFrequencyIndex = locatedInterval + 1;
            if (lowFrequencyIndex >= sortedArray.Length)
            {
                // An exact match on the last element steps back one place, so the last segment is
                // used. For a length-3 array and index 2, the result is 1.
                locatedInterval--;
            }

            if (locatedInterval < 0)
            {
                // Targets below the first element, where the result would be -1, clamp to the
                // first segment.
                locatedInterval = 0;
            }

            return locatedInterval;
        }

        #endregion // public static double[] ConvertFrequencySet(int[] sourceFrequencies, double[] sourceValues, int[] destinationFrequencies)

        /// <summary>
        /// Convert a sorted list of frequency response values to a new distribution of these footnotes
        /// </summary>
        /// <param name="sourceCurve">Sorted list of values keyed by frequency</param>
        public static void ConvertFrequencySet(SortedList<int, double> sourceCurve, ExtensionMethod lowFrequency, ExtensionMethod highFrequency)
        {
            // Convert to Parallel Arrays
            int[] sourceFrequencies = sourceCurve.Keys.ToArray();
            double[] sourceValues = sourceCurve.Values.ToArray();

            // Destination equals source, so the only effect is to fill NO_DATA points by
            // interpolating between their valid neighbours. The list is updated in place.
            double[] targetValues = SpectralConverter.ConvertFrequencySet(sourceFrequencies, sourceValues, sourceFrequencies, lowFrequency, highFrequency);

            // Move back
            for (int i = 0; i < sourceCurve.Count; i++)
            {
                sourceCurve[sourceFrequencies[i]] = targetValues[i];
            }
        }

        /// <summary>
        /// Calculate the linear interpolation between two points.
        /// </summary>
        /// <param name="xLower">x coordinate of first point</param>
        /// <param name="yLower">y coordinate of first point</param>
        /// <param name="xUpper">x coordinate of second point</param>
        /// <param name="yUpper">y coordinate of second point</param>
        /// <param name="xInside">x coordinate for inside point to interpolate</param>
        /// <returns>The y value for the xInside point given the two data points.</returns>
        /// <remarks>No extrapolation is performed, so xInside must be within the boundaries of the two data points.</remarks>
        private static double LinearlyInterpolateOneValue(double xLower, double yLower, double xUpper, double yUpper, double xInside)
        {
            // Relative closeness is tested. For 1000 and 1000 the ratio is 0, so an exception is
            // thrown.
            if (System.Math.Abs(xLower - xUpper) / (xLower + xUpper) < float.Epsilon)
            {
                throw new System.ArgumentException(
                    string.Format(CultureInfo.InvariantCulture,
                        "xUpper (={0}) must not be approrimately equal to xLower (={1})", xUpper, xLower));
            }

            // The log step below needs strictly positive frequencies.
            if (xLower <= 0)
            {
                throw new System.ArgumentException(
                    string.Format(CultureInfo.InvariantCulture,
                        " xLower (={0}) must be greater than zero", xLower));
            }

            if (xUpper <= 0)
            {
                throw new System.ArgumentException(
                    string.Format(CultureInfo.InvariantCulture,
                        " xUpper (={0}) must be greater than zero", xUpper));
            }

            if (xInside <= 0)
            {
                throw new System.ArgumentException(
                    string.Format(CultureInfo.InvariantCulture,
                        "xInside (={0}) must be greater than zero", xInside));
            }

            // Convert to a logarithmic scale - since the graph is a loglog graph, we have to use logs here
            xLower = System.Math.Log(xLower);
            xUpper = System.Math.Log(xUpper);
            xInside = System.Math.Log(xInside);

            // Calculate the equation of the line
            double slope = yUpper - yLower;
            double run = xUpper - xLower;
            // Interpolation is linear in log frequency. For 500→0 and 2000→12, the value at 1000
            // is 0 + 12 × ln2/ln4 = 6.
            double yInside = yLower + (slope / run) * (xInside - xLower);

            return yInside;
        }
    }
}

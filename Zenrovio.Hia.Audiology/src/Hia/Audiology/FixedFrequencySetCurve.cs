using System.Collections.Generic;
using System.Linq;
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// A curve laid on a given set of frequencies. A correction computed once can be cached as
    /// such a curve and read back on whatever frequency set a calculation needs.
    /// </summary>
    public class FixedFrequencySetCurve : Curve
    {
        /// <summary>
        /// Every frequency starts as NO_DATA.
        /// </summary>
        public FixedFrequencySetCurve(int[] frequencies) : base(frequencies) { }

        /// <summary>
        /// Copies the points of the source.
        /// </summary>
        public FixedFrequencySetCurve(IDictionary<int, double> source) : base(source) { }

        /// <summary>
        /// Lays the source onto the given frequencies: a frequency the source holds keeps its
        /// value, others are interpolated on the log-frequency axis, and frequencies outside the
        /// source take the nearest end value.
        /// </summary>
        public FixedFrequencySetCurve(Curve source, int[] frequencies)
            : base(frequencies, ValuesAt(source, frequencies))
        {
        }

        /// <summary>
        /// This curve read on another frequency set, in the same way as the constructor above.
        /// </summary>
        public FixedFrequencySetCurve GetSubset(int[] frequencies)
        {
            return new FixedFrequencySetCurve(this, frequencies);
        }

        private static double[] ValuesAt(Curve source, int[] frequencies)
        {
            int[] sorted = frequencies.OrderBy(f => f).ToArray();
            double[] values = SpectralConverter.ConvertFrequencySet(source.Keys.ToArray(), source.Values.ToArray(), sorted,
                ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension);
            // Back into the order of the frequencies given, which the base constructor pairs by position.
            return frequencies.Select(f => values[System.Array.IndexOf(sorted, f)]).ToArray();
        }
    }
}

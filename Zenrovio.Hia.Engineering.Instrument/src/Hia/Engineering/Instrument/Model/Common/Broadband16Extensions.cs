using System.Linq;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    /// <summary>
    /// Provides extension methods for the <see cref="Broadband16" /> enumeration.
    /// </summary>
    public static class Broadband16Extensions
    {
        /// <summary>
        /// Indexed by the integer value of Broadband16. There must be one entry per enum value, in
        /// enum order, all in Hz.
        /// </summary>
        private static readonly int[] Frequencies = {
            200, 500, 1000, 1500, 2000, 2500,
            3000, 3500, 4000, 4500, 5000, 5500,
            6000, 6500, 7000, 7500
        };
        /// <summary>
        /// A separate table from Frequencies, used only for the Broadband80 mapping below. Its
        /// entries must also stay in Broadband16 order.
        /// </summary>
        private static readonly int[] GeometricCenterFrequencies = {
            200,  400,  1000, 1500,
            2000, 2500, 3000, 3500,
            4000, 4500, 5000, 5500,
            6000, 6500, 7000, 7500
        };
        /// <summary>
        /// Computed once when the class is first used. Each center frequency goes through the 100
        /// Hz band conversion. For example, 1500 Hz becomes Broadband80 value 14, and 200 Hz
        /// becomes value 1. Every center frequency must lie within 100..8000 Hz for the result to
        /// be a defined band.
        /// </summary>
        private static readonly Broadband80[] Broadband16BandCenters = Enumerator<Broadband16>.Values.Select(broadband16 => GeometricCenterFrequency(broadband16).Broadband()).ToArray();

        /// <summary>
        /// Converts the broadband16 value to an exact frequency.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>int.</returns>
        public static int Frequency(this Broadband16 value)
        {
            // A value outside the table throws IndexOutOfRangeException.
            return Frequencies[(int)value];
        }
        /// <summary>
        /// GeometricCenterFrequency
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int GeometricCenterFrequency(this Broadband16 value)
        {
            return GeometricCenterFrequencies[(int)value];
        }

        /// <summary>
        /// Converts the broadband16 value to the broadband80 band at its geometric center frequency.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Broadband80.</returns>
        public static Broadband80 ToBroadband80(this Broadband16 value)
        {
            // Returns the precomputed band, so repeated calls do no arithmetic.
            return Broadband16BandCenters[(int)value];
        }
    }
}

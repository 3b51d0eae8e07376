using System.Linq;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common {

    /// <summary>
    /// A helper class with extension methods on the Broadband24 enum.
    /// </summary>
    public static class Broadband24Extensions { 
        /// <summary>
        /// Converts the Broadband24 into the relevent frequency.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System.Int32.</returns>
        public static int Frequency(this Broadband24 value) {
            // Index is the enum value, so the Broadband24 values must run 0 to 23 in the same
            // order as this table.
            return Frequencies[(int)value];
        }

        /// <summary>
        /// Convert a Broadband24 to its corresponding Geometric Center Frequency
        /// </summary>
        /// <param name="value">The Broadband24 value to convert</param>
        /// <returns>Corresponding Geometric Center Frequency</returns>
        public static int GeometricCenterFrequency(this Broadband24 value) {
            // The table currently holds the same numbers as Frequencies, so both methods return
            // equal values today.
            return GeometricCenterFrequencies[(int)value];
        }

        /// <summary>
        /// To the broadband100.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Broadband100.</returns>
        public static Broadband100 ToBroadband100(this Broadband24 value) {
            // Precomputed once at type load from GeometricCenterFrequency, so later edits to that
            // table change this mapping too.
            return Broadband24BandCenters[(int)value];
        }

        /// <summary>
        /// Stores the possible frequencies.
        /// </summary>
        private static readonly int[] Frequencies = 
        { 
            200, 
            500, 
            800, 
            1100, 
            1400, 
            1700, 
            2000, 
            2300, 
            2700, 
            3000, 
            3300, 
            3600, 
            3900, 
            4200, 
            4500, 
            4800, 
            5200, 
            5600,
            6300,
            6900,
            7500,
            8100,
            8800, 
            9400
        };

        /// <summary>
        /// Stores the possible Geometric Center frequencies.
        /// </summary>
        private static readonly int[] GeometricCenterFrequencies = 
        { 
            200, 
            500, 
            800, 
            1100, 
            1400, 
            1700, 
            2000, 
            2300, 
            2700, 
            3000, 
            3300, 
            3600, 
            3900, 
            4200, 
            4500, 
            4800, 
            5200, 
            5600,
            6300,
            6900,
            7500,
            8100,
            8800, 
            9400
        };

        /// <summary>
        /// Stores the Broadband24bandcenters.
        /// </summary>
        private static readonly Broadband100[] Broadband24BandCenters = (from Broadband24 in Enumerator<Broadband24>.Values 
                                                                            select GeometricCenterFrequency(Broadband24).Broadband100()).ToArray();
    }
}

namespace Zenrovio.Hia.Audiology
{
    public static partial class Constants
    {
        /// <summary>
        /// The missing-point marker as target generation names it; equal to NO_DATA.
        /// </summary>
        public const int BAD_RESPONSE = NO_DATA;

        /// <summary>
        /// The 19 third-octave bands, 125 Hz to 8 kHz, of the NAL libraries' arrays.
        /// </summary>
        public static readonly int[] NALThirdOctaveFrequencies = { 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000 };

        /// <summary>
        /// The 9 audiometric frequencies of the NAL libraries' threshold arrays.
        /// </summary>
        public static readonly int[] NALFrequencies = { 250, 500, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        /// <summary>
        /// The frequencies of the linear formulas' gains (the NAL-R set).
        /// </summary>
        public static readonly int[] LINEAR_FORMULA_FREQUENCIES = { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        /// <summary>
        /// The audiometric frequencies at which the Seewald maximum output is looked up (the DSL
        /// frequency set, 250 Hz to 6 kHz).
        /// </summary>
        public static readonly int[] SEEWALD_FREQUENCIES = { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000 };
    }
}

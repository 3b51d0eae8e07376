// Stand-in for the NAL-NL2 prescription library wrapper, which no registry serves: the NAL-NL2 engine and its transform tables are the vendor's and are not here, so every result is "not available".
namespace Zenrovio.Hia.Audiology.NL2Wrapper
{
    /// <summary>
    /// NAL-NL2 calls. The library answers in third-octave bands (NALThirdOctaveFrequencies) into a
    /// buffer of that length; without the engine each buffer is filled with the program's
    /// missing-value marker and the call returns NotAvailable.
    /// </summary>
    public static class NalNonLinear2
    {
        /// <summary>
        /// Returned by every computing call: the engine is not present.
        /// </summary>
        public const int NotAvailable = -1;

        private const double NoData = -32767;

        private static int s_gender;

        /// <summary>
        /// The 19 third-octave centre frequencies, 125 Hz to 8 kHz, of the library's band data.
        /// </summary>
        public static int[] NALThirdOctaveFrequencies
        {
            get { return new[] { 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000 }; }
        }

        /// <summary>
        /// The client's gender for the following calls.
        /// </summary>
        public static void SetGender(int gender)
        {
            s_gender = gender;
        }

        /// <summary>
        /// The individual real-ear-to-coupler difference into 'recd'.
        /// </summary>
        public static int GetRECDt_indiv_NL2(double[] recd, int recdMeasureType, int dateOfBirth, int aidType, int tubing, int vent, int earpiece, int coupler, int fittingDepth)
        {
            return NotComputed(recd);
        }

        /// <summary>
        /// The individual real-ear unaided response into 'reur'.
        /// </summary>
        public static int GetREURindiv(double[] reur, int defValues, int dateOfBirth, int direction, int micLocation)
        {
            return NotComputed(reur);
        }

        private static int NotComputed(double[] result)
        {
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = NoData;
            }
            return NotAvailable;
        }
    }
}

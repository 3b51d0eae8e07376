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

        private static int s_tonalLanguage;
        private static int s_experience;
        private static int s_compressionSpeed;
        private static int s_adultChild;
        private static int s_dateOfBirth;
        private static double[] s_reur = new double[0];
        private static double[] s_redd = new double[0];

        /// <summary>
        /// Whether the client speaks a tonal language (1) or not (0), for the following calls.
        /// </summary>
        public static void SetTonalLanguage(int tonalLanguage)
        {
            s_tonalLanguage = tonalLanguage;
        }

        /// <summary>
        /// The client's hearing-aid experience, for the following calls.
        /// </summary>
        public static void SetExperience(int experience)
        {
            s_experience = experience;
        }

        /// <summary>
        /// The compression speed (CompSpeedNl2), for the following calls.
        /// </summary>
        public static void SetCompSpeed(int compressionSpeed)
        {
            s_compressionSpeed = compressionSpeed;
        }

        /// <summary>
        /// Adult or child (AdultChildNl2) and the date of birth (yyyymmdd, 0 = adult), for the
        /// following calls.
        /// </summary>
        public static void SetAdultChild(int adultChild, int dateOfBirth)
        {
            s_adultChild = adultChild;
            s_dateOfBirth = dateOfBirth;
        }

        /// <summary>
        /// The individual real-ear unaided response (defValues 0: the values given), for the
        /// following calls.
        /// </summary>
        public static void SetREURindiv(double[] reur, int defValues, int dateOfBirth, int direction, int micLocation)
        {
            s_reur = (double[])reur.Clone();
        }

        /// <summary>
        /// The individual real-ear to dial difference (defValues 0: the values given), for the
        /// following calls.
        /// </summary>
        public static void SetREDDindiv(double[] redd, int defValues)
        {
            s_redd = (double[])redd.Clone();
        }

        /// <summary>
        /// The bandwidth corrections for the channels and their crossovers; computed by the
        /// engine, so nothing is set here.
        /// </summary>
        public static int setBWC(int channels, double[] crossOvers)
        {
            return NotAvailable;
        }

        /// <summary>
        /// The crossover frequencies into 'crossOvers'.
        /// </summary>
        public static int CrossOverFrequencies_NL2(double[] crossOvers, int channels, double[] airThresholds, double[] boneThresholds, int[] freqInChannel)
        {
            return NotComputed(crossOvers);
        }

        /// <summary>
        /// The centre band of each channel into 'centreFrequencies'; without the engine they are
        /// left as they were.
        /// </summary>
        public static int CenterFrequencies(int[] centreFrequencies, double[] crossOvers, int channels)
        {
            return NotAvailable;
        }

        /// <summary>
        /// The compression thresholds by third-octave band into 'compressionThresholds'.
        /// </summary>
        public static int CompressionThreshold_NL2(double[] compressionThresholds, int bandWidth, int selection, double wideBandCompressionThreshold,
            int aidType, int direction, int micLocation, int[] channelOfBand)
        {
            return NotComputed(compressionThresholds);
        }

        /// <summary>
        /// The compression ratios by band into 'compressionRatios'.
        /// </summary>
        public static int CompressionRatio_NL2(double[] compressionRatios, int channels, int[] centreFrequencies, double[] airThresholds, double[] boneThresholds,
            int direction, int micLocation, int limiting, double[] otherSideAirThresholds, int numberOfAids)
        {
            return NotComputed(compressionRatios);
        }

        /// <summary>
        /// The real-ear insertion gain for speech at an input level into 'gain'.
        /// </summary>
        public static int RealEarInsertionGain_NL2(double[] gain, double[] airThresholds, double[] boneThresholds, double inputLevel, int limiting, int channels,
            int direction, int micLocation, double[] otherSideAirThresholds, int numberOfAids)
        {
            return NotComputed(gain);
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

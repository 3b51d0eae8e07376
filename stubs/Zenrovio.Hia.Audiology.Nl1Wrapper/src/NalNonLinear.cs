// Stand-in for the NAL-NL1 prescription library wrapper, which no registry serves: the NAL-NL1 engine and its transform tables are the vendor's and are not here, so every table comes back empty and every computed array missing (-32767) ("not available").
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Nl1Wrapper
{
    /// <summary>
    /// NAL-NL1 transforms by frequency (Hz to dB). Without the NAL-NL1 engine each one is an empty
    /// list, which the callers treat as "no data".
    /// </summary>
    public static class NalNonLinear
    {
        /// <summary>
        /// The real-ear-to-coupler difference for a date of birth (yyyymmdd, 0 = adult), NAL style,
        /// tubing and RECD source.
        /// </summary>
        public static SortedList<int, double> GetRECD(int dateOfBirth, int style, int tubing, int recdSource)
        {
            return new SortedList<int, double>();
        }

        /// <summary>
        /// The real-ear unaided gain for a sound-field direction, date of birth and REUG source.
        /// </summary>
        public static SortedList<int, double> GetREUG(int direction, int dateOfBirth, int reugSource, int reserved)
        {
            return new SortedList<int, double>();
        }

        /// <summary>
        /// The microphone location effect for a NAL style, direction and microphone location.
        /// </summary>
        public static SortedList<int, double> GetMLE(int style, int direction, int micLocation)
        {
            return new SortedList<int, double>();
        }

        private const double NoData = -32767;

        private static readonly int[] s_thirdOctaveFrequencies = { 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000 };

        private static double[] s_recd = new double[0];
        private static double[] s_redd = new double[0];
        private static double[] s_reug = new double[0];
        private static double[] s_crossOvers = new double[0];
        private static int s_channels;
        private static int s_wideBandCompressionThreshold;

        /// <summary>
        /// The 19 third-octave centre frequencies, 125 Hz to 8 kHz, of the library's band arrays.
        /// </summary>
        public static int[] GetAllFrequencies
        {
            get { return (int[])s_thirdOctaveFrequencies.Clone(); }
        }

        /// <summary>
        /// Starts a new prescription: clears the transforms and channel settings set before.
        /// </summary>
        public static void InitializeNL1()
        {
            s_recd = new double[0];
            s_redd = new double[0];
            s_reug = new double[0];
            s_crossOvers = new double[0];
            s_channels = 0;
            s_wideBandCompressionThreshold = 0;
        }

        /// <summary>
        /// The RECD, by third-octave band, for the following calls.
        /// </summary>
        public static void SetRECD(double[] recd)
        {
            s_recd = (double[])recd.Clone();
        }

        /// <summary>
        /// The REDD, by third-octave band, for the following calls.
        /// </summary>
        public static void SetREDD(double[] redd)
        {
            s_redd = (double[])redd.Clone();
        }

        /// <summary>
        /// The REUG (defValues 0: the values given; otherwise the library's defaults for the date
        /// of birth, direction and microphone) for the following calls.
        /// </summary>
        public static void SetREUG(double[] reug, int defValues, int dateOfBirth, int direction, int micLocation)
        {
            s_reug = (double[])reug.Clone();
        }

        /// <summary>
        /// The channels, their crossover frequencies and the wideband compression threshold for the
        /// library's bandwidth corrections.
        /// </summary>
        public static void SetBandWidthCorrections(int channels, double[] crossOvers, int wideBandCompressionThreshold)
        {
            s_channels = channels;
            s_crossOvers = (double[])crossOvers.Clone();
            s_wideBandCompressionThreshold = wideBandCompressionThreshold;
        }

        /// <summary>
        /// The channel (1 to channels) of each third-octave band into 'freqInChannel': channel i
        /// takes the bands from crossover i - 1 up to crossover i, the top channel up to 10 kHz
        /// (written into crossOvers[channels]). Bands below the first crossover keep their value.
        /// </summary>
        public static void BuildCFInChannel(int[] freqInChannel, double[] crossOvers, int channels)
        {
            crossOvers[channels] = 10000;
            for (int channel = 1; channel <= channels; channel++)
            {
                for (int band = 0; band < s_thirdOctaveFrequencies.Length; band++)
                {
                    if (s_thirdOctaveFrequencies[band] >= crossOvers[channel - 1] && s_thirdOctaveFrequencies[band] < crossOvers[channel])
                    {
                        freqInChannel[band] = channel;
                    }
                }
            }
        }

        /// <summary>
        /// The crossover frequencies for the channels; not available, so every entry is missing.
        /// </summary>
        public static double[] GetCrossOverFrequencies(int channels, int[] airThresholds, int[] boneThresholds, int[] freqInChannel)
        {
            return NoDataBands();
        }

        /// <summary>
        /// The compression thresholds by third-octave band; not available, so every entry is
        /// missing.
        /// </summary>
        public static double[] GetCompressionThresholds(int bandWidth, int selection, int wideBandCompressionThreshold, int style, int direction, int micLocation)
        {
            return NoDataBands();
        }

        /// <summary>
        /// The compression ratios by frequency; not available, so the table is empty.
        /// </summary>
        public static SortedList<int, double> CompressionRatios(int channels, double[] compressionThresholds, int[] frequencies, int[] freqInChannel,
            int[] airThresholds, int[] boneThresholds, int direction, int micLocation, int limiting)
        {
            return new SortedList<int, double>();
        }

        /// <summary>
        /// The gain of each channel at an input level into 'gain'; not available, so every entry is
        /// missing. Returns NotAvailable.
        /// </summary>
        public static int GainAt(ref double[] gain, int inputLevel, int channels, int bandWidth, int selection, int[] centreFrequencies,
            int[] airThresholds, int[] boneThresholds, int direction, int micLocation, int limiting, int target, int style, int tubing, int vent, int recdType)
        {
            return NotComputed(gain);
        }

        /// <summary>
        /// The real-ear insertion gain for speech at an input level into 'gain'; not available, so
        /// every entry is missing. Returns NotAvailable.
        /// </summary>
        public static int RealEarInsertionGain(double[] gain, int[] airThresholds, int[] boneThresholds, int inputLevel, int limiting, int channels,
            int direction, int micLocation, int[] otherSideAirThresholds, int numberOfAids)
        {
            return NotComputed(gain);
        }

        /// <summary>
        /// The speech-o-gram (aided speech levels by third-octave band) at an input level; not
        /// available, so every entry is missing.
        /// </summary>
        public static double[] GetSpeech_O_Gram(int[] airThresholds, int[] boneThresholds, int inputLevel, int direction, int micLocation)
        {
            return NoDataBands();
        }

        /// <summary>
        /// Returned by every computing call: the engine is not present.
        /// </summary>
        public const int NotAvailable = -1;

        private static double[] NoDataBands()
        {
            var bands = new double[s_thirdOctaveFrequencies.Length];
            NotComputed(bands);
            return bands;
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

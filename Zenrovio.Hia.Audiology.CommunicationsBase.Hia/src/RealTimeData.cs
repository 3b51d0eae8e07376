/*
 * Holds one snapshot of version 1 Roxo real time data as read-only properties. The first
 * constructor takes the values out of the firmware's flat double array at the positions
 * RoxoRealTimeDataLayout gives. The second takes values that are already separated out. The first
 * constructor fills only the fields that the raw layout provides.
 */
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    // In this namespace rather than beside the other real time data types of Zenrovio.Framework, where the name would
    // clash with Tatra4.RealTimeData for parts that import both namespaces.
    /// <summary>
    /// Implementation of IRealTimeData for version 1 Roxo real time data.
    /// </summary>
    public class RealTimeData : IRealTimeData
    {
        /// <summary>
        /// Parses the raw real time data array of the firmware (see RoxoRealTimeDataLayout).
        /// </summary>
        public RealTimeData(double[] rawRealTimeData)
        {
            // The length is checked before any index is read, so every layout index below reads
            // from an array of the version 1 length.
            RoxoRealTimeDataLayout.CheckLength(rawRealTimeData, RoxoRealTimeDataLayout.VERSION1_LENGTH, "RealTimeData");
            // Takes NUM_BANDS values, starting at FIRST_BAND_LEVEL_INDEX.
            BandLevels = RoxoRealTimeDataLayout.Slice(rawRealTimeData, RoxoRealTimeDataLayout.FIRST_BAND_LEVEL_INDEX, RoxoRealTimeDataLayout.NUM_BANDS);
            InputLevelInDbSpl = rawRealTimeData[RoxoRealTimeDataLayout.INPUT_LEVEL_INDEX];
            IsExpansionActive = RoxoRealTimeDataLayout.Flags(rawRealTimeData, RoxoRealTimeDataLayout.FIRST_EXPANSION_INDEX, RoxoRealTimeDataLayout.NUM_CHANNELS);
            // The raw layout supplies no expansion gain, so this is a new array of NUM_CHANNELS
            // zeros.
            ExpansionGainPerChannel = new double[RoxoRealTimeDataLayout.NUM_CHANNELS];
            DirectionalityWeighting = rawRealTimeData[RoxoRealTimeDataLayout.DIRECTIONALITY_INDEX];
            // Only exactly 1.0 means detected; any other value, such as 0.5 or 2.0, gives false.
            IsWindNoiseDetected = rawRealTimeData[RoxoRealTimeDataLayout.WIND_NOISE_INDEX] == 1;
            IsMachineNoiseDetected = rawRealTimeData[RoxoRealTimeDataLayout.MACHINE_NOISE_INDEX] == 1;
            IsOtherNoiseDetected = rawRealTimeData[RoxoRealTimeDataLayout.OTHER_NOISE_INDEX] == 1;
            AdaptationGainPerChannel = RoxoRealTimeDataLayout.Slice(rawRealTimeData, RoxoRealTimeDataLayout.FIRST_ADAPTATION_GAIN_INDEX, RoxoRealTimeDataLayout.NUM_CHANNELS);
            // Adaptation gain and channel gain are each NUM_CHANNELS values long, read from their
            // own starting indexes.
            GainPerChannel = RoxoRealTimeDataLayout.Slice(rawRealTimeData, RoxoRealTimeDataLayout.FIRST_CHANNEL_GAIN_INDEX, RoxoRealTimeDataLayout.NUM_CHANNELS);
        }

        /// <summary>
        /// Stores the caller's arrays without copying them.
        /// </summary>
        public RealTimeData(double[] bandLevels,
                            double inputLevel,
                            bool[] isExpansionActive,
                            double[] expansionGainPerChannel,
                            double directionalityWeighting,
                            bool isOwnSpeechDetected,
                            bool isWindNoiseDetected,
                            bool isMachineNoiseDetected,
                            bool isOtherNoiseDetected,
                            double[] adaptationGainPerChannel,
                            double[] gainPerChannel)
        {
            // Nothing here checks for null or checks lengths against NUM_CHANNELS or NUM_BANDS, so
            // arrays of any size are accepted.
            BandLevels = bandLevels;
            InputLevelInDbSpl = inputLevel;
            IsExpansionActive = isExpansionActive;
            ExpansionGainPerChannel = expansionGainPerChannel;
            DirectionalityWeighting = directionalityWeighting;
            IsOwnSpeechDetected = isOwnSpeechDetected;
            IsWindNoiseDetected = isWindNoiseDetected;
            IsMachineNoiseDetected = isMachineNoiseDetected;
            IsOtherNoiseDetected = isOtherNoiseDetected;
            AdaptationGainPerChannel = adaptationGainPerChannel;
            GainPerChannel = gainPerChannel;
        }

        /// <summary>
        /// The properties are get-only, but the arrays they return can still have their elements
        /// changed by any caller.
        /// </summary>
        public double[] BandLevels { get; }

        public double InputLevelInDbSpl { get; }

        public bool[] IsExpansionActive { get; }

        public double[] ExpansionGainPerChannel { get; }

        public double DirectionalityWeighting { get; }

        /// <summary>
        /// The raw-array constructor never sets this, so it stays false for objects parsed from
        /// firmware data.
        /// </summary>
        public bool IsOwnSpeechDetected { get; }

        public bool IsWindNoiseDetected { get; }

        public bool IsMachineNoiseDetected { get; }

        public bool IsOtherNoiseDetected { get; }

        public double[] AdaptationGainPerChannel { get; }

        public double[] GainPerChannel { get; }
    }

}

/*
 * Turns the flat array of doubles read from Roxo firmware into real time data objects.
 * RoxoRealTimeDataLayout fixes where each value sits and offers three helpers: CheckLength rejects
 * arrays too short for a version, Slice copies a run of entries into a new array, and Flags turns
 * a run of entries into booleans. The RealTimeData_v2 raw constructor checks for at least 53
 * entries and fills its properties through those helpers. RealTimeData_v3 checks for at least 55
 * entries, parses the same array through RealTimeData_v2, takes over its values and adds the two
 * flags at the end.
 */
using System;

namespace Zenrovio.Framework
{
    /// <summary>
    /// Positions in the real time data array of the Roxo firmware protocols (Roxo300FirmwareProtocol.ReadRealTimeData):
    /// 41 entries for version 1, 53 with the channel detector levels of version 2, 55 with the two extra detector flags
    /// of version 3. Detector flag bits 0 to 2 are taken as wind, machine and other noise, in the order IRealTimeData
    /// lists them, and bits 3 and 4 as speech and noise only; there is no speech-in-noise flag, and the frame carries no
    /// own-speech or expansion-gain value.
    /// </summary>
    public static class RoxoRealTimeDataLayout
    {
        /// <summary>
        /// Twelve band levels take indexes 0 to 11, so the input level follows directly at 12.
        /// </summary>
        public const int NUM_BANDS = 12;
        public const int NUM_CHANNELS = 8;
        public const int FIRST_BAND_LEVEL_INDEX = 0;
        public const int INPUT_LEVEL_INDEX = 12;
        /// <summary>
        /// Eight expansion flags, one per channel, take 13 to 20, so directionality follows at 21.
        /// </summary>
        public const int FIRST_EXPANSION_INDEX = 13;
        public const int DIRECTIONALITY_INDEX = 21;
        public const int WIND_NOISE_INDEX = 22;
        public const int MACHINE_NOISE_INDEX = 23;
        public const int OTHER_NOISE_INDEX = 24;
        /// <summary>
        /// Adaptation gains take 25 to 32 and channel gains take 33 to 40, which ends exactly at
        /// the version 1 length of 41.
        /// </summary>
        public const int FIRST_ADAPTATION_GAIN_INDEX = 25;
        public const int FIRST_CHANNEL_GAIN_INDEX = 33;
        /// <summary>
        /// Estimated input levels take 41 to 52: 41 + 12 = 53, the version 2 length.
        /// </summary>
        public const int FIRST_ESTIMATED_INPUT_LEVEL_INDEX = 41;
        public const int NUM_ESTIMATED_INPUT_LEVELS = 12;
        /// <summary>
        /// The two extra flags at 53 and 54 bring the version 3 length to 55.
        /// </summary>
        public const int SPEECH_INDEX = 53;
        public const int NOISE_ONLY_INDEX = 54;
        public const int VERSION1_LENGTH = 41;
        public const int VERSION2_LENGTH = 53;
        public const int VERSION3_LENGTH = 55;

        /// <summary>
        /// A null array and a short array both throw ArgumentException. A longer array passes, and
        /// the constructors ignore its entries past the layout. The message is formatted with the
        /// invariant culture.
        /// </summary>
        public static void CheckLength(double[] raw, int length, string typeName)
        {
            if (raw == null || raw.Length < length)
            {
                throw new ArgumentException(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Expected array length of at least {0} for {1} constructor.", length, typeName));
            }
        }

        /// <summary>
        /// Returns a new array, so the parsed object shares no storage with the raw array.
        /// Array.Copy throws if first + count runs past the end of raw; CheckLength rules this out
        /// for the constant ranges the constructors use.
        /// </summary>
        public static double[] Slice(double[] raw, int first, int count)
        {
            double[] values = new double[count];
            Array.Copy(raw, first, values, 0, count);
            return values;
        }

        public static bool[] Flags(double[] raw, int first, int count)
        {
            bool[] flags = new bool[count];
            for (int i = 0; i < count; i++)
            {
                // A flag is true only when the entry is exactly 1.0, so 0, 2 and 0.999 all read as
                // false.
                flags[i] = raw[first + i] == 1;
            }
            return flags;
        }
    }

    public partial class RealTimeData_v2
    {
        /// <summary>
        /// Parses the raw real time data array of the firmware: the version 1 fields and the channel detector levels
        /// as estimated input levels (see RoxoRealTimeDataLayout).
        /// </summary>
        public RealTimeData_v2(double[] rawRealTimeData)
        {
            // The bar is the version 2 length, so an array of 41 to 52 entries throws here and any
            // array of 53 or more is accepted.
            RoxoRealTimeDataLayout.CheckLength(rawRealTimeData, RoxoRealTimeDataLayout.VERSION2_LENGTH, "RealTimeData_v2");
            BandLevels = RoxoRealTimeDataLayout.Slice(rawRealTimeData, RoxoRealTimeDataLayout.FIRST_BAND_LEVEL_INDEX, RoxoRealTimeDataLayout.NUM_BANDS);
            InputLevelInDbSpl = rawRealTimeData[RoxoRealTimeDataLayout.INPUT_LEVEL_INDEX];
            IsExpansionActive = RoxoRealTimeDataLayout.Flags(rawRealTimeData, RoxoRealTimeDataLayout.FIRST_EXPANSION_INDEX, RoxoRealTimeDataLayout.NUM_CHANNELS);
            // Expansion gains come out as eight zeros, and IsOwnSpeechDetected, which this
            // constructor never assigns, stays false.
            ExpansionGainPerChannel = new double[RoxoRealTimeDataLayout.NUM_CHANNELS];
            DirectionalityWeighting = rawRealTimeData[RoxoRealTimeDataLayout.DIRECTIONALITY_INDEX];
            // The single flags use the same exact comparison with 1 that Flags uses.
            IsWindNoiseDetected = rawRealTimeData[RoxoRealTimeDataLayout.WIND_NOISE_INDEX] == 1;
            IsMachineNoiseDetected = rawRealTimeData[RoxoRealTimeDataLayout.MACHINE_NOISE_INDEX] == 1;
            IsOtherNoiseDetected = rawRealTimeData[RoxoRealTimeDataLayout.OTHER_NOISE_INDEX] == 1;
            AdaptationGainPerChannel = RoxoRealTimeDataLayout.Slice(rawRealTimeData, RoxoRealTimeDataLayout.FIRST_ADAPTATION_GAIN_INDEX, RoxoRealTimeDataLayout.NUM_CHANNELS);
            GainPerChannel = RoxoRealTimeDataLayout.Slice(rawRealTimeData, RoxoRealTimeDataLayout.FIRST_CHANNEL_GAIN_INDEX, RoxoRealTimeDataLayout.NUM_CHANNELS);
            // Indexes 41 to 52 fill EstimatedInputLevel, which is why the length check asks for
            // 53.
            EstimatedInputLevel = RoxoRealTimeDataLayout.Slice(rawRealTimeData, RoxoRealTimeDataLayout.FIRST_ESTIMATED_INPUT_LEVEL_INDEX, RoxoRealTimeDataLayout.NUM_ESTIMATED_INPUT_LEVELS);
        }
    }

    /// <summary>
    /// Implementation of IRealTimeData_v3 for version 3 Roxo real time data.
    /// </summary>
    public class RealTimeData_v3 : IRealTimeData_v3
    {
        /// <summary>
        /// Parses the raw real time data array of the firmware: the version 2 fields and the speech and noise-only
        /// detector flags (see RoxoRealTimeDataLayout).
        /// </summary>
        public RealTimeData_v3(double[] rawRealTimeData)
        {
            // This check has to come first. A 53- or 54-entry array would pass the version 2
            // check, and reading index 53 or 54 below would then throw IndexOutOfRangeException
            // instead of this message, which names RealTimeData_v3.
            RoxoRealTimeDataLayout.CheckLength(rawRealTimeData, RoxoRealTimeDataLayout.VERSION3_LENGTH, "RealTimeData_v3");
            // Reuses the version 2 parse for indexes 0 to 52. The arrays taken over below are that
            // object's own Slice copies, so they are handed on rather than copied again.
            var version2 = new RealTimeData_v2(rawRealTimeData);
            BandLevels = version2.BandLevels;
            EstimatedInputLevel = version2.EstimatedInputLevel;
            InputLevelInDbSpl = version2.InputLevelInDbSpl;
            IsExpansionActive = version2.IsExpansionActive;
            ExpansionGainPerChannel = version2.ExpansionGainPerChannel;
            DirectionalityWeighting = version2.DirectionalityWeighting;
            IsWindNoiseDetected = version2.IsWindNoiseDetected;
            IsMachineNoiseDetected = version2.IsMachineNoiseDetected;
            IsOtherNoiseDetected = version2.IsOtherNoiseDetected;
            AdaptationGainPerChannel = version2.AdaptationGainPerChannel;
            GainPerChannel = version2.GainPerChannel;
            // These two flags follow the same exact comparison with 1. This constructor assigns
            // neither IsSpeechInNoiseDetected nor IsOwnSpeechDetected, so both stay false.
            IsSpeechDetected = rawRealTimeData[RoxoRealTimeDataLayout.SPEECH_INDEX] == 1;
            IsNoiseOnlyDetected = rawRealTimeData[RoxoRealTimeDataLayout.NOISE_ONLY_INDEX] == 1;
        }

        /// <summary>
        /// Stores the caller's arrays without copying them.
        /// </summary>
        public RealTimeData_v3(double[] bandLevels,
                               double[] estimatedInputLevels,
                               double inputLevel,
                               bool[] isExpansionActive,
                               double[] expansionGainPerChannel,
                               double directionalityWeighting,
                               bool isOwnSpeechDetected,
                               bool isWindNoiseDetected,
                               bool isMachineNoiseDetected,
                               bool isSpeechInNoiseDetected,
                               bool isSpeechDetected,
                               bool isNoiseOnlyDetected,
                               bool isOtherNoiseDetected,
                               double[] adaptationGainPerChannel,
                               double[] gainPerChannel)
        {
            // As in RealTimeData_v2, the arrays are stored by reference, not copied.
            BandLevels = bandLevels;
            EstimatedInputLevel = estimatedInputLevels;
            InputLevelInDbSpl = inputLevel;
            IsExpansionActive = isExpansionActive;
            ExpansionGainPerChannel = expansionGainPerChannel;
            DirectionalityWeighting = directionalityWeighting;
            IsOwnSpeechDetected = isOwnSpeechDetected;
            IsWindNoiseDetected = isWindNoiseDetected;
            IsMachineNoiseDetected = isMachineNoiseDetected;
            // This constructor is the only way IsSpeechInNoiseDetected or IsOwnSpeechDetected can
            // become true, since the raw parse leaves them false.
            IsSpeechInNoiseDetected = isSpeechInNoiseDetected;
            IsSpeechDetected = isSpeechDetected;
            IsNoiseOnlyDetected = isNoiseOnlyDetected;
            IsOtherNoiseDetected = isOtherNoiseDetected;
            AdaptationGainPerChannel = adaptationGainPerChannel;
            GainPerChannel = gainPerChannel;
        }

        /// <summary>
        /// No property has a setter, so each value is fixed once the chosen constructor has run.
        /// </summary>
        public double[] BandLevels { get; }

        public double[] EstimatedInputLevel { get; }

        public double InputLevelInDbSpl { get; }

        public bool[] IsExpansionActive { get; }

        public double[] ExpansionGainPerChannel { get; }

        public double DirectionalityWeighting { get; }

        public bool IsOwnSpeechDetected { get; }

        public bool IsWindNoiseDetected { get; }

        public bool IsMachineNoiseDetected { get; }

        public bool IsSpeechInNoiseDetected { get; }

        public bool IsSpeechDetected { get; }

        public bool IsNoiseOnlyDetected { get; }

        public bool IsOtherNoiseDetected { get; }

        public double[] AdaptationGainPerChannel { get; }

        public double[] GainPerChannel { get; }
    }
}

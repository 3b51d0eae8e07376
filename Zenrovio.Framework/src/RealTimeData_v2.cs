/*
 * Holds one sample of real time data whose properties are get-only and set once, at construction.
 * This constructor takes values that are already parsed. The constructor that takes the raw
 * firmware array fills the same properties from RoxoRealTimeDataLayout.
 */
namespace Zenrovio.Framework
{
    /// <summary>
    /// Implementation of IRealTimeData_v2 interface: one real time data sample built from values
    /// already parsed (the hard-coded samples of the RTD unit test and an empty snapshot).
    /// </summary>
    public partial class RealTimeData_v2 : IRealTimeData_v2
    {
        /// <summary>
        /// Stores the caller's arrays without copying them, like TatraRealTimeData.
        /// </summary>
        public RealTimeData_v2(double[] bandLevels,
                               double[] estimatedInputLevels,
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
            // The arrays are kept by reference, so a caller that later changes bandLevels or any
            // other array passed in changes what this sample reports; a null array is stored as
            // null.
            BandLevels = bandLevels;
            // The plural parameter estimatedInputLevels feeds the singular property
            // EstimatedInputLevel.
            EstimatedInputLevel = estimatedInputLevels;
            // inputLevel is stored as given in InputLevelInDbSpl; nothing here converts units or
            // checks the range.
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
        /// No property has a setter, so after construction a sample changes only through the arrays
        /// it shares with whoever built it.
        /// </summary>
        public double[] BandLevels { get; }

        public double InputLevelInDbSpl { get; }

        public bool[] IsExpansionActive { get; }

        public double[] ExpansionGainPerChannel { get; }

        public double DirectionalityWeighting { get; }

        public bool IsOwnSpeechDetected { get; }

        public bool IsWindNoiseDetected { get; }

        public bool IsMachineNoiseDetected { get; }

        public bool IsOtherNoiseDetected { get; }

        public double[] AdaptationGainPerChannel { get; }

        public double[] GainPerChannel { get; }

        public double[] EstimatedInputLevel { get; }
    }
}

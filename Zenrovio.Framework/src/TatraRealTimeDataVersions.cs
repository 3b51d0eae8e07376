namespace Zenrovio.Framework
{
    /// <summary>
    /// Implementation of ITatraRealTimeData_v2: the Tatra real time data with the feedback canceller, signal-to-noise
    /// and voice activity fields that the 138-entry real time data array of the Tatra2/Tatra3 firmware protocols
    /// carries after the fields TatraRealTimeData parses (RealTimeDataIndex of the Tatra2 protocol: FBC status from 83,
    /// FBC false alarm status from 95, whoop management from 107, signal-to-noise ratio from 119, voice activity
    /// detector from 135).
    /// </summary>
    public class TatraRealTimeData_v2 : TatraRealTimeData, ITatraRealTimeData_v2
    {
        protected const int NUM_FBC_CHANNELS = 12;
        protected const int FIRST_FBC_STATUS_INDEX = 83;
        protected const int FIRST_FBC_FALSE_ALARM_STATUS_INDEX = 95;
        protected const int FIRST_FBC_WHOOP_MANAGEMENT_INDEX = 107;
        protected const int FIRST_SIGNAL_TO_NOISE_INDEX = 119;
        protected const int FIRST_VOICE_ACTIVITY_DETECTOR_INDEX = 135;
        protected const int NUM_VOICE_ACTIVITY_DETECTOR_RESULTS = 3;

        /// <summary>
        /// Constructor from the raw 138-entry real time data array.
        /// </summary>
        public TatraRealTimeData_v2(double[] rawRealTimeData)
            : base(rawRealTimeData)
        {
            if (rawRealTimeData.Length < FIRST_VOICE_ACTIVITY_DETECTOR_INDEX + NUM_VOICE_ACTIVITY_DETECTOR_RESULTS)
            {
                throw new System.Exception("Expected array length of at least 138 for TatraRealTimeData_v2 constructor.");
            }

            FBC_DetectorStatus = new bool[NUM_FBC_CHANNELS];
            FBC_FalseAlarmDetectorStatus = new bool[NUM_FBC_CHANNELS];
            FBC_WhoopManagementGainAttenuation = new double[NUM_FBC_CHANNELS];
            for (int i = 0; i < NUM_FBC_CHANNELS; i++)
            {
                FBC_DetectorStatus[i] = rawRealTimeData[FIRST_FBC_STATUS_INDEX + i] == 1;
                FBC_FalseAlarmDetectorStatus[i] = rawRealTimeData[FIRST_FBC_FALSE_ALARM_STATUS_INDEX + i] == 1;
                FBC_WhoopManagementGainAttenuation[i] = rawRealTimeData[FIRST_FBC_WHOOP_MANAGEMENT_INDEX + i];
            }

            SignalToNoiseRatio = new double[NUM_CHANNELS];
            for (int i = 0; i < NUM_CHANNELS; i++)
            {
                SignalToNoiseRatio[i] = rawRealTimeData[FIRST_SIGNAL_TO_NOISE_INDEX + i];
            }

            VoiceActivityDetectorResuts = new double[NUM_VOICE_ACTIVITY_DETECTOR_RESULTS];
            for (int i = 0; i < NUM_VOICE_ACTIVITY_DETECTOR_RESULTS; i++)
            {
                VoiceActivityDetectorResuts[i] = rawRealTimeData[FIRST_VOICE_ACTIVITY_DETECTOR_INDEX + i];
            }
        }

        /// <summary>
        /// Constructor which accepts all the data as parameters; the arrays are stored without copying.
        /// </summary>
        public TatraRealTimeData_v2(double[] bandLevels,
                                    double[] estimatedInputLevels,
                                    double inputLevel,
                                    bool[] isExpansionActive,
                                    double[] expansionGainPerChannel,
                                    double directionalityWeighting,
                                    double[] adaptationGainPerChannel,
                                    double[] gainPerChannel,
                                    bool isOwnSpeechDetected,
                                    bool isWindNoiseDetected,
                                    bool isMachineNoiseDetected,
                                    bool isSpeechInNoiseDetected,
                                    bool isSpeechDetected,
                                    bool isNoiseOnlyDetected,
                                    bool isOtherNoiseDetected,
                                    bool isQuietDetected,
                                    bool[] fbcDetectorStatus,
                                    bool[] fbcFalseAlarmDetectorStatus,
                                    double[] fbcWhoopManagementGainAttenuation,
                                    double[] signalToNoiseRatio,
                                    double[] voiceActivityDetectorResults)
            : base(bandLevels, estimatedInputLevels, inputLevel, isExpansionActive, expansionGainPerChannel, directionalityWeighting,
                   adaptationGainPerChannel, gainPerChannel, isOwnSpeechDetected, isWindNoiseDetected, isMachineNoiseDetected,
                   isSpeechInNoiseDetected, isSpeechDetected, isNoiseOnlyDetected, isOtherNoiseDetected, isQuietDetected)
        {
            FBC_DetectorStatus = fbcDetectorStatus;
            FBC_FalseAlarmDetectorStatus = fbcFalseAlarmDetectorStatus;
            FBC_WhoopManagementGainAttenuation = fbcWhoopManagementGainAttenuation;
            SignalToNoiseRatio = signalToNoiseRatio;
            VoiceActivityDetectorResuts = voiceActivityDetectorResults;
        }

        public bool[] FBC_DetectorStatus { get; }

        public bool[] FBC_FalseAlarmDetectorStatus { get; }

        public double[] FBC_WhoopManagementGainAttenuation { get; }

        public double[] SignalToNoiseRatio { get; }

        public double[] VoiceActivityDetectorResuts { get; }
    }

    /// <summary>
    /// Tatra real time data of the Florence firmware, whose real time data array has no directionality value (the
    /// Florence protocol writes 0 at that position), so its parameter constructor takes none.
    /// </summary>
    public class TatraRealTimeData_v3 : TatraRealTimeData_v2
    {
        /// <summary>
        /// Constructor from the raw 138-entry real time data array.
        /// </summary>
        public TatraRealTimeData_v3(double[] rawRealTimeData)
            : base(rawRealTimeData)
        {
        }

        /// <summary>
        /// Constructor which accepts all the data as parameters; directionality weighting is 0.
        /// </summary>
        public TatraRealTimeData_v3(double[] bandLevels,
                                    double[] estimatedInputLevels,
                                    double inputLevel,
                                    bool[] isExpansionActive,
                                    double[] expansionGainPerChannel,
                                    double[] adaptationGainPerChannel,
                                    double[] gainPerChannel,
                                    bool isOwnSpeechDetected,
                                    bool isWindNoiseDetected,
                                    bool isMachineNoiseDetected,
                                    bool isSpeechInNoiseDetected,
                                    bool isSpeechDetected,
                                    bool isNoiseOnlyDetected,
                                    bool isOtherNoiseDetected,
                                    bool isQuietDetected,
                                    bool[] fbcDetectorStatus,
                                    bool[] fbcFalseAlarmDetectorStatus,
                                    double[] fbcWhoopManagementGainAttenuation,
                                    double[] signalToNoiseRatio,
                                    double[] voiceActivityDetectorResults)
            : base(bandLevels, estimatedInputLevels, inputLevel, isExpansionActive, expansionGainPerChannel, 0,
                   adaptationGainPerChannel, gainPerChannel, isOwnSpeechDetected, isWindNoiseDetected, isMachineNoiseDetected,
                   isSpeechInNoiseDetected, isSpeechDetected, isNoiseOnlyDetected, isOtherNoiseDetected, isQuietDetected,
                   fbcDetectorStatus, fbcFalseAlarmDetectorStatus, fbcWhoopManagementGainAttenuation, signalToNoiseRatio,
                   voiceActivityDetectorResults)
        {
        }
    }

    /// <summary>
    /// Implementation of ITeslaRealTimeData. The Tesla firmware protocols return the same 138-entry real time data
    /// array as Tatra, which TatraRealTimeData parses; the array has no music flag, so a frame parsed from raw data
    /// reports no music.
    /// </summary>
    public class TeslaRealTimeData : TatraRealTimeData, ITeslaRealTimeData
    {
        /// <summary>
        /// Constructor from raw data.
        /// </summary>
        public TeslaRealTimeData(double[] rawRealTimeData)
            : base(rawRealTimeData)
        {
        }

        /// <summary>
        /// Constructor from corrected values; the expansion gain is 0 per channel, as TatraRealTimeData gives it for
        /// parsed frames, and there is no directionality, own-speech or speech-in-noise value.
        /// </summary>
        public TeslaRealTimeData(double[] estimatedInputLevels,
                                 double[] bandLevels,
                                 double[] adaptationGainPerChannel,
                                 double[] gainPerChannel,
                                 bool[] isExpansionActive,
                                 double inputLevel,
                                 bool isQuietDetected,
                                 bool isOtherNoiseDetected,
                                 bool isSpeechDetected,
                                 bool isNoiseOnlyDetected,
                                 bool isWindNoiseDetected,
                                 bool isMachineNoiseDetected,
                                 bool isMusicDetected)
            : base(bandLevels, estimatedInputLevels, inputLevel, isExpansionActive, new double[gainPerChannel.Length], 0,
                   adaptationGainPerChannel, gainPerChannel, false, isWindNoiseDetected, isMachineNoiseDetected,
                   false, isSpeechDetected, isNoiseOnlyDetected, isOtherNoiseDetected, isQuietDetected)
        {
            IsMusicDetected = isMusicDetected;
        }

        public bool IsMusicDetected { get; }
    }
}

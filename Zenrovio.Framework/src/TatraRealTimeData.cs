using System;
using System.Linq;
using System.Text;
using System.Configuration;
using System.IO;
using System.Globalization;

namespace Zenrovio.Framework
{
    /// <summary>
    /// Implementation of ITatraRealTimeData interface.
    /// </summary>
    public class TatraRealTimeData : ITatraRealTimeData
    {
        #region Constants
        /// <summary>
        /// Number of frequency bands
        /// </summary>
        protected const int NUM_BANDS = 16;

        /// <summary>
        /// Number of processing channels
        /// </summary>
        protected const int NUM_CHANNELS = 16;

        /// <summary>
        /// Raw array index for the first band's level
        /// </summary>
        protected const int FIRST_BAND_LEVEL_INDEX = 0;

        /// <summary>
        /// Raw array index for input level
        /// </summary>
        protected const int INPUT_LEVEL_INDEX = 16;

        /// <summary>
        /// Raw array index for the first expansion level
        /// </summary>
        protected const int FIRST_EXPANSION_INDEX = 17;

        /// <summary>
        /// Raw array index for directionality level
        /// </summary>
        protected const int DIRECTIONALITY_INDEX = FIRST_EXPANSION_INDEX + NUM_CHANNELS;

        /// <summary>
        /// Raw array index for environment adaptation
        /// </summary>
        protected const int Env_ADAPTATION_INDEX = DIRECTIONALITY_INDEX + 1;

        /// <summary>
        /// Raw array index for the first adaptation gain level
        /// </summary>
        protected const int FIRST_ADAPTATION_GAIN_INDEX = Env_ADAPTATION_INDEX + 1;

        /// <summary>
        /// Raw array index for the first channel gain  level
        /// </summary>
        protected const int FIRST_CHANNEL_GAIN_INDEX = FIRST_ADAPTATION_GAIN_INDEX + NUM_CHANNELS;

        /// <summary>
        /// Raw array index for the first estimated input  level
        /// </summary>
        protected const int FIRST_ESTIMATED_INPUT_LEVEL_INDEX = FIRST_CHANNEL_GAIN_INDEX + NUM_CHANNELS;
        #endregion // Constants

        #region Fields

        /// <summary>
        /// Shared by every instance, so all parsed frames in one process append to the same CSV
        /// file. It stays open once created and is never closed here.
        /// </summary>
        private static FileStream _fs;

        /// <summary>
        /// Private backing field for BandLevels property.
        /// </summary>
        protected double[] _BandLevels;

        /// <summary>
        /// Private backing field for InputLevelInDbSpl property.
        /// </summary>
        protected double _InputLevelInDbSpl;

        /// <summary>
        /// Private backing field for _IsExpansionActive property.
        /// </summary>
        protected bool[] _IsExpansionActive;

        /// <summary>
        /// Private backing field for _ExpansionGainPerChannel property.
        /// </summary>
        protected double[] _ExpansionGainPerChannel;

        /// <summary>
        /// Private backing field for _DirectionalityWeighting property.
        /// </summary>
        protected double _DirectionalityWeighting;

        /// <summary>
        /// Private backing field for IsOwnSpeechDetected property.
        /// </summary>
        protected bool _IsOwnSpeechDetected;

        /// <summary>
        /// Private backing field for IsWindNoiseDetected property.
        /// </summary>
        protected bool _IsWindNoiseDetected;

        /// <summary>
        /// Private backing field for IsMachineNoiseDetected property.
        /// </summary>
        protected bool _IsMachineNoiseDetected;

        /// <summary>
        /// Private backing field for IsOtherNoiseDetected property.
        /// </summary>
        protected bool _IsOtherNoiseDetected;

        /// <summary>
        /// Private backing field for AdaptationGainPerChannel property.
        /// </summary>
        protected double[] _AdaptationGainPerChannel;

        /// <summary>
        /// Private backing field for GainPerChannel property.
        /// </summary>
        protected double[] _GainPerChannel;

        /// <summary>
        /// Private backing field for EstimatedInputLevel property.
        /// </summary>
        protected double[] _EstimatedInputLevel;

        /// <summary>
        /// Private backing field for IsSpeechInNoiseDetected property.
        /// </summary>
        protected bool _IsSpeechInNoiseDetected;

        /// <summary>
        /// Private backing field for IsSpeechDetected property.
        /// </summary>
        protected bool _IsSpeechDetected;
        /// <summary>
        /// Private backing field for IsNoiseOnlyDetected property.
        /// </summary>
        protected bool _IsNoiseOnlyDetected;

        /// <summary>
        /// Private backing field for IsQuietDetected property
        /// </summary>
        protected bool _IsQuietDetected;
        #endregion // Fields

        /// <summary>
        /// Opens the shared log file only once per process. It returns true only on the call that
        /// actually creates the file, and the caller uses that result to decide whether to write
        /// the CSV header row. Later calls return false because the stream already exists.
        /// </summary>
        protected bool OpenLogFile(string logFolder)
        {
            if (_fs == null)
            {
                if (String.IsNullOrEmpty(logFolder))
                {
                    _fs = null;
                    return false;
                }

                // An empty result means the folder does not exist. In that case no file is opened
                // and false is returned.
                string path = GetNextDumpPath(logFolder, "TatraRTDData", "csv");
                if (path != String.Empty)
                {
                    // CreateNew throws if the file already exists, for example if another process
                    // takes the same name between the existence check and this call. That
                    // exception is not caught here and propagates to the constructor.
                    _fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first unused name of the form prefix0.ext, prefix1.ext and so on, for
        /// example TatraRTDData0.csv and then TatraRTDData1.csv. It returns an empty string when
        /// the folder is missing.
        /// </summary>
        private string GetNextDumpPath(string folder, string fileNamePrefix, string fileExtension)
        {
            if (!Directory.Exists(folder))
            {
                return String.Empty;
            }

            int counter = 0;
            string path = Path.Combine(folder, String.Format(CultureInfo.InvariantCulture, "{0}{1}.{2}", fileNamePrefix, counter, fileExtension));
            while (File.Exists(path))
            {
                counter++;
                path = Path.Combine(folder, String.Format(CultureInfo.InvariantCulture, "{0}{1}.{2}", fileNamePrefix, counter, fileExtension));
            }

            return path;
        }

        #region Constructors
        /// <summary>
        /// Constructor from raw data.  This constructor parses the raw data array which is the response from AiC.GetRealTimeDataV3.
        /// </summary>
        /// <param name="rawRealTimeData"></param>
        public TatraRealTimeData(double[] rawRealTimeData)
		{
            // Requires at least 83 values, although the message says 82. The highest index read
            // below is FIRST_ESTIMATED_INPUT_LEVEL_INDEX + 15 = 83 + 15 = 98. An array of 83 to 98
            // elements therefore passes this check and then throws IndexOutOfRangeException in the
            // last parse loop.
            if (rawRealTimeData.Length < 82 + 1)
            {
                throw new Exception("Expected array length of at least 82 for RealTimeData_v4 constructor.");
            }

    #region Write parsed values to file
            StringBuilder strb = null;
            StringBuilder strbColNames = null;
            bool isDataLoggingRequested = false;

            // Logging is driven only by this appSettings key. When it is absent or empty, strb
            // stays null and none of the logging branches below run.
            string rtdLogDirectory = ConfigurationManager.AppSettings["TatraRealTimeDataLogDirectory"];
            bool isLoggingEnabled = !String.IsNullOrEmpty(rtdLogDirectory);
            // isLoggingEnabled means a data row is written. isDataLoggingRequested means a header
            // row is written as well, which happens only for the first frame that opened the file.
            // When the file cannot be opened, rows are still built, but WriteStringBuilder
            // discards them because _fs is null.
            if (isLoggingEnabled)
            {
                isDataLoggingRequested = OpenLogFile(rtdLogDirectory);

                    if (isDataLoggingRequested)
                    {
                        strbColNames = new StringBuilder(7000);
                        strbColNames.Append("Time").Append(",");
                    }

                        strb = new StringBuilder(2500);
                        // Each row starts with a UTC timestamp, followed by every raw value before
                        // parsing, so a row can be compared with the raw input.
                        strb.Append(DateTime.Now.ToUniversalTime().ToString(CultureInfo.InvariantCulture)).Append(",");
                        int i = 0;
                        foreach (var item in rawRealTimeData)
                        {
                            if (isDataLoggingRequested)
                            {
                                strbColNames.Append(String.Format(CultureInfo.InvariantCulture, "{0} - Unparsed Raw", i)).Append(",");
                            }

                            strb.Append(item).Append(",");
                            i++;
                        }
                    }

                _BandLevels = new double[16];
            for (int i = 0; i < 16; i++)
            {
                // Band levels arrive offset by -50 from the reported level, so a raw 10 becomes
                // 60. The literal 16 must stay equal to NUM_BANDS and to the
                // FIRST_BAND_LEVEL_INDEX layout.
                _BandLevels[i] = rawRealTimeData[i] + 50;

                if (isLoggingEnabled)
                {
                    if (isDataLoggingRequested)
                    {
                        strbColNames.Append(String.Format(CultureInfo.InvariantCulture, "{0} - Band Levels", i)).Append(",");
                    }
                    strb.Append(_BandLevels[i]).Append(",");
                }
            }

            _InputLevelInDbSpl = rawRealTimeData[INPUT_LEVEL_INDEX];
            if (isLoggingEnabled)
            {
                if (isDataLoggingRequested)
                {
                    strbColNames.Append("Input Level in dB SPL").Append(",");
                }
                strb.Append(_InputLevelInDbSpl).Append(",");
            }

            _IsExpansionActive = new bool[NUM_CHANNELS];
            for (int i = 0; i < NUM_CHANNELS; i++)
            {
                // Expansion is active only when the raw value is exactly 1. Any other value,
                // including 2 or 0.5, reads as inactive.
                _IsExpansionActive[i] = rawRealTimeData[i + FIRST_EXPANSION_INDEX] == 1;
                if (isLoggingEnabled)
                {
                    if (isDataLoggingRequested)
                    {
                        strbColNames.Append(String.Format(CultureInfo.InvariantCulture, "{0} - Is Expansion Active", i)).Append(",");
                    }
                    strb.Append(_IsExpansionActive[i]).Append(",");
                }
            }

            _DirectionalityWeighting = rawRealTimeData[DIRECTIONALITY_INDEX];
            if (isLoggingEnabled)
            {
                if (isDataLoggingRequested)
                {
                    strbColNames.Append("Directionality Weighting").Append(",");
                }
                strb.Append(_DirectionalityWeighting).Append(",");
            }

            // A single raw code selects the environment: 1 wind, 2 machine, 3 speech in noise, 4
            // noise only, 5 quiet, 6 speech. Code 3 sets both the speech-in-noise and the
            // other-noise flags. Any other code leaves every flag false.
            _IsWindNoiseDetected = rawRealTimeData[Env_ADAPTATION_INDEX] == 1;
            _IsMachineNoiseDetected = rawRealTimeData[Env_ADAPTATION_INDEX] == 2;
            _IsSpeechInNoiseDetected = rawRealTimeData[Env_ADAPTATION_INDEX] == 3;
            _IsOtherNoiseDetected = rawRealTimeData[Env_ADAPTATION_INDEX] == 3;
            _IsNoiseOnlyDetected = rawRealTimeData[Env_ADAPTATION_INDEX] == 4;
            _IsQuietDetected = rawRealTimeData[Env_ADAPTATION_INDEX] == 5;
            _IsSpeechDetected = rawRealTimeData[Env_ADAPTATION_INDEX] == 6;

            // The raw data carries no own-speech value, so this flag is always false for parsed
            // frames.
            _IsOwnSpeechDetected = false;

            if (isLoggingEnabled)
            {
                if (isDataLoggingRequested)
                {
                    // The header names must stay in the same order as the values appended below,
                    // or the CSV columns become misaligned.
                    strbColNames.Append("Wind Noise Detected").Append(",");
                    strbColNames.Append("Machine Noise Detected").Append(",");
                    strbColNames.Append("Speech Noise Detected").Append(",");
                    strbColNames.Append("Other Noise Detected").Append(",");
                    strbColNames.Append("Noise Only Detected").Append(",");
                    strbColNames.Append("Quiet Detected").Append(",");
                    strbColNames.Append("Speech Detected").Append(",");
                    strbColNames.Append("Own Speech Detected").Append(",");
                }
                strb.Append(_IsWindNoiseDetected).Append(",");
                strb.Append(_IsMachineNoiseDetected).Append(",");
                strb.Append(_IsSpeechInNoiseDetected).Append(",");
                strb.Append(_IsOtherNoiseDetected).Append(",");
                strb.Append(_IsNoiseOnlyDetected).Append(",");
                strb.Append(_IsQuietDetected).Append(",");
                strb.Append(_IsSpeechDetected).Append(",");
                strb.Append(_IsOwnSpeechDetected).Append(",");
            }

            _ExpansionGainPerChannel = new double[NUM_CHANNELS];
            for (int i = 0; i < NUM_CHANNELS; i++)
            {
                // Both branches store 0, so expansion gain is always 0 for parsed frames, whatever
                // the active flag says.
                if (!_IsExpansionActive[i])
                {
                    _ExpansionGainPerChannel[i] = 0;
                }
                else
                {
                    _ExpansionGainPerChannel[i] = 0;
                }

                if (isLoggingEnabled)
                {
                    if (isDataLoggingRequested)
                    {
                        strbColNames.Append(String.Format(CultureInfo.InvariantCulture, "{0} - Expansion Per Channel", i)).Append(",");
                    }
                    strb.Append(_ExpansionGainPerChannel[i]).Append(",");
                }
            }

                _AdaptationGainPerChannel = new double[NUM_CHANNELS];
                for (int i = 0; i < NUM_CHANNELS; i++)
                {
                    _AdaptationGainPerChannel[i] = rawRealTimeData[i + FIRST_ADAPTATION_GAIN_INDEX];
                    if (isLoggingEnabled)
                    {
                        if (isDataLoggingRequested)
                        {
                            strbColNames.Append(String.Format(CultureInfo.InvariantCulture, "{0} - Adaptation Gain Per Channel", i)).Append(",");
                        }
                        strb.Append(_AdaptationGainPerChannel[i]).Append(",");
                    }
                }

                _GainPerChannel = new double[NUM_CHANNELS];
                for (int i = 0; i < NUM_CHANNELS; i++)
                {
                    _GainPerChannel[i] = rawRealTimeData[i + FIRST_CHANNEL_GAIN_INDEX];
                    if (isLoggingEnabled)
                    {
                        if (isDataLoggingRequested)
                        {
                            strbColNames.Append(String.Format(CultureInfo.InvariantCulture, "{0} - Gain Per Channel", i)).Append(",");
                        }
                        strb.Append(_GainPerChannel[i]).Append(",");
                    }
                }

                _EstimatedInputLevel = new double[NUM_CHANNELS];
                for (int i = 0; i < NUM_CHANNELS; i++)
                {
                    _EstimatedInputLevel[i] = rawRealTimeData[i + FIRST_ESTIMATED_INPUT_LEVEL_INDEX];
                    if (isLoggingEnabled)
                    {
                        if (isDataLoggingRequested)
                        {
                            strbColNames.Append(String.Format(CultureInfo.InvariantCulture, "{0} - Estimated Input Level", i)).Append(",");
                        }
                        strb.Append(_EstimatedInputLevel[i]).Append(",");
                    }
                }

                // The raw array is appended a second time at the end of the row. The header row is
                // written before the data row so that it heads the file.
                if (isLoggingEnabled && strb != null)
                {
                    int i = 0;
                    foreach (var item in rawRealTimeData)
                    {
                        if (isDataLoggingRequested)
                        {
                            strbColNames.Append(String.Format(CultureInfo.InvariantCulture, "{0} - Raw Data After Parse", i)).Append(",");
                        }

                        strb.Append(item).Append(",");
                        i++;
                    }
                    if (isDataLoggingRequested)
                    {
                        strbColNames.Append(Environment.NewLine);
                    }

                    strb.Append(Environment.NewLine);
                    if (isDataLoggingRequested)
                    {
                        WriteStringBuilder(strbColNames);
                    }
                    WriteStringBuilder(strb);
                }

                #endregion // Write parsed values to file
            }

            /// <summary>
            /// Encodes the text as UTF-8 and flushes after every write. A new UTF8Encoding(true) is
            /// created per call, but GetBytes does not emit a byte-order mark, so none is added
            /// between rows.
            /// </summary>
            protected void WriteStringBuilder(StringBuilder sb)
            {
                if (sb != null && _fs != null)
                {
                    byte[] info = new UTF8Encoding(true).GetBytes(sb.ToString());
                    _fs.Write(info, 0, info.Length);
                    _fs.Flush();
                }
            }

        /**************************************************************/
        /// <summary>
        /// Constructor which accepts all the data as parameters.
        /// </summary>
        /// <param name="bandLevels"></param>
        /// <param name="estimatedInputLevels"></param>
        /// <param name="inputLevel"></param>
        /// <param name="isExpansionActive"></param>
        /// <param name="expansionGainPerChannel"></param>
        /// <param name="directionalityWeighting"></param>
        /// <param name="adaptationGainPerChannel"></param>
        /// <param name="gainPerChannel"></param>
        /// <param name="isOwnSpeechDetected"></param>
        /// <param name="isWindNoiseDetected"></param>
        /// <param name="isMachineNoiseDetected"></param>
        /// <param name="isSpeechInNoiseDetected"></param>
        /// <param name="isOtherNoiseDetected"></param>
        /// <param name="isSpeechDetected"></param>
        /// <param name="isNoiseOnlyDetected"></param>
        /// <param name="isQuietDetected"></param>
        public TatraRealTimeData(double[] bandLevels,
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
                                          bool isQuietDetected)
        {
            // Stores the caller's arrays without copying them, so later changes made by the caller
            // show through the properties. Nothing is logged by this constructor.
            _BandLevels = bandLevels;
            _EstimatedInputLevel = estimatedInputLevels;
            _InputLevelInDbSpl = inputLevel;
            _IsExpansionActive = isExpansionActive;
            _ExpansionGainPerChannel = expansionGainPerChannel;
            _DirectionalityWeighting = directionalityWeighting;
            _IsOwnSpeechDetected = isOwnSpeechDetected;
            _IsWindNoiseDetected = isWindNoiseDetected;
            _IsMachineNoiseDetected = isMachineNoiseDetected;
            _IsSpeechInNoiseDetected = isSpeechInNoiseDetected;
            _IsOtherNoiseDetected = isOtherNoiseDetected;
            _IsSpeechDetected = isSpeechDetected;
            _IsNoiseOnlyDetected = isNoiseOnlyDetected;
            _IsQuietDetected = isQuietDetected;
            _AdaptationGainPerChannel = adaptationGainPerChannel;
            _GainPerChannel = gainPerChannel;
        }
        #endregion // Constructors

        #region Interface IRealTimeData_v3 Properties

        /// <summary>
        /// Level of signal in each band in dB SPL.
        /// </summary>
        public double[] BandLevels
        {
            get
            {
                return _BandLevels;
            }
        }

        /// <summary>
        /// Overall input level in dB SPL.
        /// </summary>
        public double InputLevelInDbSpl
        {
            get
            {
                return _InputLevelInDbSpl;
            }
        }

        /// <summary>
        /// Is each band input limiter currently active
        /// true = active; false = inactive.
        /// </summary>
        public bool[] IsExpansionActive
        {
            get
            {
                return _IsExpansionActive;
            }
        }

        /// <summary>
        /// Gain added by each of the band input limiters, per channel.
        /// In decibels
        /// </summary>
        public double[] ExpansionGainPerChannel
        {
            get { return _ExpansionGainPerChannel; }
        }

        /// <summary>
        /// Current HearingAid directionality weighting.
        /// 0 = ominidirectional
        /// 1 = directional
        /// Value is fractional between 0 and 1.
        /// This is dependant on setting ShowDirectionalityForTatraDevices to true.
        /// </summary>
        public virtual double DirectionalityWeighting
        {
            // Virtual so that derived types can override how the weighting is reported.
            get { return _DirectionalityWeighting; }
        }

        /// <summary>
        /// Was own speech detected - true/false value.
        /// This value is always returned as false if IsOwnSpeechDetected setting of HearingAidAlgorithm.AlgorithmSetting is false.
        /// It would only be true when a hearing aid with feature of own speech detection is used. 
        /// </summary>
        public bool IsOwnSpeechDetected
        {
            get { return _IsOwnSpeechDetected; }
        }

        /// <summary>
        /// Is wind noise was detected - true/false value.
        /// </summary>
        public bool IsWindNoiseDetected
        {
            get { return _IsWindNoiseDetected; }
        }

        /// <summary>
        /// Is machine noise was detected - true/false value.
        /// </summary>
        public bool IsMachineNoiseDetected
        {
            get { return _IsMachineNoiseDetected; }
        }

        /// <summary>
        /// Is other noise was detected - true/false value.
        /// </summary>
        public bool IsOtherNoiseDetected
        {
            get { return _IsOtherNoiseDetected; }
        }

        /// <summary>
        /// Gain added by the Classifier, per channel
        /// In decibels
        /// </summary>
        public double[] AdaptationGainPerChannel
        {
            get { return _AdaptationGainPerChannel; }
        }

        /// <summary>
        /// This is the resulting gain per channel, including Classifier and Expansion.
        /// In decibels
        /// </summary>
        public double[] GainPerChannel
        {
            get { return _GainPerChannel; }
        }

        /// <summary>
        /// The input level of each band before any amplification and compression.
        /// </summary>
        public double[] EstimatedInputLevel
        {
            get { return _EstimatedInputLevel; }
        }

        /// <summary>
        /// Is speech in noise detected - true/false value.
        /// </summary>
        public bool IsSpeechInNoiseDetected
        {
            get { return _IsSpeechInNoiseDetected; }
        }

        /// <summary>
        /// Is speech  detected - true/false value.
        /// </summary>
        public bool IsSpeechDetected
        {
            get { return _IsSpeechDetected; }
        }

        /// <summary>
        /// Is speech only noise detected - true/false value.
        /// </summary>
        public bool IsNoiseOnlyDetected
        {
            get { return _IsNoiseOnlyDetected; }
        }

        /// <summary>
        /// Is Quiet detected - true/false value.
        /// </summary>
        bool ITatraRealTimeData.IsQuietDetected
        {
            // Explicitly implemented, so this value is reachable only through an
            // ITatraRealTimeData reference.
            get { return _IsQuietDetected; }
        }
        #endregion // IRealTimeData_v3 Properties
    }
}

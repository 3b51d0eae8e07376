namespace Zenrovio.AudiogramModule.Data
{
  public class AudiogramDataConstants
    {
        /// <summary>
        /// Format codes identify which record layout a blob uses; DataConverter200 builds the 200
        /// layout.
        /// </summary>
        public const short NOAH_DATA_FMT_CODE_200 = 200; 
        public const short NOAH_DATA_FMT_CODE_100 = 100;

        // size of original NOAH structure data format 
        public const short NOAH_STRUCT_100_SIZE = 19472;

        // size of noah 200 structure data format  
        public const ushort NOAH_STRUCT_200_SIZE = 36128;

        /// <summary>
        /// Width in bytes of a short, the size of each value field in the record.
        /// </summary>
        public const short BLOB_SIZE_BYTES = 2; // size of short

        /// <summary> This value is set in the noah data as an indicator of an
        /// undefined or unset value.
        /// </summary>
        public const short UndefInt = -32767;

        /// <summary>Threshold level low value.</summary> 
        public const short THRESHOLD_LEVEL_LOW_VALUE =  -10;
        
        /// <summary>Threshold level high value.</summary> 
        public const short THRESHOLD_LEVEL_HIGH_VALUE = 120;
        
        public const int MAX_WORD_LIST_ITEM_LENGTH = 16;

        public const int SESSION_COMMENTS_MAX_SIZE = 1024;

        // Maximum numbers of speech audiometry tests with different intensities for a certain hearing test
        public const int MAX_SPEECH_SRT_TEST_COUNT = 12;  // SRT Speech Audiometry test

        public const int MAX_SPEECH_MCL_TEST_COUNT = 12;  // MCL Speech Audiometry test

        public const int MAX_SPEECH_UCL_TEST_COUNT = 12;  // UCL Speech Audiometry test

        public const int MAX_SPEECH_WR_TEST_COUNT = 12; // Word-Recognition Tests

        /// <summary>
        /// Lies outside the -10 to 120 dB HL valid range, so it can never be taken for a real
        /// threshold.
        /// </summary>
        public const int INVALID_THRESHOLD_VALUE = -100;
        /// <summary>
    /// The lowest allowed threshold value. The thresholds lower than the low value will not be accepted.
    /// </summary>
        public const int LOWEST_VALID_THRESHOLD = -10; // dB HL
        /// <summary>
    /// The highest allowed threshold value. The thresholds higher than the high value will not be accepted.
    /// </summary>
        public const int HIGHEST_VALID_THRESHOLD = 120; // dB HL
    }
}

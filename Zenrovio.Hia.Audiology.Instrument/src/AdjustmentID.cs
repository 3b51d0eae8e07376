/*
 * Holds the fixed string keys for adjustments, one public const per adjustment, each spelled
 * exactly as its identifier; because they are const, each value is copied into every assembly that
 * uses it when that assembly compiles, so changing a value only takes effect where those
 * assemblies are rebuilt.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Names (dictionary keys) of adjustments, as the instrument and memory adjustment
    /// collections hold them.
    /// </summary>
    public static class AdjustmentID
    {
        /// <summary>
        /// Entries are sorted by ordinal string comparison, which puts uppercase runs such as DTMF
        /// and GLoud ahead of DataLog and GestureTx. The order has no effect at runtime, but
        /// keeping it makes a repeated value easy to spot, and two constants with the same value
        /// would name one and the same key.
        /// </summary>
        public const string AutoAccDuration = "AutoAccDuration";
        public const string AutoAcclimatization = "AutoAcclimatization";
        public const string Band = "Band";
        public const string BinauralNoiseReductionEnabled = "BinauralNoiseReductionEnabled";
        public const string CellPhoneEntertainmentDeviceEnabled = "CellPhoneEntertainmentDeviceEnabled";
        public const string CrosBiCrosMode = "CrosBiCrosMode";
        public const string DTMFUnlockBeepToneEnabled = "DTMFUnlockBeepToneEnabled";
        public const string DTMFUnlockBeepToneLevel = "DTMFUnlockBeepToneLevel";
        public const string DTMFVolumeControlEnabled = "DTMFVolumeControlEnabled";
        public const string DataLogEnabled = "DataLogEnabled";
        public const string DynamicVolumeControl = "DynamicVolumeControl";
        public const string FallDetectionEnabled = "FallDetectionEnabled";
        public const string FeedbackCancellation = "FeedbackCancellation";
        public const string FeedbackCancellationMidFrequencyManagement = "FeedbackCancellationMidFrequencyManagement";
        public const string FeedbackCancellationSensitivity = "FeedbackCancellationSensitivity";
        public const string FrequencyTranslationEnabled = "FrequencyTranslationEnabled";
        public const string GLoud = "GLoud";
        public const string GSoft = "GSoft";
        /// <summary>
        /// Each of the three gesture keys (ExtendedPress, ShortPress, Tap) has a plain form and an
        /// E2E form with different values, so a lookup by one never finds the other.
        /// </summary>
        public const string GestureTxExtendedPress = "GestureTxExtendedPress";
        public const string GestureTxExtendedPressE2E = "GestureTxExtendedPressE2E";
        public const string GestureTxShortPress = "GestureTxShortPress";
        public const string GestureTxShortPressE2E = "GestureTxShortPressE2E";
        public const string GestureTxTap = "GestureTxTap";
        public const string GestureTxTapE2E = "GestureTxTapE2E";
        public const string IncludeLastMemoryInRotation = "IncludeLastMemoryInRotation";
        public const string MediumPushAndHoldEnabled = "MediumPushAndHoldEnabled";
        public const string MusicMECOEnabled = "MusicMECOEnabled";
        public const string PowerOnBeepTonesLevel = "PowerOnBeepTonesLevel";
        public const string PushAndHoldSwitchMemoriesEnabled = "PushAndHoldSwitchMemoriesEnabled";
        public const string RemoteControlEnabled = "RemoteControlEnabled";
        public const string RemoteControlSpecialFeature = "RemoteControlSpecialFeature";
        public const string ReserveGain = "ReserveGain";
        public const string SelfDiagEnable = "SelfDiagEnable";
        public const string ShutdownToneLevel = "ShutdownToneLevel";
        /// <summary>
        /// There are sixteen tinnitus band keys, numbered 0 through 15. Ordinal sorting places
        /// TinnitusBand10 to TinnitusBand15 between TinnitusBand1 and TinnitusBand2. A key built
        /// from an index, for example "TinnitusBand" + 12, gives the same string as TinnitusBand12
        /// only while every value keeps this exact prefix-plus-number pattern.
        /// </summary>
        public const string TinnitusBand0 = "TinnitusBand0";
        public const string TinnitusBand1 = "TinnitusBand1";
        public const string TinnitusBand10 = "TinnitusBand10";
        public const string TinnitusBand11 = "TinnitusBand11";
        public const string TinnitusBand12 = "TinnitusBand12";
        public const string TinnitusBand13 = "TinnitusBand13";
        public const string TinnitusBand14 = "TinnitusBand14";
        public const string TinnitusBand15 = "TinnitusBand15";
        public const string TinnitusBand2 = "TinnitusBand2";
        public const string TinnitusBand3 = "TinnitusBand3";
        public const string TinnitusBand4 = "TinnitusBand4";
        public const string TinnitusBand5 = "TinnitusBand5";
        public const string TinnitusBand6 = "TinnitusBand6";
        public const string TinnitusBand7 = "TinnitusBand7";
        public const string TinnitusBand8 = "TinnitusBand8";
        public const string TinnitusBand9 = "TinnitusBand9";
        /// <summary>
        /// The Home, Max and Step indicator tone keys each come as an Enabled and Level pair. Min
        /// has only an Enabled key.
        /// </summary>
        public const string TinnitusHomeIndicatorTonesEnabled = "TinnitusHomeIndicatorTonesEnabled";
        public const string TinnitusHomeIndicatorTonesLevel = "TinnitusHomeIndicatorTonesLevel";
        public const string TinnitusMaxIndicatorTonesEnabled = "TinnitusMaxIndicatorTonesEnabled";
        public const string TinnitusMaxIndicatorTonesLevel = "TinnitusMaxIndicatorTonesLevel";
        public const string TinnitusMinIndicatorTonesEnabled = "TinnitusMinIndicatorTonesEnabled";
        public const string TinnitusStepIndicatorTonesEnabled = "TinnitusStepIndicatorTonesEnabled";
        public const string TinnitusStepIndicatorTonesLevel = "TinnitusStepIndicatorTonesLevel";
        /// <summary>
        /// The VC beep tone keys form groups of three, Enabled, Frequency and Level, for each of
        /// Decrease, Increase, Intermediate, Max and Min. VolumeControlBeepTones at the end of the
        /// list follows the same three-part pattern.
        /// </summary>
        public const string VCDecreaseBeepTonesEnabled = "VCDecreaseBeepTonesEnabled";
        public const string VCDecreaseBeepTonesFrequency = "VCDecreaseBeepTonesFrequency";
        public const string VCDecreaseBeepTonesLevel = "VCDecreaseBeepTonesLevel";
        public const string VCIncreaseBeepTonesEnabled = "VCIncreaseBeepTonesEnabled";
        public const string VCIncreaseBeepTonesFrequency = "VCIncreaseBeepTonesFrequency";
        public const string VCIncreaseBeepTonesLevel = "VCIncreaseBeepTonesLevel";
        public const string VCIntermediateBeepTonesEnabled = "VCIntermediateBeepTonesEnabled";
        public const string VCIntermediateBeepTonesFrequency = "VCIntermediateBeepTonesFrequency";
        public const string VCIntermediateBeepTonesLevel = "VCIntermediateBeepTonesLevel";
        public const string VCMaxBeepTonesEnabled = "VCMaxBeepTonesEnabled";
        public const string VCMaxBeepTonesFrequency = "VCMaxBeepTonesFrequency";
        public const string VCMaxBeepTonesLevel = "VCMaxBeepTonesLevel";
        public const string VCMinBeepTonesEnabled = "VCMinBeepTonesEnabled";
        public const string VCMinBeepTonesFrequency = "VCMinBeepTonesFrequency";
        public const string VCMinBeepTonesLevel = "VCMinBeepTonesLevel";
        /// <summary>
        /// The base instrument's IsVoiceLanguageSelected finds this adjustment through
        /// AdjustmentNames.VoiceLanguage, not through this constant.
        /// </summary>
        public const string VoiceLanguage = "VoiceLanguage";
        public const string VolumeControlBeepTonesEnabled = "VolumeControlBeepTonesEnabled";
        public const string VolumeControlBeepTonesFrequency = "VolumeControlBeepTonesFrequency";
        public const string VolumeControlBeepTonesLevel = "VolumeControlBeepTonesLevel";
    }
}

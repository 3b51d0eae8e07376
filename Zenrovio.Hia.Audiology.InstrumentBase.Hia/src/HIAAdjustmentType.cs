/*
 * Each value is spelled exactly like its constant's name, so a caller can pass
 * HIAAdjustmentType.TinnitusEnabled to an adjustment lookup in place of a raw string key.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Names (dictionary keys) of the HIA adjustments that the feature fixes and swap fit look up.
    /// </summary>
    public static class HIAAdjustmentType
    {
        /// <summary>
        /// Streaming has three separate keys: the main switch, the per-memory microphone switch and
        /// the override switch.
        /// </summary>
        public const string AudioStreamingEnabled = "AudioStreamingEnabled";
        public const string AudioStreamingMicrophoneEnabledPerMemory = "AudioStreamingMicrophoneEnabledPerMemory";
        public const string AudioStreamingOverrideEnabled = "AudioStreamingOverrideEnabled";
        public const string AutoStreamingEnabled = "AutoStreamingEnabled";
        public const string CellPhoneEntertainmentDeviceEnabled = "CellPhoneEntertainmentDeviceEnabled";
        public const string E2EDynamicDirectionalityEnabled = "E2EDynamicDirectionalityEnabled";
        /// <summary>
        /// Frequency translation has an on/off key, plus separate gain and range keys.
        /// </summary>
        public const string FrequencyTranslationEnabled = "FrequencyTranslationEnabled";
        public const string FrequencyTranslationGain = "FrequencyTranslationGain";
        public const string FrequencyTranslationRange = "FrequencyTranslationRange";
        public const string GestureTap = "GestureTap";
        public const string LightningAdapterEnabled = "LightningAdapterEnabled";
        /// <summary>
        /// Remote control has an enable key and a separate special-feature key.
        /// </summary>
        public const string RemoteControlEnabled = "RemoteControlEnabled";
        public const string RemoteControlSpecialFeature = "RemoteControlSpecialFeature";
        public const string TinnitusEnabled = "TinnitusEnabled";
    }
}

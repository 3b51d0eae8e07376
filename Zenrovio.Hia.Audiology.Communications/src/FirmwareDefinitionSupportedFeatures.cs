/*
 * Names the firmware definition features as int enum members with fixed values from 0 to 46, one
 * per member, with no gaps or repeats, so a feature can be held or passed as that number.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Features that a firmware definition may support
    /// </summary>
    public enum FirmwareDefinitionSupportedFeatures
    {
        /// <summary>
        /// Values are explicit. Adding a member does not renumber the existing ones.
        /// </summary>
        InsertionGainSmoothing = 0,
        SoundCalibrationTimeConstants = 1,
        ReceiverLinearity = 2,
        FastOCLTimeConstant = 3,
        VirtualMemoryRange01 = 4,
        OCLAndVoiceNotificationDirectory = 5,
        WirelessE2EPeerAddressPublic = 6,
        SelfLearning = 7,
        FirmwareFeatureVersionsExists = 8,
        WirelessInformation = 9,
        NVRAM_Parameters = 10,
        VirtualMemoryRangeIndicatorBlocks = 11,
        ContextualUI = 12,
        // Named by the communications layer (Zenrovio.Inspire.Framework.Communications).
        CriticalBlocks = 13,
        /// <summary>
        /// SelfDiagnosisIndications, at 14, is the last of the first fifteen values. The group
        /// after it starts at 15.
        /// </summary>
        SelfDiagnosisIndications = 14,
        // Features named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        AdaptiveFeedbackManagement = 15,
        AdaptiveFeedbackManagement_v1_9 = 16,
        AirconductionVolumeControlSync = 17,
        ApplyChangesToDigitalSettings = 18,
        BinauralSwitchCount = 19,
        Blacklisting = 20,
        Classifiers = 21,
        ClearIndicatorFunc = 22,
        DisplayOutputLimit = 23,
        EnvironmentSoundManagement_v1_11 = 24,
        FallProtection = 25,
        FittingAlgorithm = 26,
        ForceConfigurationLoad = 27,
        GetGlobalPreferences = 28,
        GetHearingAidStatusLevels = 29,
        HearingHealth = 30,
        InputOutputSettings = 31,
        MemoryToneGeneration = 32,
        OnDemandCommandsSet = 33,
        Push1p0SupportedFeatures = 34,
        QualifySupportedFeatures = 35,
        RealTimeClockHourCount = 36,
        RemoteControl = 37,
        RestoreSettingsWithoutLockingHa = 38,
        SetGlobalPreferencePreset = 39,
        StatusMessageManagement = 40,
        SupportsLatencyActivate = 41,
        SupportsZenrovioDevelopmentCorelibrary = 42,
        TelecoilNoTickUI = 43,
        UpgradeDirectional = 44,
        WirelessPairingListSizer = 45,
        /// <summary>
        /// WriteFittingSettings holds 46, the highest value. An int outside 0 to 46 cast to this
        /// type has no member name, and Enum.IsDefined returns false for it.
        /// </summary>
        WriteFittingSettings = 46,
    }
}

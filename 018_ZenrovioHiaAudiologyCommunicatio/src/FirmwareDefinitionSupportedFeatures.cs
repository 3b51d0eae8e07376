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
    }
}

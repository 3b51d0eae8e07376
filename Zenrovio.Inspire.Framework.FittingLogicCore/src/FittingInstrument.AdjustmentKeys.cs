namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public partial class FittingInstrument
    {
        /// <summary>
        /// Names of the instrument adjustments that the wireless accessory screen looks up with GetAdjustment.
        /// </summary>
        public static class AdjustmentKeys
        {
            public const string AudioStreamingEnabled = "AudioStreamingEnabled";
            public const string AudioStreamingMicrophoneEnabledPerMemory = "AudioStreamingMicrophoneEnabledPerMemory";
            public const string AudioStreamingMode = "AudioStreamingMode";
            public const string IsCPEDEnabled = "CPEDEnabled";
            public const string IsLightningAdapterEnabled = "LightningAdapterEnabled";
            public const string IsMiniMobileEnabled = "MiniMobileEnabled";
            public const string IsRemoteControlEnabled = "RemoteControlEnabled";
            public const string IsRemoteMicEnabled = "RemoteMicEnabled";
            public const string RemoteControlSpecialFeature = "RemoteControlSpecialFeature";
            public const string RemoteControlType = "RemoteControlType";
        }

        /// <summary>
        /// Earlier names of the same adjustments, which older instruments still use.
        /// </summary>
        public static class LegacyAdjustmentKeys
        {
            public const string IsCPEDEnabled = "CellPhoneEntertainmentDeviceEnabled";
        }
    }
}

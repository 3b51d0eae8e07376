namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Declared order sets the implicit numeric values, so new functions belong at the end to keep
    /// any persisted or mapped values stable.
    /// </summary>
    public enum UserControlFunction
    {
        /// <summary>
        /// Disabled is the default value, so an unassigned control reads as having no function.
        /// </summary>
        Disabled,
        MemoryIncrease,
        Volume,
        VolumeSprinklerDecrease,
        VolumeSprinklerIncrease,
        /// <summary>
        /// The directional pairs differ only in which side raises and which lowers; swapping them
        /// reverses the control's behaviour.
        /// </summary>
        VolumeRightRaiseLeftLower,
        VolumeLeftRaiseRightLower,
        VolumeUpDown,
        VolumeDownUp,
        TinnitusLevel,
        TinnitusLevelSprinklerDecrease,
        TinnitusLevelSprinklerIncrease,
        TinnitusRightRaiseLeftLower,
        TinnitusLeftRaiseRightLower,
        TinnitusUpDown,
        TinnitusDownUp,
        Balance,
        BalanceSprinklerDecrease,
        BalanceTransmitterRaiseReceiverLower,
        BalanceReceiverRaiseTransmitterLower,
        Mute,
        PowerOff,
        AccessoryStream,
        AccessoryVolume,
        AccessoryVolumeSprinklerDecrease,
        AccessoryVolumeSprinklerIncrease,
        AccessoryVolumeRightRaiseLeftLower,
        AccessoryVolumeLeftRaiseRightLower,
        AccessoryVolumeUpDown,
        AccessoryVolumeDownUp,
        ManualAlert,
        PersonalVoiceAssistant,
        TuningAssistant,
        // Named by the best fit (148); no file gives its place, so it follows the others.
        E2EPhoneStreamingState
    }
}

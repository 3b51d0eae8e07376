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
        E2EPhoneStreamingState,
        // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
        AccessoryAdvancedVolumeDecrease = 34,
        AccessoryAdvancedVolumeIncrease = 35,
        AccessoryAdvancedVolumeUp = 36,
        AlignmentChange = 37,
        AttenDown = 38,
        AttenUp = 39,
        BalanceLeftRight = 40,
        BalanceRightLeft = 41,
        BinauralAccessoryAdvancedVolumeDown = 42,
        BinauralAccessoryAdvancedVolumeUp = 43,
        BinauralTinnitusVolumeDown = 44,
        BinauralTinnitusVolumeUp = 45,
        BinauralVolumeDown = 46,
        BinauralVolumeUp = 47,
        CrosBiCrosE2EAccessoryVolumeControlDn = 48,
        CrosBiCrosE2EAccessoryVolumeControlUp = 49,
        DecreaseClassroomGain = 50,
        DecreaseClassroomGainLeft = 51,
        DecreaseClassroomGainRight = 52,
        DecreaseOutputLTP = 53,
        DecreaseOutputSTP = 54,
        Decrement = 55,
        DirectingLeft = 56,
        DirectingRight = 57,
        FallDetectionOn = 58,
        HearingAidPower = 59,
        IncreaseClassroomGain = 60,
        IncreaseOutputLTP = 61,
        IncreaseOutputSTP = 62,
        Increment = 63,
        MuteLeft = 64,
        TinnitusVolumeDecrease = 65,
        TinnitusVolumeIncrease = 66,
        TinnitusVolumeUp = 67,
        VolumeDecrease = 68,
        VolumeDown = 69,
        VolumeIncrease = 70,
        VolumeLeftUp = 71,
        VolumeRightUp = 72,
        VolumeUp = 73
    }
}

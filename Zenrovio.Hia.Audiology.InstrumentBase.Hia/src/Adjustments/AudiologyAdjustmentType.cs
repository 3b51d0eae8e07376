namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Names of HIA adjustments; an adjustment is registered and looked up by the member name
    /// (ToString()).
    /// </summary>
    public enum AudiologyAdjustmentType
    {
        GestureLongPress,
        PowerOn,
        PushAndHoldSwitchMemoriesEnabled,
        PushAndHoldSwitchPowerOnOffEnabled,
        ReminderBeepTonesEnabled,
        ReminderBeepTonesLevel,
        SelfDiagFailAndReminderBeepToneFrequency,
        SelfDiagFailBeepToneLevel,
        SelfDiagPassBeepToneAlert,
        SelfDiagPassBeepToneFrequency,
        SelfDiagPassBeepToneLevel,
        StandbyBeepTonesEnabled,
        StandbyBeepTonesFrequency,
        StandbyBeepTonesLevel
    }
}

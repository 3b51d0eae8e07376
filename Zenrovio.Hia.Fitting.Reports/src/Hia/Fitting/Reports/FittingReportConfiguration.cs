/*
 * Names the configuration items a fitting report refers to, as plain enum members with default
 * values. Matrix is 0 and each later member is one more, so inserting or reordering members
 * changes the numbers of those that follow.
 */
namespace Zenrovio.Hia.Fitting.Reports
{
    public enum FittingReportConfiguration
    {
        Matrix,
        FittingFormula,
        SelfLearning,
        ExperienceLevelAuto,
        ExperienceLevel,
        Pediatric,
        DisplayValues,
        AcousticConfiguration,
        DisplayMode,
        VolumeControlType,
        ReserveGain,
        VolumeControlStepSize,
        T2,
        VolumeControlPosition,
        OCLFast,
        RemoteProgramming,
        PushAndHold,
        Personalization,
        SelfDiagnostics,
        ReminderTime,
        PushAndHoldGT3Sec,
        RockerSwitch,
        PushButtonConfiguration,
        CapSwitchMode,
        VolumeControlRange,
        CrosBiCros
    }
}

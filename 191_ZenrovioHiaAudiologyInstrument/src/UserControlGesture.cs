namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Unknown is the default value, so an uninitialised gesture never matches a real press type.
    /// </summary>
    public enum UserControlGesture
    {
        Unknown,
        PushButtonShortPress,
        RockerShortPress,
        RockerTxShortPress,
        CapacativeShortPress,
        PushButtonExtendedPress,
        RockerExtendedPress,
        RockerTxExtendedPress,
        CapacativeExtendedPress,
        PushButtonLongPress,
        CapacativeLongPress,
        CapacativeSweep,
        AnalogRotate,
        DigitalRotate,
        Tap,
        TxTap,
        // Members of another version of the program that the Tesla100 instrument base (031) names; no file gives their numbers.
        ExtendedPressE2E = 16,
        // Named by the fitting reports (086) of another version of the program; no file gives their numbers.
        UpSwitch = 17,
        DownSwitch = 18,
        LongPressBoth = 19,
        LongPressFront = 20,
        LongPressRear = 21,
        TransmitterUpSwitch = 22,
        TransmitterDownSwitch = 23,
        TransmitterModeToggle = 24,
    }
}

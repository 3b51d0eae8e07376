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
        ExtendedPressE2E = 16
    }
}

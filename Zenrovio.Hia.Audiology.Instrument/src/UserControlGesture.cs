/*
 * Control gestures whose values run from 0 to 55 without gaps: the first sixteen are numbered
 * implicitly and the rest explicitly.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum UserControlGesture
    {
        /// <summary>
        /// Unknown is 0, so a default or uninitialised value reads as Unknown.
        /// </summary>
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
        /// <summary>
        /// TxTap is implicitly 15, so ExtendedPressE2E = 16 continues the sequence with no gap or
        /// duplicate.
        /// </summary>
        TxTap,
        // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
        ExtendedPressE2E = 16,
        // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
        UpSwitch = 17,
        DownSwitch = 18,
        LongPressBoth = 19,
        LongPressFront = 20,
        LongPressRear = 21,
        TransmitterUpSwitch = 22,
        TransmitterDownSwitch = 23,
        TransmitterModeToggle = 24,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        AlwaysOn = 25,
        /// <summary>
        /// From here through Twist, the values rise one at a time from 26 to 55.
        /// </summary>
        BothLong = 26,
        BothShort = 27,
        DoubleTap = 28,
        DoubleTapStay = 29,
        DoubleTapStayRandom = 30,
        ExtendedLeft = 31,
        ExtendedRight = 32,
        HoldLoop = 33,
        HoldStay = 34,
        LongLeft = 35,
        LongRight = 36,
        LongShortLeft = 37,
        LongShortRight = 38,
        /// <summary>
        /// Null is an ordinary member with value 39, not a null reference; a default value of this
        /// enum is still Unknown.
        /// </summary>
        Null = 39,
        RotateBackward = 40,
        RotateForward = 41,
        ShortLongLeft = 42,
        ShortLongRight = 43,
        SingleTap = 44,
        SwipeBackStay = 45,
        SwipeBackStayTaperedPress = 46,
        SwipeDownStay = 47,
        SwipeForwardStay = 48,
        SwipeLooping = 49,
        SwipeUpStay = 50,
        TapLeft = 51,
        TapRight = 52,
        TaperedDoubleTap = 53,
        TaperedHoldStay = 54,
        /// <summary>
        /// Twist = 55 is the highest value; since C# accepts duplicate enum values, any new member
        /// must pick a number not already used.
        /// </summary>
        Twist = 55
    }
}

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// Tells whether a device offers only base real time or also input and gain.
    /// </summary>
    public enum RealTimeSupport
    {
        BaseRealTime,
        InputAndGain,
        // Named by the fitting views (123) of another version of the program; no file gives their numbers.
        PcLPlay,
        // Other-version names that 063 uses; no file gives their meaning or values.
        Both,
        Calibration,
        HardwareCalibration,
        HardwareLoop,
        InputOnly,
        Main,
        SupportedNotRequested,
        TransmitOnly,
    }
}

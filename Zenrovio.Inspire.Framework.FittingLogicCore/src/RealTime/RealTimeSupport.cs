namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// Tells whether a device offers only base real time or also input and gain.
    /// </summary>
    public enum RealTimeSupport
    {
        BaseRealTime,
        InputAndGain,
        // Named by the fitting views (123).
        PcLPlay,
        // Names that 063 uses.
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

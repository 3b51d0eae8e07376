namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// Tells whether a device offers only base real time or also input and gain.
    /// </summary>
    public enum RealTimeSupport
    {
        BaseRealTime,
        InputAndGain,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        PcLPlay,
        // Names that Zenrovio.Inspire.Main uses.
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

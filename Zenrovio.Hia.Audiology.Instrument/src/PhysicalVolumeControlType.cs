namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum PhysicalVolumeControlType
    {
        /// <summary>
        /// Type of physical volume control. None is 0.
        /// </summary>
        None = 0,
        Analog = 1,
        Digital = 2,
        CapSwitch = 3,
        PushButton = 4,
        SingleCapSwitch = 5,
        RockerSwitch = 6,
        RemoteOnly = 7,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        LeftRocker = 8,
        Remote = 9,
        RightRocker = 10,
        UpDown = 11,
        // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
        Potentiometer = 12,
        DigitalVolumeControl = 13,
        DigitalCycleSwitch = 14,
        DigitalSwitch = 15,
        DaedalusArray = 16,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Dap = 17,
        DigitalS2s = 18,
        Live = 19,
        LiveS2s = 20,
        NoVolumeControl = 21,
        PhysicalVolumeControl = 22,
        Progressive = 23,
        Rotary = 24,
        RotaryOrDigital = 25
    }
}

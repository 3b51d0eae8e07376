namespace Zenrovio.Hia.Fitting.Reports.XmlStringBuilders
{
    /// <summary>
    /// Positions of the instrument's volume-control-enabled adjustment: off, on (position 1, as the
    /// instrument base reads it), or the DTMF volume control, which
    /// follows on.
    /// </summary>
    public enum VolumeControlEnable
    {
        Off = 0,
        On = 1,
        DTMFVolumeControl = 2
    }
}

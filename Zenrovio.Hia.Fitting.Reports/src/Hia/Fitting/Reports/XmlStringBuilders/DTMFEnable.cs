namespace Zenrovio.Hia.Fitting.Reports.XmlStringBuilders
{
    /// <summary>
    /// Positions of the DTMFVolumeControlEnabled adjustment (an off/on switch: the instrument base
    /// treats position 1 as on).
    /// </summary>
    public enum DTMFEnable
    {
        Off = 0,
        On = 1
    }
}

namespace Zenrovio.Hia.Fitting.Reports.XmlStringBuilders
{
    /// <summary>
    /// Positions of the DTMFRemoteProgrammingEnable adjustment (HIADTMFRemoteProgrammingEnable.PositionOn is 1).
    /// </summary>
    public enum DTMFRemoteProgrammingEnable
    {
        Off = 0,
        On = 1
    }
}

namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// Broadband is the zero value and the default.
    /// </summary>
    public enum StimulisMode
    {
        Broadband,
        Puretone,
        Static,
        Speech,
        InternalOSPL90,
        ToneTrain,
        DTF,
    }
}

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
        // Members that the HIA instrument base (041) names.
        AllToneInputForCalculatingMecoSpop = 7,
        Floating = 8,
        // Named by the HIA communications base (022).
        BsplSilence = 9,
    }
}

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
        // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
        AllToneInputForCalculatingMecoSpop = 7,
        Floating = 8,
        // Named by the HIA communications base (022) of another version of the program; no file gives their numbers.
        BsplSilence = 9,
    }
}

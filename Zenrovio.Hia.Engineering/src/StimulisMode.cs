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
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        AllToneInputForCalculatingMecoSpop = 7,
        Floating = 8,
        // Named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        BsplSilence = 9,
    }
}

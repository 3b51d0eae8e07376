using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Members get sequential values, so new types must be appended at the end, because stored or
    /// exchanged values depend on position.
    /// </summary>
    public enum ProgrammerType
    {
        Undefined = 0,
        HIPRO,
        Noahlink,
        CompactFlash2,
        USBWirelessProgrammer,
        SpeedPortProgrammer,
        TurboHIPRO, //Allows high speed
        BLEProgrammer,
        BLEDualProgrammer,
        NoahlinkWireless,
        NoahlinkWireless2, //NoahLink 2 Wireless.
        NordicBLEDongle,
        /// <summary>
        /// Do not remove this member; removing it would renumber ZenvaTec.
        /// </summary>
        Sharc2Programmer, //Use NordicBLEDongle instead. This must be here for backwards compatibility with old fit2 versions
        ZenvaTec,
        // Pairing devices named by the communications layer (Zenrovio.Inspire.Framework.Communications).
        GoHearAssistPairingDevice = 14,
        GoHearAssistPairingKeyDevice = 15,
        // Programmers named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        Apex = 16,
        AuditionPro = 17,
        Aurigen = 18,
        Cti39 = 19,
        DiLab = 20,
        Edge = 21,
        Fse = 22,
        HI3D = 23,
        HI3DLX = 24,
        HI3DOto = 25,
        HI3DProPlus = 26,
        HI3DXpress = 27,
        HIProgrammer = 28,
        HIProgrammer10 = 29,
        Healthcareserver = 30,
        Trulink = 31,
        Ufs1 = 32,
        Ufs2 = 33,
        Ufs3 = 34,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        HandsFreeSession = 35,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        AX2_USB = 36,
        Artemis = 37,
        CleoMDTTelriria = 38,
        DaVinci = 39,
        Lores = 40,
        MirElite = 41,
        Noah = 42,
        RPro = 43,
        ReSound = 44,
        aPIRA = 45,
        iD500 = 46,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        BLEProgrammer2 = 47,
        BLEProgrammer2Classic = 48,
        BLEProgrammer2BAND = 49,
        OtiAdvantageUSB = 50,
        OticonGlideB = 51,
        ClassAHarmonyB = 52,
        MicroclearFS = 53,
        OticonGlideIP = 54,
        OticonGlideBBLE = 55,
        OticonGlideIPBLE = 56,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        FutureBLE = 57,
        Hermes = 58,
        Muse = 59,
        Sharc1 = 60,
        iOneProgrammerV1 = 61
    }
}

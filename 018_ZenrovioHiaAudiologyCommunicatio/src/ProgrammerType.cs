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
    }
}

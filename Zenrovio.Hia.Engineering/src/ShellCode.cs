using System.Reflection;
namespace Zenrovio.Hia.Engineering
{
    [Obfuscation(Exclude=true)]
    public enum ShellCode
    {
        ITE = 0x62,
        ITC = 0x63,
        CIC = 0x64,
        BTE = 0x65,
        OTE = 0x67,
        RIC = 0x69,
        Speech_Genie = 0x6A,
        Astro_1001 = 0x6B,
        Pulse = 0x6C,
        // A member that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        CUI = 0x6D,
    };
}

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
        RIC = 0x69
    };
}

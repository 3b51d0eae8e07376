// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// Location is an int supplied alongside the event code; the event text arrives as a BSTR.
    /// </summary>
    [ComVisible(false)]
    public delegate void _II2C2Events_OnSysErrorEventHandler([In] NOAHlinkEvents NOAHlinkEvent, [In] int Location, [MarshalAs(UnmanagedType.BStr)] [In] string EventString);
}

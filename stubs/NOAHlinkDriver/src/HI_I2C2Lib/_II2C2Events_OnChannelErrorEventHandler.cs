// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// hr is a raw int code, and the message is passed as a BSTR.
    /// </summary>
    [ComVisible(false)]
    public delegate void _II2C2Events_OnChannelErrorEventHandler([In] int hr, [MarshalAs(UnmanagedType.BStr)] [In] string Message);
}

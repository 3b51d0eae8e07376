/*
 * System error callback that carries a NOAHlinkEvents code, an integer location and a BSTR
 * description.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [ComVisible(false)]
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib._II2C2Events_OnSysErrorEventHandler")]
    public delegate void _II2C2Events_OnSysErrorEventHandler([In] NOAHlinkEvents NOAHlinkEvent, [In] int Location, [MarshalAs(UnmanagedType.BStr)] [In] string EventString);
}

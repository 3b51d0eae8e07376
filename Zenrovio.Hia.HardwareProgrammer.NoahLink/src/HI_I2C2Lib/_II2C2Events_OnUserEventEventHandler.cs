/*
 * User event callback with a byte sender task and four integer parameters.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib._II2C2Events_OnUserEventEventHandler")]
    [ComVisible(false)]
    public delegate void _II2C2Events_OnUserEventEventHandler([In] byte SenderTask, [In] int Param1, [In] int Param2, [In] int Param3, [In] int Param4);
}

/*
 * Power-off callback that reports which PowerOffSource caused the shutdown.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib._II2C2Events_OnPowerOffEventHandler")]
    [ComVisible(false)]
    public delegate void _II2C2Events_OnPowerOffEventHandler([In] PowerOffSource Source);
}

/*
 * Cause passed to the power-off callback, numbered from 0 for a key press to 3 for charger
 * insertion.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib.PowerOffSource")]
    public enum PowerOffSource
    {
        ByPowerKeyPressed,
        ByIdleTimeElapsed,
        BySystemPowerOffCalled,
        ByInsertedInCharger
    }
}

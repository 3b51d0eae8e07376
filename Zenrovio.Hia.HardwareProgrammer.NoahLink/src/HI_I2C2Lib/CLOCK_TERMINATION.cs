/*
 * Two-valued clock termination setting: EVEN is 0 and ODD is 1.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib.CLOCK_TERMINATION")]
    public enum CLOCK_TERMINATION
    {
        EVEN,
        ODD
    }
}

/*
 * Side selector: LEFT_SIDE is 0 and RIGHT_SIDE is 1.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib.SIDE")]
    public enum SIDE
    {
        LEFT_SIDE,
        RIGHT_SIDE
    }
}

/*
 * Two-level value: LOW_LEVEL is 0 and HIGH_LEVEL is 1.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib.LEVEL")]
    public enum LEVEL
    {
        LOW_LEVEL,
        HIGH_LEVEL
    }
}

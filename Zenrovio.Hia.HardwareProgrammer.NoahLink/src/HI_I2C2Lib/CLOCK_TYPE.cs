/*
 * Clock edge selector: CLK_LH_TRANS is 0 and CLK_HL_TRANS is 1.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib.CLOCK_TYPE")]
    public enum CLOCK_TYPE
    {
        CLK_LH_TRANS,
        CLK_HL_TRANS
    }
}

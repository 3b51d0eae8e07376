/*
 * Two-valued VBATT option: VBATT_1_35 is 0 and VBATT_2_40 is 1.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib.VBATT")]
    public enum VBATT
    {
        VBATT_1_35,
        VBATT_2_40
    }
}

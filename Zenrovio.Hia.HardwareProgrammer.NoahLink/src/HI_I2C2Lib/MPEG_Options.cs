/*
 * MPEG option selector: MPEG_None is 0, MPEG_Layer2 is 1 and MPEG_Layer3 is 2.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib.MPEG_Options")]
    public enum MPEG_Options
    {
        MPEG_None,
        MPEG_Layer2,
        MPEG_Layer3
    }
}

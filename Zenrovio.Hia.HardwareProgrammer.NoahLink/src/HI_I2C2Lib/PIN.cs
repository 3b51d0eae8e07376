/*
 * Pin selector: PIN3 is 0 and PIN4 is 1.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib.PIN")]
    public enum PIN
    {
        PIN3,
        PIN4
    }
}

/*
 * Eight pull settings: the PullUpVo values are 0–3, the PullDownGND values are 4–6, and
 * HighImpedance is 7.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib.Pull")]
    public enum Pull
    {
        PullUpVo500,
        PullUpVo1k,
        PullUpVo3k,
        PullUpVo10k,
        PullDownGND500,
        PullDownGND10k,
        PullDownGND20,
        HighImpedance
    }
}

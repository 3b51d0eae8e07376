// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// The values 0 to 7 follow declaration order, with HighImpedance as 7.
    /// </summary>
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

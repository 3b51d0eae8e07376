// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// Member order gives CLK_LH_TRANS = 0 and CLK_HL_TRANS = 1.
    /// </summary>
    public enum CLOCK_TYPE
    {
        CLK_LH_TRANS,
        CLK_HL_TRANS
    }
}

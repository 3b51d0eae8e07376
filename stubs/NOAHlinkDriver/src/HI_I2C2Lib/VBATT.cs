// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// Member order gives VBATT_1_35 = 0 and VBATT_2_40 = 1.
    /// </summary>
    public enum VBATT
    {
        VBATT_1_35,
        VBATT_2_40
    }
}

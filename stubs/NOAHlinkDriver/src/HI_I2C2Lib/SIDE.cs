// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// Member order gives LEFT_SIDE = 0 and RIGHT_SIDE = 1.
    /// </summary>
    public enum SIDE
    {
        LEFT_SIDE,
        RIGHT_SIDE
    }
}

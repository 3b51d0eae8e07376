// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// Member order gives LOW_LEVEL = 0 and HIGH_LEVEL = 1.
    /// </summary>
    public enum LEVEL
    {
        LOW_LEVEL,
        HIGH_LEVEL
    }
}

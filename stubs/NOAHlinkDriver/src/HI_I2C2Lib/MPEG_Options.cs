// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// Member order gives MPEG_None = 0, MPEG_Layer2 = 1 and MPEG_Layer3 = 2.
    /// </summary>
    public enum MPEG_Options
    {
        MPEG_None,
        MPEG_Layer2,
        MPEG_Layer3
    }
}

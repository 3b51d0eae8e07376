// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// Member order gives PIN3 = 0 and PIN4 = 1.
    /// </summary>
    public enum PIN
    {
        PIN3,
        PIN4
    }
}

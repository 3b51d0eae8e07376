// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// Equivalent to the COM type because the TypeIdentifier scope and name match; the member order
    /// fixes the values 0 and 1.
    /// </summary>
    public enum CLOCK_TERMINATION
    {
        EVEN,
        ODD
    }
}

// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// The values 0 to 5 follow declaration order and have to match the driver.
    /// </summary>
    public enum IOState
    {
        Pin3LowLevel,
        Pin3HighLevel,
        Pin3DataInput,
        Pin4LowLevel,
        Pin4HighLevel,
        Pin4DataInput
    }
}

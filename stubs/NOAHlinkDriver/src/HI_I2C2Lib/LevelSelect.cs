// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// The values 0 to 3 follow declaration order and have to match the driver.
    /// </summary>
    public enum LevelSelect
    {
        OutputVoltage,
        GND,
        PullUpDownResistor,
        AnalogAudio
    }
}

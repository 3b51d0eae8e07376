/*
 * Four-way source selection, numbered from 0 for OutputVoltage to 3 for AnalogAudio.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib.LevelSelect")]
    public enum LevelSelect
    {
        OutputVoltage,
        GND,
        PullUpDownResistor,
        AnalogAudio
    }
}

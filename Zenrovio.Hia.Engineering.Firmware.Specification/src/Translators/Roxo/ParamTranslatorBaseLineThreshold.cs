/*
 * Maps a threshold to its stored form with (value + 12) / 3.0102999 - 1 and inverts this exactly
 * on read, with the direct base translation doing the storage.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    /// <summary>
    /// Param Translator for Roxo baseline threshold.
    /// 
    /// 3.0102999 = 10 Log of 2
    /// 
    /// </summary>
    public class ParamTranslatorBaseLineThreshold : ParamTranslatorDirect
    {
        override public uint ParamToDsp(IParamDefinition param, double value)
        {
            // Example: value 0 gives 12 / 3.0102999 - 1, about 2.986, before the base conversion.
            double Temp = ((value + 12) / 3.0102999) - 1;
            return base.ParamToDsp(param, Temp);
        }

        override public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
        {
            return (base.DspToParam(param, memBlock, dspValue) + 1) * 3.0102999 - 12;
        }
    }
}

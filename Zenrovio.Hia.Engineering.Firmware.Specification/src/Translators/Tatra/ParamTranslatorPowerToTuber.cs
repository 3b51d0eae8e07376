/*
 * Multiplies by 3.0103 on write and divides by it on read, with the direct base translation
 * handling the stored value; for example, a value of 2 becomes 6.0206 before the base step.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{   
    /// <summary>
    /// Param Translator for Hearing System 6T and 7T
    /// </summary>
    public class ParamTranslatorPowerToTuber : ParamTranslatorDirect
    {    
        override public uint ParamToDsp(IParamDefinition param, double value)
        {
            double Temp = value * 3.0103;
            return base.ParamToDsp(param, Temp);
        }
        override public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
        {
            return base.DspToParam(param, memBlock, dspValue) / 3.0103;
        }
    }
}

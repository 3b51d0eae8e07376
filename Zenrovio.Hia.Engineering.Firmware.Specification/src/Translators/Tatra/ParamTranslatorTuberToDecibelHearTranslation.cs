/*
 * Maps value to (value + 42.14) / 6.02 before the direct base translation, and reverses this on
 * read as stored * 6.02 - 42.14. For example, -42.14 maps to 0 and -30.1 maps to 2.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    /// <summary>
    /// Param Translator for Hearing System 6T and 7T
    /// </summary>
    public class ParamTranslatorTuberToDecibelHearTranslation : ParamTranslatorDirect
    {
        override public uint ParamToDsp(IParamDefinition param, double value)
        {
            double dblTemp = 0.0;
            dblTemp = (value + 42.14) / 6.02;
            return base.ParamToDsp(param, dblTemp);
        }
        override public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
        {
            return base.DspToParam(param, memBlock, dspValue) * 6.02 - 42.14;
        }
    }
}

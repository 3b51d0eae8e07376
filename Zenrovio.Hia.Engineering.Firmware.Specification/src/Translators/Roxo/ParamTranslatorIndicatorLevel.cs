/*
 * Wraps the direct translation in a linear map. ParamToDsp encodes (value − 4.082399) / 6.0205999
 * + 16, and DspToParam applies the exact inverse to the decoded result, so 4.082399 is stored as
 * 16.
 */
namespace  Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    public class ParamTranslatorIndicatorLevel : ParamTranslatorDirect
    {
        public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
        {
            double scaleFactor = (value - 4.082399) / 6.0205999 + 16;

            return base.ParamToDsp(param, scaleFactor);
        }

        public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
        {
            return (base.DspToParam(param, memBlock, dspValue) - 16) * 6.0205999 + 4.082399;
        }
    }
}

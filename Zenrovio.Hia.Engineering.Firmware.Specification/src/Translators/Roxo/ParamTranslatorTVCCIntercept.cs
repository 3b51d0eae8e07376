/*
 * Scales around the direct translation using Engineering.TVCC.InterceptScale. ParamToDsp divides
 * the value by it before encoding, and DspToParam multiplies the decoded result by it, so the DSP
 * stores multiples of that scale.
 */
namespace  Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    public class ParamTranslatorTVCCIntercept : ParamTranslatorDirect
    {
        public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
        {
            var iters = value / Engineering.TVCC.InterceptScale;
            return base.ParamToDsp(param, iters);
        }

        public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
        {
            var result = base.DspToParam(param, memBlock, dspValue);
            return result * Engineering.TVCC.InterceptScale;
        }
    }
}

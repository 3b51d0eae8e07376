/*
 * Scales around the direct translation using Engineering.TVCC.SlopeScale. ParamToDsp divides the
 * value by it before encoding, and DspToParam multiplies the decoded result back, so the two
 * directions stay inverse.
 */
namespace  Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    public class ParamTranslatorTVCCSlope : ParamTranslatorDirect
    {
        public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
        {
            var slopes = value / Engineering.TVCC.SlopeScale;
            return base.ParamToDsp(param, slopes);
        }

        public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
        {
            var result = base.DspToParam(param, memBlock, dspValue);
            return result * Engineering.TVCC.SlopeScale;
        }
    }
}

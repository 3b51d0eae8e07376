/*
 * Like a plain division by 6.02, but the value is first shifted by +24.0824 and the offset is
 * removed again on reading. For example, 0 is stored as about 4.0004.
 */
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
	public class ParamTranslatorTuberToDecibelPlus24_0824 : ParamTranslatorDirect
	{

		public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
		{
            double dblTemp = (value + 24.0824) / 6.02;
			
			return base.ParamToDsp(param, dblTemp);
		}

		public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
		{
			double dblTemp = base.DspToParam(param, memBlock, dspValue);

            return dblTemp * 6.02 - 24.0824;
		}
	}
}

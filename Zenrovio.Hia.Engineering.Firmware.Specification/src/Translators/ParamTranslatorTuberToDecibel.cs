/*
 * Scales a value by 6.02 on top of the direct translation: writing divides by 6.02 and reading
 * multiplies back. For example, 12.04 is stored as 2.
 */
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
	public class ParamTranslatorTuberToDecibel : ParamTranslatorDirect
	{

		public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
		{
            double dblTemp = value / 6.02;
			
			return base.ParamToDsp(param, dblTemp);
		}

		public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
		{
			double dblTemp = base.DspToParam(param, memBlock, dspValue);

            return dblTemp * 6.02;
		}
	}
}

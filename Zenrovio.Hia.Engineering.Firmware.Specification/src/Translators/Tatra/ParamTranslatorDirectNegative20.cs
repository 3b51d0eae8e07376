/*
 * Shifts values by 20 around the base sign-handling translation: writing adds 20 and reading
 * subtracts it. For example, -20 is stored as 0.
 */
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
	public class ParamTranslatorDirectNegative20 : ParamTranslatorDirectNegativeSign
	{

		public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
		{
			double dblTemp = value + 20;
			
			return base.ParamToDsp(param, dblTemp);
		}

		public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
		{
			double dblTemp = base.DspToParam(param, memBlock, dspValue);
			
			return dblTemp - 20;
		}
	}
}

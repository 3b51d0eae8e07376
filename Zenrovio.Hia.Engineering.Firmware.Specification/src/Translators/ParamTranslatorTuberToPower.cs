/*
 * Scales a value by 3.0103 on top of the direct translation: writing divides by 3.0103 and reading
 * multiplies back. For example, 6.0206 is stored as 2.
 */
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
	public class ParamTranslatorTuberToPower : ParamTranslatorDirect
	{

		public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
		{
			double dblTemp = value / 3.0103;
			
			return base.ParamToDsp(param, dblTemp);
		}

		public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
		{
			double dblTemp = base.DspToParam(param, memBlock, dspValue);

			return dblTemp * 3.0103;
		}
	}
}

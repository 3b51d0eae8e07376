/*
 * Maps a threshold to (value + 12) / 3.0103 - 1 on write and applies the exact inverse on read,
 * leaving storage to the direct base translation.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
	/// <summary>
	/// Param Translator for Hearing System 6T and 7T
	/// </summary>
	public class ParamTranslatorSelfDiagBaselineThreshold : ParamTranslatorDirect
	{
		override public uint ParamToDsp(IParamDefinition param, double value)
		{
			// Example: value -9 gives 3 / 3.0103 - 1, about -0.0034.
			double Temp = ((value + 12) / 3.0103) - 1;
			return base.ParamToDsp(param, Temp);
		}

		override public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
		{
            return (base.DspToParam(param, memBlock, dspValue) + 1) * 3.0103 - 12;
        }
    }
}

/*
 * Converts a time constant to 1 - exp(-0.192 / value) on write and inverts this on read, leaving
 * storage to the direct base translation. A zero input throws TranslationErrorException. A stored
 * value outside the open range 0 to 1 also throws, passing param.MinValue.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
	/// <summary>
	/// 
    /// This translator was initially defined to translate time constants for current gen2 AGC
	/// 
	/// It uses a fixed negative constant of -0.192.
	/// 
	/// </summary>
	public class ParamTranslatorTimeConstantLinear192msDec : ParamTranslatorDirect
	{
		const double Max = -0.192;

		override public uint ParamToDsp(IParamDefinition param, double value)
		{
            double dblTemp = value;
			
			if(dblTemp != 0)
			{
				// Example: value 0.192 gives 1 - exp(-1), about 0.632.
				dblTemp = 1 - Math.Exp(Max/dblTemp);
				return base.ParamToDsp(param,dblTemp);
			}
			else
			{
				throw new TranslationErrorException("ParamTranslatorTimeConstantLinear192msDec: dblTemp = 0");
			}
		}

		override public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
		{
            double dblTemp = base.DspToParam(param,memBlock, dspValue);
			dblTemp = 1 - dblTemp;
			if (dblTemp > 0)
			{
				dblTemp = Math.Log(dblTemp);
				if (dblTemp < 0)
				{
					// Reading 0.632 back gives ln(0.368) = -1, and -0.192 / -1 returns 0.192.
					return Max / dblTemp;
				}
			}
            
            var minValue = param.MinValue;
			throw new TranslationErrorException(
                string.Format(CultureInfo.InvariantCulture, "ParamTranslatorTimeConstantLinear192msDec: translation failed for parameter {0} on dspValue {1}", param.ParameterName, dspValue),
                minValue);
		}
	}
}

/*
 * Converts a frequency in Hz to a band index by dividing by 500, and back by multiplying by 500,
 * with the inherited direct translation handling the stored value.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering;
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
	/// <summary>
	/// Param Translator for Roxo converting Hz to Dsp Band Indexing.
	/// </summary>
	public class ParamTranslatorBandIndexToCenterFreq : ParamTranslatorDirect
	{
		override public uint ParamToDsp(IParamDefinition param, double value)
		{
            double dspVal = Math.Round(value, MidpointRounding.AwayFromZero) / 500;
            // Rejects frequencies that are not whole multiples of 500 after rounding: 1500.4 gives
            // index 3, while 1250 gives 2.5 and throws.
            if (Math.Round(dspVal, MidpointRounding.AwayFromZero) != dspVal)
            {
                throw new EngineeringException("Roxo.ParamTranslatorBandIndexToCenterFreq.ParamToDsp: Invalid DSP Band Center Frequency Specification.");
            }
            return base.ParamToDsp(param, dspVal);
        }

		override public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
		{
			return base.DspToParam(param,memBlock, dspValue) * 500;
		}
	}
}

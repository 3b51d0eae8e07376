/*
 * Converts a time constant in seconds to the base-2 log of the coefficient 1 - exp(-1/(tau *
 * rate)). The rate is the SampleRate system default divided by a fixed block size of 96. The log
 * result then goes through the base direct encoding. Reading raises 2 to the decoded value and
 * inverts the exponential. Both directions throw a TranslationErrorException if the SampleRate
 * definition is missing from the firmware specification.
 */
using System;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
	public class ParamTranslatorEnvDetectShiftTimeConstant : ParamTranslatorDirect
	{
		private IFirmwareSpecification _fwSpec;

		public ParamTranslatorEnvDetectShiftTimeConstant(IFirmwareSpecification firmwareData)
		{
			_fwSpec = firmwareData;
		}

		public override uint ParamToDsp(IParamDefinition param, double value)
		{
            IParamDefinition paramDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System,
                ParamIdentifier.SampleRate, 0);
            if (paramDef == null)
            {
                throw new TranslationErrorException("ParamTranslatorEnvDetectShiftTimeConstant: Sample param not found");
            }

            double dblTemp = value;
            double dblSampleRate =paramDef.Default;
            double dblBlockSize = 96.0;
			

			// Only positive time constants are accepted. Zero or a negative value would make the
			// coefficient non-positive, and its log undefined.
			if (dblTemp > 0)
			{
				
				// Example: 48000 over 96 gives 500 blocks per second. Tau 0.002 then gives a
				// coefficient of about 0.6321, whose base-2 log is about -0.6617, so -0.6617 is
				// what the base encodes.
				dblTemp = 1 - Math.Exp(-1/(dblTemp*(dblSampleRate/dblBlockSize)));
                dblTemp = Math.Log(dblTemp, 2); // log in base 2
				
				return base.ParamToDsp(param, dblTemp);
			}

			throw new TranslationErrorException("ParamTranslatorEnvDetectShiftTimeConstant: dblTemp <= 0");
		}

		public override double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
		{
            IParamDefinition paramDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System,
                ParamIdentifier.SampleRate, 0);
            if (paramDef == null)
            {
                throw new TranslationErrorException("ParamTranslatorEnvDetectShiftTimeConstant: Sample param not found");
            }

			double dblSampleRate = paramDef.Default;
            double dblBlockSize = 96.0;
			
			double dblTemp = 0;

			dblTemp = base.DspToParam(param, memBlock, dspValue);
			
			dblTemp = Math.Pow(2, dblTemp);   // inverse of log in base 2
			dblTemp = 1 - dblTemp;
			// Reading -0.6617 back gives 2^-0.6617 ≈ 0.6321, and 1 minus that is 0.3679. Its
			// natural log is -1, and -1/-1/500 returns 0.002.
			if (dblTemp > 0)
			{
				dblTemp = Math.Log(dblTemp);
				if (dblTemp < 0)
				{
					return -1/dblTemp/(dblSampleRate/dblBlockSize);
				}
			}


		    // A decoded value that gives a coefficient of 1 or more, or of exactly 0, lands here.
		    // The exception carries MinValue as its fallback.
		    double result = param.MinValue;
		    throw new TranslationErrorException(string.Format(CultureInfo.InvariantCulture,"ParamTranslatorEnvDetectShiftTimeConstant: translation failed for parameter {0} on dspValue {1}",
		                                                      param.ParameterName, dspValue), result);
		}
	}
}

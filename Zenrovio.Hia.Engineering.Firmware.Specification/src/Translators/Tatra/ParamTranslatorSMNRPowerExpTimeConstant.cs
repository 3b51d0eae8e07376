/*
 * Translates a time constant into log2(1 - exp(-1 / (value * sampleRate / 3072))) for storage, and
 * back again. Decimation is fixed at 24 * 128 = 3072, and the system sample rate's Default is
 * looked up from the firmware specification on every call. ParamToDsp throws for zero or a missing
 * sample rate. DspToParam throws, passing param.MinValue, when the decoded value cannot be
 * inverted.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware;
namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
	/// <summary>
	/// Param Translator for Hearing System 6T and 7T
	/// </summary>
	public class ParamTranslatorSMNRPowerExpTimeConstant : ParamTranslatorDirect
	{
		private IFirmwareSpecification _fwSpec;
		public ParamTranslatorSMNRPowerExpTimeConstant(IFirmwareSpecification firmwareData): base()
		{
			_fwSpec = firmwareData;
		}

		override public uint ParamToDsp(IParamDefinition param, double value)
		{
			IParamDefinition paramSampleRate = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM,  ParamIdentifier.ID_SYSTEM_SAMPLE_RATE, 0);
			
			if(paramSampleRate == null)
			{
                throw new TranslationErrorException("ParamTranslatorSMNRPowerExpTimeConstant: Sample param not found");
            }
			double sampleRateValue = paramSampleRate.Default;
            double decimationValue = 24 * 128;

            double dblTemp = value;
            // Zero is rejected explicitly, because -1 / 0 would otherwise turn into a coefficient
            // of 1 and a log2 of 0.
            if (dblTemp != 0)
            {
                // Example: a sample rate of 30720 gives a ratio of 10, so value 0.1 yields 1 -
                // exp(-1), about 0.632, whose log2 is about -0.662.
                dblTemp = 1 - Math.Exp(-1 / (dblTemp * (sampleRateValue / decimationValue)));
                dblTemp = Math.Log(dblTemp, 2);
                return base.ParamToDsp(param, dblTemp);
            }
            else
            {
                throw new TranslationErrorException(  "ParamTranslatorSMNRPowerExpTimeConstant: dblTemp = 0");
            }
        }

		override public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
		{
			
			IParamDefinition paramSampleRate = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_SYSTEM_SAMPLE_RATE, 0);
			
			if(paramSampleRate == null)
			{
                throw new TranslationErrorException("ParamTranslatorSMNRPowerExpTimeConstant: Sample param not found");
            }

			double sampleRateValue = paramSampleRate.Default;

			double decimationValue = 24 * 128;

            double dblTemp = base.DspToParam(param, memBlock, dspValue);
            dblTemp = Math.Pow(2, dblTemp);
            dblTemp = 1 - dblTemp;
            // Requires 2^x < 1, that is, a negative decoded value. The inner test also catches 2^x
            // underflowing to 0, where ln(1) = 0.
            if (dblTemp > 0)
            {
                dblTemp = Math.Log(dblTemp);
                if (dblTemp < 0)
                {
                    return (-1 / dblTemp) / (sampleRateValue / decimationValue);
                }
            }

			var minValue = param.MinValue;
			throw new TranslationErrorException(
                string.Format(CultureInfo.InvariantCulture, "ParamTranslatorSMNRPowerExpTimeConstant: translation failed for parameter {0} on dspValue {1}", param.ParameterName, dspValue),
                minValue);
		}
	}
}

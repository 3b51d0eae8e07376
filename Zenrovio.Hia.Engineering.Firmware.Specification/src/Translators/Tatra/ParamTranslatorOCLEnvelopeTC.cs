/*
 * Translates a time constant into 1 - exp(-1 / (value * sampleRate / 32)) for storage, and back
 * again. Decimation is fixed at 32, and the system sample rate's Default is looked up from the
 * firmware specification on each call. It matches ParamTranslatorOCLAttRelTC except that the
 * coefficient is stored directly, with no log2 step.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    public class ParamTranslatorOCLEnvelopeTC : ParamTranslatorDirect
    {
        private IFirmwareSpecification _fwSpec;
        public ParamTranslatorOCLEnvelopeTC(IFirmwareSpecification firmwareData) : base()
        {
            _fwSpec = firmwareData;
        }

        override public uint ParamToDsp(IParamDefinition param, double value)
        {            
            IParamDefinition paramSampleRate = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_SYSTEM_SAMPLE_RATE, 0);

            if (paramSampleRate == null)
            {
                throw new TranslationErrorException("ParamTranslatorOCLEnvelopeTC: Sample param not found");
            }
            double sampleRateValue = paramSampleRate.Default;
            double decimationValue = 32;

            double dblTemp = value;
            // Zero is rejected because -1 / 0 would produce a coefficient of exactly 1 instead of
            // an error.
            if (dblTemp != 0)
            {
                // Example: at a sample rate of 16000 the ratio is 500, and value 0.002 gives 1 -
                // exp(-1), about 0.632.
                dblTemp = 1 - Math.Exp(-1 / (dblTemp * (sampleRateValue / decimationValue)));
                return base.ParamToDsp(param, dblTemp);
            }
            else
            {
                throw new TranslationErrorException("ParamTranslatorOCLEnvelopeTC: dblTemp = 0");
            }
        }

        override public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
        {            
            IParamDefinition paramSampleRate = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_SYSTEM_SAMPLE_RATE, 0);

            if (paramSampleRate == null)
            {
                throw new TranslationErrorException("ParamTranslatorOCLEnvelopeTC: Sample param not found");
            }

            double sampleRateValue = paramSampleRate.Default;

            double decimationValue = 32;

            double dblTemp = base.DspToParam(param, memBlock, dspValue);
            dblTemp = 1 - dblTemp;
            // Only decoded values strictly between 0 and 1 return. A value of 1 gives zero and
            // skips the log, a value above 1 gives NaN from the log, and 0 or below gives a log of
            // 0 or more; all three reach the throw with param.MinValue.
            if (dblTemp != 0)
            {
                dblTemp = Math.Log(dblTemp);
                if (dblTemp < 0)
                {
                    return -1 / dblTemp / (sampleRateValue / decimationValue);
                }
            }

            var minValue = param.MinValue;
            throw new TranslationErrorException(
                string.Format(CultureInfo.InvariantCulture, "ParamTranslatorOCLEnvelopeTC: translation failed for parameter {0} on dspValue {1}", param.ParameterName, dspValue),
                minValue);
        }
    }
}

/*
 * Translates a time constant into log2(1 - exp(-1 / (value * sampleRate / 32))) for storage, and
 * back again. Decimation is fixed at 32, and only the system sample rate's Default is read from
 * the firmware specification on each call. ParamToDsp rejects zero. DspToParam accepts only
 * decoded values whose natural log comes out negative, and otherwise throws
 * TranslationErrorException carrying param.MinValue.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    public class ParamTranslatorOCLAttRelTC : ParamTranslatorDirect
    {
        private IFirmwareSpecification _fwSpec;
        public ParamTranslatorOCLAttRelTC(IFirmwareSpecification firmwareData) : base()
        {
            _fwSpec = firmwareData;
        }

        override public uint ParamToDsp(IParamDefinition param, double value)
        {

            IParamDefinition paramSampleRate = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_SYSTEM_SAMPLE_RATE, 0);

            if (paramSampleRate == null)
            {
                throw new TranslationErrorException("ParamTranslatorOCLAttRelTC: Sample param not found");
            }
            double sampleRateValue = paramSampleRate.Default;
            double decimationValue = 32;

            double dblTemp = value;
            // Without this guard, zero would give -1 / 0 = -infinity, then exp of 0 and a
            // coefficient of 1, and so log2(1) = 0 instead of an error.
            if (dblTemp != 0)
            {
                // Example: a sample rate of 16000 gives a ratio of 500, and value 0.002 yields 1 -
                // exp(-1), about 0.632, whose log2 is about -0.662.
                dblTemp = 1 - Math.Exp(-1 / (dblTemp * (sampleRateValue / decimationValue)));
                dblTemp = Math.Log(dblTemp, 2);
                return base.ParamToDsp(param, dblTemp);
            }
            else
            {
                throw new TranslationErrorException("ParamTranslatorOCLAttRelTC: dblTemp = 0");
            }
        }

        override public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
        {

            IParamDefinition paramSampleRate = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_SYSTEM_SAMPLE_RATE, 0);

            if (paramSampleRate == null)
            {
                throw new TranslationErrorException("ParamTranslatorOCLAttRelTC: Sample param not found");
            }

            double sampleRateValue = paramSampleRate.Default;

            double decimationValue = 32;

            double dblTemp = base.DspToParam(param, memBlock, dspValue);
            dblTemp = Math.Pow(2, dblTemp);
            dblTemp = 1 - dblTemp;
            // A decoded value of 0 or more makes 1 - 2^x zero or negative. Zero skips the log, and
            // a negative number gives NaN, which fails the < 0 test, so both reach the throw.
            if (dblTemp != 0)
            {
                dblTemp = Math.Log(dblTemp);
                if (dblTemp < 0)
                {
                    // Reading -0.662 at ratio 500 gives 2^x of about 0.632 and ln(0.368) = -1, and
                    // returns 0.002.
                    return -1 / dblTemp / (sampleRateValue / decimationValue);
                }
            }

            var minValue = param.MinValue;
            throw new TranslationErrorException(
                string.Format(CultureInfo.InvariantCulture, "ParamTranslatorOCLAttRelTC: translation failed for parameter {0} on dspValue {1}", param.ParameterName, dspValue),
                minValue);
        }
    }
}

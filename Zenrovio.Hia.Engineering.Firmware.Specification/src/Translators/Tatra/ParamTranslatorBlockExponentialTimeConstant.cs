/*
 * Converts a time constant in seconds to and from a coefficient 1 - exp(-1/(tau * rate)). The rate
 * is the SampleRate system parameter's Default divided by a fixed block size of 8. Both directions
 * fail with a TranslationErrorException if the SampleRate definition is missing from the firmware
 * specification. Writing applies the base direct encoding after the mapping; reading decodes with
 * the base first and then inverts the exponential.
 */
using System;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    public class ParamTranslatorBlockExponentialTimeConstant : ParamTranslatorDirect
    {
        /// <summary>
        /// Holds the firmware specification supplied at construction. Both directions query it on
        /// every call rather than caching the rate.
        /// </summary>
        private IFirmwareSpecification _fwSpec;

        public ParamTranslatorBlockExponentialTimeConstant(IFirmwareSpecification firmwareData)
        {
            _fwSpec = firmwareData;
        }


        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            IParamDefinition paramDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.SampleRate, 0);
            if (paramDef == null)
            {
                throw new TranslationErrorException("ParamTranslatorBlockExponentialTimeConstant: Sample param not found");
            }


            double dblSampleRate = paramDef.Default;
            double dblBlockSizefloat = 8;  // Assume float blockSize = 8

            double dblTemp = value;


            if (dblTemp != 0)
            {

                // Example: sample rate 16000 over 8 gives 2000 blocks per second. Tau 0.05 then
                // gives exp(-1/100), so the coefficient is about 0.00995.
                dblTemp = 1 - Math.Exp(-1 / (dblTemp * (dblSampleRate / dblBlockSizefloat)));

                return base.ParamToDsp(param, dblTemp);
            }

            throw new TranslationErrorException("ParamTranslatorBlockExponentialTimeConstant: dblTemp = 0");

        }


        public override double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
        {
            IParamDefinition paramDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.SampleRate, 0);
            if (paramDef == null)
            {
                throw new TranslationErrorException("ParamTranslatorBlockExponentialTimeConstant: Sample param not found");
            }


            double dblSampleRate = paramDef.Default;
            double dblBlockSizefloat = 8;  // Assume float blockSize = 8

            double dblTemp = base.DspToParam(param, memBlock, dspValue);

            dblTemp = 1 - dblTemp;
            // A coefficient of exactly 1 is skipped here. A coefficient above 1 gives a NaN log,
            // which fails the negativity test. A coefficient of 0 gives a log of 0, which also
            // fails. All three cases end in the exception below.
            if (dblTemp != 0)
            {
                dblTemp = Math.Log(dblTemp);
                if (dblTemp < 0)
                {
                    return -1 / dblTemp / (dblSampleRate / dblBlockSizefloat);
                }
            }


            // The thrown exception carries the parameter's MinValue as the value to fall back on.
            double result = param.MinValue;
            throw new TranslationErrorException(string.Format(CultureInfo.InvariantCulture, "ParamTranslatorBlockExponentialTimeConstant: translation failed for parameter {0} on dspValue {1}", param.ParameterName, dspValue), result);
        }
    }
}

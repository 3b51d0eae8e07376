/*
 * Translates a filter time constant in seconds to and from the coefficient word the device stores.
 * Both directions look up the System sample-rate and decimation definitions on every call and use
 * their Default values, so the result never reflects values written to the device. The write path
 * computes the coefficient and hands it to the inherited direct translator for scaling, shifting
 * and masking. The read path decodes through that same base and then inverts the formula. A read
 * failure throws TranslationErrorException carrying MinValue, which the inherited Quantize returns
 * in place of a result.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    /// <summary>
    /// Converts a time constant in seconds to a one-pole coefficient 1 - exp(-1/(t*fs/decim)). The
    /// sample rate and decimation are taken from the System defaults.
    /// </summary>
    public class ParamTranslatorExponentialTimeConstant : ParamTranslatorDirect
    {
        /// <summary>
        /// Source of the System definitions; it is queried afresh on each translation and never
        /// cached.
        /// </summary>
        private IFirmwareSpecification _fwSpec;

        public ParamTranslatorExponentialTimeConstant(IFirmwareSpecification firmwareSpec)
        {
            _fwSpec = firmwareSpec;
        }

        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            var sampleParamDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.SampleFrequencyConst, 0);

            if (sampleParamDef == null)
                throw new TranslationErrorException("ParamTranslatorExponentialTimeConstant: Sample param not found");

            var decimParamDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.FilterSamplesPerUpdateConst, 0);

            if (decimParamDef == null)
                throw new TranslationErrorException("ParamTranslatorExponentialTimeConstant: Decimation param found");

            var temp = value;
            var sampleParam = sampleParamDef.Default;
            var decimParam = decimParamDef.Default;

            // A zero time constant throws rather than producing a coefficient of 1. A negative one
            // gives a coefficient below zero: t -0.01 at fs/decim 1000 gives 1 - exp(0.1), about
            // -0.105, which the base then stores in two's complement.
            if (temp != 0)
            {
                // Example: t 0.01, fs 16000, decim 16 gives the coefficient 1 - exp(-0.1), which
                // is about 0.0952.
                temp = 1 - Math.Exp(-1 / (temp * (sampleParam / decimParam)));
                // The base scales by ScaleFactor and rounds, so the stored resolution depends on
                // it. Example: with scale 32768, the coefficient 0.09516 becomes 3118 before any
                // shift and mask.
                return base.ParamToDsp(param, temp);
            }
            else
                throw new TranslationErrorException("ParamTranslatorExponentialTimeConstant: dblTemp is 0");
        }

        public override double DspToParam(IParamDefinition param, 
                                          IMemoryBlockSpecification memBlock, 
                                          uint dspValue)
        {
            var sampleParamDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.SampleFrequencyConst, 0);

            if (sampleParamDef == null)
                throw new TranslationErrorException("ParamTranslatorExponentialTimeConstant: Sample param not found");

            var decimParamDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.FilterSamplesPerUpdateConst, 0);

            if (decimParamDef == null)
                throw new TranslationErrorException("ParamTranslatorExponentialTimeConstant: Decimation param found");

            double sampleParam = sampleParamDef.Default;
            double decimParam = decimParamDef.Default;
            double temp = base.DspToParam(param, memBlock, dspValue);

            // Inverts the coefficient formula. Coefficients of 1 or more have no positive time
            // constant and throw with MinValue as the fallback.
            temp = 1 - temp;
            // A stored coefficient of exactly 1 fails this check. A coefficient of 0 gives log 0,
            // and one above 1 gives NaN; neither passes the test below, so all three cases throw.
            if (temp != 0)
            {
                temp = Math.Log(temp);

                if (temp < 0)
                {
                    // Example: a coefficient of 0.0952 reads back as about 0.01 seconds at
                    // fs/decim = 1000.
                    return ((-1 / temp) / (sampleParam / decimParam));
                }
            }

            double minValue = param.MinValue;
            throw new TranslationErrorException(string.Format(CultureInfo.InvariantCulture,
                "ParamTranslatorExponentialTimeConstant: translation failed for parameter {0} on dspValue {1}", param.ParameterName, dspValue), minValue);
        }
    }
}

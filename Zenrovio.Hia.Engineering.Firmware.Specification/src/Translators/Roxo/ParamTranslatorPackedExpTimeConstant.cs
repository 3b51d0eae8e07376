/*
 * Converts an exponential time constant into a log2 coefficient for the DSP and back, on top of
 * ParamTranslatorDirectNegativeSign. Both directions look up the SampleRate and Decimation
 * definitions of the SmnrPowerFilter set on channel 0 and use only their Default values. The
 * effective rate is therefore sampleRate / decimation. A missing definition, or a value that
 * cannot be converted, throws TranslationErrorException.
 */
using System;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace  Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    public class ParamTranslatorPackedExpTimeConstant : ParamTranslatorDirectNegativeSign
    {
        /// <summary>
        /// Queried on every call rather than cached, so each translation uses whatever definitions
        /// the specification returns at that moment.
        /// </summary>
        private IFirmwareSpecification _fwSpec;

        public ParamTranslatorPackedExpTimeConstant(IFirmwareSpecification firmwareData)
        {
            _fwSpec = firmwareData;
        }

        public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
        {
            IParamDefinition sampleRate = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.SmnrPowerFilter, ParamIdentifier.SampleRate, 0);
            if (sampleRate == null)
            {
                throw new TranslationErrorException("ParamTranslatorPackedExpTimeConstant: Sample param not found");
            }
            IParamDefinition decimation = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.SmnrPowerFilter, ParamIdentifier.Decimation, 0);
            if (decimation == null)
            {
                throw new TranslationErrorException("ParamTranslatorPackedExpTimeConstant: Decimation param found");
            }

            double ExpTimeMilliseconds = value;
            double sampleRateDefault = sampleRate.Default;
            double decimationDefault = decimation.Default;

            // Zero or negative input falls back to param.MinValue. If that is also not positive,
            // the method reaches the throw at its end.
            if (ExpTimeMilliseconds <= 0)
                ExpTimeMilliseconds = param.MinValue;


            if (ExpTimeMilliseconds > 0)
            {
                // Computes 1 − e^(−1/(t·rate)). For t = 1 and rate 1000 this is about 0.0009995,
                // whose log2 is about −9.97.
                ExpTimeMilliseconds = 1 - Math.Exp(-1 / (ExpTimeMilliseconds * (sampleRateDefault / decimationDefault)));
                // If the subtraction rounds to 0 for a very large t, the log is skipped and 1 is
                // encoded instead.
                double log2Coefficient = 1;
                if (ExpTimeMilliseconds > 0)
                {
                    log2Coefficient = Math.Log10(ExpTimeMilliseconds) / Math.Log10(2);
                }

                return base.ParamToDsp(param, log2Coefficient);
                
            }

            throw new TranslationErrorException("ParamTranslatorPackedExpTimeConstant: param.Minvalue <= 0");
        }

        public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
        {
            IParamDefinition sampleRate = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.SmnrPowerFilter, ParamIdentifier.SampleRate, 0);
            if (sampleRate == null)
            {
                throw new TranslationErrorException("ParamTranslatorPackedExpTimeConstant: Sample param not found");
            }
            IParamDefinition decimation = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.SmnrPowerFilter, ParamIdentifier.Decimation, 0);
            if (decimation == null)
            {
                throw new TranslationErrorException("ParamTranslatorPackedExpTimeConstant: Decimation param found");
            }

            double sampleRateDefault = sampleRate.Default;
            double decimationDefault = decimation.Default;

            double log2Coefficient = base.DspToParam(param, memBlock, dspValue);
            // 10^(c·log10 2) equals 2^c, which undoes the log2 taken in ParamToDsp. 1 − 2^c then
            // feeds the natural log.
            double maskedTemp = Math.Pow(10, log2Coefficient * Math.Log10(2));
            maskedTemp = 1 - maskedTemp;

            // Only c < 0 yields a result. c = 0 makes 1 − 2^c zero, and c > 0 makes it negative so
            // Log returns NaN, which fails the < 0 test. Both fall through to the exception.
            // Tracing c ≈ −9.97 with rate 1000 gives back about 1.
            if (maskedTemp != 0)       //protect against divide by 0
            {
                maskedTemp = Math.Log(maskedTemp);
                if (maskedTemp < 0)
                    return ((-1 / maskedTemp) / (sampleRateDefault / decimationDefault));
            }

            // MinValue is passed into the exception as a second argument; the method still throws.
            double retVal = param.MinValue;
            throw new TranslationErrorException(
                string.Format(CultureInfo.InvariantCulture,
                                "ParamTranslatorPackedExpTimeConstant: translation failed for parameter {0} on dspValue {1}",
                                param.ParameterName, dspValue),
                retVal);
        }
    }
}

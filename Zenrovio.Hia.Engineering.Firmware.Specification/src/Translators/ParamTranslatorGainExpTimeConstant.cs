/*
 * Converts a gain time constant in seconds to the stored one-pole coefficient and back, using
 * default sample rate and decimation looked up from the firmware specification on each call. The
 * write path computes the coefficient and passes it to the inherited direct translator for
 * scaling, shift and mask. The read path decodes through that base and inverts the formula,
 * throwing TranslationErrorException when it cannot. The MinValue carried by a read failure is
 * what the inherited Quantize returns, so quantizing an uninvertible value yields the parameter's
 * minimum.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    /// <summary>
    /// Same coefficient formula as the exponential time-constant translator.
    /// </summary>
    public class ParamTranslatorGainExpTimeConstant : ParamTranslatorDirect
    {
        /// <summary>
        /// Holds the specification that supplies the System defaults; it is read on every
        /// translation.
        /// </summary>
        IFirmwareSpecification _fwspec;

        public ParamTranslatorGainExpTimeConstant(IFirmwareSpecification firmwareData)
        {
            _fwspec = firmwareData;
        }

        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            var sampleParamDef = _fwspec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.SampleFrequencyConst, 0);
            if (sampleParamDef == null)
                throw new TranslationErrorException("ParamTranslatorGainExpTimeConstant: Sample param not found");

            var decimParamDef = _fwspec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.FilterSamplesPerUpdateConst, 0);
            if (decimParamDef == null)
                throw new TranslationErrorException("ParamTranslatorGainExpTimeConstant: Decimation param found");

            var temp = value;
            var sampleParam = sampleParamDef.Default;
            var decimParam = decimParamDef.Default;

            // Zero would make the exponent -1/0, so it throws instead. The remaining steps follow
            // ParamTranslatorDirect.ParamToDsp, so a negative coefficient is stored in two's
            // complement.
            if (temp != 0)
            {
                // Example: t 0.01 at fs/decim 1000 gives about 0.0952 before scaling.
                temp = 1 - Math.Exp(-1 / (temp * (sampleParam / decimParam)));
                return base.ParamToDsp(param, temp);
            }
            else
                throw new TranslationErrorException("ParamTranslatorGainExpTimeConstant: dblTemp is 0");
        }

        /// <summary>
        /// The read path takes its decimation from ExpFilterSamplesPerUpdateOneConst, while the
        /// write path uses FilterSamplesPerUpdateConst. A value round-trips only when both defaults
        /// match.
        /// </summary>
        public override double DspToParam(IParamDefinition param,
                                        IMemoryBlockSpecification memBlock,
                                        uint dspValue)
        {
            var sampleParamDef = _fwspec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.SampleFrequencyConst, 0);

            if (sampleParamDef == null)
                throw new TranslationErrorException("ParamTranslatorGainExpTimeConstant: Sample param not found");
           
            var decimParamDef = _fwspec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.ExpFilterSamplesPerUpdateOneConst, 0);
            
            if (decimParamDef == null)
                throw new TranslationErrorException("ParamTranslatorGainExpTimeConstant: Decimation param found");

            double sampleParam = sampleParamDef.Default;
            double decimParam = decimParamDef.Default;
            // The base masks, shifts, sign-extends when SignedValue is set, and divides by
            // ScaleFactor, giving the coefficient as a fraction.
            double temp = base.DspToParam(param, memBlock, dspValue);

            // Coefficients of 1 or more cannot be inverted and throw with MinValue as the
            // fallback.
            temp = 1 - temp;
            // Cases that throw: a coefficient of exactly 1 fails this check, a coefficient of 0
            // gives log 0, and coefficients above 1 give NaN, which fails the test below.
            if (temp != 0)
            {
                temp = Math.Log(temp);

                if (temp < 0)
                {
                    // Time constant in seconds is -1/ln(1-c) divided by fs/decim.
                    return ((-1 / temp) / (sampleParam / decimParam));
                }
            }
            double minValue = param.MinValue;
            throw new TranslationErrorException(String.Format(CultureInfo.InvariantCulture,
                "ParamTranslatorGainExpTimeConstant: translation failed for parameter {0} on dspValue {1}", param.ParameterName, dspValue), minValue);
        }
    }
}

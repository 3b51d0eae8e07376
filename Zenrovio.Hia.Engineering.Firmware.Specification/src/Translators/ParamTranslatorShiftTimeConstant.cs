using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    /// <summary>
    /// Translates a time constant into a binary shift count and back, using the sample rate divided
    /// by the samples per update.
    /// </summary>
    public class ParamTranslatorShiftTimeConstant : ParamTranslatorDirect
    {
        private IFirmwareSpecification _fwSpec;

        public ParamTranslatorShiftTimeConstant(IFirmwareSpecification firmwareData)
        {
            _fwSpec = firmwareData;
        }

        /// <summary>
        /// Both directions look up the SampleFrequencyConst and FilterSamplesPerUpdateConst
        /// definitions in the System set on channel 0 on every call, and use their Default values.
        /// If either is missing, they throw. Encoding computes alpha = 1 - exp(-1/(t * rate)) and
        /// stores the shift -round(log2 alpha). Example: a rate of 1000 and t = 0.01 give alpha ≈
        /// 0.0952, so shift 3. Decoding shift 3 gives alpha 0.125 and t ≈ 0.0075, so Quantize moves
        /// 0.01 to about 0.0075.
        /// </summary>
        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            var sampleParamDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.SampleFrequencyConst, 0);

            if (sampleParamDef == null)
                throw new TranslationErrorException("ParamTranslatorShiftTimeConstant: Sample param not found");

            var decimParamDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.FilterSamplesPerUpdateConst, 0);

            if (decimParamDef == null)
                throw new TranslationErrorException("ParamTranslatorShiftTimeConstant: Decimation param found");

            var temp = value;
            var sampleParam = sampleParamDef.Default;
            var decimParam = decimParamDef.Default;

            // Zero is rejected because it would divide by zero. A negative time makes alpha
            // negative, which ToBinaryShift turns into a shift of 0.
            if (temp != 0)
            {
                temp = 1 - Math.Exp(-1 / (temp * (sampleParam / decimParam)));
                temp = ToBinaryShift(temp);
                return base.ParamToDsp(param, temp);
            }
            else
                throw new TranslationErrorException("ParamTranslatorShiftTimeConstant: dblTemp is 0");
        }

        public override double DspToParam(IParamDefinition param, 
                                          IMemoryBlockSpecification memBlock, 
                                          uint dspValue)
        {
            var sampleParamDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.SampleFrequencyConst, 0);

            if (sampleParamDef == null)
                throw new TranslationErrorException("ParamTranslatorShiftTimeConstant: Sample param not found");

            var decimParamDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System, ParamIdentifier.FilterSamplesPerUpdateConst, 0);

            if (decimParamDef == null)
                throw new TranslationErrorException("ParamTranslatorShiftTimeConstant: Decimation param found");

            double sampleParam = sampleParamDef.Default;
            double decimParam = decimParamDef.Default;
            double temp = base.DspToParam(param, memBlock, dspValue);

            temp = FromBinaryShift(temp);

            temp = 1 - temp;
            // A shift of 0 makes alpha 1 and temp 0. A negative shift makes alpha greater than 1,
            // so Math.Log returns NaN and the test below fails. Both cases reach the exception,
            // which carries MinValue for Quantize to return.
            if (temp != 0)
            {
                temp = Math.Log(temp);

                if (temp < 0)
                {
                    return ((-1 / temp) / (sampleParam / decimParam));
                }
            }
            double minValue = param.MinValue;
            throw new TranslationErrorException(String.Format(CultureInfo.InvariantCulture,
                "ParamTranslatorShiftTimeConstant: translation failed for parameter {0} on dspValue {1}", param.ParameterName, dspValue), minValue);
        }
    }
}

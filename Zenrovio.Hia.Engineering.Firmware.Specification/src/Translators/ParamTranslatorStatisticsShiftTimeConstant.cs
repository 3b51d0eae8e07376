/*
 * Converts a time constant in seconds to and from a DSP coefficient. The effective update rate is
 * the system sample rate divided by the input decimation factor. Both directions look up the
 * SampleRate and InputDecimationFactor system parameter definitions and use their Default values,
 * not a current setting, so both must exist in the firmware specification or a
 * TranslationErrorException is thrown. Writing computes 1 - exp(-1/(tau * rate)), applies the base
 * class's binary-shift conversion, then the base direct encoding; reading undoes these in reverse
 * order.
 */
using System;
using System.Globalization;

using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    public class ParamTranslatorStatisticsShiftTimeConstant : ParamTranslatorDirect
    {
        private readonly IFirmwareSpecification _fwSpec;

        public ParamTranslatorStatisticsShiftTimeConstant(IFirmwareSpecification firmwareData)
        {
            _fwSpec = firmwareData;
        }


        /// <summary>
        /// Only a positive time constant goes through the exponential mapping. Zero is passed to
        /// the base encoding unchanged, and a negative value throws.
        /// </summary>
        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            var sampRateParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System,
                ParamIdentifier.SampleRate, 0);
            if (sampRateParam == null)
            {
                throw new TranslationErrorException(
                    "ParamTranslatorStatisticsShiftTimeConstant: Sample param not found");
            }

            var decFactorParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System,
                ParamIdentifier.InputDecimationFactor, 0);
            if (decFactorParam == null)
            {
                throw new TranslationErrorException(
                    "ParamTranslatorStatisticsShiftTimeConstant: Decimation param found");
            }

            var dblTemp = value;
            var dblSampleRate = sampRateParam.Default;
            var dblDecimationFactor = decFactorParam.Default;

            if (dblTemp > 0)
            {
                // Example: sample rate 16000 with decimation 2 gives 8000 updates per second. Tau
                // 0.01 then gives exp(-1/80) ≈ 0.98758, so the coefficient is about 0.01242 before
                // the shift conversion.
                dblTemp = 1 - Math.Exp(-1/(dblTemp*(dblSampleRate/dblDecimationFactor)));
                dblTemp = ToBinaryShift(dblTemp);

                return base.ParamToDsp(param, dblTemp);
            }
            if (dblTemp == 0)
            {
                return base.ParamToDsp(param, dblTemp);
            }

            throw new TranslationErrorException("ParamTranslatorStatisticsShiftTimeConstant: value is < 0");
        }


        public override double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock,
            uint dspValue)
        {
            var sampRateParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System,
                ParamIdentifier.SampleRate, 0);
            if (sampRateParam == null)
            {
                throw new TranslationErrorException(
                    "ParamTranslatorStatisticsShiftTimeConstant: Sample param not found");
            }

            var decFactorParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System,
                ParamIdentifier.InputDecimationFactor, 0);
            if (decFactorParam == null)
            {
                throw new TranslationErrorException(
                    "ParamTranslatorStatisticsShiftTimeConstant: Decimation param found");
            }

            var dblSampleRate = sampRateParam.Default;
            var dblDecimationFactor = decFactorParam.Default;

            // The base decoding runs first and then the inverse shift, mirroring ParamToDsp in
            // reverse.
            var dblTemp = base.DspToParam(param, memBlock, dspValue);
            dblTemp = FromBinaryShift(dblTemp);
            dblTemp = 1 - dblTemp;
            // A coefficient of 1 or more leaves nothing positive to take the log of, and that case
            // returns a time constant of 0.
            if (dblTemp > 0)
            {
                dblTemp = Math.Log(dblTemp);
                if (dblTemp < 0)
                {
                    return -1/dblTemp/(dblSampleRate/dblDecimationFactor);
                }

                // A log of exactly zero, from a coefficient of zero, reaches here. The exception
                // carries the parameter's MinValue as its fallback value.
                var result = param.MinValue;
                throw new TranslationErrorException(string.Format(CultureInfo.InvariantCulture, "ParamTranslatorStatisticsShiftTimeConstant: translation failed for parameter {0} on dspValue {1}",
                    param.ParameterName, dspValue), result);
            }

            return 0;
        }
    }
}

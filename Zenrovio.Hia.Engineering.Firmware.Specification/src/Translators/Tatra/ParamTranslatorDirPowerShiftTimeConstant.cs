/*
 * Maps a time constant in seconds to 1 - exp(-1/(tau * rate)), with the rate equal to the
 * SampleRate system default divided by a fixed block size of 96. The result then passes through
 * the base binary-shift conversion and direct encoding. Reading applies the inverse shift and the
 * log inversion. Neither direction checks the range of its input.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    public class ParamTranslatorDirPowerShiftTimeConstant : ParamTranslatorDirect
    {
        private IFirmwareSpecification _fwSpec;

        public ParamTranslatorDirPowerShiftTimeConstant(IFirmwareSpecification firmwareData)
        {
            _fwSpec = firmwareData;
        }

        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            IParamDefinition paramDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System,
                ParamIdentifier.SampleRate, 0);
            if (paramDef == null)
            {
                throw new TranslationErrorException("ParamTranslatorDirPowerShiftTimeConstant: Sample param not found");
            }


            double dblSampleRate = paramDef.Default;
            double dblBlockSize = 96.0;


            // Example: sample rate 48000 over 96 gives 500 blocks per second. Tau 0.002 then gives
            // exp(-1) ≈ 0.3679, so the coefficient is about 0.6321. A tau of 0 gives
            // exp(-Infinity) = 0, so the coefficient becomes 1.
            double dblTemp = Math.Exp(-1/(value*(dblSampleRate/dblBlockSize)));

            dblTemp = 1 - dblTemp;
            dblTemp = ToBinaryShift(dblTemp);

            return base.ParamToDsp(param, dblTemp);
        }

        public override double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
        {
            IParamDefinition paramDef = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.System,
                ParamIdentifier.SampleRate, 0);
            if (paramDef == null)
            {
                throw new TranslationErrorException("ParamTranslatorDirPowerShiftTimeConstant: Sample param not found");
            }


            double dblSampleRate = paramDef.Default;
            double dblBlockSize = 96.0;

            double dblTemp = 0;

            dblTemp = base.DspToParam(param, memBlock, dspValue);
            dblTemp = FromBinaryShift(dblTemp);
            dblTemp = 1 - dblTemp;

            // There is no guard here. Whatever Math.Log produces, including NaN or negative
            // infinity, flows straight into the returned time constant.
            return -1/(Math.Log(dblTemp)*(dblSampleRate/dblBlockSize));
        }
    }
}

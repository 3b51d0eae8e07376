/*
 * Converts a time constant T to and from DSP form by storing the coefficient 1 − e^(−8/(T·Fs))
 * directly through the inherited ParamTranslatorDirect encoder, with no logarithm step. On each
 * call Fs is looked up as the CROSS_BAND sample-rate parameter's default in the firmware
 * specification given at construction. DspToParam decodes through the base before inverting the
 * formula.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators;


namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    public class ParamTranslatorExponetialBlockTimeConstant : ParamTranslatorDirect
    {
        private IFirmwareSpecification _fwSpec;

        public ParamTranslatorExponetialBlockTimeConstant(IFirmwareSpecification firmwareData)
        {
            _fwSpec = firmwareData;
        }

        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            // A missing sample-rate definition throws before any arithmetic, in both directions.
            IParamDefinition sampleParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.CROSS_BAND, ParamIdentifier.ISOLATED_COIL_SAMPLE_RATE, 0);
            if (sampleParam == null)
            {
                throw new TranslationErrorException("ParamTranslatorExponentialTimeConstant: Sample param not found");
                }
            double dblTemp;
            double dblSample = sampleParam.Default;
            double K = 8;

            dblTemp = value;

            //InvTimeConstant = ExponetialRatio* (SampleMax/K) , one pole approximation of LMAT filter block
            //ExponentialRatio = 1/TimeConstant *(K/Max)

            if (dblTemp > 0)
            {
                // Example: with Fs 16000 and T 0.0005, 0.0005·16000/8 = 1, so 1 − e^−1 ≈ 0.6321 is
                // encoded as is.
                dblTemp = 1.0 - Math.Exp(-1 / (dblTemp * (dblSample / K)));
                //COnvert to fractional. 2.0 = .5.
                return base.ParamToDsp(param, dblTemp);
            }
            // Zero and negative time constants both end here.
            throw new TranslationErrorException("ParamTranslatorExponetialBlockTimeConstant: dblTemp <=0");
        }

        public override double DspToParam(IParamDefinition param,
                                IMemoryBlockSpecification memBlock,
                                uint dspValue)
        {
            IParamDefinition sampleParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.CROSS_BAND, ParamIdentifier.ISOLATED_COIL_SAMPLE_RATE, 0);
            if (sampleParam == null)
            {
                throw new TranslationErrorException("ParamTranslatorExponentialTimeConstant: Sample param not found");
            }
            double dblTemp;
            double dblSampleRate = sampleParam.Default;
            double K = 8;

            dblTemp = base.DspToParam(param, memBlock, dspValue);

            //TimeConstant = ExponetialRatio* (SampleMax/K) , one pole approximation of LMAT filter block
            //ExponentialRatio = 1/TimeConstant *(K/Max)

            dblTemp = 1 - dblTemp;

            // A decoded coefficient of 1 or more fails this test, and a coefficient of 0 gives ln
            // 1 = 0, which fails the next one.
            if (dblTemp > 0)
            {
                dblTemp = Math.Log(dblTemp);
                if (dblTemp < 0)
                {
                    // Reversing the example: ln(1 − 0.6321) = −1, and 1 divided by 16000/8 = 2000
                    // returns 0.0005.
                    dblTemp = -1.0 / dblTemp / (dblSampleRate / K);
                    return dblTemp;
                }
                
            }
            // Any coefficient outside the open range 0 to 1 reaches this exception, which carries
            // the parameter minimum.
            var value = param.MinValue;

            throw new TranslationErrorException(
                        string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            "ParamTranslatorExponetialBlockTimeConstant: translation failed for parameter {0} on dspValue {1}",
                            param.ParameterName, dspValue), value);

        }
    }
}

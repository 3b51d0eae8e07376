/*
 * Converts a time constant T to and from DSP form. ParamToDsp computes log2(1 − e^(−128/(T·Fs)))
 * and passes it to the inherited ParamTranslatorDirect encoder. DspToParam decodes through the
 * base first and then reverses each step. Fs is the default of the CROSS_BAND sample-rate
 * parameter, fetched from the firmware specification given at construction.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    public class ParamTranslatorExponentialTimeConstantTatra : ParamTranslatorDirect
    {
        private IFirmwareSpecification _fwSpec;

        public ParamTranslatorExponentialTimeConstantTatra(IFirmwareSpecification firmwareData)
        {
            _fwSpec = firmwareData;
        }

        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            // Fetched on every call rather than cached; a missing definition throws in both
            // directions.
            IParamDefinition sampleParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.CROSS_BAND, ParamIdentifier.ISOLATED_COIL_SAMPLE_RATE, 0);

            if (sampleParam == null)
            {
                throw new TranslationErrorException("ParamTranslatorExponentialTimeConstantTatra: Sample param not found");
            }
               

            double dblTemp;
            double dblSample = sampleParam.Default;
            double K = 128;
           

            dblTemp = value;

            //InvTimeConstant = ExponetialRatio* (SampleMax/K)
            //ExponentialRatio = 1/TimeConstant *(K/Max)

            if (dblTemp != 0)
            {
                
                // Example: with Fs 16000 and T 0.008, 0.008·16000/128 = 1, so this gives 1 − e^−1
                // ≈ 0.6321.
                dblTemp = 1.0 - Math.Exp(-1 / (dblTemp *(dblSample / K)));
                // log2(0.6321) ≈ −0.6617 is what the base encoder receives.
                dblTemp = Math.Log(dblTemp, 2);

                //COnvert to fractional. 2.0 = .5.
                return base.ParamToDsp(param, dblTemp);
            }
            // Only an exact zero is rejected, since it would make the divisor above zero.
            throw new TranslationErrorException("ParamTranslatorExponentialTimeConstantTatra: dblTemp = 0");


        }

        public override double DspToParam(IParamDefinition param,
                                IMemoryBlockSpecification memBlock,
                                uint dspValue)
        {
            IParamDefinition sampleParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.CROSS_BAND, ParamIdentifier.ISOLATED_COIL_SAMPLE_RATE, 0);
            if (sampleParam == null)
            {
                throw new TranslationErrorException("ParamTranslatorExponentialTimeConstantTatra: Sample param not found");
            }

            double dblTemp;
            double dblSampleRate = sampleParam.Default;
            double K = 128;
            

            dblTemp = base.DspToParam(param, memBlock, dspValue);

            
            // Undoes the log2, turning −0.6617 back into ≈ 0.6321; 1 − 2^x then recovers ≈ 0.3679.
            dblTemp = Math.Pow(2, dblTemp);
            dblTemp = 1 - dblTemp;
          
            if (dblTemp != 0)
            {
                dblTemp = Math.Log(dblTemp);
                // A negative 1 − 2^x makes Math.Log return NaN, which fails this test, so every
                // decoded log of zero or above ends at the exception.
                if (dblTemp < 0)
                {
                    // ln(0.3679) = −1, and 1 divided by 16000/128 = 125 returns T = 0.008.
                    dblTemp = -1.0 / dblTemp / (dblSampleRate / K);
                    return dblTemp;
                }

            }
               

            // The parameter minimum travels with the exception.
            var value = param.MinValue;

            throw new TranslationErrorException(
                string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "ParamTranslatorExponentialTimeConstantTatra: translation failed for parameter {0} on dspValue {1}",
                    param.ParameterName, dspValue), value);


        }
    }
}

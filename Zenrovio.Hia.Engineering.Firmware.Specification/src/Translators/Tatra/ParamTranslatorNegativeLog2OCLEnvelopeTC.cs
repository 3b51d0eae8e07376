/*
 * Defines two translators that convert a time constant T to log2(1 − e^(−K/(T·Fs))) and back; they
 * are identical except that the first uses K = 32 and the second K = 64. Each reads Fs from the
 * default of the CROSS_BAND sample-rate parameter in the firmware specification passed to its
 * constructor. ParamToDsp computes the log and then calls the inherited
 * ParamTranslatorDirectNegativeSign encoder. DspToParam calls the inherited decoder first and
 * reverses the steps, so for a fixed Fs the two directions invert each other for positive T.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    public class ParamTranslatorNegativeLog2OCLEnvelopeTC : ParamTranslatorDirectNegativeSign
    {


        /// <summary>
        /// Kept from construction and used only to find the sample-rate parameter; it is not
        /// null-checked here.
        /// </summary>
        private IFirmwareSpecification _fwSpec;

        public ParamTranslatorNegativeLog2OCLEnvelopeTC(IFirmwareSpecification firmwareData)
        {
            _fwSpec = firmwareData;


        }

       

        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            // Fetched on every call, not cached at construction.
            IParamDefinition sampleParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.CROSS_BAND, ParamIdentifier.ISOLATED_COIL_SAMPLE_RATE, 0);
            if (sampleParam == null)
            {
                throw new TranslationErrorException("ParamTranslatorNegativeLog2OCLEnvelopeTC: Sample param not found");
            }

            double dblTemp;
            double dblSample = sampleParam.Default;

            double K = 32;

            dblTemp = value;

          
            //InvTimeConstant = ExponetialRatio* (SampleMax/K)
            //ExponentialRatio = 1/TimeConstant *(K/Max)

            if (dblTemp > 0)
            {
               
                // Example: with Fs 16000 and T 0.002, 0.002·16000/32 = 1, so this gives 1 − e^−1 ≈
                // 0.6321.
                dblTemp  = 1.0 - Math.Exp(-1 / (dblTemp * (dblSample / K)));
                // log2(0.6321) ≈ −0.6617 is handed to the base encoder.
                dblTemp = Math.Log(dblTemp, 2);

                //COnvert to fractional. 2.0 = .5.
                return base.ParamToDsp(param, dblTemp);
            }
            // Zero and negative time constants are both rejected here.
            throw new TranslationErrorException("ParamTranslatorNegativeLog2OCLEnvelopeTC: dblTemp <= 0");

        }

        

        public override double DspToParam(IParamDefinition param,
                                IMemoryBlockSpecification memBlock,
                                uint dspValue)
        {
            IParamDefinition sampleParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.CROSS_BAND, ParamIdentifier.ISOLATED_COIL_SAMPLE_RATE, 0);
            if (sampleParam == null)
            {
                throw new TranslationErrorException("ParamTranslatorNegativeLog2OCLEnvelopeTC: Sample param not found");
            }
            double dblTemp;
            double dblSampleRate = sampleParam.Default;

            double K = 32;

            // Decoding goes through the inherited negative-sign translator before the log2 is
            // undone.
            dblTemp = base.DspToParam(param, memBlock, dspValue);

            //InvTimeConstant = ExponetialRatio* (SampleMax/K)
            //ExponentialRatio = 1/TimeConstant *(K/Max)

            dblTemp = Math.Pow(2, dblTemp);
            dblTemp = 1 - dblTemp;

            // A decoded log of zero or more makes 1 − 2^x zero or negative, and that value is
            // refused.
            if (dblTemp > 0)
            {
                dblTemp = Math.Log(dblTemp);
                // ln is zero only if 2^x underflowed to zero, which would divide by zero next, so
                // that case also falls through.
                if (dblTemp < 0)
                {
                    // Reversing the example: ln(0.3679) = −1, and 1 divided by 16000/32 = 500
                    // returns 0.002.
                    dblTemp = -1.0 / dblTemp / (dblSampleRate / K);
                    return dblTemp;
                }
                
            }


            // The parameter minimum is attached to the exception raised for any undecodable value.
            var value = param.MinValue;

            throw new TranslationErrorException(
                        string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            "ParamTranslatorNegativeLog2OCLEnvelopeTC: translation failed for parameter {0} on dspValue {1}",
                            param.ParameterName, dspValue), value);

        }
    }


    /// <summary>
    /// class ParamTranslatorNegativeLog2OCLEnvelopeTC2 for PAT timing constant 2 
    /// </summary>
    public class ParamTranslatorNegativeLog2OCLEnvelopeTC2 : ParamTranslatorDirectNegativeSign
    {
        private IFirmwareSpecification _fwSpec;
        public ParamTranslatorNegativeLog2OCLEnvelopeTC2(IFirmwareSpecification firmwareData)
        {
            _fwSpec = firmwareData;
        }

        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            // Same lookup as in the K = 32 class; a missing definition throws in both directions.
            IParamDefinition sampleParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.CROSS_BAND, ParamIdentifier.ISOLATED_COIL_SAMPLE_RATE, 0);
            if (sampleParam == null)
            {
                throw new TranslationErrorException("ParamTranslatorNegativeLog2OCLEnvelopeTC2: Sample param not found");
            }

            double dblTemp;
            double dblSample = sampleParam.Default;

            // With K doubled, twice the time constant gives the same coefficient: for Fs 16000, T
            // 0.004 gives 0.004·16000/64 = 1, again ≈ 0.6321.
            double K = 64;

            dblTemp = value;


            //InvTimeConstant = ExponetialRatio* (SampleMax/K)
            //ExponentialRatio = 1/TimeConstant *(K/Max)

            if (dblTemp > 0)
            {

                dblTemp = 1.0 - Math.Exp(-1 / (dblTemp * (dblSample / K)));
                dblTemp = Math.Log(dblTemp, 2);

                //COnvert to fractional. 2.0 = .5.
                return base.ParamToDsp(param, dblTemp);
            }
            // Reached for zero and negative time constants alike.
            throw new TranslationErrorException("ParamTranslatorNegativeLog2OCLEnvelopeTC2: dblTemp = 0");

        }



        public override double DspToParam(IParamDefinition param,
                                IMemoryBlockSpecification memBlock,
                                uint dspValue)
        {
            IParamDefinition sampleParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.CROSS_BAND, ParamIdentifier.ISOLATED_COIL_SAMPLE_RATE, 0);
            if (sampleParam == null)
            {
                throw new TranslationErrorException("ParamTranslatorNegativeLog2OCLEnvelopeTC2: Sample param not found");
            }
            double dblTemp;
            double dblSampleRate = sampleParam.Default;

            double K = 64;

            dblTemp = base.DspToParam(param, memBlock, dspValue);

            //InvTimeConstant = ExponetialRatio* (SampleMax/K)
            //ExponentialRatio = 1/TimeConstant *(K/Max)

            dblTemp = Math.Pow(2, dblTemp);
            dblTemp = 1 - dblTemp;

            // The same range rules apply as in the K = 32 decoder: only a remainder strictly
            // between 0 and 1 yields a result.
            if (dblTemp > 0)
            {
                dblTemp = Math.Log(dblTemp);
                if (dblTemp < 0)
                {
                    // Dividing by 16000/64 = 250 turns the example's −1/−1 into 0.004.
                    dblTemp = -1.0 / dblTemp / (dblSampleRate / K);
                    return dblTemp;
                }

            }


            var value = param.MinValue;

            // Carries the parameter minimum with the failure, as in the class above.
            throw new TranslationErrorException(
                        string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            "ParamTranslatorNegativeLog2OCLEnvelopeTC2: translation failed for parameter {0} on dspValue {1}",
                            param.ParameterName, dspValue), value);

        }

    }
}

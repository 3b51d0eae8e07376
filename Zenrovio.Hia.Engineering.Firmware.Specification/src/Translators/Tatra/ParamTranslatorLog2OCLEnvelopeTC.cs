using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators;


namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    /// <summary>
    /// Log2 envelope time constant with K = 32 samples per update at the isolated coil sample rate.
    /// </summary>
    public class ParamTranslatorLog2OCLEnvelopeTC : ParamTranslatorDirect
    {


        private IFirmwareSpecification _fwSpec;

        public ParamTranslatorLog2OCLEnvelopeTC(IFirmwareSpecification firmwareData)
        {
            _fwSpec = firmwareData;


        }


        /// <summary>
        /// Translate passed in 16 bit parameter value to unsigned
        /// fractional. Parameter master value uses 32 as a scale i.e., 16 = 0.5.
        /// </summary>
        /// <param name="param">IParamDefinition</param>
        /// <param name="value">16 bit fractional value</param>
        /// <returns>translated unsigned fractional value</returns>
        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            
            IParamDefinition sampleParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.CROSS_BAND, ParamIdentifier.ISOLATED_COIL_SAMPLE_RATE, 0);
            if (sampleParam == null)
            {
                throw new TranslationErrorException("ParamTranslatorLog2OCLEnvelopeTC: Sample param not found");
            }
           
            double dblTemp;
            double dblSample = sampleParam.Default;

            // Must match the K used in DspToParam, or stored values will not read back to the same
            // time constant.
            double K = 32;

            dblTemp = value;

            
            //InvTimeConstant = ExponetialRatio* (SampleMax/K)
            //ExponentialRatio = 1/TimeConstant *(K/Max)

            if (dblTemp > 0)
            {

                // Example: fs = 32000 and tc = 0.001 gives fs/K = 1000, tc*1000 = 1, coef ≈ 0.632,
                // log2 ≈ -0.66.
                dblTemp  = 1.0 - Math.Exp(-1 / (dblTemp * (dblSample / K)));
                dblTemp = Math.Log(dblTemp, 2);

                //COnvert to fractional. 2.0 = .5.
                return base.ParamToDsp(param, dblTemp);
            }
            // Reached for zero and negative inputs alike.
            throw new TranslationErrorException("ParamTranslatorLog2OCLEnvelopeTC: dblTemp <= 0");

        }

        /// <summary>
        /// Translate unsigned fractional parameter value to float based
        /// parameter value. Parameter master value uses 32 as a scale i.e.,
        /// 16 = 0.5.
        /// </summary>
        /// <param name="param">the IParamDefinition</param>
        /// <param name="memBlock">the memory block per parameter</param>
        /// <param name="dspValue">value of parameter stored in dsp</param>
        /// <returns>translated double precision parameter value</returns>
        public override double DspToParam(IParamDefinition param,
                                IMemoryBlockSpecification memBlock,
                                uint dspValue)
        {
            IParamDefinition sampleParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.CROSS_BAND, ParamIdentifier.ISOLATED_COIL_SAMPLE_RATE, 0);
            if (sampleParam == null)
            {
                throw new TranslationErrorException("ParamTranslatorLog2OCLEnvelopeTC: Sample param not found");
            }
            double dblTemp;
            double dblSampleRate = sampleParam.Default;

            double K = 32;

            dblTemp = base.DspToParam(param, memBlock, dspValue);

            //InvTimeConstant = ExponetialRatio* (SampleMax/K)
            //ExponentialRatio = 1/TimeConstant *(K/Max)

            dblTemp = Math.Pow(2, dblTemp);
            dblTemp = 1 - dblTemp;

           
            // Requires 2^x < 1, meaning a negative stored exponent. Otherwise the result would be
            // infinite or negative.
            if (dblTemp > 0)
            {
                dblTemp = Math.Log(dblTemp);
                if (dblTemp < 0)
                {
                    dblTemp = -1.0 / dblTemp / (dblSampleRate / K);
                    return dblTemp;
                }
                
            }


            // MinValue goes into the exception as the fallback value.
            var value = param.MinValue;

            throw new TranslationErrorException(
                        string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            "ParamTranslatorLog2OCLEnvelopeTC: translation failed for parameter {0} on dspValue {1}",
                            param.ParameterName, dspValue), value);

        }



    }

    /// <summary>
    /// class Param Translator for Log2OCLEnvelopeTC2 parameter translation, used for (0.2394626998901367f) multiplier constant reduction in
    /// asmluttfii limitgaincalc function
    /// </summary>
    public class ParamTranslatorLog2OCLEnvelopeTC2 : ParamTranslatorDirect
    {


        /// <summary>
        /// Same formula as ParamTranslatorLog2OCLEnvelopeTC but with K = 64, so the same time
        /// constant gives a larger coefficient.
        /// </summary>
        private IFirmwareSpecification _fwSpec;

        public ParamTranslatorLog2OCLEnvelopeTC2(IFirmwareSpecification firmwareData)
        {
            _fwSpec = firmwareData;


        }


        /// <summary>
        /// Translate passed in 16 bit parameter value to unsigned
        /// fractional. Parameter master value uses 32 as a scale i.e., 16 = 0.5.
        /// </summary>
        /// <param name="param">IParamDefinition</param>
        /// <param name="value">16 bit fractional value</param>
        /// <returns>translated unsigned fractional value</returns>
        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            IParamDefinition sampleParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.CROSS_BAND, ParamIdentifier.ISOLATED_COIL_SAMPLE_RATE, 0);
            if (sampleParam == null)
            {
                throw new TranslationErrorException("ParamTranslatorLog2OCLEnvelopeTC2: Sample param not found");
            }

            double dblTemp;
            double dblSample = sampleParam.Default;

            // With K = 64, fs = 32000 and tc = 0.002 give fs/K = 500, tc*500 = 1, coef ≈ 0.632.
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
            // Also thrown for negative inputs, despite the wording of the message.
            throw new TranslationErrorException("ParamTranslatorLog2OCLEnvelopeTC2: dblTemp = 0");

        }

        /// <summary>
        /// Translate unsigned fractional parameter value to float based
        /// parameter value. Parameter master value uses 32 as a scale i.e.,
        /// 16 = 0.5.
        /// </summary>
        /// <param name="param">the IParamDefinition</param>
        /// <param name="memBlock">the memory block per parameter</param>
        /// <param name="dspValue">value of parameter stored in dsp</param>
        /// <returns>translated double precision parameter value</returns>
        public override double DspToParam(IParamDefinition param,
                                IMemoryBlockSpecification memBlock,
                                uint dspValue)
        {
            IParamDefinition sampleParam = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.CROSS_BAND, ParamIdentifier.ISOLATED_COIL_SAMPLE_RATE, 0);
            if (sampleParam == null)
            {
                throw new TranslationErrorException("ParamTranslatorLog2OCLEnvelopeTC2: Sample param not found");
            }
            double dblTemp;
            double dblSampleRate = sampleParam.Default;

            double K = 64;

            dblTemp = base.DspToParam(param, memBlock, dspValue);

            //InvTimeConstant = ExponetialRatio* (SampleMax/K)
            //ExponentialRatio = 1/TimeConstant *(K/Max)

            dblTemp = Math.Pow(2, dblTemp);
            dblTemp = 1 - dblTemp;


            // Only exponents below zero decode to a finite positive time constant.
            if (dblTemp > 0)
            {
                dblTemp = Math.Log(dblTemp);
                if (dblTemp < 0)
                {
                    dblTemp = -1.0 / dblTemp / (dblSampleRate / K);
                    return dblTemp;
                }

            }


            var value = param.MinValue;

            throw new TranslationErrorException(
                        string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            "ParamTranslatorLog2OCLEnvelopeTC2: translation failed for parameter {0} on dspValue {1}",
                            param.ParameterName, dspValue), value);

        }

    }

}

using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    /// <summary>
    /// Same math as the Tatra translator, with K = 128, but the result is stored through the
    /// negative-sign base translator.
    /// </summary>
    public class ParamTranslatorNegativeLog2ExponentialTimeConstant : ParamTranslatorDirectNegativeSign
    {


        private IFirmwareSpecification _fwSpec;

        public ParamTranslatorNegativeLog2ExponentialTimeConstant(IFirmwareSpecification firmwareData)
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
                throw new TranslationErrorException("ParamTranslatorNegativeLog2ExponentialTimeConstant: Sample param not found");
            }

            double dblTemp;
            double dblSample = sampleParam.Default;
            // K must be the same in both directions so a value read back matches what was written.
            double K = 128;


            dblTemp = value;

            //InvTimeConstant = ExponetialRatio* (SampleMax/K)
            //ExponentialRatio = 1/TimeConstant *(K/Max)

            if (dblTemp != 0)
            {
                
                // Only zero is rejected. A negative time constant leads to NaN in the log.
                dblTemp = 1.0 - Math.Exp(-1 / (dblTemp * (dblSample / K)));
                dblTemp = Math.Log(dblTemp, 2);

                //COnvert to fractional. 2.0 = .5.
                return base.ParamToDsp(param, dblTemp);
            }
            throw new TranslationErrorException("ParamTranslatorNegativeLog2ExponentialTimeConstant: dblTemp = 0");

           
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
                throw new TranslationErrorException("ParamTranslatorNegativeLog2ExponentialTimeConstant: Sample param not found");
            }
            double dblTemp;
            double dblSampleRate = sampleParam.Default;
            double K = 128;

            // The negative-sign base has already undone its sign handling before the exponent is
            // decoded here.
            dblTemp = base.DspToParam(param, memBlock, dspValue);

            dblTemp = Math.Pow(2, dblTemp);
            dblTemp = 1 - dblTemp;
           
            // If 2^x equals 1, ln(0) follows, so 1 is excluded. Values above 1 fail the next test,
            // or give NaN.
            if (dblTemp != 0)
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
                            "ParamTranslatorNegativeLog2ExponentialTimeConstant: translation failed for parameter {0} on dspValue {1}",
                            param.ParameterName, dspValue), value);

        }


    }
}

using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators;


namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    /// <summary>
    /// Time constant with a fixed 0.5 ms update step: coef = 1 - exp(-0.0005 / tc), and log2(coef)
    /// is stored.
    /// </summary>
    public class ParamTranslatorLog2TCofDecimationFactor1 : ParamTranslatorDirect
    {


        private IFirmwareSpecification _fwSpec;

        public ParamTranslatorLog2TCofDecimationFactor1(IFirmwareSpecification firmwareData)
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
            double dblTemp;
            
            //16 samples 250 microsecond between samples

            dblTemp = value; 
            
            //InvTimeConstant = TCRatio/TC

            if (dblTemp != 0)
            {

                // Example: tc = 0.0005 gives 1 - e^-1 ≈ 0.632, and log2 ≈ -0.66. A negative tc
                // makes the log NaN, because only zero is rejected.
                dblTemp  = 1.0 - Math.Exp(-0.0005/dblTemp);
                dblTemp = Math.Log(dblTemp, 2);

                //COnvert to fractional. 2.0 = .5.
                return base.ParamToDsp(param, dblTemp);
            }
            throw new TranslationErrorException("ParamTranslatorLog2TCofDecimationFactor1: dblTemp = 0");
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
            double returnValue;

            

            // MinValue is set first so it rides along on the exception when the inverse fails.
            returnValue = param.MinValue;

            //16 samples 250 microsecond between samples and the Ratio is 48000 Hz. Tatra used the timing of 44100
            double dblTemp;

            dblTemp = base.DspToParam(param, memBlock, dspValue);

            dblTemp = Math.Pow(2, dblTemp);
            dblTemp = 1 - dblTemp;

            if (dblTemp != 0)
            {
                dblTemp = Math.Log(dblTemp);
                if (dblTemp < 0)
                {
                    // Inverse of the forward step: tc = -0.0005 / ln(1 - 2^x).
                    returnValue = -0.0005/dblTemp;
                    return returnValue;
                }
                
            }
            throw new TranslationErrorException(
                        string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            "ParamTranslatorLog2TCofDecimationFactor1: translation failed for parameter {0} on dspValue {1}",
                            param.ParameterName, dspValue), returnValue);

           

        }
    }
}

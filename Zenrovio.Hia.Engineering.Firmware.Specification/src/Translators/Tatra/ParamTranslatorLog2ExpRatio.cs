using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    /// <summary>
    /// Stores log2(1/r - 1) for a ratio r. The inverse gives r = 1/(2^x + 1). Example: r = 0.2
    /// gives 1/0.2 - 1 = 4, so 2 is stored.
    /// </summary>
    public class ParamTranslatorLog2ExpRatio : ParamTranslatorDirect
    {
        /*****************************************************************************
         Method: ParamToDsp

         Description:  Translate passed in 16 bit parameter value to unsigned
                       fractional. Parameter master value uses 32 as a scale i.e., 16 = 0.5.
         
         Arguments: [in] IParamDefinition param : parameter master definition
                    [in] double value : master format float
         Returns: uint, translated unsigned fractional value
         
         *****************************************************************************/
        /// <summary>
        /// Translate passed in 16 bit parameter value to unsigned
        /// fractional. Parameter master value uses 32 as a scale i.e., 16 = 0.5.
        /// </summary>
        /// <param name="param">parameter</param>
        /// <param name="value">16 bit fractional value</param>
        /// <returns>translated unsigned fractional value</returns>
        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            double dblTemp;

            dblTemp = value;

            // A zero ratio would divide by zero. The parameter's MinValue is used in its place, so
            // MinValue must be non-zero.
            if (dblTemp != 0)
            {
                //Calculation of ExponentialTime ratio from coefficient returned from Tatra tool chain with 19 as width of
                //mantissa in a 20 bit format for negative numbers. Tatra returns value from -1 to +1. 20 bit integer format 1,19.
                //The formula reflects the coefficient when converted to a programming number as a 1,15 floating point number 
                //Coefficient = 1.0 / (dblTemp + 1.0);
                
                dblTemp = 1.0 / dblTemp - 1.0;
            }
            else
            {
                dblTemp = 1.0 / param.MinValue - 1.0;
            }

            // Ratios above 1 make the argument negative, so the log is NaN. A ratio of exactly 1
            // gives log2(0) = -infinity.
            dblTemp = Math.Log(dblTemp, 2);

            //COnvert to fractional. 2.0 = .5.
            return base.ParamToDsp(param, dblTemp);

        }

        /*****************************************************************************
         Method: DspToParam
         
         Description: Translate unsigned fractional parameter value to 16 bit 
                      parameter value. Parameter master value uses 32 as a scale i.e.,
                      16 = 0.5.

         Arguments: [in] IParamDefinition param : parameter master definition
                    [in] IMemoryBlockSpecification memBlock
                    [in] uint dspValue : built in Q15 format
         Returns: double, master format 32 float value
         
         *****************************************************************************/
        /// <summary>
        /// Translate unsigned fractional parameter value to float based
        /// parameter value. Parameter master value uses 32 as a scale i.e.,
        /// 16 = 0.5.
        /// </summary>
        /// <param name="param">the parameter</param>
        /// <param name="memBlock">the memory block per parameter</param>
        /// <param name="dspValue">value of parameter stored in dsp</param>
        /// <returns>translated parameter value</returns>
        public override double DspToParam(IParamDefinition param,
                                IMemoryBlockSpecification memBlock,
                                uint dspValue)
        {
            double dblTemp;

            dblTemp = base.DspToParam(param, memBlock, dspValue);

            dblTemp = Math.Pow(2, dblTemp);
            // 2^x is always positive, so this check never fails and the exception is never thrown.
            if (dblTemp != -1.0)
            {
                //Calculation of ExponentialTime ratio from coefficient returned from Tatra tool chain with 19 as width of
                //mantissa in a 20 bit format for negative numbers. Tatra returns value from -1 to +1. 20 bit integer format 1,19.
                //The formula reflects the coefficient when converted to a programming number as a 1,15 floating point number 
                //Coefficient = 1.0 / (dblTemp + 1.0);

               dblTemp = 1.0 / (dblTemp + 1.0);

                return dblTemp;
            }
            else
            {
                throw new TranslationErrorException("ParamTranslatorLog2ExpRatio: dblTemp = 0");
            }
        }

    }   
}

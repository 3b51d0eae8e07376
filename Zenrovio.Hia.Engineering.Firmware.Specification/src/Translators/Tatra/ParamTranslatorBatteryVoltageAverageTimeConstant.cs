/*
 * Maps an averaging time constant in seconds to a filter coefficient 1 - exp(-0.001/tau) and back
 * by inverting the log, with the base direct encoding applied after the mapping. For example, tau
 * 0.1 gives 1 - exp(-0.01) ≈ 0.00995.
 */
using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra
{
    public class ParamTranslatorBatteryVoltageAverageTimeConstant : ParamTranslatorDirect
    {
        public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
        {
            double dblTemp = value;
            double dblExp = -0.001; /* 1ms/s = 1/1000s/s -- in single-pole filter */

            // Only zero is rejected here, because it would divide by zero in the exponent.
            if (dblTemp != 0)
            {

                dblTemp = 1 - Math.Exp(dblExp / dblTemp);


                return base.ParamToDsp(param, dblTemp);
            }

            throw new TranslationErrorException("ParamTranslatorBatteryVoltageAverageTimeConstant: dblTemp = 0");
        }

        public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
        {
            double dblExp = -0.001; /* 1ms/s = 1/1000s/s -- in single-pole filter */

            double dblTemp = base.DspToParam(param, memBlock, dspValue);

            dblTemp = 1 - dblTemp;
            // The coefficient must be below 1 for the log to exist, and above 0 for the log to be
            // negative. Any other case falls through to the exception, which carries MinValue as
            // its fallback.
            if (dblTemp > 0)
            {

                dblTemp = Math.Log(dblTemp);
                if (dblTemp < 0)
                {
                    return dblExp / dblTemp;
                }
            }


            double result = param.MinValue;
            throw new TranslationErrorException(string.Format(CultureInfo.InvariantCulture, "ParamTranslatorBatteryVoltageAverageTimeConstant: translation failed for parameter {0} on dspValue {1}",
                param.ParameterName, dspValue), result);
        }
    }
}

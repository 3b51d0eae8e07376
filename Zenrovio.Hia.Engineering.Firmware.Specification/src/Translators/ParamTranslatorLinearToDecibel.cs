/*
 * Treats the engineering value as decibels and stores the linear amplitude 10^(dB/20) through the
 * direct translator. Example: -20 dB is stored as 0.1 times the scale factor, and 0.1 reads back
 * as -20.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    public class ParamTranslatorLinearToDecibel : ParamTranslatorDirect
    {
        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            double temp = value;
            // Clamps the input to the range MinValue to MaxValue before conversion.
            if (value < param.MinValue)
            {
                temp = param.MinValue;
            }
            if (value > param.MaxValue)
            {
                temp = param.MaxValue;
            }
            temp = Math.Pow(10, (temp / 20));

            return base.ParamToDsp(param, temp);
        }

        public override double DspToParam(IParamDefinition param, 
                                          IMemoryBlockSpecification memBlock, 
                                          uint dspValue)
        {
            double temp = param.MinValue;
            double value = base.DspToParam(param, memBlock, dspValue);
            // A linear 0 reads back as MinValue, because Log10(0) would give negative infinity.
            if (value != 0)
                temp = Math.Log10(value) * 20;

            return temp;
        }
    }
}

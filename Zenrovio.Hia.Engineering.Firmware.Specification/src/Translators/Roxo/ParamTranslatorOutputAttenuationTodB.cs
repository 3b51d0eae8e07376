/*
 * Translates an attenuation value to its position in a fixed eight-entry table and back, so the
 * DSP holds an index from 0 to 7 rather than the value itself.
 */
using System;
using System.Collections.Generic;

namespace  Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    public class ParamTranslatorOutputAttenuationTodB : ParamTranslatorDirect
    {
        private double[] OutputAttenuation = new double[]{0,12,15,18,21,24,27,30 };
        public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
        {
            List<double> attnxList = new List<double>(OutputAttenuation);
            // Only exact matches are accepted. For example, 15 becomes index 2, while 14 or 15.5
            // throws TranslationErrorException.
            if (attnxList.Contains(value))
            {
                double dspValue = Convert.ToDouble(attnxList.IndexOf(value));

                return base.ParamToDsp(param, dspValue);
            }
            throw new TranslationErrorException("ParamTranslatorOutputAttenuationTodB: attn List does not contain value.");
        }

        public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
        {
            var outputAttnx = base.DspToParam(param, memBlock, dspValue);
            // The decoded result is rounded to a short and used as the table index, so the stored
            // value must lie in 0 to 7.
            return OutputAttenuation[Convert.ToInt16(outputAttnx)];
        }
    }
}

/*
 * Translates preamp gain through an eight-entry table of 0, 12, 15 … 30. The DSP holds the table
 * index, and the application value is the entry found at that index.
 */
using System;
using System.Collections.Generic;

namespace  Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    public class ParamTranslatorPreampGainToDB : ParamTranslatorDirect
    {
        private double[] OutputAttenuation = new double[] { 0, 12, 15, 18, 21, 24, 27, 30 };

        public override uint ParamToDsp(Interfaces.IParamDefinition param, double value)
        {
            List<double> attnxList = new List<double>(OutputAttenuation);

            // Values outside the table throw; 27, for example, encodes as index 6.
            if (attnxList.Contains(value))
            {
                double dspValue = Convert.ToDouble(attnxList.IndexOf(value));

                return base.ParamToDsp(param, dspValue);
            }
            else
            {
                throw new TranslationErrorException("ParamTranslatorPreampGainToDB: value not in attn List");
            }
        }

        public override double DspToParam(Interfaces.IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue)
        {
            double hwGain = base.DspToParam(param, memBlock, dspValue);

            // The decoded result is converted to a short index, so only stored values 0 through 7
            // resolve.
            return OutputAttenuation[Convert.ToInt16(hwGain)];


        }
    }
}

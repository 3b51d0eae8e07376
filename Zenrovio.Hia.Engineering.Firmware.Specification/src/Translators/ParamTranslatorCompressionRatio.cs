/*
 * Stores a ratio as 1/value - 1 through the direct translator and rebuilds it on read as 1/(1 +
 * stored). Example: 0.5 is stored as 1, and a stored 1 reads back as 0.5.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    public class ParamTranslatorCompressionRatio : ParamTranslatorDirect
    {
        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            double storeValue = 1 / value - 1;

            return base.ParamToDsp(param, storeValue);
        }

        public override double DspToParam(IParamDefinition param, 
                                          IMemoryBlockSpecification memBlock, 
                                          uint dspValue)
        {
            // A stored value of -1 would divide by zero below, so in that case the result stays
            // 100.
            double result = 100;
            double temp = base.DspToParam(param, memBlock, dspValue);

            if (temp != -1)
            {
                // The two negations cancel, so this equals 1/(1 + temp).
                result = (-1 / (1 + temp)) / -1;
            }
            return result;
        }
    }
}

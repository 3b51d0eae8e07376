/*
 * Divides the decibel value by 6.02 before encoding and multiplies by 6.02 after decoding. The
 * base class forces every decoded field negative. Example: -12.04 is encoded as -2.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    public class ParamTranslatorNegativeTuberToDecibel : ParamTranslatorDirectNegativeSign
	{
        public override uint ParamToDsp(IParamDefinition param, double value)
        {
            double shifted = ((value / 6.02));

            return base.ParamToDsp(param, shifted);
        }

        public override double DspToParam(IParamDefinition param,
                                        IMemoryBlockSpecification memBlock,
                                        uint dspValue)
        {
            double temp = base.DspToParam(param, memBlock, dspValue);

            return (temp * 6.02);
        }
    }
}

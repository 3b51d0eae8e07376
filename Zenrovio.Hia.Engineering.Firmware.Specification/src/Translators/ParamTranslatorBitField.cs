/*
 * Decodes a bit field by masking and shifting only, with no sign extension and no division by the
 * scale factor, so the raw field value comes back. Encoding is inherited from
 * ParamTranslatorDirect.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    public class ParamTranslatorBitField : ParamTranslatorDirect
    {
        public override double DspToParam(IParamDefinition param,
                                        IMemoryBlockSpecification memBlock,
                                        uint dspValue)
        {
            if (param.BitMask != 0)
            {
                // Example: mask 0x0F00 with shift 8 turns 0x1234 into 0x0200 and then 2.
                dspValue &= param.BitMask;
            }

            if (param.LeftBitShiftCount != 0)
            {
                dspValue >>= (int)param.LeftBitShiftCount;
            }
            return dspValue;
        }
    }
}

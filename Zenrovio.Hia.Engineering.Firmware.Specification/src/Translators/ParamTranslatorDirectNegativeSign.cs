using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    /// <summary>
    /// Read values are always treated as negative, whatever the stored sign bit.
    /// </summary>
    public class ParamTranslatorDirectNegativeSign : ParamTranslatorDirect
    {
        public override double DspToParam(IParamDefinition param,                                       
                                        IMemoryBlockSpecification memBlock,
                                        uint dspValue)
        {
            if (param.BitMask != 0)
            {
                dspValue &= param.BitMask;
            }

            if (param.LeftBitShiftCount != 0)
            {
                dspValue >>= (int)param.LeftBitShiftCount;
            }

            // force any value to be negative
            int bitCount = BitCount(param, memBlock);
            // Sets every bit above the field. Example: 8 bits, 0x10 gives -240. A 32-bit field has
            // no bits above it and is left as it is.
            if (bitCount < 32)
            {
                dspValue |= uint.MaxValue << bitCount;
            }

            return (int)dspValue / (double)param.ScaleFactor;
        }
    }
}

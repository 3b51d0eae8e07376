/*
 * Converts between engineering values held as doubles and raw DSP words held as uints, and serves
 * as the base class for the other translators. Encoding either takes the IEEE single-precision
 * bits for Float, or scales, rounds, shifts left and masks. Decoding reverses those steps and adds
 * sign extension. The memory-block overloads read or write the word at BlockAddressPlusOffset
 * through ISetTranslatedData. The write merges the new field into the bits outside the mask.
 * Quantize and the memory overloads call the virtual scalar methods, so a subclass that overrides
 * only those two methods changes all paths.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    public class ParamTranslatorDirect : IParamTranslator
    {
        /// <summary>
        /// Round-trips a value to the nearest storable one. A TranslationErrorException thrown
        /// while decoding yields the fallback value it carries, but errors thrown while encoding
        /// propagate.
        /// </summary>
        public virtual double Quantize(IParamDefinition param, IMemoryBlockSpecification memBlock, double value)
        {
            var dspTemp = ParamToDsp(param, value);

            try
            {
                return DspToParam(param, memBlock, dspTemp);
            }
            catch (TranslationErrorException e)
            {
                return e.Value;
            }
        }

        public virtual uint ParamToDsp(IParamDefinition param, double value)
        {
            if (param.TranslatorIdentifier == TranslatorTypeID.Float)
            {
                // Example: 1.0 becomes 0x3F800000. Scale, shift and mask are not applied to
                // floats.
                return BitConverter.ToUInt32(BitConverter.GetBytes((float)Convert.ChangeType(value, typeof(float), CultureInfo.InvariantCulture)), 0);
            }

            // Rounding is away from zero, so 2.5 gives 3. Negative values pass through int, so
            // -1.5 with scale 2 gives -3, which is stored as 0xFFFFFFFD.
            uint dspValue = (uint)(int)(Math.Round(value * param.ScaleFactor, MidpointRounding.AwayFromZero));

            if (param.LeftBitShiftCount != 0)
            {
                dspValue <<= (int)param.LeftBitShiftCount;
            }

            // The mask comes after the shift, so bits outside the field are dropped, including the
            // high sign bits of negative values.
            if (param.BitMask != 0)
            {
                dspValue = dspValue & param.BitMask;
            }

            return dspValue;
        }

        public virtual double DspToParam(IParamDefinition param,
                                        IMemoryBlockSpecification memBlock,
                                        uint dspValue)
        {
            if (param.TranslatorIdentifier == TranslatorTypeID.Float)
            {
                return BitConverter.ToSingle(BitConverter.GetBytes(dspValue), 0);
            }

            if (param.BitMask != 0)
            {
                dspValue &= param.BitMask;
            }

            if (param.LeftBitShiftCount != 0)
            {
                dspValue >>= (int)param.LeftBitShiftCount;
            }

            if (param.SignedValue)
            {
                int bitCount = BitCount(param, memBlock);

                // Shift binds looser than subtraction, so this is 1 << (bitCount - 1), the top bit
                // of the field.
                var temp = (uint)(1 << bitCount - 1);

                // Example: a 12-bit field holding 0x800 is ORed with 0xFFFFF000 and reads as
                // -2048. Widths of 32 are skipped because C# masks a shift by 32 to 0, which would
                // set every bit.
                if ((dspValue & temp) != 0 && bitCount < 32)
                {
                    dspValue |= uint.MaxValue << bitCount;
                }
            }

            // The int cast reads the bits as two's complement before dividing by the scale factor.
            return (int)dspValue / (double)param.ScaleFactor;
        }

        public virtual double DspToParam(IParamDefinition param, IMemoryBlockData memoryBlockData)
        {
            // The cast throws InvalidCastException if the block data does not implement
            // ISetTranslatedData.
            uint dspValue = (uint)((ISetTranslatedData)memoryBlockData).GetDataWithoutParameterUpdate(param.BlockAddressPlusOffset);
            return DspToParam(param, memoryBlockData.MemoryBlockSpecification, dspValue);
        }

        public virtual void ParamToDsp(IParamDefinition param, IMemoryBlockData memoryBlockData, double value)
        {
            uint dspValue = ParamToDsp(param, value);

            // A float, or a field without a mask, owns the whole word, so it is written without
            // merging.
            if (param.TranslatorIdentifier != TranslatorTypeID.Float && param.BitMask != 0)
            {
                var holdWord = (uint)((ISetTranslatedData)memoryBlockData).GetDataWithoutParameterUpdate(param.BlockAddressPlusOffset);

                // Example: mask 0x00F0, stored word 0x1234 and new field 0x0050 give 0x1204, and
                // then 0x1254.
                holdWord &= ~param.BitMask;
                dspValue = dspValue | holdWord;
            }

            ((ISetTranslatedData)memoryBlockData).SetDataWithoutParameterUpdate(param.BlockAddressPlusOffset, dspValue);
        }

        /// <summary>
        /// A masked parameter uses its own field width; this cast throws unless the definition is a
        /// ParameterSpecification. Otherwise the memory block's full word width is used.
        /// </summary>
        protected int BitCount(IParamDefinition param, IMemoryBlockSpecification memBlock)
        {
            if (param.BitMask != 0)
            {
                return ((ParameterSpecification)param).BitCount;
            }
            return memBlock.BitsPerWord;
        }

        /// <summary>
        /// Convert a value to a binary shift count (negated, rounded base-2 logarithm).
        /// </summary>
        protected double ToBinaryShift(double value)
        {
            double result = 0;
            // Example: 0.25 has a base-2 logarithm of -2, so the result is 2. Values of 0 or below
            // give 0.
            if (value > 0)
                result = -1 * Math.Round(Math.Log10(value) / Math.Log10(2), MidpointRounding.AwayFromZero);
            return result;
        }

        /// <summary>
        /// Convert a binary shift count back to a value (2 to the power of the negated count).
        /// </summary>
        protected double FromBinaryShift(double value)
        {
            double result = value;
            // Example: 2 gives 0.25, which undoes the ToBinaryShift example.
            result = Math.Pow(2, -1 * result);
            return result;
        }
    }
}

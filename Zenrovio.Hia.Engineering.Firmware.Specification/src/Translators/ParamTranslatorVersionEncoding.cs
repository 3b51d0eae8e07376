/*
 * Encodes a decimal version number across two consecutive DSP words. The first word holds the
 * integer part. The second packs the first two fractional digits in its low byte and the next two
 * in bits 8 to 15. The memory-block overloads write and read both words at BlockAddressPlusOffset
 * and the address after it, bypassing parameter updates. Quantize runs the same two-word encode
 * and decode, so it returns the value as it will read back.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators
{
    public class ParamTranslatorVersionEncoding : IParamTranslator
    {
        public double Quantize(IParamDefinition param, IMemoryBlockSpecification memBlock, double value)
        {
            ulong dspValue1 = ParamToDspWord1(value);
            ulong dspValue2 = ParamToDspWord2(value);
            return DspToParam(param, memBlock, dspValue1, dspValue2);
        }

        /// <summary>
        /// The single-word overloads only cast the value and ignore the fractional word entirely.
        /// </summary>
        public uint ParamToDsp(IParamDefinition param, double value)
        {
            return (uint) value;
        }


        public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
        {
            return (int)dspValue;
        }


        /// <summary>
        /// Word 1 must go to the base address and word 2 to the next address, because DspToParam
        /// reads them back in that order.
        /// </summary>
        public void ParamToDsp(IParamDefinition param, IMemoryBlockData memoryBlockData, double value)
        {
            ulong dspValue1 = ParamToDspWord1(value);
            ((ISetTranslatedData)memoryBlockData).SetDataWithoutParameterUpdate(param.BlockAddressPlusOffset, dspValue1);
            
            ulong dspValue2 = ParamToDspWord2(value);
            ((ISetTranslatedData)memoryBlockData).SetDataWithoutParameterUpdate(param.BlockAddressPlusOffset + 1, dspValue2);
        }

        public double DspToParam(IParamDefinition param, IMemoryBlockData memoryBlockData)
        {
            ulong dspValue1 = ((ISetTranslatedData)memoryBlockData).GetDataWithoutParameterUpdate(param.BlockAddressPlusOffset);
            ulong dspValue2 = ((ISetTranslatedData)memoryBlockData).GetDataWithoutParameterUpdate(param.BlockAddressPlusOffset + 1);

            return DspToParam(param, memoryBlockData.MemoryBlockSpecification, dspValue1, dspValue2);
        }

        /// <summary>
        /// The first DWord holds the whole part of the value.
        /// </summary>
        private ulong ParamToDspWord1(double value)
        {
            double temp = value;

            return (ulong) (int)temp;
        }

        /// <summary>
        /// The second word holds the two places to the right of the decimal point.
        /// </summary>
        private ulong ParamToDspWord2(double value)
        {
            // Worked example for 7.125: the fraction 0.125 times 100 is 12.5, so the low byte is
            // 12. The remainder 0.5 times 100 is 50, placed in bits 8 to 15, giving 12 + 12800 =
            // 12812.
            double temp = (value % 1) * 100;
            long temp1 = (int)temp;
            temp = (temp % 1) * 100;
            return (ulong)temp1 + ((ulong)((int)temp<<8));
        }

        /// <summary>
        /// This reverses the packing. For 12812, the low byte gives 12/100 and bits 8 to 15 give
        /// 50/10000, so with word 1 equal to 7 the result is 7.125.
        /// </summary>
        private double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, ulong dspValue1, ulong dspValue2)
        {
            double dsVersion = dspValue1;
            dsVersion += (0x000000FF&dspValue2)/100.0;
            dsVersion += ((0x0000FF00&dspValue2)>>8)/10000.0;
            return dsVersion;
        }
    }
}

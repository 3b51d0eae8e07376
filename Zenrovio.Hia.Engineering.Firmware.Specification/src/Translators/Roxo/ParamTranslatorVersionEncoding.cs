using System;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;


namespace  Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
    /// <summary>
    ///  This is a stand-alone parameter translator that uses the Quantize case for proper 
    /// </summary>
    public class ParamTranslatorVersionEncoding : Interfaces.IParamTranslator
    {
        #region Quantize
        // Sub Notes: We want this to take care of its own quantization and while we can do that outside of the ParamValues.SetParamValue
        // this function will take care of itself. We have no need to forcing this quantized upper level. The Firmware Spec 
        // will know this then and when setting and reading values we can just jump to the ParamValues.SetParamValue

        public double Quantize(Interfaces.IParamDefinition param, IMemoryBlockSpecification memBlock, double value)
        {
            // Quantizes by encoding into two words and decoding again, so the result is exactly
            // what the device can hold.
            var word1 = ParamToDspWord1(value);
            var word2 = ParamToDspWord2(value);

            return DspToParam(param, memBlock, word1, word2);
        }

        #endregion

        #region Other functions

        public uint ParamToDsp(Interfaces.IParamDefinition param, double value)
        { 
            return (uint)value;
        }

        public double DspToParam(Interfaces.IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
        {
            return (int)dspValue;
        }
        #region multiword

        /// <summary>
        /// Accepts a parameter as a double and formats it as a uint to be stored on the DSP.
        /// </summary>
        /// 
        public void ParamToDsp(Interfaces.IParamDefinition param, IMemoryBlockData memoryBlockData, double value)
        {

            // The major number goes at the parameter address and the packed minor part at the next
            // address. Both are written without triggering a parameter update.
            ulong word = ParamToDspWord1(value);
            ((Interfaces.ISetTranslatedData)memoryBlockData).SetDataWithoutParameterUpdate(param.BlockAddressPlusOffset, word);
            word = ParamToDspWord2(value);
            ((Interfaces.ISetTranslatedData)memoryBlockData).SetDataWithoutParameterUpdate(param.BlockAddressPlusOffset + 1, word);
        }

        /// <summary>
        /// Accepts a uint representing dsp data and formats it as a parameter for application use.
        /// </summary>
        public double DspToParam(Interfaces.IParamDefinition param, IMemoryBlockData memoryBlockData)
        {
            
            ulong dspValue1 = ((Interfaces.ISetTranslatedData)memoryBlockData).GetDataWithoutParameterUpdate(param.BlockAddressPlusOffset);
            ulong dspValue2 = ((Interfaces.ISetTranslatedData)memoryBlockData).GetDataWithoutParameterUpdate(param.BlockAddressPlusOffset + 1);


            return DspToParam(param, memoryBlockData.MemoryBlockSpecification, dspValue1,dspValue2);
        }

        private ulong ParamToDspWord1 (double value)
        {
            // Truncates toward zero. Example: 3.0712 gives 3.
            return (ulong)(int)value;
        }

        private ulong ParamToDspWord2(double value)
        {
            double temp;
            // The first two fractional digits, placed in the high byte. Example: 3.0712 gives 7,
            // which is 1792 after ×256.
            temp = Math.Floor(Math.Round(value * 10000) / 100) % 100;

            // The third and fourth fractional digits go in the low byte. Example: 3.0712 gives 12
            // + 1792 = 1804.
            return (ulong)((Math.Round(value * 10000) % 100) + temp * 256);
        }

        private double DspToParam(Interfaces.IParamDefinition param, IMemoryBlockSpecification memBlock, ulong dspValue1, ulong dspValue2)
        {
            double returnVal, minor, temp;
            returnVal = dspValue1;
            temp = dspValue2;
            minor = temp % 256;
            temp = Math.Floor(temp / 256);

            
            // Example: words 3 and 1804 give 3 + 0.07 + 0.0012 = 3.0712. The low byte is scaled
            // by 0.0001 here, the same place the encoder took it from.
            return (returnVal) + (temp * 0.01) + (minor * 0.0001);
        }

        #endregion

        #endregion
    }

}

using System;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// General translation mechanism used to translate parameters to their DSP representation.
    /// </summary>
    public interface IParamTranslator
    {
        /// <summary>
        /// Translate a floating point to its DSP representation.
        /// </summary>
        /// <param name="param">The parameter definition</param>
        /// <param name="memBlock">The memory block the parameter resides in</param>
        /// <param name="value">The value to translate</param>
        /// <returns>Returns the translated value which may not match the incoming value if the incoming
        /// value has been quantized</returns>
        double Quantize(IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, double value);

        /// <summary>
        /// Translate a floating point to its DSP representation.
        /// </summary>
        /// <param name="param">The parameter definition</param>
        /// <param name="value">The value to translate</param>
        /// <returns>Returns the translated value which may not match the incoming value if the incoming
        /// value has been quantized</returns>
        uint ParamToDsp(IParamDefinition param, double value);

        /// <summary>
        /// Translate a floating point to its DSP representation and update the value.
        /// (This functionality was ported from MemoryBlockData directly, reconcile it with non-shimmed interface eventually.)
        /// </summary>
        /// <param name="param">The parameter definition</param>
        /// <param name="memoryBlockData">The value to translate</param>
        /// <param name="value">The value with which to get the translated value</param>
        void ParamToDsp(IParamDefinition param, Memory.Interfaces.IMemoryBlockData memoryBlockData, double value);


        /// <summary>
        /// Translate a DSP to floating point value
        /// </summary>
        /// <param name="param">The parameter definition</param>
        /// <param name="memoryBlockData">The memory block the parameter resides in</param>
        /// <returns>The translated value</returns>
        double DspToParam(IParamDefinition param, Memory.Interfaces.IMemoryBlockData memoryBlockData);

        /// <summary>
        /// Translate a DSP to floating point value
        /// </summary>
        /// <param name="param">The parameter definition</param>
        /// <param name="memBlock">The memory block the parameter resides in</param>
        /// <param name="dspValue">Unsigned 32 bit value to convert to a floating point</param>
        /// <returns>The translated value</returns>
        double DspToParam(IParamDefinition param, Memory.Interfaces.IMemoryBlockSpecification memBlock, uint dspValue);
    }
}

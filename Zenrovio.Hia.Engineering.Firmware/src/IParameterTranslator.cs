using System;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Provides methods to translate values between DSP format (32-bit integer) to/from various floating
    /// point formats such as MHz, dB, 100kHz, etc.
    /// </summary>
    public interface IParameterTranslator
    {
        /// <summary>
        /// Translate a given parameter value into the specified memory block.
        /// </summary>
        /// <param name="paramDef">The definition of the parameter setting.</param>
        /// <param name="memBlock">The memory block to be modified.</param>
        /// <param name="paramValue">The new desired parameter value.</param>
        /// <returns>True if the parameter was translated and applied to the memory image successfully.</returns>
        bool ParamToDSP(ParamDefinition paramDef, Memory.MemoryBlockDefinition memBlock, double paramValue);

        /// <summary>
        /// Translate the parameter value within the specified memory block to a floating-point value.
        /// </summary>
        /// <param name="paramDef">The definition of the parameter setting.</param>
        /// <param name="memBlock">The memory block to be read.</param>
        /// <param name="paramValue">A value to be populated with the value loaded from memory.</param>
        /// <returns>True if the value was successfully translated out of DSP memory format.</returns>
        bool DSPToParam(ParamDefinition paramDef, Memory.MemoryBlockDefinition memBlock, out double paramValue);

        /// <summary>
        /// Using the current stepsize, what is the nearest quantized value?
        /// </summary>
        /// <param name="paramDef">The definition of the parameter setting.</param>
        /// <param name="memBlock">The memory block within which the value is contained.</param>
        /// <param name="paramValue">The value to quantize.</param>
        /// <param name="quantizedValue">The floating point version of the value, quantized but
        /// not translated to a DSP value.</param>
        /// <param name="dspValue">The 32-bit DSP value.</param>
        /// <returns>True if the specified value was successfully quantized.</returns>
        bool Quantize(ParamDefinition paramDef, Memory.MemoryBlockDefinition memBlock,
                         double paramValue, out double quantizedValue, out uint dspValue);

        /// <summary>Quantize using larger step size to increase efficiency of algorithm.</summary>
        double QuantizeForStepSize(ParamDefinition paramDef, Memory.MemoryBlockDefinition memBlock);

    }
}

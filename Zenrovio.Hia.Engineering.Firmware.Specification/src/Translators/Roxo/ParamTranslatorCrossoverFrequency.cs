using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
	/// <summary>
	/// Param Translator for Roxos 8 (7) possible crossover frequencies.
	/// 
	/// This Translator is never supposed to write to the PM Memory block, but just read it from the PM!
	/// 
	/// Crossover frequencies are still hardcoded. In the measurement plan there are reserved fixes lines!
	/// 
	/// </summary>
	public class ParamTranslatorCrossoverFrequency : IParamTranslator
	{
		//  1 (index)   = low border channel  1
		//	2			= high border channel 1, low border channel 2
		//  3			= high border channel 2, low border channel 3
		//  4
		//  5
		//  6 
		//  7
		//  8			= high border channel 8
		// decode crossover frequencies
		private double[] CrossoverFrequencies = {
							0,
							250,
							750,
							1750,
							2750,
							3750,
							4750,
							5750,
							8000
		                };

		/// <summary>
		/// Crossovers can not be Quantized via the Interface! Therefore this implementation in just passing through
		/// </summary>
		/// <param name="param"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		virtual public double Quantize(IParamDefinition param, IMemoryBlockSpecification memBlock, double value)
		{
			//dont Quantize here. Implement calculations from param to DSP if you really need it.
			return DspToParam(param, memBlock, 0);
		}

		/// <summary>
		/// Always throws: crossover frequencies are fixed and cannot be written.
		/// </summary>
		virtual public uint ParamToDsp(IParamDefinition param, double value)
		{
			throw new TranslationErrorException("Crossovers can not be changed on Roxo!", param.ParameterIdentifier, param.TranslatorIdentifier);
		}

		virtual public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
		{
            // Ignores dspValue and reads the fixed table at Channel + 1; channel 0 gives 250, and
            // a channel above 7 goes past the end of the array.
            return CrossoverFrequencies[(int)param.Channel + 1];
        }

		/// <summary>
		/// This overload always throws, because it forwards to the value overload.
		/// </summary>
		virtual public void ParamToDsp(IParamDefinition param, IMemoryBlockData memoryBlockData, double value)
		{
			ParamToDsp(param, value);
		}

		/// <summary>
		/// Reads from the table only; the memory block data is used only to get its specification.
		/// </summary>
		virtual public double DspToParam(IParamDefinition param, IMemoryBlockData memoryBlockData)
		{
			return DspToParam(param, memoryBlockData.MemoryBlockSpecification, 0);
		}
	}
}

using System;

using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Roxo;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    [System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = false)]
    public class Roxo101ParameterTranslator : Roxo100ParameterTranslator, IParameterTranslator
	{
		public Roxo101ParameterTranslator() : base()
		{ }

		/// <summary>
		/// Application specific translation of sine generator level from DSP to INT
		/// </summary>
		protected override bool SineGeneratorLevelDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
		{
			/// this parameter cannot be set directly.  It can only be changed by 
			/// changing the frequency.  Therefore, DspToParam conversion is 
			/// now a DirectDSPtoParam
			double dblValue = 0;
			// The level is only stored here, so reading it back is a plain direct conversion with
			// no dB math.
			bool retVal=DirectDspToParam(param, memBlock, ref dblValue);
			value = dblValue;
			return retVal;
		}

		/// <summary>
		/// Application specific translation of sine generator level from INT to DSP
		/// </summary>
		protected override bool SineGeneratorLevelParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
		{
			// The level cannot be written alone: the oscillator state depends on both level and
			// frequency, so the current frequency is read from memory first.
			ParamDefinition frequencyParam = param.ParentCollection.Find(ParamIdentifier.SineGeneratorFrequency, 0);
			if (frequencyParam == null)
			{
				throw new NullReferenceException("Required Parameters not found for Sine Generator Frequency translation.");
			}

			double frequency = 0;
			// The base direct read is used so the frequency comes back in the stored units, not
			// through an overridden translation.
			bool retVal = base.DirectDspToParam(frequencyParam, memBlock, ref frequency);
			if(retVal)
			{
				// The three derived oscillator words are written before the level itself; if that
				// fails, the level is left unchanged so memory never holds a level that disagrees
				// with the state words.
				retVal = UpdateSineGen(param, memBlock, frequency, value);
				if(retVal)
				{
					retVal = base.DirectParamToDsp(param, memBlock, value);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Application specific translation of sine generator frequency from DSP to INT
		/// </summary>
		protected override bool SineGeneratorFrequencyDspToParam(ParamDefinition param, MemoryBlockDefinition memBlock, out double value)
		{
			/// this parameter can only be direct
			value = 0;
			bool retVal = base.DirectDspToParam(param, memBlock, ref value);
			return retVal;
		}

		/// <summary>
		/// Application specific translation of sine generator frequency from INT to DSP
		/// </summary>
		protected override bool SineGeneratorFrequencyParamToDsp(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
		{
			// Mirror of the level path: a new frequency needs the current level to recompute the
			// oscillator state.
			ParamDefinition levelParam = param.ParentCollection.Find(ParamIdentifier.SineGeneratorLevel, 0);
			if (levelParam == null)
			{
				throw new NullReferenceException("Required Parameters not found for Sine Generator Frequency translation.");
			}

			double level = 0;
			bool retVal = base.DirectDspToParam(levelParam, memBlock, ref level);
			if(retVal)
			{
				// The new frequency is passed with the level read from memory, and the frequency
				// itself is stored only after the derived words succeed.
				retVal = UpdateSineGen(param, memBlock, value, level);
				if(retVal)
				{
					retVal = base.DirectParamToDsp(param, memBlock, value);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Calculation for sine gen parameters
		/// </summary>
		private bool CalcSineGenParams(double frequency, double dblevel, double sample_rate, out double alpha, out double state1, out double scale)
		{
			// Outputs are zeroed first so a false return still leaves them defined.
			alpha=0;
			state1=0;
			scale=0;
			double pl=0;
			double lsi=0;
			
			try
			{
				// Above -40 dB the amplitude is fixed at 0.8 and the level goes into the scale
				// factor; adding 1.9382 dB makes up for the 0.8 peak, since 20*log10(0.8) is about
				// -1.938.
				if(dblevel>-40)
				{
					pl = .8;
					lsi = dblevel+1.9382;
				}
				else
				{
					// At or below -40 dB the scale is clamped at -38 dB and the rest of the
					// attenuation goes into the amplitude, for example -50 dB gives pl =
					// 10^(-12/20), about 0.251.
					pl = Math.Pow(10,(dblevel+38)/20);
					lsi = -38;
				}
				
				double torads = 2.0*Math.PI;

				// Recursive oscillator coefficient: cos(2*pi*f/fs). At f = 1000 and fs = 16000,
				// alpha is cos(pi/8), about 0.924.
				alpha = Math.Cos(torads*frequency/sample_rate);
				// The initial state sets the peak amplitude; pl*sin(2*pi*f/fs) starts the
				// oscillator at the matching phase.
				state1 = pl*Math.Sin(torads*frequency/sample_rate);   
				scale = Math.Pow(10,lsi/20);
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Performs updates to all three parameters that need changed when 
		/// the sine generator is modified.
		/// </summary>
		/// <param name="param">the sine generator parameter that just changed value</param>
		/// <param name="memBlock">the memory block containing the parameter</param>
		private bool UpdateSineGen(ParamDefinition param, MemoryBlockDefinition memBlock, double frequency, double dblevel)
		{
			// The sample rate is the circuit default for HiSampleRate, not a value read from
			// device memory.
			double sample_rate = param.ParentCollection.ParentCollection.ParentCircuit.GetDefaultValue(ParamSetType.HiRx, ParamIdentifier.HiSampleRate, 0);
			ParamDefinition pStateParam = param.ParentCollection.Find(ParamIdentifier.SineGeneratorState0, 0);
			ParamDefinition state1Param = param.ParentCollection.Find(ParamIdentifier.SineGeneratorState1, 0);
			ParamDefinition scaleParam = param.ParentCollection.Find(ParamIdentifier.SineGeneratorScaleFactor, 0);
			if(pStateParam == null || state1Param == null || scaleParam == null)
			{
				throw new NullReferenceException("Required Parameters not found for Sine Generator Frequency translation.");
			}

			double pState, state1, scale;
			bool retVal = CalcSineGenParams(frequency, dblevel, sample_rate, out pState, out state1, out scale);
			if(retVal)
			{
				// The && chain stops at the first failed write, so a failure can leave earlier
				// words already updated.
				retVal = DirectParamToDspSineGenParams(pStateParam, memBlock, pState) &&
						 DirectParamToDspSineGenParams(state1Param, memBlock, state1) && 
						 DirectParamToDspSineGenParams(scaleParam, memBlock, scale);
			}
			return retVal;
		}

		/// <summary>
		/// This method performed a DirectParamToDSP conversion.  
		/// </summary>
		private bool DirectParamToDspSineGenParams(ParamDefinition param, MemoryBlockDefinition memBlock, double value)
		{
			// this method performs identical logic to the ParamToDSPTranslator.DirectParamToDsp method, except
			// for cctmp=0xFFF0000, which was already set prior to writing the data to the block definition
			double scaledValue = value;
			// The order is scale, round, shift, mask, matching the direct conversion, so stored
			// words stay bit-compatible with it.
			if(param.ScaleFactor != 1.0)
			{
				scaledValue = scaledValue * param.ScaleFactor;
			}
			// Casting through int lets negative values wrap into their two's-complement bit
			// pattern instead of failing the uint conversion.
			uint cdata = (uint)(int)System.Math.Round(scaledValue, MidpointRounding.AwayFromZero);
			
			if(param.LeftBitShiftCount != 0)
			{
				cdata = cdata << (int)param.LeftBitShiftCount;
			}
			
			// A nonzero mask means the field shares a word: the other bits are read back and kept,
			// and only the masked bits are replaced.
			if(param.BitMask != 0)
			{
				cdata = cdata & param.BitMask;               //mask off any unwanted bits
				uint cctmp = (uint)memBlock.Data(param.BlockAddressPlusOffset);	//read the current value from ARAM
				cctmp = cctmp & (~param.BitMask);	// remove any saved bits in the locs we need to write to from the regal post-shifted reading
				cdata = cdata | cctmp;                 // add the calculated bits to the saved static bits
			}
			// The call always reports success; range or overflow problems are not detected here.
			memBlock.Data(param.BlockAddressPlusOffset, cdata);
			return true;

		}
	}
}

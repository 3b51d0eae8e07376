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
    public class Roxo102ParameterTranslator : Roxo101ParameterTranslator, IParameterTranslator
	{
		#region IParameterTranslator Members

		/// <summary>
		/// Handles the translator types added at this level and hands every other type to the base
		/// class, so a new type must be added both here and in ParamToDSP.
		/// </summary>
		public override bool DSPToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
		{
			// The out value is zero on the null-argument throws, and the called translator sets it
			// on every other path.
			paramValue = 0;
			bool returnVal = false;

			if(paramDef == null)
				throw new NullReferenceException("Roxo102ParameterTranslator.DSPToParam: Null parameter definition: ");
				
			if(memBlock == null)
				throw new NullReferenceException("Roxo102ParameterTranslator.DSPToParam: Null MemoryBlockDefinition: " + paramDef.ParameterIdentifier.ToString() + " in " + paramDef.ParentCollection.ParamSetType.ToString());

            // Each case returns directly; the default case falls through to the base translator.
            switch (paramDef.TranslatorIdentifier)
            {
                case TranslatorTypeID.VADGAINEXPIMECONSTANT:
                    return VADGainExpTimeConstantDspToParam(paramDef, memBlock, out paramValue);
                case TranslatorTypeID.SMNRPOWEREXPTIMECONSTANT:
                    return SMNRPowerExpTimeConstantDspToParam(paramDef, memBlock, out paramValue);
                case TranslatorTypeID.DECIBELTOTUBER:
                    return DecibelToTuberDspToParam(paramDef, memBlock, out paramValue);
                case TranslatorTypeID.TUBERTOPOWER:
                    return TuberToPowerDspToParam(paramDef, memBlock, out paramValue);
                case TranslatorTypeID.POWERTOTUBER:
                    return PowerToTuberDspToParam(paramDef, memBlock, out paramValue);
                case TranslatorTypeID.INDICATORLEVEL:
                    return IndicatorLevelDspToParam(paramDef, memBlock, out paramValue);
                case TranslatorTypeID.BASELINETHRESHOLD:
                    return BaseLineThresholdDspToParam(paramDef, memBlock, out paramValue);
                default:
                    break;
            }
			return base.DSPToParam(paramDef, memBlock, out paramValue);
		}

		/// <summary>
		/// Mirror of DSPToParam for writes; both switches have to list the same translator types.
		/// </summary>
		public override bool ParamToDSP(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
		{
			bool returnVal=false;

			if(paramDef == null)
				throw new NullReferenceException("Roxo102ParameterTranslator.ParamToDSP: Null parameter definition.");

			if(memBlock == null)
				throw new NullReferenceException("Roxo102ParameterTranslator.ParamToDSP: Null Memory Block Definition: " + paramDef.ParameterIdentifier.ToString() + " in " + paramDef.ParentCollection.ParamSetType.ToString());

            switch (paramDef.TranslatorIdentifier)
            {
                case TranslatorTypeID.VADGAINEXPIMECONSTANT:
                    return VADGainExpTimeConstantParamToDsp(paramDef, memBlock, paramValue);
                case TranslatorTypeID.SMNRPOWEREXPTIMECONSTANT:
                    return SMNRPowerExpTimeConstantParamToDsp(paramDef, memBlock, paramValue);
                case TranslatorTypeID.DECIBELTOTUBER:
                    return DecibelToTuberParamToDsp(paramDef, memBlock, paramValue);
                case TranslatorTypeID.TUBERTOPOWER:
                    return TuberToPowerParamToDsp(paramDef, memBlock, paramValue);
                case TranslatorTypeID.POWERTOTUBER:
                    return PowerToTuberParamToDsp(paramDef, memBlock, paramValue);
                case TranslatorTypeID.INDICATORLEVEL:
                    return IndicatorLevelParamToDsp(paramDef, memBlock, paramValue);
                case TranslatorTypeID.BASELINETHRESHOLD:
                    return BaseLineThresholdParamToDsp(paramDef, memBlock, paramValue);
                default:
                    break;
            }
			return base.ParamToDSP(paramDef, memBlock, paramValue);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Converts the Vad Gain Power Exponential Time Constant in seconds from 
		/// DSP to INT value. 
		/// </summary>
		/// <returns>Boolean for success</returns>
		protected virtual bool VADGainExpTimeConstantDspToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
		{
			double dblValue = 0;
			double dblCurrentSampleRate = 1;
			double dblDefaultSampleRate = 1;
			// On any failure the result stays at the parameter's minimum and false is returned.
			paramValue = paramDef.MinValue;

			ParameterCollection paramSet = paramDef.ParentCollection.ParentCollection.Find(ParamSetType.HiRx);
			if(paramSet != null)
			{
				ParamDefinition defSampleRateDef = paramSet.Find(ParamIdentifier.HiSampleRate, 0);
				if(defSampleRateDef != null)
				{
                
					// The sample rates are taken from the parameter defaults, not from live memory
					// values.
					dblDefaultSampleRate = defSampleRateDef.Default;
                
					ParamDefinition currentSampleRateDef = paramSet.Find(ParamIdentifier.HiDesiredSpCClockHz, 0);
					if(currentSampleRateDef != null)
					{
						dblCurrentSampleRate = currentSampleRateDef.Default;

						if(DirectDspToParam(paramDef, memBlock, ref dblValue))
						{
							// The stored value is a smoothing coefficient c = 1 -
							// exp(-1/(tau*ratio)), so tau = -1/ln(1 - c)/ratio.
							dblValue = 1.0 - dblValue;
							// A coefficient of 1 has no time constant, and ln(0) is undefined, so
							// it is rejected here.
							if(dblValue != 0)
							{
								dblValue = Math.Log(dblValue);
								// Only a coefficient strictly between 0 and 1 gives a negative log
								// and a positive finite time constant.
								if(dblValue < 0)
								{
									// ratio = default rate / current clock. With ratio 1 and c =
									// 0.1, tau = -1/ln(0.9), about 9.49.
									paramValue = ((-1.0)/dblValue)/(dblDefaultSampleRate/dblCurrentSampleRate);
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Converts the Vad Gain Power Exponential Time Constant in seconds from 
		/// INT to DSP value.  
		/// </summary>
		/// <returns>Boolean for success</returns>
		protected virtual bool VADGainExpTimeConstantParamToDsp(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
		{
			double dblValue = paramValue; // hold in seconds for the following calculations
			double dblCurrentSampleRate = 1;
			double dblDefaultSampleRate = 1;
			// These pull the default and current sample rate, we need both for further calc

			ParameterCollection paramSet = paramDef.ParentCollection.ParentCollection.Find(ParamSetType.HiRx);
			if(paramSet != null)
			{
                ParamDefinition defSampleRateDef = paramSet.Find(ParamIdentifier.HiSampleRate, 0);
				if(defSampleRateDef != null)
				{
					dblDefaultSampleRate = defSampleRateDef.Default;

					ParamDefinition currentSampleRateDef = paramSet.Find(ParamIdentifier.HiDesiredSpCClockHz, 0);
					if(currentSampleRateDef != null)
					{
						dblCurrentSampleRate = currentSampleRateDef.Default;

						// A zero time constant would divide by zero, so it is rejected without
						// writing anything.
						if(dblValue != 0)
						{
							// Inverse of the read path. For example tau = 9.49 with ratio 1 gives
							// c = 1 - exp(-0.1054), about 0.1.
							dblValue = 1.0 - Math.Exp(-1.0 / (dblValue * (dblDefaultSampleRate/dblCurrentSampleRate)));
							return DirectParamToDsp(paramDef, memBlock, dblValue);
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Converts the SMNR Power Exponential Time Constant in seconds from DSP to INT
		/// </summary>
		/// <returns>Boolean for success</returns>
		protected virtual bool SMNRPowerExpTimeConstantDspToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
		{
			double dblValue = 0;
			double dblCurrentSampleRate = 1;
			double dblDefaultSampleRate = 1;
			paramValue = paramDef.MinValue;

			ParameterCollection paramSet = paramDef.ParentCollection.ParentCollection.Find(ParamSetType.HiRx);
			if(paramSet != null)
			{
                ParamDefinition defSampleRateDef = paramSet.Find(ParamIdentifier.HiSampleRate, 0);
				if(defSampleRateDef != null)
				{
					dblDefaultSampleRate = defSampleRateDef.Default;

					// Same formula as the VAD version, but the current rate comes from the SMNR
					// clock parameter.
					ParamDefinition currentSampleRateDef = paramSet.Find(ParamIdentifier.HiDesiredSmnrClockHz, 0);
					if(currentSampleRateDef != null)
					{
						dblCurrentSampleRate = currentSampleRateDef.Default;

						if(DirectDspToParam(paramDef, memBlock, ref dblValue))
						{
							// Same inversion as the VAD read: tau = -1/ln(1 - c)/ratio, with c = 1
							// and c <= 0 rejected.
							dblValue = 1.0 - dblValue;
							if(dblValue != 0)
							{
								dblValue = Math.Log(dblValue);
								if(dblValue < 0)
								{
									paramValue = ((-1.0)/dblValue)/(dblDefaultSampleRate/dblCurrentSampleRate);
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Converts the SMNR Power Exponential Time Constant in seconds 
		/// from INT to DSP value
		/// </summary>
		/// <returns>Boolean for success</returns>
		protected virtual bool SMNRPowerExpTimeConstantParamToDsp(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
		{
			double dblValue = paramValue; // hold in seconds for the following calculations
			double dblCurrentSampleRate = 1;
			double dblDefaultSampleRate = 1;
			// These pull the default and current sample rate, we need both for further calc

			ParameterCollection paramSet = paramDef.ParentCollection.ParentCollection.Find(ParamSetType.HiRx);
			if(paramSet != null)
			{
                ParamDefinition defSampleRateDef = paramSet.Find(ParamIdentifier.HiSampleRate, 0);
				if(defSampleRateDef != null)
				{
					dblDefaultSampleRate = defSampleRateDef.Default;

					ParamDefinition currentSampleRateDef = paramSet.Find(ParamIdentifier.HiDesiredSmnrClockHz, 0);
					if(currentSampleRateDef != null)
					{
						dblCurrentSampleRate = currentSampleRateDef.Default;

						// A zero time constant is rejected so the exponent never divides by zero.
						if(dblValue != 0)
						{
							// For example tau = 20 and ratio 0.5 give c = 1 - exp(-0.1), about
							// 0.0952.
							dblValue = 1.0-Math.Exp(-1.0/(dblValue*(dblDefaultSampleRate/dblCurrentSampleRate)));
							return DirectParamToDsp(paramDef, memBlock, dblValue);
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Covert db to tuber from DSP to INT
		/// </summary>
		/// <returns>Boolean for success</returns>
		protected virtual bool DecibelToTuberDspToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
		{
			double dblValue = 0;;
			paramValue = 0;

			// The result of the direct read is ignored and true is always returned, so a failed
			// read shows up as 0 tubers.
			bool success = DirectDspToParam(paramDef, memBlock, ref dblValue);
			// 6.0206 dB per tuber (20*log10 2), so 12.04 dB reads as 2 tubers.
			paramValue = dblValue/6.0206;
			return true;
		}

		/// <summary>
		/// Covert db to tuber from INT to DSP 
		/// </summary>
		/// <returns>Boolean for success</returns>
		protected virtual bool DecibelToTuberParamToDsp(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
		{
			double dblValue = paramValue * 6.0206 ;
			return DirectParamToDsp(paramDef, memBlock, dblValue);
		}

		/// <summary>
		/// Converts 'tubers' to 'power (dB)', i.e. 6.0206 dB per tuber.
		/// Conversion from value in DSP to value in INT. 
		/// </summary>
		/// <returns>Boolean for success</returns>
		protected virtual bool TuberToPowerDspToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
		{
			double dblValue = 0;
			paramValue = 0;

			// The read result is ignored here as well, so this method always returns true.
			bool success = DirectDspToParam(paramDef, memBlock, ref dblValue);
			// Power uses 3.0103 dB per tuber (10*log10 2), not the 6.0206 in the summary; 2 stored
			// tubers read as 6.02 dB.
			paramValue = dblValue * 3.0103;
			return true;
		}

		/// <summary>
		/// Converts 'tubers' to 'power (dB)', i.e. 6.0206 dB per tuber.
		/// Conversion from value in INT to value in DSP.  
		/// </summary>
		/// <returns>Boolean for success</returns>
		protected virtual bool TuberToPowerParamToDsp(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
		{
			double dblValue = paramValue / 3.0103 ; 
			return DirectParamToDsp(paramDef, memBlock, dblValue);
		}

		/// <summary>
		/// Converts 'power (dB)' to 'tubers', i.e. 6.0206 dB per tuber.
		/// Converts from DSP value to INT value. 
		/// </summary>
		/// <returns>Boolean for success</returns>
		protected virtual bool PowerToTuberDspToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
		{
			double dblValue = 0;
			paramValue = 0;

			// Same as above: the read result is ignored and the method always returns true.
			bool success = DirectDspToParam(paramDef, memBlock, ref dblValue);
			paramValue = dblValue/3.0103;
			return true;
		}

		/// <summary>
		/// Converts 'power (dB)' to 'tubers', i.e. 6.0206 dB per tuber.
		/// Converts INT value to DSP value.  
		/// </summary>
		/// <returns>Boolean for success</returns>
		protected virtual bool PowerToTuberParamToDsp(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
		{
			double dblValue = paramValue * 3.0103 ; // Tube to db
			return DirectParamToDsp(paramDef, memBlock, dblValue);
		}

        /// <summary>
        /// dsp to param indicator level
        /// </summary>
        protected virtual bool IndicatorLevelDspToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
        {
            double dblValue = 0;
            paramValue = 0;
           
            bool success= DirectDspToParam(paramDef, memBlock, ref dblValue);
            if(success)
            {
                // Offset-linear mapping: a stored 16 reads as 4.08 dB and each step adds about
                // 6.02 dB, so 17 reads as about 10.10.
                paramValue = ((dblValue-16d) * 6.0205999) + 4.082399;
            }
            return success;
        }

        /// <summary>
        /// param to dsp indicator level
        /// </summary>
        protected virtual bool IndicatorLevelParamToDsp(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
        {          
            // Exact inverse of the read mapping; 10.10 gives 17 before rounding in the direct
            // write.
            double dblValue = ((paramValue - 4.082399) / 6.0205999) + 16d;
            return DirectParamToDsp(paramDef, memBlock, dblValue);
        }

        /// <summary>
        /// dsp to param base line threshold
        /// </summary>
        private bool BaseLineThresholdDspToParam(ParamDefinition paramDef, MemoryBlockDefinition memBlock, out double paramValue)
        {
            double dblValue = 0;
            paramValue = 0;
           
            bool success = DirectDspToParam(paramDef, memBlock, ref dblValue);
            if(success)
            {
               // A stored 0 reads as -8.99 dB (3.0103 - 12), and each step adds about 3.01 dB.
               paramValue = (dblValue + 1d) *3.0102999 - 12d;
            }   
            return success;
        }

        /// <summary>
        /// param to dsp base line threshhold
        /// </summary>
        private bool BaseLineThresholdParamToDsp(ParamDefinition paramDef, MemoryBlockDefinition memBlock, double paramValue)
        {           
             // Inverse of the read mapping; -12 dB gives -1, which the direct write has to
             // represent as a negative word.
             double dblValue = (paramValue + 12)/3.0102999 - 1d;
            return DirectParamToDsp(paramDef, memBlock, dblValue);
        }
		#endregion   
	}
}

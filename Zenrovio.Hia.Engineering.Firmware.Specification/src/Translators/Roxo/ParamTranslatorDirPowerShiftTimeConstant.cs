/*
 * Translates a time constant into the coefficient 1 - exp(-1 / (value * sampleRate / decimation))
 * for storage, and recovers the time constant on read. Both directions look up the system sample
 * rate and the PM decimation rate from the firmware specification on every call. Either one
 * missing throws TranslationErrorException. ParamToDsp passes the coefficient through the
 * inherited ToBinaryShift before the direct base translation. DspToParam applies the base decode,
 * then FromBinaryShift, then the logarithmic inverse, in that order.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
	/// <summary>
	/// Param Translator for Roxo, Directional DirPowerShiftTimeConstant.
	/// </summary>
	public class ParamTranslatorDirPowerShiftTimeConstant : ParamTranslatorDirect
	{
		/// <summary>
		/// Set once by the constructor from the factory's firmware specification and only read
		/// afterwards.
		/// </summary>
		private IFirmwareSpecification _fwSpec;
		public ParamTranslatorDirPowerShiftTimeConstant(IFirmwareSpecification firmwareData): base()
		{
			_fwSpec = firmwareData;
		}

		override public uint ParamToDsp(IParamDefinition param, double value)
		{
			
			IParamDefinition paramSampleRate = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_SYSTEM_SAMPLE_RATE, 0);
			if(paramSampleRate == null)
			{
                throw new TranslationErrorException("ParamTranslatorDirPowerShiftTimeConstant: Sample rate not found");
            }
			IParamDefinition paramDecimation = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_PM_DECIMATION_RATE, 0);
			if(paramDecimation == null)
			{
                throw new TranslationErrorException("ParamTranslatorDirPowerShiftTimeConstant: Decimation not found");
            }
			
			// Only the Default of each system parameter enters the formula.
			double sampleRateValue = paramSampleRate.Default;
			double decimationValue = paramDecimation.Default;

			// Example: Defaults of 16000 and 16 give a ratio of 1000, so value 0.1 yields 1 -
			// exp(-0.01), about 0.00995, before the shift.
			double dblTemp = System.Math.Exp(-1 / (value * (sampleRateValue / decimationValue)));
			dblTemp = 1 - dblTemp;
			dblTemp = ToBinaryShift(dblTemp);
			return base.ParamToDsp(param, dblTemp);
		}

		override public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
		{
			
			IParamDefinition paramSampleRate = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_SYSTEM_SAMPLE_RATE, 0);
			if(paramSampleRate == null)
			{
                throw new TranslationErrorException("ParamTranslatorDirPowerShiftTimeConstant: Sample rate not found");
            }
			IParamDefinition paramDecimation = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_PM_DECIMATION_RATE, 0);
			if(paramDecimation == null)
			{
                throw new TranslationErrorException("ParamTranslatorDirPowerShiftTimeConstant: Decimation not found");
            }
			
			double sampleRateValue = paramSampleRate.Default;
			double decimationValue = paramDecimation.Default;

			double dblTemp = base.DspToParam(param, memBlock, dspValue);
			dblTemp = FromBinaryShift(dblTemp);
			// Undoes the 1 - step so that the log below recovers -1 / (value * ratio).
			dblTemp = 1 - dblTemp;
			return  -1 / (System.Math.Log(dblTemp) * (sampleRateValue / decimationValue));
		}
	}
}

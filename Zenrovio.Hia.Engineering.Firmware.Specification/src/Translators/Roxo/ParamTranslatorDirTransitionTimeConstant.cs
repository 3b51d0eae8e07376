/*
 * Translates a time constant into exp(-1 / (value * sampleRate / decimation)) for storage, and
 * back with value = -1 / (ln(stored) * ratio). Both directions read the Default of the system
 * sample rate and of the DSP decimation rate from the firmware specification on each call. Either
 * one missing throws TranslationErrorException. The exponential is stored itself, with no 1 - step
 * and no binary shift.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo
{
	/// <summary>
	/// Param Translator for Roxo, DirTransitionTimeConstant.
	/// </summary>
	public class ParamTranslatorDirTransitionTimeConstant : ParamTranslatorDirect
	{
		/// <summary>
		/// Set once in the constructor and read by both translation methods.
		/// </summary>
		private IFirmwareSpecification _fwSpec;
		public ParamTranslatorDirTransitionTimeConstant(IFirmwareSpecification firmwareData): base()
		{
			_fwSpec = firmwareData;
		}

		override public uint ParamToDsp(IParamDefinition param, double value)
		{
			
			IParamDefinition paramSampleRate = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_SYSTEM_SAMPLE_RATE, 0);
			if(paramSampleRate == null)
			{
                throw new TranslationErrorException("ParamTranslatorDirTransitionTimeConstant: Sample rate not found");
            }
			// This looks up the DSP decimation rate, not the PM decimation rate.
			IParamDefinition paramDecimation = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_DSP_DECIMATION_RATE, 0);
			if(paramDecimation == null)
			{
                throw new TranslationErrorException("ParamTranslatorDirTransitionTimeConstant: Decimation not found");
            }
			
			double sampleRateValue = paramSampleRate.Default;
			double decimationValue = paramDecimation.Default;

            // Example: a ratio of 1000 and value 0.1 give exp(-0.01), about 0.99005.
            double dblTemp = System.Math.Exp(-1 / (value * (sampleRateValue / decimationValue)));
			return base.ParamToDsp(param, dblTemp);
		}

		override public double DspToParam(IParamDefinition param, IMemoryBlockSpecification memBlock, uint dspValue)
		{

			IParamDefinition paramSampleRate = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_SYSTEM_SAMPLE_RATE, 0);
			if(paramSampleRate == null)
			{
                throw new TranslationErrorException("ParamTranslatorDirTransitionTimeConstant: Sample rate not found");
            }
			IParamDefinition paramDecimation = _fwSpec.GetParamDefinitionNOMASK(ParamSetType.PARAM_SET_TYPE_SYSTEM, ParamIdentifier.ID_DSP_DECIMATION_RATE, 0);
			if(paramDecimation == null)
			{
                throw new TranslationErrorException("ParamTranslatorDirTransitionTimeConstant: Decimation not found");
            }
			
			double sampleRateValue = paramSampleRate.Default;
			double decimationValue = paramDecimation.Default;

			double dblTemp = base.DspToParam(param, memBlock, dspValue);
            // Reading 0.99005 back at ratio 1000 gives a log of about -0.01 and returns 0.1.
            return -1 / (System.Math.Log(dblTemp) * (sampleRateValue / decimationValue));
		}
	}
}

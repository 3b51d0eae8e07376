using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;

using Zenrovio.Hia.Engineering.Firmware.Tatra;
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
//////////////////////////////////////////////////////////////////////////////////////////////////////////////////
// value/index is in dB and key is in Hz 
//////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	public class ElectricalFirmwareTatra 
	{
		const float LC_CALIBRATION_FREQUENCY_HZ = 1000f;
		const StimulisMode LC_CALIBRATION_STIMULUS_MODE = StimulisMode.Puretone;
		ElectricalFirmwareTatraInput _electricalFirmwareTatraInput;
		ElectricalFirmwareTatraFirmware _electricalFirmwareTatraFirmware;
		ElectricalFirmwareTatraOutput _electricalFirmwareTatraOutput;
		ElectricalFirmwareTatraStatus[] _status;
		StimulisMode[] _stimulus;
		uint[][] _toneIndex;
		VecfunMatrix _microphoneOutputLeveldBV;
		VecfunMatrix _firmwareInputLeveldBFS;
		VecfunMatrix _firmwareInputLevelFinedBFS;
		VecfunMatrix _firmwareOutputLeveldBFS;
		VecfunMatrix _receiverInputLeveldBV;
		VecfunMatrix _transformerOutputLeveldBV;
		internal ElectricalFirmwareTatraInput ElectricalFirmwareTatraInput
		{
			get { return _electricalFirmwareTatraInput; }
		}
		internal ElectricalFirmwareTatraFirmware ElectricalFirmwareTatraFirmware
		{
			get { return _electricalFirmwareTatraFirmware; }
		}
		internal ElectricalFirmwareTatraOutput ElectricalFirmwareTatraOutput
		{
			get { return _electricalFirmwareTatraOutput; }
		}
		public ElectricalFirmwareTatra()
		{
			LF_Init();
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        ///  To set parameters.
        /// </summary>
        /// <param name="electricalFirmwareParameter">Array contains ElectricalFirmwareTatraParameter </param>
        /// <returns>An int 0 or 1: 0= No parameters were set, 1= Parameters set</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public uint SetParameter( ElectricalFirmwareTatraParameter[] electricalFirmwareParameter )
		{
			uint returnValue = 0;
			uint firmwareInputParameterSetFlag = 0;
			uint firmwareParameterSetFlag = 0;
			uint firmwareOutputParameterSetFlag = 0;
			uint electricalInputParameterSetFlag = 0;

			firmwareOutputParameterSetFlag = _electricalFirmwareTatraOutput.SetParameter( electricalFirmwareParameter );
            firmwareParameterSetFlag = _electricalFirmwareTatraFirmware.SetParameter(electricalFirmwareParameter, ref firmwareInputParameterSetFlag);
			electricalInputParameterSetFlag = _electricalFirmwareTatraInput.SetParameter( electricalFirmwareParameter );
			if ( electricalInputParameterSetFlag > 0 )
			{
				if ( _status[4] != ElectricalFirmwareTatraStatus.ElectricalInputCalibrating ) 
				{
					LF_SetMinStatus(ElectricalFirmwareTatraStatus.Constructed);
				}
			}
			else if ( firmwareInputParameterSetFlag > 0 )
			{
				LF_SetMinStatus(ElectricalFirmwareTatraStatus.FirmwareInputLevelCalculated);
			}
			else if ( ( int )( firmwareParameterSetFlag - firmwareInputParameterSetFlag ) > 0 )
			{
				LF_SetMinStatus(ElectricalFirmwareTatraStatus.FastLogMeanCalculated);
			}
			else if(firmwareOutputParameterSetFlag>0)
			{
				LF_SetMinStatus(ElectricalFirmwareTatraStatus.FirmwareOutputLevelCalculated);
			}

			// The firmware input flag is not added here; the count covers the three main
			// SetParameter calls only.
			returnValue = firmwareOutputParameterSetFlag + firmwareParameterSetFlag + electricalInputParameterSetFlag;
			return returnValue;
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To get parameters.
        /// </summary>
        /// <param name="electricalFirmwareParameter">Parameters(input) to be passed and it sends back result</param>
        /// <returns>An int 0 or 1:0= NO parameters are retrieved, 1= Parameters retrieved</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public uint GetParameter( ref ElectricalFirmwareTatraParameter[] electricalFirmwareParameter )
		{
			return GetParameter(ref electricalFirmwareParameter, SpectrumIdentifier.Electrical);
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To set the get parameters.
        /// </summary>
        /// <param name="electricalFirmwareParameter">Parameters(input) to be passed and it sends back result.</param>
        /// <param name="spectrumIdentifier">An int spectrum index.</param>
        /// <returns> An int: 0 or 1 , 0= no parameters are retrieved, 1= parameters retrieved.</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public uint GetParameter( ref ElectricalFirmwareTatraParameter[] electricalFirmwareParameter, SpectrumIdentifier spectrumIdentifier )
		{
			uint returnValue = 0;
			uint electricalOutputParameterGetFlag = 0;
			uint firmwareParameterGetFlag = 0;
			uint electricalInputParameterGetFlag = 0;
			ElectricalFirmwareTatraStatus desiredStatus;
			

			electricalInputParameterGetFlag = _electricalFirmwareTatraInput.GetParameter( ref electricalFirmwareParameter );
			// Calculation runs once per requested label, each time up to the stage that label
			// needs. Labels not listed only need the Constructed stage, which triggers no work.
			for ( uint i = 0; i < electricalFirmwareParameter.Length; i++ )
			{
				desiredStatus = ElectricalFirmwareTatraStatus.Constructed;
				switch ( electricalFirmwareParameter[i].ParameterLabel )
				{
					case ElectricalFirmwareTatraParameterLabel.FastLogMean:
						desiredStatus = ( ElectricalFirmwareTatraStatus ) Math.Max( ( int )desiredStatus, ( int )ElectricalFirmwareTatraStatus.FastLogMeanCalculated );
						break;
					case ElectricalFirmwareTatraParameterLabel.OCLFastLogMean:
						desiredStatus = ( ElectricalFirmwareTatraStatus ) Math.Max( ( int )desiredStatus, ( int )ElectricalFirmwareTatraStatus.FastLogMeanCalculated );
						break;
					case ElectricalFirmwareTatraParameterLabel.OCLChannelGain:
						desiredStatus = ( ElectricalFirmwareTatraStatus ) Math.Max( ( int )desiredStatus, ( int )ElectricalFirmwareTatraStatus.FastLogMeanCalculated );
						break;
					case ElectricalFirmwareTatraParameterLabel.Gain:
						desiredStatus = ( ElectricalFirmwareTatraStatus ) Math.Max( ( int )desiredStatus, ( int )ElectricalFirmwareTatraStatus.SteadyStateGainCalculated );
						break;
					case ElectricalFirmwareTatraParameterLabel.HearingAidState:
						desiredStatus = ( ElectricalFirmwareTatraStatus ) Math.Max( ( int )desiredStatus, ( int )ElectricalFirmwareTatraStatus.SteadyStateGainCalculated );
						break;
                    default:
                        break;
				}
				// This uses the stored tone index of the requested spectrum, so firmware output
				// levels follow the last SetMicrophoneOutputLevel call.
				LF_Calculate(desiredStatus, _toneIndex[(int)spectrumIdentifier], spectrumIdentifier);
			}
			firmwareParameterGetFlag = _electricalFirmwareTatraFirmware.GetParameter( ref electricalFirmwareParameter );

			electricalOutputParameterGetFlag = _electricalFirmwareTatraOutput.GetParameter( ref electricalFirmwareParameter );
			returnValue = electricalOutputParameterGetFlag + firmwareParameterGetFlag + electricalInputParameterGetFlag;

			return returnValue;
		}
		////// Microphone Calibration method
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To perform microphone calibration .
        /// </summary>
        /// <param name="microphoneOutputLevelForPureToneof1kHzAt85dBV">Input signal level in dBV in key stat mode  @ 1 kHz </param>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public void CalibrateMicrophone( ModelElement microphoneOutputLevelForPureToneof1kHzAt85dBV )
		{
			LF_Calibrate( microphoneOutputLevelForPureToneof1kHzAt85dBV );
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To set ICL parameters for microphone calibration.
        /// </summary>
        /// <param name="newHybridInputTransferFunction">newHybridInputTransferFunction corresponding to the ICL parameter MicrophoneFrequencyResponse/electricalInputTransfer_Hyb_F400a.plist value</param>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public void CalibrateMicrophoneManual( double[] newHybridInputTransferFunction )
		{
			ElectricalFirmwareTatraParameter[] electricalFirmwareParameter = new ElectricalFirmwareTatraParameter[1];
			Vecfun newElectricalInputTransfer = new Vecfun( ( uint )newHybridInputTransferFunction.Length, newHybridInputTransferFunction );
			electricalFirmwareParameter[0] = new ElectricalFirmwareTatraParameter( ElectricalFirmwareTatraParameterLabel.ElectricalInputTransfer );
			electricalFirmwareParameter[0].GetListValue( _electricalFirmwareTatraInput.GetFrequencyHz, newElectricalInputTransfer );
			uint setStatus = SetParameter( electricalFirmwareParameter );
			// Any result other than exactly 1 counts as a failed set and resets the status to
			// Constructed.
			if ( setStatus == 1 )
			{
				LF_SetStatus( ElectricalFirmwareTatraStatus.ElectricalInputCalibrated );
			}
			else
			{
				LF_SetStatus( ElectricalFirmwareTatraStatus.Constructed );
			}
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To set the microphone output.
        /// </summary>
        /// <param name="microphoneOutputLeveldBV">Array of Microphone Output Level</param>
        /// <param name="stimulisMode">Stimulus Mode</param>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public void SetMicrophoneOutputLevel( ModelElement[] microphoneOutputLeveldBV, StimulisMode stimulisMode )
		{
			LF_SetMicrophoneOutputLevel( microphoneOutputLeveldBV, stimulisMode, SpectrumIdentifier.Electrical );
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To set the microphone output.
        /// </summary>
        /// <param name="microphoneOutputLeveldBV">Microphone Output Level</param>
        /// <param name="stimulisMode">Stimulus Mode</param>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public void SetMicrophoneOutputLevel( ModelElement microphoneOutputLeveldBV, StimulisMode stimulisMode )
		{
			ModelElement[] inputArray = new ModelElement[1];
			inputArray[0] = microphoneOutputLeveldBV;
			LF_SetMicrophoneOutputLevel( inputArray, stimulisMode, SpectrumIdentifier.Electrical );
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To set the microphone output.
        /// </summary>
        /// <param name="microphoneOutputLeveldBV">Microphone Output Level</param>
        /// <param name="spectrumIdentifier">An int spectrum index.</param>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public void SetMicrophoneOutputLevel( ModelElement[] microphoneOutputLeveldBV, SpectrumIdentifier spectrumIdentifier )
		{
			LF_SetMicrophoneOutputLevel( microphoneOutputLeveldBV, StimulisMode.Broadband, spectrumIdentifier );
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To Get the model status.
        /// </summary>
        /// <returns>The Status Value as model element</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public ElectricalFirmwareTatraStatus GetModelStatus
		{
			get { return _status[4]; }
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To Get the Firmware Input Level.
        /// </summary>   
        /// <returns>The Firmware Input Level Array</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public ModelElement[] GetFirmwareInputLevel()
		{
			ModelElement[] firmwareInputLeveldBFS = null;

			LF_Calculate( ElectricalFirmwareTatraStatus.FirmwareInputLevelCalculated, _toneIndex[4], SpectrumIdentifier.Electrical );
			// Index 4 is the slot this class uses for SpectrumIdentifier.Electrical throughout.
			if ( _status[4] >= ElectricalFirmwareTatraStatus.FirmwareInputLevelCalculated )
			{
				firmwareInputLeveldBFS = LF_ConvertVecfunToModelElement( _electricalFirmwareTatraInput.GetFrequencyHz, _toneIndex[4], _firmwareInputLeveldBFS.vecfunArray[4] );
			}

			return firmwareInputLeveldBFS;

		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To Get the Firmware Input Level.
        /// </summary>
        /// <param name="desiredFrequenciesHz">Array Of Desired Frequency Hz</param>
        /// <param name="spectrumIdentifier">An int spectrum index.</param>
        /// <returns>Firmware Input Level Array</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public ModelElement[] GetFirmwareInputLevel( double[] desiredFrequenciesHz, SpectrumIdentifier spectrumIdentifier )
		{
			ModelElement[] firmwareInputLeveldBFS = null;

			//Perform firmware calculations for this spectrum identifier, if required.
			LF_Calculate( ElectricalFirmwareTatraStatus.FirmwareInputLevelCalculated, _toneIndex[( int )spectrumIdentifier], spectrumIdentifier );

			//Return a result, if calculations have been performed.
			if ( _status[( int )spectrumIdentifier] >= ElectricalFirmwareTatraStatus.FirmwareInputLevelCalculated )
			{
				//Determine the frequency index array values to correspond with the input frequency
				uint[] desiredFrequencyIndex = null;
				bool retVal = LF_FindFrequencyIndex( desiredFrequenciesHz, out desiredFrequencyIndex );
				firmwareInputLeveldBFS = LF_ConvertSpecificVecfunToModelElement( _electricalFirmwareTatraInput.GetFrequencyHz, desiredFrequencyIndex, _firmwareInputLeveldBFS.vecfunArray[( int )spectrumIdentifier] );
			}

			return firmwareInputLeveldBFS;
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// Detector level for the F*(K)* spectra requested in the first input argument
        /// </summary>
        /// <param name="spectrumIdentifier">An int spectrum index.</param>
        /// <returns>an array of dblue detector levels corresponding to the key general values applied to the hearing instrument by previous set call</returns> 
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public double[] GetDetectorLevel( SpectrumIdentifier spectrumIdentifier )
		{
			//The detector level is measured in the fast log mean parameter.
			var fastLogMean = new ElectricalFirmwareTatraParameter[1];
			fastLogMean[0] = new ElectricalFirmwareTatraParameter( ElectricalFirmwareTatraParameterLabel.FastLogMean );

			//Perform calculations to determine the fast log man
			GetParameter( ref fastLogMean );
			double[] returnValue;
			VecfunMatrix fastLogMeanVecfun = fastLogMean[0].DoubleValueVecfunMatrix;

			//If mode is window mode, return the broad band fast log mean
			if ( _stimulus[( int )spectrumIdentifier] == StimulisMode.Broadband )
			{
				uint returnArrayID = 0;
				returnValue = new double[fastLogMeanVecfun.vecfunArray[( int )spectrumIdentifier].GetLength];
				fastLogMeanVecfun.vecfunArray[( int )spectrumIdentifier].DoubleGet( ref returnValue, ( uint )returnValue.Length, 0, ref returnArrayID );
			}
				//If mode tone mode, extract the pure tone values from the matrix containing aux spectrum measurements.
			else
			{
				returnValue = new double[_toneIndex[( int )spectrumIdentifier].Length];
				// maxValue is only overwritten, so every tone reports its own row's maximum.
				float maxValue = 0;
				uint maxId = 0;
				for ( uint i = 0; i < returnValue.Length; i++ )
				{
					fastLogMeanVecfun.vecfunArray[i + ( int )spectrumIdentifier].FloatGetMaximum( fastLogMeanVecfun.vecfunArray[i + ( int )spectrumIdentifier].GetLength, ref maxValue, ref maxId );
					returnValue[i] = maxValue;
				}
			}

			return returnValue;
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To Get the Firmware OutputLevel.
        /// </summary>   
        /// <returns>The Firmware Output Level Array</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public ModelElement[] GetFirmwareOutputLevel()
		{
			ModelElement[] firmwareOutputLeveldBFS = null;

			LF_Calculate( ElectricalFirmwareTatraStatus.FirmwareOutputLevelCalculated, _toneIndex[4], SpectrumIdentifier.Electrical );

			if ( _status[4] >= ElectricalFirmwareTatraStatus.FirmwareOutputLevelCalculated )
			{
				firmwareOutputLeveldBFS = LF_ConvertVecfunToModelElement( _electricalFirmwareTatraInput.GetFrequencyHz, _toneIndex[4], _firmwareOutputLeveldBFS.vecfunArray[4] );
			}

			return firmwareOutputLeveldBFS;
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To Get the Firmware OutputLevel.
        /// </summary>
        /// <param name="desiredFrequenciesHz">Array Of Desired Frequency Hz</param>
        /// <param name="spectrumIdentifier">An int spectrum index.</param>
        /// <returns>The Firmware Output Level Array</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public ModelElement[] GetFirmwareOutputLevel( double[] desiredFrequenciesHz, SpectrumIdentifier spectrumIdentifier )
		{
			ModelElement[] firmwareOutputLeveldBFS = null;
			uint[] desiredFrequencyIndex = null;

			bool retVal = LF_FindFrequencyIndex( desiredFrequenciesHz, out desiredFrequencyIndex );
			LF_Calculate( ElectricalFirmwareTatraStatus.FirmwareOutputLevelCalculated, desiredFrequencyIndex, spectrumIdentifier );

			if ( _status[( int )spectrumIdentifier] >= ElectricalFirmwareTatraStatus.FirmwareOutputLevelCalculated )
			{
				firmwareOutputLeveldBFS = LF_ConvertSpecificVecfunToModelElement( _electricalFirmwareTatraInput.GetFrequencyHz, desiredFrequencyIndex, _firmwareOutputLeveldBFS.vecfunArray[( int )spectrumIdentifier] );
				// After a frequency-specific output calculation the status is capped at
				// SteadyStateGainCalculated, so the next call recomputes the output stages with
				// the stored tone index.
				_status[( int )spectrumIdentifier] = ( ElectricalFirmwareTatraStatus ) Math.Min( ( int )ElectricalFirmwareTatraStatus.SteadyStateGainCalculated, ( int )_status[( int )spectrumIdentifier] );
			}
			return firmwareOutputLeveldBFS;
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To Get the ReceiverInputLevel.
        /// </summary>  
        /// <returns>The Receiver Input Level Array</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public ModelElement[] GetReceiverInputLevel()
		{
			ModelElement[] receiverVoltagedBV = null;

			LF_Calculate( ElectricalFirmwareTatraStatus.ReceiverInputCalculated, _toneIndex[4], SpectrumIdentifier.Electrical );
			if ( _status[4] >= ElectricalFirmwareTatraStatus.ReceiverInputCalculated )
			{
				receiverVoltagedBV = LF_ConvertVecfunToModelElement( _electricalFirmwareTatraInput.GetFrequencyHz, _toneIndex[4], _receiverInputLeveldBV.vecfunArray[4] );
			}
			else
			{
				receiverVoltagedBV = null;
			}
			return receiverVoltagedBV;
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To Get the Receiver Input Level
        /// </summary>
        /// <param name="desiredFrequenciesHz">Array Of Desired Frequency Hz</param>
        /// <param name="spectrumIdentifier">An int spectrum index.</param>
        /// <returns>The Receiver Input Level Array</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public ModelElement[] GetReceiverInputLevel( double[] desiredFrequenciesHz, SpectrumIdentifier spectrumIdentifier )
		{
			ModelElement[] receiverVoltagedBV = null;
			uint[] desiredFrequencyIndex = null;

			bool retVal = LF_FindFrequencyIndex( desiredFrequenciesHz, out desiredFrequencyIndex );

			LF_Calculate( ElectricalFirmwareTatraStatus.ReceiverInputCalculated, desiredFrequencyIndex, spectrumIdentifier );
			if ( _status[( int )spectrumIdentifier] >= ElectricalFirmwareTatraStatus.ReceiverInputCalculated )
			{
				receiverVoltagedBV = LF_ConvertSpecificVecfunToModelElement( _electricalFirmwareTatraInput.GetFrequencyHz, desiredFrequencyIndex, _receiverInputLeveldBV.vecfunArray[( int )spectrumIdentifier] );
				_status[( int )spectrumIdentifier] = ( ElectricalFirmwareTatraStatus ) Math.Min( ( int )ElectricalFirmwareTatraStatus.SteadyStateGainCalculated, ( int )_status[( int )spectrumIdentifier] );
			}

			return receiverVoltagedBV;
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To Get the Electrical Transformer Output Level
        /// </summary>  
        /// <returns>The Electrical Transformer Output Level Array</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public ModelElement[] GetElectricalTransformerOutputLevel()
		{
			ModelElement[] electricalTransformerOutputdBV = null;

			LF_Calculate( ElectricalFirmwareTatraStatus.TransformerOutputCalculated, _toneIndex[4], SpectrumIdentifier.Electrical );
			if ( _status[4] >= ElectricalFirmwareTatraStatus.TransformerOutputCalculated )
			{
				electricalTransformerOutputdBV = LF_ConvertVecfunToModelElement( _electricalFirmwareTatraInput.GetFrequencyHz, _toneIndex[4], _transformerOutputLeveldBV.vecfunArray[4] );
			}
			else
			{
				electricalTransformerOutputdBV = null;
			}
			return electricalTransformerOutputdBV;
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To Get the Electrical Transformer Output Level
        /// </summary>
        ///<param name="desiredFrequenciesHz">Array Of Desired Frequency Hz</param>
        /// <param name="spectrumIdentifier">An int spectrum index.</param>
        /// <returns>The Electrical Transformer Output Level Array</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public ModelElement[] GetElectricalTransformerOutputLevel( double[] desiredFrequenciesHz, SpectrumIdentifier spectrumIdentifier )
		{
			ModelElement[] electricalTransformerOutputdBV = null;
			uint[] desiredFrequencyIndex = null;

			bool retVal = LF_FindFrequencyIndex( desiredFrequenciesHz, out desiredFrequencyIndex );
			LF_Calculate( ElectricalFirmwareTatraStatus.TransformerOutputCalculated, desiredFrequencyIndex, spectrumIdentifier );
			if ( _status[( int )spectrumIdentifier] >= ElectricalFirmwareTatraStatus.TransformerOutputCalculated )
			{
				electricalTransformerOutputdBV = LF_ConvertSpecificVecfunToModelElement( _electricalFirmwareTatraInput.GetFrequencyHz, desiredFrequencyIndex, _transformerOutputLeveldBV.vecfunArray[( int )spectrumIdentifier] );
				_status[( int )spectrumIdentifier] = ( ElectricalFirmwareTatraStatus ) Math.Min( ( int )ElectricalFirmwareTatraStatus.SteadyStateGainCalculated, ( int )_status[( int )spectrumIdentifier] );
			}

			return electricalTransformerOutputdBV;
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To Get the Electrical Input Gain .
        /// </summary>  
        /// <returns>Array of Electrical Input Level Array</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public ModelElement[] GetElectricalInputGain()
		{
			// A zero microphone level makes the calculated firmware input level equal to the input
			// gain in dB. The length 80 matches the vector length used in LF_Init.
			uint vecLength = 80;
			var microphoneOutput = new Vecfun( vecLength );
			var inputGaindB = new Vecfun( vecLength );
			_electricalFirmwareTatraInput.CalculateFirmwareInputLevel( microphoneOutput, null, ref inputGaindB );
			Vecfun frequencyHz = _electricalFirmwareTatraInput.GetFrequencyHz;
			return LF_ConvertVecfunToModelElement( frequencyHz, ( uint[] )null, inputGaindB );
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To Get the Electrical Output Gain .
        /// </summary>  
        /// <returns>Array of Electrical Output Level Array</returns>
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public ModelElement[] GetElectricalOutputGain()
		{
			uint vecLength = 80;
			var input = new Vecfun( vecLength );
			var outputGaindB = new Vecfun( vecLength );
			// With a zero input, the receiver input level equals the output gain in dB.
			_electricalFirmwareTatraOutput.CalculateReceiverInputLevel( input, null, ref outputGaindB );
			Vecfun frequencyHz = _electricalFirmwareTatraInput.GetFrequencyHz;
			return LF_ConvertVecfunToModelElement( frequencyHz, ( uint[] )null, outputGaindB );
		}

		// This method obtains the microphone level based on a detector level.
		// If a single tone stimulus is used, i.e. keystat, then then detector level is first measured at the center frequencies using pure tones of the correct amplitude, 
		// and then the detector level is interpolated according to the desired frequency sample set in the electrical input structure.
		// This desired subset is then used to set the microphone level, which will make the corresponding detector level equal to the input
		//
		// If a other stimulus mode is used, i.e. real ear, then first an estimation is made by using 10log10(fs/fc) offset,
		// fs being the sample rate and fc the number of center channels, after which that estimation is insterted as the microphone level.
		public ModelElement[] GetMicrophoneOutputLevelFromDetectorLevel( StimulisMode stimulusMode, double[] detectorLeveldBFS )
		{
			ModelElement[] microphoneOutputLevedBv = null;
			if ( stimulusMode == StimulisMode.Broadband )
			{
				microphoneOutputLevedBv = LF_EstimateBroadBandMicrophoneLevel( detectorLeveldBFS );
			}
			else
			{
				microphoneOutputLevedBv = LF_EstimatePureToneMicrophoneLevel( detectorLeveldBFS );
			}
			return microphoneOutputLevedBv;
		}
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>  
        /// To Set the SteadyState Gain.
        /// </summary>
        /// <param name="steadyStateGaindB">The SteadyState Desired Gain Array</param> 
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public void SetSteadyStateGain( double[] steadyStateGaindB )
		{
			// The gain is changed only after the fast log mean stage has been reached; otherwise
			// the call does nothing.
			ElectricalFirmwareTatraStatus desiredStatus = _status[4];
			if ( desiredStatus >= ElectricalFirmwareTatraStatus.FastLogMeanCalculated )
			{
				//Obtain microphone calibration level
				var microphoneCalibration = new ElectricalFirmwareTatraParameter[4];
				microphoneCalibration[0] = new ElectricalFirmwareTatraParameter( ElectricalFirmwareTatraParameterLabel.MicrophoneFrequencyResponseCalibrationActual );
				microphoneCalibration[1] = new ElectricalFirmwareTatraParameter( ElectricalFirmwareTatraParameterLabel.OutputCalibrationActual );
				microphoneCalibration[2] = new ElectricalFirmwareTatraParameter( ElectricalFirmwareTatraParameterLabel.MicrophoneFrequencyResponseCalibrationGolden );
				microphoneCalibration[3] = new ElectricalFirmwareTatraParameter( ElectricalFirmwareTatraParameterLabel.OutputCalibrationGolden );
				uint result = GetParameter( ref microphoneCalibration );
				Vecfun adaCalibration = microphoneCalibration[0].DoubleValueVecfun;

				//Microphone calibration level and receiver level is by definition the same, thus can be user interchangable.
				adaCalibration.FloatAccumulation( adaCalibration.GetLength, 0, 0, microphoneCalibration[1].DoubleValueVecfun );
				adaCalibration.FloatSubtract( adaCalibration.GetLength, adaCalibration, microphoneCalibration[2].DoubleValueVecfun );
				adaCalibration.FloatSubtract( adaCalibration.GetLength, adaCalibration, microphoneCalibration[3].DoubleValueVecfun );

				//Instead of going all the way back and recalculate ESG_K and factor with SGm, which should not be part of it, we zero SGm and perform the subtraction at this point. 
				for ( uint i = 0; i < steadyStateGaindB.Length; i++ )
				{
					steadyStateGaindB[i] -= adaCalibration.array[i];
				}

				//Set the new SG_K
				var peramater = new ElectricalFirmwareTatraParameter[1];
				peramater[0] = new ElectricalFirmwareTatraParameter( ElectricalFirmwareTatraParameterLabel.Gain, steadyStateGaindB );
				result = SetParameter( peramater );
				if ( result == 1 )
				{
					// The Electrical status is moved straight to SteadyStateGainCalculated without
					// recalculating.
					_status[4] = ElectricalFirmwareTatraStatus.SteadyStateGainCalculated;
				}
			}
		}
		// electrical methods

		private void LF_Init()
		{
			// Electrical initiation
			_electricalFirmwareTatraInput = new ElectricalFirmwareTatraInput();
			_electricalFirmwareTatraFirmware = new ElectricalFirmwareTatraFirmware();
			_electricalFirmwareTatraOutput = new ElectricalFirmwareTatraOutput();

			// Every per-spectrum array is sized by the firmware's spectrum count, so index 4 and
			// the spectrum identifiers used here must be below it.
			uint spectrumCount = _electricalFirmwareTatraFirmware.N_SPECTRUM;
			uint vecLength = 80;
			_microphoneOutputLeveldBV = new VecfunMatrix( vecLength, spectrumCount );
			_firmwareInputLeveldBFS = new VecfunMatrix( vecLength, spectrumCount );
			_firmwareInputLevelFinedBFS = new VecfunMatrix( vecLength, spectrumCount );
			_firmwareOutputLeveldBFS = new VecfunMatrix( vecLength, spectrumCount );
			_receiverInputLeveldBV = new VecfunMatrix( vecLength, spectrumCount );
			_transformerOutputLeveldBV = new VecfunMatrix( vecLength, spectrumCount );
			_status = new ElectricalFirmwareTatraStatus[spectrumCount];
			_stimulus = new StimulisMode[spectrumCount];
			_toneIndex = new uint[spectrumCount][];
			for ( uint i = 0; i < spectrumCount; i++ )
			{
				_status[i] = ElectricalFirmwareTatraStatus.Constructed;
				_stimulus[i] = StimulisMode.Broadband;
				_toneIndex[i] = null;
			}
		}

		/// <summary>
		/// Moves one spectrum forward through the chain input, fast log mean, steady-state gain,
		/// firmware output, receiver input, transformer output, stopping at desiredStatus. Each
		/// stage runs only when the status is exactly the one before it, so stages are never
		/// skipped and finished stages are not run again. The Constructed and
		/// ElectricalInputCalibrated states compute nothing.
		/// </summary>
		private void LF_Calculate(ElectricalFirmwareTatraStatus desiredStatus, uint[] firmwareOutputToneIndex, SpectrumIdentifier spectrumIdentifier )
		{
			// electrical model calculations
			ElectricalFirmwareTatraStatus statusState = _status[( int )spectrumIdentifier];
	        switch (statusState)
	        {
                case ElectricalFirmwareTatraStatus.Constructed:
                case ElectricalFirmwareTatraStatus.ElectricalInputCalibrated:
                    break;
                default:
	                // A calibrating status counts as a microphone level being present, which is
	                // what lets LF_Calibrate reach the detector level with a KeyStat tone.
	                if ((statusState == ElectricalFirmwareTatraStatus.MicrophoneOutputLevelSet || statusState == ElectricalFirmwareTatraStatus.ElectricalInputCalibrating) &&
	                    desiredStatus >= ElectricalFirmwareTatraStatus.FirmwareInputLevelCalculated)
	                {
	                    _electricalFirmwareTatraInput.CalculateFirmwareInputLevel(_microphoneOutputLeveldBV.vecfunArray[(int)spectrumIdentifier], _toneIndex[(int)spectrumIdentifier],ref _firmwareInputLeveldBFS.vecfunArray[(int)spectrumIdentifier]);
	                    statusState = ElectricalFirmwareTatraStatus.FirmwareInputLevelCalculated;
	                }
	                if (statusState == ElectricalFirmwareTatraStatus.FirmwareInputLevelCalculated && desiredStatus > ElectricalFirmwareTatraStatus.FirmwareInputLevelCalculated)
	                {
	                    _electricalFirmwareTatraFirmware.CalculateFastLogMean(_firmwareInputLeveldBFS.vecfunArray[(int)spectrumIdentifier], _toneIndex[(int)spectrumIdentifier],
	                                                                          _stimulus[(int)spectrumIdentifier], spectrumIdentifier,ref _firmwareInputLevelFinedBFS.vecfunArray[(int)spectrumIdentifier]);
	                    statusState = ElectricalFirmwareTatraStatus.FastLogMeanCalculated;
	                }
	                if (statusState == ElectricalFirmwareTatraStatus.FastLogMeanCalculated &&
	                    desiredStatus > ElectricalFirmwareTatraStatus.FastLogMeanCalculated)
	                {
	                    // In broadband mode the steady-state gain is smoothed over one point; in
	                    // KeyStat mode it is smoothed over one point per tone set by the last
	                    // microphone level.
	                    uint sizeSGSmooth = 1;
	                    if (_stimulus[(int) spectrumIdentifier] == StimulisMode.Puretone)
	                    {
	                        sizeSGSmooth = (uint) _toneIndex[(int) spectrumIdentifier].Length;
	                    }

	                    _electricalFirmwareTatraFirmware.CalculateSteadyStateGain(sizeSGSmooth, spectrumIdentifier);
	                    statusState = ElectricalFirmwareTatraStatus.SteadyStateGainCalculated;
	                }
	                if (statusState == ElectricalFirmwareTatraStatus.SteadyStateGainCalculated && desiredStatus>ElectricalFirmwareTatraStatus.SteadyStateGainCalculated)
	                 {
	                     // Only this stage uses the tone index the caller passes, so the
	                     // frequency-specific getters can ask for their own frequency subset. The
	                     // later stages always use the stored tone index.
	                     _electricalFirmwareTatraFirmware.CalculateFirmwareOutputLevel(_firmwareInputLevelFinedBFS.vecfunArray[(int)spectrumIdentifier],
	                                                                                   firmwareOutputToneIndex, _stimulus[(int)spectrumIdentifier],
	                                                                                   spectrumIdentifier,ref _firmwareOutputLeveldBFS.vecfunArray[(int)spectrumIdentifier]);
	                    statusState = ElectricalFirmwareTatraStatus.FirmwareOutputLevelCalculated;
	                }
	                if (statusState == ElectricalFirmwareTatraStatus.FirmwareOutputLevelCalculated && desiredStatus>ElectricalFirmwareTatraStatus.FirmwareOutputLevelCalculated)
	                {
	                    _electricalFirmwareTatraOutput.CalculateReceiverInputLevel(_firmwareOutputLeveldBFS.vecfunArray[(int)spectrumIdentifier],
	                                                                               _toneIndex[(int)spectrumIdentifier],
	                                                                               ref _receiverInputLeveldBV.vecfunArray[(int)spectrumIdentifier]);
	                    statusState = ElectricalFirmwareTatraStatus.ReceiverInputCalculated;
	                }
	                if (statusState == ElectricalFirmwareTatraStatus.ReceiverInputCalculated && desiredStatus>ElectricalFirmwareTatraStatus.ReceiverInputCalculated)
	                {
                        _electricalFirmwareTatraOutput.CalculateTransformerOutputLevel(_firmwareOutputLeveldBFS.vecfunArray[(int)spectrumIdentifier],
                                                                                       _toneIndex[(int)spectrumIdentifier],
                                                                                       ref
                                                                                           _transformerOutputLeveldBV.
                                                                                           vecfunArray[
                                                                                               (int)spectrumIdentifier]);
                        statusState = ElectricalFirmwareTatraStatus.TransformerOutputCalculated;
                    }
                    break;
            }
            // The status is written back once, after every stage that was reached has run.
            _status[(int)spectrumIdentifier] = statusState;
		}

		private void LF_Calibrate( ModelElement microphoneOutputLevelForPureToneof1kHzAt85dBV )
		{
			// Maximun status during calibration:
			_status[4] = ( ElectricalFirmwareTatraStatus ) Math.Min( ( int )ElectricalFirmwareTatraStatus.ElectricalInputCalibrated, ( int )_status[4] );

			if ( _status[4] >= ElectricalFirmwareTatraStatus.ElectricalInputCalibrated )
			{
				_status[4] = ElectricalFirmwareTatraStatus.ElectricalInputCalibrating;
				SetMicrophoneOutputLevel( microphoneOutputLevelForPureToneof1kHzAt85dBV, LC_CALIBRATION_STIMULUS_MODE );
				// the below value is only correct assuming the golden microphone is used, 
				// Since the Golden value is norminal to -25 dBV/Pa and the hardware calibaration is set to 85 dBV stimulus, one must take the nominal instread of the actual.

				// steady state analysis with no actual / golden transfer function
				var useCalibration = new ElectricalFirmwareTatraParameter[1];
				useCalibration[0] = new ElectricalFirmwareTatraParameter( ElectricalFirmwareTatraParameterLabel.UseActualMicrophoneCalibration );
				GetParameter( ref useCalibration );
				// The current setting is saved so it can be restored at the end. It is forced to
				// zero while measuring, so the detector sees the uncalibrated path.
				int useCalibrationValue = useCalibration[0].IntScalar;
				useCalibration[0].IntScalar = 0;
				SetParameter( useCalibration );

				double[] detectorLeveldBFS = GetDetectorLevel( SpectrumIdentifier.Electrical );

				// The scaling runs only if the measurement stopped at the fast log mean. Otherwise
				// the status is capped back to ElectricalInputCalibrated.
				if ( _status[4] == ElectricalFirmwareTatraStatus.FastLogMeanCalculated )
				{
					// Scaling of transfer function
					var electricalInputTransfer = new ElectricalFirmwareTatraParameter[1];
					electricalInputTransfer[0] = new ElectricalFirmwareTatraParameter( ElectricalFirmwareTatraParameterLabel.ElectricalInputTransfer );
					uint getStatus = GetParameter( ref electricalInputTransfer );
					if ( getStatus == 1 )
					{
						bool isLookupInterpolated = false;
						var electricalInputTransferVecfun = new Vecfun( _electricalFirmwareTatraInput.GetFrequencyHz.GetLength );
						electricalInputTransfer[0].SetListValueVecfun( _electricalFirmwareTatraInput.GetFrequencyHz, ref electricalInputTransferVecfun, ref isLookupInterpolated );
						// The shift is the measured detector level minus -25. Example: a reading
						// of -20 gives an offset of 5, so the input transfer is lowered by 5 dB at
						// every frequency.
						float offset = ( float ) detectorLeveldBFS[0] - ( -( float ) ( 25 ) );
						electricalInputTransferVecfun.FloatAddValue(electricalInputTransferVecfun.GetLength, 0, -offset);
						var newHybridInputTransferFunction = new double[electricalInputTransferVecfun.GetLength];
						uint retIndex = 0;
						electricalInputTransferVecfun.DoubleGet( ref newHybridInputTransferFunction, electricalInputTransferVecfun.GetLength, 0, ref retIndex );
						CalibrateMicrophoneManual( newHybridInputTransferFunction );
					}
					else
					{
						_status[4] = ( ElectricalFirmwareTatraStatus ) Math.Min( ( int )ElectricalFirmwareTatraStatus.ElectricalInputCalibrated, ( int )_status[4] );
					}
				}
				else
				{
					_status[4] = ( ElectricalFirmwareTatraStatus ) Math.Min( ( int )ElectricalFirmwareTatraStatus.ElectricalInputCalibrated, ( int )_status[4] );
				}

				// Restoring the utilization of calibration data 
				useCalibration[0].IntScalar = useCalibrationValue;
				SetParameter( useCalibration );
			}
			// Every other spectrum is capped to the Electrical spectrum's status, because a
			// changed input transfer invalidates their results too.
			LF_SetMinStatus( _status[4] );
		}

		private void LF_SetMicrophoneOutputLevel(ModelElement[] microphoneOutputLeveldBV, StimulisMode stimulisMode, SpectrumIdentifier spectrumIdentifier )
		{
			// In KeyStat mode the tone index must be allocated first because LF_FindFrequencyIndex
			// fills it but does not create it. Broadband mode keeps no tone index.
			if (stimulisMode == StimulisMode.Puretone)
            {
                _toneIndex[(uint) spectrumIdentifier] = new uint[microphoneOutputLeveldBV.Length];
            }
			else {
                _toneIndex[(uint)spectrumIdentifier] = null;
            }
			bool retValue = LF_CheckFrequency(microphoneOutputLeveldBV, stimulisMode, ref _microphoneOutputLeveldBV.vecfunArray[(uint) spectrumIdentifier], ref _toneIndex[(uint)spectrumIdentifier]);
			// A spectrum still at Constructed or ElectricalInputCalibrated is capped to
			// MicrophoneOutputLevelSet + 1 below, which marks a first set after calibration
			// without leaving a calibrated state.
			if ( retValue && _status[( int )spectrumIdentifier] >= ElectricalFirmwareTatraStatus.MicrophoneOutputLevelSet )
			{
				_status[( int )spectrumIdentifier] = ElectricalFirmwareTatraStatus.MicrophoneOutputLevelSet;
				if ( _status[( int )spectrumIdentifier] > ElectricalFirmwareTatraStatus.MicrophoneOutputLevelSet )
				{
					// note: electricalInput->fineFrequencyHz determines the frequency resolution of the model, so this must be set before calc 4
					_status[( int )spectrumIdentifier] = ( ElectricalFirmwareTatraStatus ) Math.Min( ( int )_status[( int )spectrumIdentifier], ( int )ElectricalFirmwareTatraStatus.FirmwareInputLevelCalculated - 1 );
				}
				else
				{
					if ( stimulisMode == StimulisMode.Puretone )
					{
						_status[( int )spectrumIdentifier] = ElectricalFirmwareTatraStatus.ElectricalInputCalibrating;
					}
					else
					{
						_status[( int )spectrumIdentifier] = ElectricalFirmwareTatraStatus.Constructed;
					}
				}
				// The stimulus mode is stored only when the level was accepted, because later
				// stages read it per spectrum.
				_stimulus[( int )spectrumIdentifier] = stimulisMode;
			}
			else
			{
				_status[( int )spectrumIdentifier] = ( ElectricalFirmwareTatraStatus ) Math.Min( ( int )ElectricalFirmwareTatraStatus.MicrophoneOutputLevelSet + 1, ( int )_status[( int )spectrumIdentifier] );
			}
		}

		private bool LF_CheckFrequency(ModelElement[] microphoneOutputLeveldBV, StimulisMode StimulisMode, ref Vecfun microphoneOutputLeveldBVvec, ref uint[] toneIndex )
		{
			bool retValue = true;
			Vecfun inputFrequencyHz = LF_ConvertModelElementKeyToVecfun(microphoneOutputLeveldBV);
			// check Frequency
			if ( StimulisMode == StimulisMode.Broadband )
			{
				retValue = _electricalFirmwareTatraInput.CheckFrequencyHz(inputFrequencyHz, StimulisMode);
				// so need to sort output accordingly
				microphoneOutputLeveldBVvec = LF_ConvertModelElementValueToVecfun(microphoneOutputLeveldBV);
				toneIndex = null;
			}
			// find index
			else
			{
				// This stops at the first frequency that is not on the input grid and returns
				// false, so the remaining tone index entries stay zero.
				retValue = LF_FindFrequencyIndex(inputFrequencyHz, ref toneIndex);

				// so need to sort output accordingly
				microphoneOutputLeveldBVvec = LF_ConvertModelElementValueToVecfun(microphoneOutputLeveldBV);
			}
			return retValue;
		}

		private bool LF_FindFrequencyIndex( Vecfun frequencyHz, ref uint[] toneIndex )
		{
			uint index = 0;
			uint indexInternal = 0;
			bool found = true;
			// must be from electricalFirmware, not overall getFrequencyHz

			for ( ; index < frequencyHz.GetLength && found != false; index++ )
			{
				// Frequencies are looked up on the electrical input grid, so keys must match that
				// grid.
				found = _electricalFirmwareTatraInput.getFrequencyIndex( frequencyHz.array[index], ref indexInternal );
				toneIndex[index] = indexInternal;
			}
			return found;
		}
		private bool LF_FindFrequencyIndex( double[] frequencyHz, out uint[] toneIndex )
		{
			uint index = 0;
			uint indexInternal = 0;
			bool found = true;
			toneIndex = new uint[frequencyHz.Length];
			// must be from electricalFirmware, not overall getFrequencyHz

			for ( ; index < frequencyHz.Length && found != false; index++ )
			{
				found = _electricalFirmwareTatraInput.getFrequencyIndex( ( float )frequencyHz[index], ref indexInternal );
				toneIndex[index] = indexInternal;
			}
			return found;
		}

		private Vecfun LF_ConvertModelElementToVecfun( ModelElement[] input, out Vecfun keyHz )
		{
			keyHz = new Vecfun( ( uint )input.Length );
			var values = new Vecfun( ( uint )input.Length );
			for ( uint i = 0; i < input.Length; i++ )
			{
				keyHz.FloatSetValue( input[i].Key, i );
				values.FloatSetValue( ( float )input[i].Value, i );
			}
			return values;
		}
		private Vecfun LF_ConvertModelElementKeyToVecfun( ModelElement[] input )
		{
			var keys = new Vecfun( ( uint )input.Length );
			for ( uint i = 0; i < input.Length; i++ )
			{
				keys.FloatSetValue( input[i].Key, i );
			}
			return keys;
		}
		private Vecfun LF_ConvertModelElementValueToVecfun( ModelElement[] input )
		{
			var values = new Vecfun( ( uint )input.Length );
			for ( uint i = 0; i < input.Length; i++ )
			{
				values.FloatSetValue( ( float )input[i].Value, i );
			}
			return values;
		}
		private ModelElement[] LF_ConvertVecfunToModelElement( double[] freqHz, Vecfun valuedB )
		{
			var output = new ModelElement[freqHz.Length];
			for ( uint i = 0; i < freqHz.Length; i++ )
			{
				// The Hz keys are truncated to int, so fractional frequencies lose their fraction.
				output[i].Key = ( int )freqHz[i];
				output[i].Value = valuedB.array[i];
			}
			return output;
		}

		private ModelElement[] LF_ConvertVecfunToModelElement( Vecfun keyHz, uint[] toneIndex, Vecfun valuedB )
		{
			ModelElement[] output = null;
			if ( toneIndex != null )
			{
				output = new ModelElement[toneIndex.Length];
				for ( uint i = 0; i < toneIndex.Length; i++ )
				{
					output[i].Key = ( int )keyHz.array[toneIndex[i]];
					// The value index here is the position in the tone list, not the tone's grid
					// index. The values are therefore assumed to be stored compactly in tone
					// order.
					output[i].Value = valuedB.array[i];
				}
			}
			else
			{
				output = new ModelElement[valuedB.GetLength];
				for ( uint i = 0; i < valuedB.GetLength; i++ )
				{
					output[i].Key = ( int )keyHz.array[i];
					output[i].Value = valuedB.array[i];
				}
			}
			return output;
		}
		private ModelElement[] LF_ConvertSpecificVecfunToModelElement( Vecfun keyHz, uint[] toneIndex, Vecfun valuedB )
		{
			ModelElement[] output = null;
			if ( toneIndex != null )
			{
				output = new ModelElement[toneIndex.Length];
				for ( uint i = 0; i < toneIndex.Length; i++ )
				{
					output[i].Key = ( int )keyHz.array[toneIndex[i]];
					// This differs from the method above in that values are read at the grid
					// index. It returns null when no index is given.
					output[i].Value = valuedB.array[toneIndex[i]];
				}
			}
			return output;
		}

		private void LF_SetMinStatus( ElectricalFirmwareTatraStatus minStatus )
		{
			uint i;
			for (i = 0; i < _status.Length; i++ )
			{
				// This only lowers statuses, so spectra already behind the given stage keep their
				// status.
				_status[i] = ( ElectricalFirmwareTatraStatus ) Math.Min( ( int )_status[i], ( int )minStatus );
			}
		}
		private void LF_SetStatus( ElectricalFirmwareTatraStatus newStatus )
		{
			uint i;
			for (i = 0; i < _status.Length; i++ )
			{
				_status[i] = newStatus;
			}
		}

		//This method estimates a new microphone output level given a detector level which has created by a pure single-tone stimulus,
		//e.g. when performing a keystat measurement.
		//A dB offset will be added to each detector level { determined at the CFFn frequencies} and then linearly interpolated according to which frequencies are used at the electricalInput frequencyHz.
		//This new oustput level might however not create the exact detector level and must therfore be satisfied using an itaritive process.
		private ModelElement[] LF_EstimatePureToneMicrophoneLevel( double[] detectorLeveldBFS )
		{
			// I. Construct the input.
			// Using the detector level determined at the center frequencies with the keystat signal. The scaling of dB values have been computed accounting for frequency subsetting.
			Vecfun detectorCFF = _electricalFirmwareTatraFirmware.GetCenterChannelFrequencyHz; // CFn
			// The detector offset starts at zero, so the first KeyStat pass measures the detector
			// at the centre frequencies with 0 dBV tones.
			var detectorOffsetCenter = new Vecfun( detectorCFF.GetLength ); // 1: Determining the deviation from expected
			ModelElement[] toneAdaptation = LF_ConvertVecfunToModelElement( detectorCFF, ( uint[] )null, detectorOffsetCenter );
			// 2: Adding the deviation, might not create precisely the desired detector level but this required iterative processing
			SetMicrophoneOutputLevel( toneAdaptation, StimulisMode.Puretone );
			double[] detectorLevelActualKeyStat = GetDetectorLevel( SpectrumIdentifier.Electrical );
			for ( uint i = 0; i < detectorOffsetCenter.GetLength; i++ )
			{
				// A measured detector level of -40 for a desired -30 makes that centre tone +10
				// dBV. The shift assumes the detector tracks the input one to one in dB.
				detectorOffsetCenter.array[i] += ( float )( detectorLeveldBFS[i] - detectorLevelActualKeyStat[i] );
			}
			// 3: Creating a mircophone vector and interpolating to fit the firmware electrical input tone index.
			Vecfun toneFrequency = _electricalFirmwareTatraInput.GetFrequencyHz;
			var detectorOffsetTone = new Vecfun( toneFrequency.GetLength );
			// The centre-frequency levels are spread linearly onto the input frequency grid before
			// being applied as the final KeyStat microphone level.
			detectorOffsetTone.FloatLinearInterpolate( detectorCFF, detectorOffsetCenter, detectorCFF.GetLength, toneFrequency, toneFrequency.GetLength );
			ModelElement[] toneAdaptationSubset = LF_ConvertVecfunToModelElement( toneFrequency, ( uint[] )null, detectorOffsetTone );

			// II. Adjust the model given the subset band pure tone microphone output level, given which frequencies should be used in keystat mode.
			SetMicrophoneOutputLevel( toneAdaptationSubset, StimulisMode.Puretone );
			// This call is made only so the stored model reflects the final level; its result is
			// not used.
			detectorLevelActualKeyStat = GetDetectorLevel( SpectrumIdentifier.Electrical );
			return toneAdaptationSubset;
		}

		//This method estimates a new microphone output level given a detector level which has created by a broad band stimulus
		//e.g. when performing a window measurement where all frequencies are used. Unfortonalty the volume measurement is equal to the total daturation of the speechnoise being desplayed and thus can yeild to a large dB offset 
		//which cannot be estimated by a simple linear difference between the resulting detector value and the desired. This method will however satisfy this offset using an iterative process.
		#region Iterative Broad Band Estatimation
		private ModelElement[] LF_EstimateBroadBandMicrophoneLevel(double[] detectorLeveldBFS)
		{
			// I. Construct the input.
			// To that desired detector input, which should correspond to desired detector level within tolerance.
			var detectorOffset = new Vecfun((uint)detectorLeveldBFS.Length, detectorLeveldBFS);
			// Adjusting for hearing instrument frequency selection.
			Vecfun detectorOffsetFrequency = _electricalFirmwareTatraFirmware.GetCenterChannelFrequencyHz;// CFn
			Vecfun toneFrequency = _electricalFirmwareTatraInput.GetFrequencyHz;
			var detectorOffsetTone = new Vecfun(toneFrequency.GetLength);
			detectorOffsetTone.FloatLinearInterpolate(detectorOffsetFrequency, detectorOffset, detectorOffsetFrequency.GetLength, toneFrequency, toneFrequency.GetLength);
			// Datection is linear, thus this method does not only use lindb10 through out the evaluation, it performs a one to one translation from power(N) to lindb10, i.g to dB fS in which the end result will be MD, The first translation is thus lindb10(pow(Db)).
			detectorOffsetTone.FloatAddValue(detectorOffsetTone.GetLength, 0, 10 * ( float )Math.Log10(( float )detectorOffsetFrequency.GetLength / ( float )toneFrequency.GetLength));// aplha=10log10(fs/fc) // this is not valid for informations stimuli.
			// Removing the microphone frequency response
			var micCalibration = new Vecfun(detectorOffsetTone.GetLength);
			// With a zero microphone level, the firmware input level that comes back is the input
			// gain alone, so subtracting it on the next step removes the input path response from
			// the estimate.
			_electricalFirmwareTatraInput.CalculateFirmwareInputLevel(micCalibration, null, ref micCalibration);
			// the microphone frequency response can only be evalutated using a continious sweep, however this process can only input a discrete sample.
			detectorOffsetTone.FloatSubtract(detectorOffsetTone.GetLength, detectorOffsetTone, micCalibration);

			//Iteration
			ModelElement[] adaptation = null;
			var detectorCalculatedLeveldBFS = new double[detectorLeveldBFS.Length];
			// Both copies start from the requested per-channel levels and are then replaced by
			// their power form, so the input array itself is left unchanged.
			var detectorAproxLeveldBFS = new Vecfun(detectorOffset);
			var detectorDesiredLeveldBFS = new Vecfun(detectorOffset);
			//Desired Value
			detectorDesiredLeveldBFS.FloatdB10ToPower(detectorDesiredLeveldBFS.GetLength, detectorDesiredLeveldBFS);
			float detectorDesireLeveldBFS = 0;
			detectorDesiredLeveldBFS.FloatSum(detectorDesiredLeveldBFS.GetLength, 0, ref detectorDesireLeveldBFS);
			// The 1e-10 keeps Log10 finite when every desired level converts to zero power; a
			// total of 1 in power becomes 0 dB.
			detectorDesireLeveldBFS = 10 * ( float )Math.Log10(detectorDesireLeveldBFS + 0.0000000001f); // to avoid log(0)
			float closeFitDiff = float.MaxValue;
			uint modelIt = 0;
			uint retVec5Id = 0;
			// Each pass sums the detector levels in power, compares that total in dB with the
			// desired total and shifts every tone by the dB difference; the loop stops after 10
			// passes or once the shift is 0.01 dB or less. Example: desired total -30 dB,
			// calculated total -32 dB gives a +2 dB shift on the next pass.
			while ( modelIt++ < 10 && closeFitDiff > 0.01f )
			{
				adaptation = LF_ConvertVecfunToModelElement(toneFrequency, ( uint[] )null, detectorOffsetTone);
				SetMicrophoneOutputLevel(adaptation, StimulisMode.Broadband);
				// Calculated
				detectorCalculatedLeveldBFS = GetDetectorLevel(SpectrumIdentifier.Electrical);
				detectorAproxLeveldBFS.DoubleSet(detectorCalculatedLeveldBFS, ( uint )detectorCalculatedLeveldBFS.Length, 0, ref retVec5Id);
				detectorAproxLeveldBFS.FloatdB10ToPower(detectorAproxLeveldBFS.GetLength, detectorAproxLeveldBFS);
				closeFitDiff = 0;
				detectorAproxLeveldBFS.FloatSum(detectorAproxLeveldBFS.GetLength, 0, ref closeFitDiff);
				// The sign is flipped here so that adding the desired total on the next line gives
				// desired minus calculated, which is the correction to apply.
				closeFitDiff = -10 * ( float )Math.Log10(closeFitDiff + 0.0000000001f); // to avoid log(0)
				closeFitDiff = closeFitDiff + detectorDesireLeveldBFS;
				detectorOffsetTone.FloatAddValue(detectorOffsetTone.GetLength, 0, closeFitDiff);
			}
			//Exit, strong frequency dependent deviations
			return adaptation;
		}
		#endregion
	}
}

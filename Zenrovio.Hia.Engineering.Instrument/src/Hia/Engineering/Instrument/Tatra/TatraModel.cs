/*
 * Models a hearing instrument's signal chain. It turns a microphone input spectrum in dB SPL into
 * electrical, firmware, detector and acoustic output levels per frequency. The public
 * CalculateResponse, CalculateResponses and CalculateResponsePoint overloads switch on
 * ModelCalculationType and hand the work to private helpers. The helpers convert input levels with
 * the microphone sensitivity, pass them to a per-memory TatraMemoryModel for the firmware stage,
 * and convert the result back with the receiver sensitivity, saturation and plumbing curves from
 * m_ModelData. Memory models are built lazily through CreateMemoryDependentModel, which every
 * helper calls first. Speech spectra, the high-output OCL threshold table and the level-detect
 * offsets are cached in fields, and parameter-change notifications become per-memory model-changed
 * events.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TatraModel : ModelBase 
    {
		/// <summary>
		/// Reference level in dB SPL for the microphone and receiver sensitivity curves.
		/// GetInputStageLevel subtracts it to turn dB SPL into dB V. GetOutputStageLevel,
		/// GetOutputStageGain and GetFirmwareInputToHearingInstrumentOutputLevel add it back to go
		/// from dB V to dB SPL.
		/// </summary>
		private const int MIC_LEVEL_USED_TO_MEASURE_DBV = 74;
		/// <summary>
		/// Sixteen compression channels, numbered 0 to 15. Each channel is reported at one center
		/// frequency and backs the 16-entry arrays below.
		/// </summary>
		private const int NUMBER_OF_CHANNELS = 16;
        private const int NUMBER_OF_DSP_BANDS = 16;
		/// <summary>
		/// Eighty 100 Hz bins from 100 Hz to 8000 Hz. GetAcousticOutput also compares
		/// overallInputLevel against this constant, so there it accepts 80 as a cacheable speech
		/// level.
		/// </summary>
		private const int NUMBER_OF_FREQUENCIES = 80;
		
		/// <summary>
		/// Set to true only once GetHiOutputLevelMinOclThreshold_dbSPL has filled the whole
		/// per-channel table. Nothing in this class sets it back to false, so the expensive probe
		/// runs once per instance.
		/// </summary>
		private bool _HiOutputLevelMinOclThreshold_dbSPL_Valid						= false;
		/// <summary>
		/// Set to true once GetInputToLevelDetectForChannel has filled its offsets. No code in this
		/// class clears it, so later calls always read the stored values.
		/// </summary>
		private bool _InputToLevelDetectCacheValid									= false;

		/// <summary>
		/// Speech spectrum cache. The outer key is the memory index 0 to 4, and the constructor
		/// creates those buckets. The inner key is the overall input level in dB SPL, and each
		/// entry holds the spectrum and the SpectrumIdentifier under which the memory model stored
		/// its microphone levels.
		/// </summary>
		private Dictionary<int, Dictionary<int, CachedSpectrum>> _cachedSpectrums = new Dictionary<int, Dictionary<int, CachedSpectrum>>();
		/// <summary>
		/// For each memory, the cached input levels in insertion order. GetAcousticOutput dequeues
		/// the oldest level to evict it when a memory already holds four entries, which keeps this
		/// queue and the dictionary above in step.
		/// </summary>
		private Dictionary<int, Queue<int>> _cachedSpectrumExpirationQueue = new Dictionary<int, Queue<int>>();
		/// <summary>
		/// Memory models keyed by memory index. CreateMemoryDependentModel is the only method that
		/// adds to it, and entries are never removed here.
		/// </summary>
		private Dictionary<int, TatraMemoryModel> _MemoryModelSet = new Dictionary<int, TatraMemoryModel>();
		/// <summary>
		/// Memories dumped by DumpModelState when the caller passes no memory numbers.
		/// </summary>
		private readonly static int[] allMemories = new int[] { 0, 1, 2, 3 };

		/// <summary>
		/// Channel center frequencies in Hz, indexed by channel 0 to 15. Only
		/// GetGainAtCompressionThresholdAcousticToDigitalDifference reads this field, to pick its
		/// probe frequency. Other methods build local copies of the same 16 values.
		/// </summary>
		private int[] CHANNEL_CENTER_FREQUENCIES = { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };
		/// <summary>
		/// Per-channel acoustic output in dB SPL, filled by GetHiOutputLevelMinOclThreshold_dbSPL.
		/// The value -1 marks an entry that has not been computed yet.
		/// </summary>
		private double [] _HiOutputLevelMinOclThreshold_dbSPL				= { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
		/// <summary>
		/// Per-channel difference between the 50 dB speech band level and the detector level,
		/// filled by GetInputToLevelDetectForChannel. Every entry stays -1 until that first
		/// computation.
		/// </summary>
		private double[] _InputToLevelDetectCache									= { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
		

		/// <summary>
		/// Creates the speech cache buckets for memories 0 to 4 up front. The dictionary lookups by
		/// memoryIndex in GetAcousticOutput and ClearCachedSpectrumIfValuesAreDifferent can then
		/// index a bucket without checking whether it exists.
		/// </summary>
		public TatraModel()
		{
			_cachedSpectrums.Add(0, new Dictionary<int, CachedSpectrum>());
			_cachedSpectrums.Add(1, new Dictionary<int, CachedSpectrum>());
			_cachedSpectrums.Add(2, new Dictionary<int, CachedSpectrum>());
			_cachedSpectrums.Add(3, new Dictionary<int, CachedSpectrum>());
			_cachedSpectrums.Add(4, new Dictionary<int, CachedSpectrum>());
			

			// The expiration queues match the cache buckets one to one, so each memory tracks the
			// insertion order of its own cached levels.
			_cachedSpectrumExpirationQueue.Add(0, new Queue<int>());
			_cachedSpectrumExpirationQueue.Add(1, new Queue<int>());
			_cachedSpectrumExpirationQueue.Add(2, new Queue<int>());
			_cachedSpectrumExpirationQueue.Add(3, new Queue<int>());
			_cachedSpectrumExpirationQueue.Add(4, new Queue<int>());
			
		}

		/// <summary>
		/// Creates the memory dependent model. "Memory dependent" means that the EFM differs for each memory.
		/// </summary>
		/// <param name="memoryIndex">Index of the memory.</param>
		private TatraMemoryModel CreateMemoryDependentModel(int memoryIndex)
		{
			// Builds the model only on the first request for a memory. Later calls return the
			// stored instance untouched, so the hybrid transfer curves and the calibration are
			// applied once per memory.
			if (!_MemoryModelSet.ContainsKey(memoryIndex))
			{
				// The model goes into the dictionary before it is calibrated, because
				// CalibrateElectricalModelTo85dB reads it back from _MemoryModelSet by index and
				// would throw on a missing key.
				_MemoryModelSet.Add(memoryIndex, new TatraMemoryModel(this, memoryIndex));
				SortedList<int, double> inputXfer = ModelData.GetValueSet(ModelDataComponent.HybridInputTransfer);
				SortedList<int, double> outputXfer = ModelData.GetValueSet(ModelDataComponent.HybridOutputTransfer);
				_MemoryModelSet[memoryIndex].SetHybridInputResponse(inputXfer);
				_MemoryModelSet[memoryIndex].SetHybridOutputResponse(outputXfer);
				// A model that already reports a calibration keeps it. Otherwise it is pinned to
				// the 85 dB SPL at 1 kHz reference point.
				if (!_MemoryModelSet[memoryIndex].EFM_HasBeenCalibrated())
				{
					CalibrateElectricalModelTo85dB(memoryIndex);
				}
			}

			return _MemoryModelSet[memoryIndex];
		}
		
		internal void CalibrateElectricalModelTo85dB(int memoryIndex)
		{
			// Turns 85 dB SPL at 1 kHz into the electrical level the microphone delivers.
			// GetInputStageGain returns sensitivity minus 74, so a sensitivity of -40 dB V gives a
			// calibration point of 85 + (-40 - 74) = -29 at key 1000.
			double inputStageGain = GetInputStageGain(1000);
			double calibrationLevelReceiverInput = 85 + inputStageGain;

			ModelElement calibrationPoint = new ModelElement();
			calibrationPoint.Key = 1000;
			calibrationPoint.Value = calibrationLevelReceiverInput;

			_MemoryModelSet[memoryIndex].EFM_CalibrateMicrophone(calibrationPoint);
		}

		public void CalibrateElectricalModel(int memoryIndex, double[] microphoneLevelreM25)
		{
			// Makes sure the model exists first, which may already run the automatic 85 dB
			// calibration. The caller's microphone calibration array then replaces it. Assigning
			// before creation would fail on the missing dictionary key.
			CreateMemoryDependentModel(memoryIndex);
			_MemoryModelSet[memoryIndex].EFM_MicrophoneResponseCalibration = microphoneLevelreM25;
		}
		
		internal int NumberOfChannels
		{
			get { return NUMBER_OF_CHANNELS; }
		}

		internal int NumberOfDspBands
		{
			get { return NUMBER_OF_DSP_BANDS; }
		}

		internal EngineeringInstrument Instrument
		{
			get { return m_engineeringInstrument; }
		}

		#region IModel Members

		public override void ParameterHasChanged(MemoryTypeID memoryTypeID, ParamIdentifier paramId)
		{
			// Only parameters listed in ModelChangedEventIsNeeded raise an event. Writes to any
			// other parameter leave listeners untouched.
			if (ModelChangedEventIsNeeded(paramId))
			{
				RaiseModelChangedEvent(memoryTypeID);
			}
		}

		public override void ParametersHaveChanged(MemoryTypeID memoryTypeID, ParameterStates paramStates)
		{
			// A batch raises at most one event. The loop stops at the first parameter that affects
			// the model, however many more such parameters follow.
			foreach (ParameterState state in paramStates)
			{
				if (ModelChangedEventIsNeeded(state.ParamIdentifier))
				{
					RaiseModelChangedEvent(memoryTypeID);
					break;
				}
			}
		}

		private bool ModelChangedEventIsNeeded(ParamIdentifier paramId)
		{
			// Lists the parameters whose change triggers a model-changed event. Adding a parameter
			// here is what makes edits to it reach listeners, and every other parameter falls
			// through to false.
			switch(paramId)
			{
				case ParamIdentifier.INPUT_BITES_TO_DBSPL_LUT:
				case ParamIdentifier.HEARING_LOSS_TOTAL_MAX_INTERNAL_AID_OUTPUT:
				case ParamIdentifier.HEARING_LOSS_DIGITAL_MAX_INTERNAL_AID_OUTPUT:
				case ParamIdentifier.INT_AID_ELEC_POST_WDRC_LIMITER_LEVEL_CHANNEL_MEM:
				case ParamIdentifier.INT_AID_ELEC_POST_WDRC_LIMITER_LEVEL_OFFSET_CHANNEL_MEM:
				case ParamIdentifier.INT_AID_ELEC_POST_WDRC_PEAK_CLIP_DBFS_ANY_CHANNEL:
				case ParamIdentifier.INT_AID_ELEC_POST_WDRC_PEAK_CLIP_DBFS_ANY_CHANNEL_OFFSET:
				case ParamIdentifier.HEARING_LOSS_COMPRESSION_ACTIVE_CHANNELS_MEM:
				case ParamIdentifier.INT_AID_ELEC_VC_GAIN_0_80_CG:
				case ParamIdentifier.INT_AID_ELEC_POST_WDRC_FINAL_INPUT_VECTOR:
				case ParamIdentifier.INT_AID_ELEC_TOPAZ_CHANNEL_FINAL_INPUT_VECTOR_MEM:
				case ParamIdentifier.INT_AID_ELEC_TOPAZ_CHANNEL_TIME_CONSTANT_MEM:
				case ParamIdentifier.HIGH_LEVEL_NOISE_LIMITER_LEVEL_DBFS:
				case ParamIdentifier.HIGH_LEVEL_NOISE_LIMITER_OFFSET_DB:
				case ParamIdentifier.HEARING_LOSS_HIGH_LEVEL_NOISE_LIMITER_ENABLE:
				case ParamIdentifier.OCL_BYPASS_ENABLE:
					return true;
				default:
	                return false;
			}
		}

		private void RaiseModelChangedEvent(MemoryTypeID memoryTypeID)
		{
			// A value of -1 means no slot. Memories A to D, phone and telecoil map to slots 0 to
			// 5, and FittingRam shares slot 0 with MEMORY_A.
			int memoryNumber = -1;
			switch (memoryTypeID)
			{
				case MemoryTypeID.FittingRam:
				case MemoryTypeID.MEMORY_A:
					memoryNumber = 0;
					break;
				
				case MemoryTypeID.MEMORY_B:
					memoryNumber = 1;
					break;

				case MemoryTypeID.MEMORY_C:
					memoryNumber = 2;
					break;

				case MemoryTypeID.MEMORY_D:
					memoryNumber = 3;
					break;

				case MemoryTypeID.MEMORY_PHONE:
					memoryNumber = 4;
					break;

				case MemoryTypeID.MEMORY_TELECOIL:
					memoryNumber = 5;
					break;

				case MemoryTypeID.COMMON:
					// int.MaxValue marks COMMON, which affects every memory, so the branch below
					// raises the event for all six slots in turn.
					memoryNumber = int.MaxValue;
					break;

				// Any memory type not listed keeps memoryNumber at -1, so no event is raised for
				// it.
				default:
					break;
			}

			if (memoryNumber > -1)
			{
				if(memoryNumber == int.MaxValue)
				{
					OnModelChanged(0);
					OnModelChanged(1);
					OnModelChanged(2);
					OnModelChanged(3);
					OnModelChanged(4);
					OnModelChanged(5);
				}
				else
				{
					OnModelChanged(memoryNumber);
				}
			}
		}

		#endregion

		public override void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements)
		{
			throw new NotImplementedException();
		}

		public override void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements, double fakeVCOffset)
		{
			throw new NotImplementedException();
		}

		public override void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int frequency, double inputLevel, ref ModelElement[] elements)
		{
			throw new NotImplementedException();
		}

		public override double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, double inputLevel)
		{
			throw new NotImplementedException();
		}

		public override double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, int frequency, double inputLevel)
		{
			throw new NotImplementedException();
		}

		public override SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double> inputCurve)
		{
			SortedList<int, double> outputCurve = new SortedList<int, double>();

			// Adapter for the array-based overload. It copies the sorted keys and values into
			// ModelElement pairs in ascending frequency order, then copies the result back.
			// SortedList.Add throws if the result repeats a frequency.
			ModelElement[] inputCurveWithFrequencies = new ModelElement[inputCurve.Count];
			for (int i = 0; i < inputCurve.Count; i++)
			{
				inputCurveWithFrequencies[i].Key = inputCurve.Keys[i];
				inputCurveWithFrequencies[i].Value = inputCurve.Values[i];
			}

			ModelElement[] outputCurveWithFrequencies = this.CalculateResponse(calculationType, stimulusMode, memoryIndex, inputCurveWithFrequencies);

			for (int i = 0; i < outputCurveWithFrequencies.Length; i++)
			{
				outputCurve.Add(outputCurveWithFrequencies[i].Key, outputCurveWithFrequencies[i].Value);
			}

			return outputCurve;
		}

		/// <summary>
		/// Same adapter as the overload above, but it forwards the overall level and the cache flag
		/// to the AcousticOutput-only array overload, so any other calculation type throws there.
		/// </summary>
		public override SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double> inputCurve, int overallInputLevel, bool cacheResult = true)
		{
			SortedList<int, double> outputCurve = new SortedList<int, double>();

			ModelElement[] inputCurveWithFrequencies = new ModelElement[inputCurve.Count];
			for (int i = 0; i < inputCurve.Count; i++)
			{
				inputCurveWithFrequencies[i].Key = inputCurve.Keys[i];
				inputCurveWithFrequencies[i].Value = inputCurve.Values[i];
			}

			ModelElement[] outputCurveWithFrequencies = this.CalculateResponse(calculationType, stimulusMode, memoryIndex, inputCurveWithFrequencies, overallInputLevel, cacheResult);

			// The copy-back loop runs over the input count, so the result must have at least as
			// many points as the input curve.
			for (int i = 0; i < inputCurve.Count; i++)
			{
				outputCurve.Add(outputCurveWithFrequencies[i].Key, outputCurveWithFrequencies[i].Value);
			}

			return outputCurve;
		}

		public override SortedList<int, double>[] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double>[] inputCurves)
		{
			throw new NotImplementedException();
		}

		public override void CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, double[] inputCurves1, double[] inputCurves2, out ModelElement[] outputCurves1, out ModelElement[] outputCurves2)
		{
			// Only MicrophonePlusElectricalInputGain is handled here. Both arrays go straight to
			// GetMicrophoneOutputAndReceiverInput, and every other type throws ArgumentException.
			if (calculationType == ModelCalculationType.MicrophonePlusElectricalInputGain)
			{
				this.GetMicrophoneOutputAndReceiverInput(stimulusMode, memoryIndex, inputCurves1, inputCurves2, out outputCurves1, out outputCurves2);
				return;
			}

			throw new ArgumentException("Unsupported or unrecognized ModelCalculationType");
		}

        public override ModelElement[] CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[] inputs)
		{
			ModelElement[] components = null;
            TatraMemoryModel model = null;

			// Each handled case fills components with one level or gain per point. The shape of
			// the result depends on the case: the detector cases return 16 channel points,
			// DigitalOutputToHearingInstrumentOutputGain returns 80 bins, and the others follow
			// the inputs.
			switch (calculationType)
			{
				// Runs the acoustic pipeline without the speech cache; see the four-argument
				// GetAcousticOutput for the stages.
				case ModelCalculationType.AcousticOutput:
					components = GetAcousticOutput(memoryIndex, stimulusMode, inputs);
					break;
				case ModelCalculationType.DigitalOutputToHearingInstrumentOutputGain:
					double[] dataDigitalOutputToHearingInstrumentOutputGain = GetDigitalOutputToHearingInstrumentOutputGain(memoryIndex);
					// Ignores inputs and returns all 80 bins. Index i becomes key (i + 1) * 100,
					// so index 0 is 100 Hz and index 79 is 8000 Hz.
					components = new ModelElement[NUMBER_OF_FREQUENCIES];
					for (int i = 0; i < dataDigitalOutputToHearingInstrumentOutputGain.Length; i++)
					{
						components[i].Key = (i + 1) * 100;
						components[i].Value = dataDigitalOutputToHearingInstrumentOutputGain[i];
					}
					break;

				case ModelCalculationType.ReceiverInputLevel:
					components = this.GetInputStageLevel(inputs);
					break;
				case ModelCalculationType.OutputStageLevel:
					components = this.GetOutputStageLevel(inputs);
					break;
				case ModelCalculationType.InputToLevelDetect:
					components = this.GetInputToLevelDetect(memoryIndex, inputs, stimulusMode);
					break;
		        case ModelCalculationType.ElectricalInputGain:
			        model = CreateMemoryDependentModel(memoryIndex);
			        // Always evaluated in static mode, whatever stimulusMode the caller passed.
			        // The inputs go to the memory model unconverted.
			        components = model.EFM_GetFirmwareInputLevel(StimulisMode.Static, inputs);
		            break;
				case ModelCalculationType.HearingLossCompensation:
				case ModelCalculationType.MicrophonePlusElectricalInputGain:
				case ModelCalculationType.SystemAnalogGainWithoutSaturation:
					throw new NotImplementedException("This ModelCalculationType does not return a response. Call  CalculateResponsePoint instead.");
				
				case ModelCalculationType.FeedbackRemoval:
				case ModelCalculationType.DevicePlusDemoMicPlusPlumbingGain:
				case ModelCalculationType.DevicePlusDemoMicPlusPlumbingGainMOCLAttenuation:
				case ModelCalculationType.DevicePlusDemoMicPlusPlumbingGainMOCLEffect:
				case ModelCalculationType.DevicePlusDemoMicPlusPlumbingGainTransientKneePointCompression:
				case ModelCalculationType.DevicePlusDemoMicPlusPlumbingGainSaturation:
				case ModelCalculationType.DevicePlusDemoMicPlusPlumbingGainWithoutSaturation:
				case ModelCalculationType.DevicePlusDemoMicPlusPlumbingGainWithoutSaturationWithoutSpecialCalibration:
				case ModelCalculationType.DevicePlusDemoMicPlusPlumbingGainWithoutSaturationWithoutSpecialCalibrationMinLevel:
				case ModelCalculationType.AudioaccessoryGain:
				case ModelCalculationType.KernelPlusDemoMicGainFreezeTransientOutput:
				case ModelCalculationType.SystemAnalogGainWithoutSaturationWithoutSpecialCalibration:
				case ModelCalculationType.SystemAnalogGainWithoutSaturationWithoutSpecialCalibrationWithoutATD:
				case ModelCalculationType.WidramicDspAndGain:
					throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture,"The {0} acoustic translation is not implemented yet.",calculationType.ToString()));

				case ModelCalculationType.DigitalStageGainForSpeechAcousticTranslation:
					components = GetDigitalStageGainForSpeechAcousticTranslation(stimulusMode, memoryIndex, inputs);
					break;

				case ModelCalculationType.ElectricalInputToLevelDetectGainForSpeechAcousticTranslation:
					components = GetElectricalFirmwareInputToDetectorLevel(stimulusMode, memoryIndex, inputs);
					break;

				case ModelCalculationType.FirmwareInputToHearingInstrumentOutputLevel:
					components = GetFirmwareInputToHearingInstrumentOutputLevel(stimulusMode, memoryIndex, inputs);
					break;

                case ModelCalculationType.TransientAttackRelease:
                    model = CreateMemoryDependentModel(memoryIndex);
		            // Returns the memory model's receiver input level in the caller's stimulus
		            // mode. Unlike AcousticOutput, the inputs go in without the dB SPL to dB V
		            // conversion.
		            components = model.EFM_GetReceiverInputLevel(stimulusMode, inputs);
					break;
				case ModelCalculationType.InputStageGain:
				case ModelCalculationType.OutputStageGain:
					throw new NotImplementedException("This modeling function is not implemented because it is not found to be in use.");

				case ModelCalculationType.SystemAnalogGainWithoutSaturationForPhysicalGain:
					throw new EngineeringException("JD: Let me know if you are using this. It's not implemented correctly, but I'm not going to fix it unless it's needed");
				
				case ModelCalculationType.MicrophonePlusElectricalGain:
					components = GetMicrophonePlusElectricalGain(memoryIndex, inputs);
					break;
				
				case ModelCalculationType.ElectricalInputGainForSpeechAcousticTranslation:
					components = GetElectricalInputToLevelDetectGainForSpeechAcousticTranslation(stimulusMode, memoryIndex, inputs);
					break;

				default:
					throw new ArgumentException("Unsupported or unrecognized ModelCalculationType");
			}

			return components;
		}

		private ModelElement[] GetInputToLevelDetect(int memoryIndex, ModelElement[] inputs, StimulisMode mode)
		{
			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);
			int[] channelCenterFrequencies = { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };
			ModelElement[] outputs = new ModelElement[NUMBER_OF_CHANNELS];
			ModelElement[] inputStageLevels = GetInputStageLevel(inputs);
			// Detector levels for the electrical input curve. The array holds either one level per
			// channel or one per 100 Hz bin, and the loop below handles both.
			double[] detectLevels = memoryModel.EFM_GetDetectorLevel(mode, inputStageLevels);

			for (int i = 0; i < channelCenterFrequencies.Length; i++)
			{
				outputs[i].Key = channelCenterFrequencies[i];
				// The detect module may return 80 output frequencies instead of 16. In that case the 16 channel
				// center frequencies are mapped onto the 80 frequency bins.
				if(detectLevels.Length == channelCenterFrequencies.Length)
				{
					outputs[i].Value = detectLevels[i];
				}
				else
				{
					// Example for the 80-bin case: 200 Hz reads index 1, 1000 Hz reads index 9,
					// and 7500 Hz reads index 74.
					outputs[i].Value = detectLevels[channelCenterFrequencies[i]/100-1]; // Mapping from 16 channel CFs to 80 bins
				}
			}

			return outputs;
		}

		private ModelElement[] GetMicrophonePlusElectricalGain(int memoryIndex, ModelElement[] inputs)
		{
			ModelElement[] outputs = null;
			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);
			// The input frequencies are used only to look up input stage gains. The inputs' level
			// values are not read.
			int[] freqs = new int[inputs.Length];
			for (int i = 0; i < freqs.Length; i++)
			{
				freqs[i] = inputs[i].Key;
			}
			double[] inputStageGain = GetInputStageGain(freqs);
			outputs = memoryModel.EFM_GetElectricalInputGain();
			for (int i = 0; i < outputs.Length; i++)
			{
				// Gains are added by position to the memory model's electrical input gain, so that
				// array must list the same frequencies in the same order as inputs. A longer
				// memory model array runs past the end of inputStageGain.
				outputs[i].Value = outputs[i].Value + inputStageGain[i];
			}

			return outputs;
		}

		
		/// <summary>
		/// Overload that handles only AcousticOutput and passes the overall level and cache flag
		/// through to the caching GetAcousticOutput. Any other type throws ArgumentException.
		/// </summary>
		public ModelElement[] CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[] inputs, int overallInputLevel, bool cacheResult = true)
		{
			ModelElement[] outputStageLevels = null;

			if (calculationType == ModelCalculationType.AcousticOutput)
			{
				outputStageLevels = GetAcousticOutput(memoryIndex, stimulusMode, inputs, overallInputLevel, cacheResult);
			}
			else
			{
				throw new ArgumentException("This method only supports the ModelCalculationType.AcousticOutput enum.");
			}

			return outputStageLevels;
		}
		
		public override ModelElement[][] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[][] points)
		{
			List<ModelElement[]> outputPointSets = new List<ModelElement[]>();
			foreach (ModelElement[] inputPointSet in points)
			{
				// Each point set goes through the four-argument CalculateResponse on its own. An
				// exception in one set aborts the whole call, and no partial result is returned.
				ModelElement[] outputPointSet = this.CalculateResponse(calculationType, stimulusMode, memoryIndex, inputPointSet);
				outputPointSets.Add(outputPointSet);
			}
			return outputPointSets.ToArray();
		}

		public override ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, ModelElement point)
		{
			// Creating the memory model here ensures it exists and is calibrated before any branch
			// runs.
			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);
			double expected = 0.0;
			ModelElement outputPoint;
			int dataIndex = point.Key;
			
			switch (calculationType)
			{
				// Returns only a value. The Key of the new element stays at its default of 0, so
				// callers keep track of the frequency themselves.
				case ModelCalculationType.SystemAnalogGainWithoutSaturation:
		        case ModelCalculationType.SystemAnalogGainWithoutSaturationForPhysicalGain:
			        expected = GetSystemAnalogGainWithoutSaturation(memoryIndex, dataIndex);
                    outputPoint = new ModelElement();
					outputPoint.Value = expected;
		            break;

				case ModelCalculationType.DigitalOutputToHearingInstrumentOutputGain:
					expected = GetDigitalOutputToHearingInstrumentOutputGain(memoryIndex, dataIndex);
					outputPoint = new ModelElement();
					outputPoint.Value = expected;
					break;

				// Any other type is computed as a one-point curve in static mode, and the single
				// result point is returned with the key the calculation produced.
				default:
					ModelElement[] inputModelElement = new ModelElement[1];
					inputModelElement[0] = point;
					ModelElement[] outputModelElement = this.CalculateResponse(calculationType, StimulisMode.Static, memoryIndex, inputModelElement);
					outputPoint = outputModelElement[0];
					break;
			}

			return outputPoint;
		}

		/// <summary>
		/// This function is like CalculateResponsePoint except that it uses the channel index (0-15) instead of a frequency.
		/// </summary>
		public override ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, int channelIndex)
		{
			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);
			ModelElement[] specialOutputs = null;
			bool callingAPrivateFunction = false;
			double expected = 0.0;
			// Uses the geometric center table, which differs from GetCenterFrequencyFromChannel
			// only for channel 1 (400 Hz rather than 500 Hz). An index outside 0 to 15 throws
			// here, before any calculation runs.
			int dataIndex = GetGeometricCenterFrequencyFromChannel(channelIndex);

			switch (calculationType)
			{
				case ModelCalculationType.DigitalOutputToHearingInstrumentOutputGain:
					expected = GetDigitalOutputToHearingInstrumentOutputGain(memoryIndex, dataIndex);
					specialOutputs = new ModelElement[1];
					specialOutputs[0].Value = expected;
					callingAPrivateFunction = true;
					break;

				case ModelCalculationType.MicrophonePlusElectricalInputGain:
					// Reads the cached 50 dB speech detect offset for this channel. channelIndex
					// indexes the 16-entry cache directly, and the frequency in dataIndex is not
					// used.
					expected = GetInputToLevelDetectForChannel(memoryIndex, channelIndex);
					specialOutputs = new ModelElement[1];
					specialOutputs[0].Value = expected;
					callingAPrivateFunction = true;
					break;

				case ModelCalculationType.HearingLossCompensation:
				case ModelCalculationType.SystemAnalogGainWithoutSaturation:
				case ModelCalculationType.SystemAnalogGainWithoutSaturationForPhysicalGain:
					expected = GetSystemAnalogGainWithoutSaturation(memoryIndex, dataIndex);
					specialOutputs = new ModelElement[1];
					specialOutputs[0].Value = expected;
					callingAPrivateFunction = true;
					break;

				case ModelCalculationType.HiOutputLevelMinOclThreshold:
					// Takes the channel index rather than the frequency, because the threshold
					// table is stored per channel and is filled from the 500 Hz-step centers, not
					// the geometric ones.
					expected = GetHiOutputLevelMinOclThreshold_dbSPL(channelIndex);
					specialOutputs = new ModelElement[1];
					specialOutputs[0].Value = expected;
					callingAPrivateFunction = true;
					break;

				case ModelCalculationType.GainAtCompressionThreshold:
					expected = GetGainAtCompressionThresholdAcousticToDigitalDifference(memoryIndex, channelIndex);
					specialOutputs = new ModelElement[1];
					specialOutputs[0].Value = expected;
					callingAPrivateFunction = true;
					break;
				
				default:
					throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture,"The {0} calculationType is not supported by this method.",calculationType.ToString()));
			}

			if (!callingAPrivateFunction)
			{
				ModelElement[] inputModelElement = new ModelElement[1];
				inputModelElement[0].Key = dataIndex;
				inputModelElement[0].Value = 0.0;
				specialOutputs = this.CalculateResponse(calculationType, StimulisMode.Static, memoryIndex, inputModelElement);
			}
			// The returned element has Key 0, because the cases above set only Value.
			return specialOutputs[0];
		}

		public static int FindClosestCommonFrequency(int frequency)
		{
			// Snaps a frequency to a nearby common value. Inputs are first clamped to 100 to 10000
			// Hz. Three windows then snap to 125, 250 and 750 Hz, and everything else rounds to
			// the nearest 100 Hz.
			int chosenFrequency = 100;
			double dingo = frequency;

			if (frequency < 100)
			{
				dingo = 100;
			}
			else if (frequency > 10000)
			{
				dingo = 10000;
			}

			// Example: 140 Hz falls in the 113 to 163 window and becomes 125. 170 Hz misses the
			// window and rounds to 200, and 60 Hz is clamped to 100 and stays 100.
			if (dingo >= 113 && dingo < 163)
			{
				chosenFrequency = 125;
			}
			else if (dingo >= 225 && dingo < 275)
			{
				chosenFrequency = 250;
			}
			else if (dingo >= 725 && dingo < 775)
			{
				chosenFrequency = 750;
			}
			else
			{
				// Math.Round rounds halves to even by default. So 350 Hz (3.5) gives 400, 450 Hz
				// (4.5) also gives 400, and 480 Hz gives 500.
				double hundreds = dingo / 100;
				double roundedHundreds = Math.Round(hundreds);
				chosenFrequency = (int) roundedHundreds * 100;
			}
			return chosenFrequency;
		}

		#region static functions

		public static int GetCenterFrequencyFromChannel(int channelIndex)
		{
			// Channels 1 to 15 map to 500 Hz steps, so channel 3 gives 1500 Hz and channel 15
			// gives 7500 Hz. Channel 0 is fixed at 200 Hz, and any other index throws.
			if (channelIndex >= 1 && channelIndex <= 15)
			{
				return 500 * (channelIndex);
			}
			if (channelIndex == 0)
			{
				return 200;
			}
			String outMessage = string.Format(CultureInfo.InvariantCulture, "Invalid channel for Tatra firmware: {0} specified to GetCenterFrequencyFromChannel", channelIndex);
			throw new Exception(outMessage);
		}
		/// <summary>
		/// Same mapping as GetCenterFrequencyFromChannel except that channel 1 returns 400 Hz.
		/// Out-of-range channels throw with the same message pattern.
		/// </summary>
		public static int GetGeometricCenterFrequencyFromChannel(int channelIndex)
		{
			switch (channelIndex)
			{
				case 0: return 200;
				case 1: return 400;
				case 2: return 1000;
				case 3: return 1500;
				case 4: return 2000;
				case 5: return 2500;
				case 6: return 3000;
				case 7: return 3500;
				case 8: return 4000;
				case 9: return 4500;
				case 10: return 5000;
				case 11: return 5500;
				case 12: return 6000;
				case 13: return 6500;
				case 14: return 7000;
				case 15: return 7500;
			}
			String outMessage = string.Format(CultureInfo.InvariantCulture, "Invalid channel for Tatra firmware: {0} specified to GetGeometricCenterFrequencyFromChannel", channelIndex);
			throw new Exception(outMessage);
		}
		#endregion

		#region private functions

		/// <summary>
		/// Calculates the acoustic output of the aid for a given input spectrum.
		/// 
		/// 1. Input spectrum at microphone (dB SPL, 100 Hz bands) ("points" in this function)
		///     |
		///   GetInputStageLevel applies mic sensitivity
		///     |
		/// 2. Electrical signal from microphone output (dB V, 100 Hz bands)
		///     |
		///   The embedded firmware model calculates the receiver input level
		///     |
		/// 3. Signal at receiver input (dB V, 100 Hz bands)
		///     |
		///   GetOutputStageLevel applies receiver sensitivity, saturation and plumbing
		///     |
		/// 4. Acoustic output at receiver output / coupler sample port (dB SPL, 100 Hz bands)
		/// </summary>
		public ModelElement[] GetAcousticOutput(int memoryIndex, StimulisMode stimulisMode, ModelElement[] points)
		{
            // The static model data curves are logged on every call while logging is enabled,
            // ahead of the dynamic curves for this calculation.
            if (this.ModelCurveCache.LogEnabled)
            {
                LogStaticModelCurves();
            }

			LogModelCurve("Microphone Input Level", points, "dB SPL", AnalysisBandwidth.f100Hz);// 1 dB SPL is used in this function

            // Step 1 to 2: dB SPL at the microphone becomes dB V at its output, point by point,
            // with the key unchanged.
            ModelElement[] microphoneOutputLeveldBV = GetInputStageLevel(points);// microphoneOutputLeveldBV WILL BE USED IN THIS FUNCTION
            TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);

			ModelElement[] removedPoints;
			LogModelCurve("Electrical Input Level", microphoneOutputLeveldBV, "dB V", AnalysisBandwidth.f100Hz);// 2 dB V is used in this function
			// Only grid frequencies from 100 to 8000 Hz in 100 Hz steps reach the memory model.
			// Other points are kept aside in removedPoints and restored after the firmware stage
			// by interpolation.
			ModelElement[] microphoneOutputLeveldBVSupportedFrequenciesRemoved = RemoveUnsupportedFrequenciesIfNecessary(microphoneOutputLeveldBV, out removedPoints);

			LogFirmwareOutputLevel(0, microphoneOutputLeveldBV, stimulisMode);
	        // The 80-bin detector expansion works only when the curve covers all 80 bins.
	        // Otherwise the electrical levels are logged under the detection label instead.
	        if (this.ModelCurveCache.LogEnabled)
	        {
				// Log a detect level curve but don't use it at this time.
		        if (microphoneOutputLeveldBV.Length == NUMBER_OF_FREQUENCIES)
		        {
			        LogModelCurve("Detection Level", GetDetectorLevels80Freqeuncies(memoryModel, stimulisMode, microphoneOutputLeveldBV), "dB FS",
			                      AnalysisBandwidth.f500Hz);
		        }
		        else
		        {
			        LogModelCurve("Detection Level", microphoneOutputLeveldBV, "Unknown dB SPL", AnalysisBandwidth.f100Hz);
		        }
	        }

			// Step 2 to 3 runs on the reduced curve, so the receiver levels have one point per
			// supported input frequency, in input order.
			ModelElement[] receiverInputLeveldBV = memoryModel.EFM_GetReceiverInputLevel(stimulisMode, microphoneOutputLeveldBVSupportedFrequenciesRemoved);
			LogModelCurve("Receiver Input Level", receiverInputLeveldBV, "dB V", AnalysisBandwidth.f100Hz);// 6 dB V is used in this function.

			// Example: inputs at 100, 125 and 200 Hz send only 100 and 200 Hz to the firmware. The
			// 125 Hz receiver level is then filled in from the 100 and 200 Hz results before the
			// receiver conversion.
			ModelElement[] receiverInputLeveldBVSuppoortedFrequenciesRemoved = AddUnsupportedFrequenciesIfNecessary(receiverInputLeveldBV, removedPoints);

			// Step 3 to 4 applies receiver sensitivity, the optional saturation limit and plumbing
			// to every point, including the interpolated ones.
			ModelElement[] outputStageLevels = GetOutputStageLevel(receiverInputLeveldBVSuppoortedFrequenciesRemoved);
			LogModelCurve("Plumbing Output Level", outputStageLevels, "dB SPL", AnalysisBandwidth.f100Hz);

			return outputStageLevels;
		}

	    private ModelElement[] GetDetectorLevels80Freqeuncies(TatraMemoryModel memoryModel, StimulisMode stimulisMode, ModelElement[] microphoneOutputLeveldBV)
	    {
	        // Expands 16 per-channel detector levels to 80 bins by repetition. 100 and 200 Hz take
	        // channel 0. Channel i from 1 to 15 covers the five bins from 500i - 200 to 500i + 200
	        // Hz, for example 300 to 700 Hz for channel 1. 7800 to 8000 Hz take channel 15.
	        ModelElement[] detectorLevels = new ModelElement[NUMBER_OF_FREQUENCIES];
	        double[] dlArray = memoryModel.EFM_GetDetectorLevel(stimulisMode, microphoneOutputLeveldBV);
	        detectorLevels[0].Key = 100;
	        detectorLevels[0].Value = dlArray[0];
	        detectorLevels[1].Key = 200;
	        detectorLevels[1].Value = dlArray[0];
	        int kv = 200;
	        int index = 1;
	        // index starts at 1 and is incremented before each write, so the 75 inner passes fill
	        // indexes 2 to 76 and leave 77 to 79 for the tail below.
	        for (int i = 1; i < 16; i++)
	        {
	            for (int j = 0; j < 5; j++)
	            {
	                kv = kv + 100;
                    index += 1;
	                detectorLevels[index].Key = kv;
	                detectorLevels[index].Value = dlArray[i];
	            }
	        }
	        detectorLevels[77].Key = 7800;
            detectorLevels[77].Value = dlArray[15];

            detectorLevels[78].Key = 7900;
            detectorLevels[78].Value = dlArray[15];

            detectorLevels[79].Key = 8000;
            detectorLevels[79].Value = dlArray[15];

            return detectorLevels;
	    }

	    public ModelElement[] GetAcousticOutput(int memoryIndex, StimulisMode stimulisMode, ModelElement[] points, int overallInputLevel, bool cacheResult = true)
		{
            if (this.ModelCurveCache.LogEnabled)
            {
                LogStaticModelCurves();
            }

            LogModelCurve("Microphone Input Level", points, "dB SPL", AnalysisBandwidth.f100Hz);// 1 dB SPL is used in this function

            ModelElement[] microphoneOutputLeveldBV = GetInputStageLevel(points);// microphoneOutputLeveldBV WILL BE USED IN THIS FUNCTION
            TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);

			ModelElement[] removedPoints;

			LogModelCurve("Electrical Input Level", microphoneOutputLeveldBV, "dB V", AnalysisBandwidth.f100Hz);// 2 dB V is used in this function
			ModelElement[] microphoneOutputLeveldBVSupportedFrequenciesRemoved = RemoveUnsupportedFrequenciesIfNecessary(microphoneOutputLeveldBV, out removedPoints);
			 
			LogFirmwareOutputLevel(0, microphoneOutputLeveldBV, stimulisMode);
			if (this.ModelCurveCache.LogEnabled)
			{
				// Log a detect level curve but don't use it at this time.
				if (microphoneOutputLeveldBV.Length == NUMBER_OF_FREQUENCIES)
				{
					LogModelCurve("Detection Level", GetDetectorLevels80Freqeuncies(memoryModel, stimulisMode, microphoneOutputLeveldBV), "dB FS", AnalysisBandwidth.f500Hz);
				}
				else
				{
					LogModelCurve("Detection Level", microphoneOutputLeveldBV, "Unknown dB SPL", AnalysisBandwidth.f100Hz);
				}
			}
			ModelElement[] receiverInputLeveldBV;//receiverInputLeveldBV WILL BE USED IN THIS FUNCTION

			// Speech curves are cached per memory and overall input level. A later call with only
			// a few frequencies can then be answered from the spectrum the memory model stored for
			// the full 80-point curve.
			if (stimulisMode == StimulisMode.Speech && cacheResult)
			{
				// Only 50, 65 and 80 dB overall levels can be cached. Other levels skip the cache
				// and must supply all 80 points.
				if (overallInputLevel == 50 || overallInputLevel == 65 || overallInputLevel == NUMBER_OF_FREQUENCIES)
				{
					// A changed spectrum at an already cached level invalidates every cached level
					// of this memory, not just that one.
					ClearCachedSpectrumIfValuesAreDifferent(memoryIndex, points, overallInputLevel);

					if (!_cachedSpectrums[memoryIndex].ContainsKey(overallInputLevel))
					{
						// The throw ensures a new cache entry is built only from a full 80-point
						// spectrum.
						if (points.Length != NUMBER_OF_FREQUENCIES)
						{
							throw new EngineeringException(string.Format(CultureInfo.InvariantCulture, "You must call this method at least once with 80 points for input level {0} to create a cache that will allow you to get < 80 frequencies.", overallInputLevel));
						}
						// At four entries the level cached longest ago is dropped first, removing
						// it from the dictionary and the queue together.
						if (_cachedSpectrums[memoryIndex].Count == 4)
						{
							int key = _cachedSpectrumExpirationQueue[memoryIndex].Dequeue();
							_cachedSpectrums[memoryIndex].Remove(key);
						}
					
						// The identifier is the entry count before this entry is added. The first
						// spectrum cached for a memory gets slot 0, the second gets slot 1, and so
						// on.
						SpectrumIdentifier spectrumIdentifier = (SpectrumIdentifier) _cachedSpectrums[memoryIndex].Count;
						// The memory model stores the full microphone curve under that identifier.
						// The partial-curve branch below later asks for it by the same identifier.
						memoryModel.EFM_SetMicrophoneOutputLevel(microphoneOutputLeveldBV, spectrumIdentifier);
						CachedSpectrum cachedSpectrum = CreateCachedSpectrum(points, spectrumIdentifier);
						_cachedSpectrums[memoryIndex].Add(overallInputLevel, cachedSpectrum);
						_cachedSpectrumExpirationQueue[memoryIndex].Enqueue(overallInputLevel);
					}
				}
				else if (points.Length != NUMBER_OF_FREQUENCIES)
				{
					// Levels other than 50, 65 and 80 are accepted only with all 80 points, since
					// a shorter speech curve could only be served from the cache.
					throw new EngineeringException("Cannot cache speech curve for levels other than 50, 65 or 80. Pass all 80 points.");
				}
			}

			#region modeled after original code

			// A partial speech curve is evaluated against the cached spectrum for this memory and
			// level. An 80-point speech call with caching at the same memory and level must
			// therefore come first, or the dictionary lookup throws.
			if (stimulisMode == StimulisMode.Speech && points.Length != NUMBER_OF_FREQUENCIES)
			{
				double[] klercFrequencies = new double[points.Length];
				for (int i = 0; i < points.Length; i++)
				{
					klercFrequencies[i] = points[i].Key;
				}
				// Only the frequencies are passed. The levels come from the spectrum stored under
				// this identifier, not from points.
				SpectrumIdentifier spectrumIdentifier = _cachedSpectrums[memoryIndex][overallInputLevel].SpectrumIdentifier;
				receiverInputLeveldBV = memoryModel.EFM_GetReceiverInputLevel(klercFrequencies, spectrumIdentifier);
			}
			else
			{
				// Full-spectrum speech and every non-speech curve go through the memory model
				// directly on the reduced microphone curve.
				receiverInputLeveldBV = memoryModel.EFM_GetReceiverInputLevel(stimulisMode, microphoneOutputLeveldBVSupportedFrequenciesRemoved);

                // this is a fudge factor added to speech spectrum near 1 kHz for 110 dB LTASS. This is not a good place for fudge factors, but this has been signed off on by the Zenrovio Audiologists.
                double[] fudgeFactors = new double[] { -4.19, -3.43, -5.16, -4.61, 0.00, -2.37, -2.75, -2.10, -1.63, 0.00, -2.15, -2.40, -3.08, -1.72, 0.00, 0.00, 0.00, 0.00, -1.39, -0.26, -1.42, -1.94, -1.24, -0.02, 0.00, -0.29, -1.19, -0.51, 0.00, 0.00, 0.00, -0.76, -1.35, -1.29, -0.07, -2.63, -3.53, -2.99, -1.50, 0.00, 0.00, -0.23, -1.18, -1.19, 0.00, -0.70, -1.79, -2.20, -1.78, 0.00, -1.70, -2.48, -2.28, -1.16, 0.00, 0.00, 0.00, -0.53, -0.14, 0.00, -1.66, -2.04, -0.85, 0.00, 0.00, -1.61, -3.29, -1.98, -0.05, 0.00, -0.38, -3.12, 0.00, 0.00, 0.00, -2.29, -14.58, -2.69, -2.36, -4.34 };
                // Reads an instrument-control parameter that, with the level test below, selects
                // the fudge-factor correction.
                ParameterWrapper fw = ParameterWrapper.Create(FirmwareData.ParameterValues, MemoryTypeID.INSTRUMENTCONTROL, ParamIdentifier.INT_AID_ELEC_ADAPTIVE_DIR_REFERENCE, 0);
                // The correction applies only when that parameter reads 10 and the overall level
                // is at least 110 dB. Subtracting the negative table entries raises the receiver
                // level; for example, -4.19 in the first bin adds 4.19 dB.
                if (fw != null && Convert.ToInt32(fw.Value) == 10 && overallInputLevel >= 110)
                {
                    // The 80-entry table is matched by position, so this branch relies on the
                    // receiver curve having one point per 100 Hz bin in order.
                    for (int index = 0; index < receiverInputLeveldBV.Length; index++)
                        receiverInputLeveldBV[index].Value -= fudgeFactors[index];
                }

            }

            #endregion modeled after original code

            LogModelCurve("Receiver Input Level", receiverInputLeveldBV, "dB V", AnalysisBandwidth.f100Hz);// 6 dB V is used in this function.

			ModelElement[] receiverInputLeveldBVSuppoortedFrequenciesRemoved = AddUnsupportedFrequenciesIfNecessary(receiverInputLeveldBV, removedPoints);

			ModelElement[] outputStageLevels = GetOutputStageLevel(receiverInputLeveldBVSuppoortedFrequenciesRemoved);
			LogModelCurve("Plumbing Output Level", outputStageLevels, "dB SPL", AnalysisBandwidth.f100Hz);

			return outputStageLevels;
		}

		private void ClearCachedSpectrumIfValuesAreDifferent(int memoryIndex, ModelElement[] points, int overallInputLevel)
		{
			CachedSpectrum savedSpectrum;
			// Nothing to compare when this level has not been cached yet, so the cache is left as
			// it is.
			if (!_cachedSpectrums[memoryIndex].TryGetValue(overallInputLevel, out savedSpectrum))
			{
				return;
			}

			bool spectrumWasChanged = false;
			foreach (ModelElement point in points)
			{
				// Each incoming point is looked up by frequency in the saved spectrum. A
				// difference above 0.01 dB counts as a change, and smaller differences keep the
				// cache.
				if (Math.Abs(savedSpectrum.SpectrumValues[point.Key] - point.Value) > 0.01)
				{
					spectrumWasChanged = true;
					break;
				}
			}

			if (spectrumWasChanged == true)
			{
				// Clears all levels of this memory together with its queue, so the identifiers
				// handed out afterwards start again from slot 0.
				_cachedSpectrums[memoryIndex].Clear();
				_cachedSpectrumExpirationQueue[memoryIndex].Clear();
			}
		}

		private CachedSpectrum CreateCachedSpectrum(ModelElement[] points, SpectrumIdentifier spectrumIdentifer)
		{
			SortedList<int, double> spectrum = new SortedList<int, double>();
			// Copies the points into a frequency-keyed list. A repeated frequency keeps the last
			// value seen.
			foreach (ModelElement point in points)
			{
				spectrum[point.Key] = point.Value;
			}

			return new CachedSpectrum
				   {
						SpectrumValues = spectrum,
						SpectrumIdentifier = spectrumIdentifer
				   };
		}

		/// <summary>
		/// The firmware model only supports frequencies from 100Hz to 8000Hz in 100Hz steps.
		/// This function removes the other frequencies so the rest can be processed by the fw model.
		/// </summary>
		private ModelElement[] RemoveUnsupportedFrequenciesIfNecessary(ModelElement[] points, out ModelElement[] pointsRemoved)
		{
			// The first pass only counts, so both output arrays can be sized exactly. With nothing
			// to remove, the original array is returned and pointsRemoved is empty.
			int removedCount = 0;
			foreach (ModelElement point in points)
			{
				if (!IsSupportedFrequency(point.Key))
				{
					removedCount++;
				}
			}

			pointsRemoved = new ModelElement[removedCount];

			if (removedCount == 0)
			{
				return points;
			}

			ModelElement[] reducedPoints = new ModelElement[points.Length - removedCount];
			int reducedIndexer = 0;
			int removedIndexer = 0;
			// The second pass keeps input order in both arrays, which
			// AddUnsupportedFrequenciesIfNecessary relies on when it merges them back.
			foreach (ModelElement point in points)
			{
				if (!IsSupportedFrequency(point.Key))
				{
					pointsRemoved[removedIndexer].Key = point.Key;
					pointsRemoved[removedIndexer].Value = point.Value;
					removedIndexer++;
				}
				else
				{
					reducedPoints[reducedIndexer].Key = point.Key;
					reducedPoints[reducedIndexer].Value = point.Value;
					reducedIndexer++;
				}
			}

			return reducedPoints;
		}

		private bool IsSupportedFrequency(int frequency)
		{
			// A supported frequency is a multiple of 100 within 100 to 8000 Hz: 1000 passes, while
			// 125, 50 and 8100 fail.
			if (frequency < 100 || frequency > 8000  || frequency % 100 != 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The firmware model only supports frequencies from 100Hz to 8000Hz in 100Hz steps.
		/// This function uses interpolation to add the removed frequencies back where they are needed.
		/// </summary>
		private ModelElement[] AddUnsupportedFrequenciesIfNecessary(ModelElement[] points, ModelElement[] pointsToAddBack)
		{
			// With nothing removed, the firmware curve is returned as is and no interpolation
			// runs.
			if (pointsToAddBack.Length == 0)
			{
				return points;
			}

			ModelElement[] length100HzSpectrum = new ModelElement[points.Length + pointsToAddBack.Length];
			int indexer = 0;
			int pointsToAddBackIndexer = 0;
			for (int i = 0; i < points.Length; i++)
			{
				// Inserts the next removed point just before the first kept point with a higher
				// frequency. Both arrays must be in ascending frequency order for this merge to
				// put points in the right place.
				if (pointsToAddBackIndexer < pointsToAddBack.Length && points[i].Key >  pointsToAddBack[pointsToAddBackIndexer].Key)
				{
					// Found a point to add back
					length100HzSpectrum[indexer] = pointsToAddBack[pointsToAddBackIndexer];

					// Interpolates between the kept neighbors below and above. A removed 125 Hz
					// point between 100 and 200 Hz gets the 100 Hz level plus a quarter of the
					// step to the 200 Hz level.
					int below = i - 1;
					int above = i;
					// A removed point below the first kept point has no lower neighbor. The first
					// two kept points are used instead and the line is extended downward, which
					// needs at least two kept points.
					if (below < 0)
					{ // Handle the case where the lower bound point is off the bottom of our array to interpolate
						++below;
						++above;
					}
					length100HzSpectrum[indexer].Value = InterpolateAt3rdPoint(points[below].Key, points[below].Value, 
						points[above].Key, points[above].Value, pointsToAddBack[pointsToAddBackIndexer].Key);

					indexer++;
					pointsToAddBackIndexer++;
					length100HzSpectrum[indexer++] = points[i];
				}
				else
				{
					length100HzSpectrum[indexer++] = points[i];
				}
			}

			return length100HzSpectrum;
		}

		/// <summary>
		/// Straight-line interpolation, or extrapolation, on a linear frequency axis. With (1000,
		/// 10) and (2000, 20), 1500 gives 15 and 2500 gives 25. Equal frequencies produce an
		/// infinite or NaN slope rather than an exception.
		/// </summary>
		private double InterpolateAt3rdPoint(int firstFrequency, double firstLevel, int secondFrequency, double secondLevel, int thirdFrequency)
		{
			// Determine the slope of the line we are using to interpolate
			double slope = (secondLevel - firstLevel)/(secondFrequency - firstFrequency);
			// Now apply it to the point using point slope form - y = mx + b
			return firstLevel + ((thirdFrequency - firstFrequency)*slope);
		}

		

		public double[] GetInputStageGain(int[] frequencies)
		{
			double[] response = new double[frequencies.Length];

			for (int i = 0; i < frequencies.Length; i++)
			{
				double inputStageSensitivity = m_ModelData.GetValue(ModelDataComponent.InputToBits, frequencies[i]);
				// Microphone sensitivity minus 74 is the gain from dB SPL at the microphone to dB
				// V at its output: a sensitivity of -40 dB V gives -114 dB.
				response[i] = inputStageSensitivity - MIC_LEVEL_USED_TO_MEASURE_DBV;
			}

			return response;
		}

		public double GetInputStageGain(int frequency)
		{
			double inputStageSensitivity = m_ModelData.GetValue(ModelDataComponent.InputToBits, frequency);
			return inputStageSensitivity - MIC_LEVEL_USED_TO_MEASURE_DBV;
		}

		/// <summary>
		/// Converts receiver input levels in dB V to acoustic output in dB SPL point by point,
		/// keeping each input key.
		/// </summary>
		public ModelElement[] GetOutputStageLevel(ModelElement[] inputPoints)
		{
			ModelElement[] points = new ModelElement[inputPoints.Length];
			for (int i = 0; i < inputPoints.Length; i++)
			{
				double frequencySpecificReceiverSensitivity = GetReceiverSensitivityValue(inputPoints[i].Key);
				double saturationLimit = m_ModelData.GetValue(ModelDataComponent.SaturationLevelDbSpl, inputPoints[i].Key);
				// Adds the 74 dB reference back. For example, -30 dB V with a sensitivity of 40
				// gives 84 dB SPL, which a 110 dB saturation limit leaves unchanged before
				// plumbing is added.
				double receiverInput = inputPoints[i].Value + frequencySpecificReceiverSensitivity + MIC_LEVEL_USED_TO_MEASURE_DBV;
				double receiverOutputWithoutPlumbing = Math.Min(receiverInput, saturationLimit);
				double plumbing = 0; // Plumbing is 0 when no plumbing data is present
				if(m_ModelData.Contains(ModelDataComponent.AcousticPlumbing))
				{
					plumbing = m_ModelData.GetValue(ModelDataComponent.AcousticPlumbing, inputPoints[i].Key);
				}

				// The limit to the saturation curve can be switched off in the configuration.
				bool modelLimitedToSaturationCurve = true;
				// Read for every point. Only the exact string False turns the saturation limit
				// off; any other value or a missing key keeps the limit.
				string pathLimitedToSaturationCurve = ConfigurationManager.AppSettings["TopazLimitModelToSaturationCurve"];
				if (pathLimitedToSaturationCurve != null && pathLimitedToSaturationCurve != String.Empty)
				{
					if (pathLimitedToSaturationCurve == "False")
					{
						modelLimitedToSaturationCurve = false;
					}
				}

				if (modelLimitedToSaturationCurve)
				{
					points[i].Value = receiverOutputWithoutPlumbing + plumbing;
				}
				else
				{
					points[i].Value = receiverInput + plumbing;
				}

				points[i].Key = inputPoints[i].Key;
			}
			return points;
		}

		/// <summary>
		/// Same receiver conversion as GetOutputStageLevel but without the saturation limit, so the
		/// result is a gain that does not depend on level.
		/// </summary>
		public double GetOutputStageGain(int frequency)
		{
			double frequencySpecificReceiverSensitivity = GetReceiverSensitivityValue(frequency);
			double sensitivity = frequencySpecificReceiverSensitivity + MIC_LEVEL_USED_TO_MEASURE_DBV;
			double plumbing = 0; // Plumbing is 0 when no plumbing data is present
			if (m_ModelData.Contains(ModelDataComponent.AcousticPlumbing))
			{
				plumbing = m_ModelData.GetValue(ModelDataComponent.AcousticPlumbing, frequency);
			}
			return sensitivity + plumbing;
		}

		/// <summary>
		/// Receiver sensitivity plus the HearClear2 curve when the model data contains one, both
		/// looked up at the same frequency.
		/// </summary>
		private double GetReceiverSensitivityValue(int frequency)
		{
			double frequencySpecificReceiverSensitivity =
				m_ModelData.GetValue(ModelDataComponent.ReceiverSensitivity, frequency);

			frequencySpecificReceiverSensitivity += m_ModelData.Contains(ModelDataComponent.HearClear2)
														? m_ModelData.GetValue(ModelDataComponent.HearClear2, frequency)
														: 0;
			return frequencySpecificReceiverSensitivity;
		}


		private ModelElement[] GetInputStageLevel(ModelElement[] inputPoints)
		{
			
			ModelElement[] points = new ModelElement[inputPoints.Length];
			for (int i = 0; i < inputPoints.Length; i++)
			{
				double inputStageSensitivity = m_ModelData.GetValue(ModelDataComponent.InputToBits, inputPoints[i].Key);
				// Example: 65 dB SPL with an InputToBits value of -40 gives 65 - 40 - 74 = -49 dB
				// V.
				points[i].Value = (inputPoints[i].Value + inputStageSensitivity) - MIC_LEVEL_USED_TO_MEASURE_DBV;
				points[i].Key = inputPoints[i].Key;
			}
			return points;
		}

		/// <summary>
		/// Per-bin gain from digital output to acoustic output: electrical output gain plus output
		/// stage gain.
		/// </summary>
		private double[] GetDigitalOutputToHearingInstrumentOutputGain(int memoryIndex)
		{
			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);

			double[] lookForGain = new double[NUMBER_OF_FREQUENCIES];
			double[] outputStageGain = new double[NUMBER_OF_FREQUENCIES];
			int[] frequencies = new int[] {   100,200,300,400,500,600,700,800,900,1000,1100,1200,1300,1400,1500,1600,1700,1800,1900,2000,2100,2200,2300,2400,
                                              2500,2600,2700,2800,2900,3000,3100,3200,3300,3400,3500,3600,3700,3800,3900,4000,4100,4200,4300,
                                              4400,4500,4600,4700,4800,4900,5000,5100,5200,5300,5400,5500,5600,5700,5800,5900,6000,6100,6200,
                                              6300,6400,6500,6600,6700,6800,6900,7000,7100,7200,7300,7400,7500,7600,7700,7800,7900,8000 
                                          };

			// Paired with the frequency table by position, so the memory model's output gain array
			// must have at least 80 entries ordered from 100 to 8000 Hz.
			ModelElement[] cArrayAdc = memoryModel.EFM_GetElectricalOutputGain();
			for (int count = 0; count < NUMBER_OF_FREQUENCIES; count++)
			{
				outputStageGain[count] = GetOutputStageGain(frequencies[count]);
				lookForGain[count] = cArrayAdc[count].Value + outputStageGain[count];
			}

			return lookForGain;
		}

		private double GetDigitalOutputToHearingInstrumentOutputGain(int memoryIndex, int frequency)
		{
			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);

			ModelElement[] checkFrequency = new ModelElement[1];
			// The frequency is clamped to 100 to 8000 Hz first, so every call reaches one of the
			// two branches below.
			if(frequency < 100)
			{
				frequency = 100;
			}
			if(frequency > 8000)
			{
				frequency = 8000;
			}
			checkFrequency[0].Key = frequency;

			double hwGain = 0;
			double fwGain = 0;
			// Grid frequencies read the firmware gain directly at index frequency / 100 - 1 and
			// the hardware gain at that same frequency.
			if (IsSupportedFrequency(frequency))
			{
				hwGain = GetOutputStageGain(frequency);
				ModelElement[] gainArray = memoryModel.EFM_GetElectricalOutputGain();
				fwGain = gainArray[FrequencyToIndex(frequency)].Value;
			}
			else if(frequency >= 100 && frequency <= 8000)
			{
				// If we can't ask the fw for the gain above or below this frequency we
				// have to interpolate
				int lowerFrequency;
				int upperFrequency;
				// Off-grid frequencies interpolate both gains between the neighboring grid points.
				// For example, 1250 Hz uses 1200 and 1300 Hz and lands halfway between their
				// values.
				GetClosestUpperAndLowerSupportedFrequencies(frequency, out lowerFrequency, out upperFrequency);
				// Interpolate the hwGain
				double gainLower = GetOutputStageGain(lowerFrequency);
				double gainUpper = GetOutputStageGain(upperFrequency);
				hwGain = InterpolateAt3rdPoint(lowerFrequency, gainLower, upperFrequency, gainUpper, frequency);
				// Interpolate the fwGain
				ModelElement[] gainArray = memoryModel.EFM_GetElectricalOutputGain();
				double fwLower = gainArray[FrequencyToIndex(lowerFrequency)].Value;
				double fwUpper = gainArray[FrequencyToIndex(upperFrequency)].Value;
				fwGain = InterpolateAt3rdPoint(lowerFrequency, fwLower, upperFrequency, fwUpper, frequency);
			}

			return hwGain + fwGain;
		}

		private int FrequencyToIndex(int Frequency)
		{
			if(!IsSupportedFrequency(Frequency))
			{
				throw new ArgumentException("Frequency must be 100Hz to 8000Hz in 100Hz increments (one of the 80 supported modeling frequencies)");
			}

			// Maps 100 Hz to index 0 and 8000 Hz to 79; 1000 Hz gives 9. Off-grid frequencies
			// throw.
			return Frequency / 100 - 1;
		}

		private int IndexToFrequency(int Index)
		{
			if(Index < 0 || Index > 79)
			{
				throw new ArgumentException("Frequency must be 100Hz to 8000Hz in 100Hz increments (one of the 80 supported modeling frequencies)");
			}

			// Inverse of FrequencyToIndex: index 9 gives 1000 Hz. Indexes outside 0 to 79 throw.
			return (Index + 1) * 100;
		}

		private void GetClosestUpperAndLowerSupportedFrequencies(int frequency, out int lowerFrequency, out int upperFrequency)
		{
			if(frequency < 100 || frequency > 8000)
			{
				throw new ArgumentException("Frequency must be between 100Hz and 8000Hz");
			}

			// Integer division floors to the 100 Hz grid, so 1250 gives 1200 and 1300. A grid
			// frequency returns itself and the next step up.
			lowerFrequency = 100 * (frequency / 100);
			upperFrequency = lowerFrequency + 100;
		}

		private int[] GetFrequenciesInChannel(int Channel)
		{
			// Channel edges are the TatraCrossover enum values in the order Enum.GetValues returns
			// them, which is ascending by value. They are bracketed by 0 and 8000 Hz, and the cast
			// requires an int-based enum.
			int[] CrossoverArray = (int[]) Enum.GetValues(typeof(TatraCrossover));
			List<int> channelLimits = new List<int>();
			channelLimits.Add(0);
			foreach (int crossoverData in CrossoverArray)
			{
				channelLimits.Add(crossoverData);
			}
			channelLimits.Add(8000);
			// Channel selects the lower edge and Channel + 1 the upper one. A channel past the
			// last crossover throws on the list index.
			int lowFrequency = channelLimits[Channel];
			int highFrequency = channelLimits[Channel+1];
			// A bin belongs to the channel whose upper edge it does not exceed. With edges 750 and
			// 1250 the channel holds 800 to 1200 Hz. An edge of exactly 1000 keeps 1000 Hz in the
			// lower channel and starts the next channel at 1100.
			int startFrequency = ((lowFrequency / 100) * 100) + 100; // Round down to nearest Hundred the LowFrequency + 100 
			int endFrequency = ((highFrequency / 100) * 100); // Round down to nearest Hundred the HighFrequency
			int NumOfFrequencies = ((endFrequency - startFrequency)/100) + 1;
			int[] DataArrayFrequenciesInChannel = new int[NumOfFrequencies];
			
			for(int i = 0; i < DataArrayFrequenciesInChannel.Length; i++)
			{
				DataArrayFrequenciesInChannel[i] = startFrequency + (i * 100);
			}
			return DataArrayFrequenciesInChannel;
		}

		private double GetHiOutputLevelMinOclThreshold_dbSPL(int channel)
		{
			double dataHiOutputLevelMinOclThreshold_dbSPL = -1;

			// After the first complete run, the stored per-channel value is returned without
			// touching the firmware parameters again.
			if (_HiOutputLevelMinOclThreshold_dbSPL_Valid)
			{
				dataHiOutputLevelMinOclThreshold_dbSPL = _HiOutputLevelMinOclThreshold_dbSPL[channel];
			}
			else
			{
				// save current firmware values
				double MasterClipOffset_HL = 0;
				double OCLBypassEnableL   = 0;

				double[] ChanClipEnOrgL  = new double[NUMBER_OF_CHANNELS];
				double[] ChanThreshOrgL  = new double[NUMBER_OF_CHANNELS];
				double[] OutputMaxOrgL   = new double[NUMBER_OF_CHANNELS];
				double[] ChanGainOrgL    = new double[NUMBER_OF_CHANNELS];
				double[] UsefulnessOrgL  = new double[NUMBER_OF_CHANNELS];

				double MaxOutputAdjustOrg = 0;

				// The try/finally writes the saved parameter values back even if modeling throws,
				// because the calculation temporarily rewrites FittingRam parameters in
				// FirmwareData.
				try
				{
					// Save orig firmware values
					MasterClipOffset_HL = FirmwareData.ParameterValues.GetParamValue(Firmware.Memory.MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_POST_WDRC_PEAK_CLIP_DBFS_ANY_CHANNEL_OFFSET, 0);
					OCLBypassEnableL   = FirmwareData.ParameterValues.GetParamValue(Firmware.Memory.MemoryTypeID.FittingRam, ParamIdentifier.OCL_BYPASS_ENABLE, 0);

					for (int i = 0; i < NUMBER_OF_CHANNELS; i++)
					{
						ChanClipEnOrgL[i] = FirmwareData.ParameterValues.GetParamValue(Firmware.Memory.MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_POST_WDRC_LIMITER_LEVEL_CHANNEL_MEM, i);
						ChanThreshOrgL[i] = FirmwareData.ParameterValues.GetParamValue(Firmware.Memory.MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_POST_WDRC_LIMITER_LEVEL_OFFSET_CHANNEL_MEM, i);
						UsefulnessOrgL[i] = FirmwareData.ParameterValues.GetParamValue(Firmware.Memory.MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_TOPAZ_CHANNEL_FINAL_INPUT_VECTOR_MEM, i);
						OutputMaxOrgL[i] = FirmwareData.ParameterValues.GetParamValue(Firmware.Memory.MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_TOPAZ_CHANNEL_TIME_CONSTANT_MEM, i);
						ChanGainOrgL[i] = FirmwareData.ParameterValues.GetParamValue(Firmware.Memory.MemoryTypeID.FittingRam, ParamIdentifier.HIGH_LEVEL_NOISE_LIMITER_LEVEL_DBFS, i);
					}

					MaxOutputAdjustOrg = FirmwareData.ParameterValues.GetParamValue(Firmware.Memory.MemoryTypeID.FittingRam, ParamIdentifier.HIGH_LEVEL_NOISE_LIMITER_OFFSET_DB, 0);
					if(m_FirmwareDefinition.ParamExists(MemoryTypeID.INSTRUMENTCONTROL, ParamIdentifier.INT_AID_ELEC_PHONE_SENSOR_GAIN_DSP, 0))
					{
						MaxOutputAdjustOrg = FirmwareData.ParameterValues.GetParamValue(Firmware.Memory.MemoryTypeID.INSTRUMENTCONTROL, ParamIdentifier.INT_AID_ELEC_PHONE_SENSOR_GAIN_DSP, 0);
					}

					// Setup firmware values to enable this calculation
					FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_POST_WDRC_PEAK_CLIP_DBFS_ANY_CHANNEL_OFFSET, 0, 0);
					FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.OCL_BYPASS_ENABLE, 0, 0);

					// Each channel's limiter level is set to the parameter's minimum, and the
					// other per-channel settings get fixed values. The loud probe below therefore
					// always runs under the same settings.
					double maxOutput = FirmwareData.GetMinValue(MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_POST_WDRC_LIMITER_LEVEL_CHANNEL_MEM, 0);
					for (int i = 0; i < NUMBER_OF_CHANNELS; i++)
					{
						FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_POST_WDRC_LIMITER_LEVEL_CHANNEL_MEM, i, maxOutput);
						FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_TOPAZ_CHANNEL_TIME_CONSTANT_MEM, i, 20.0);
						FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_POST_WDRC_LIMITER_LEVEL_OFFSET_CHANNEL_MEM, i, 20.0);
						FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.HIGH_LEVEL_NOISE_LIMITER_LEVEL_DBFS, i, 1.0);
						FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_TOPAZ_CHANNEL_FINAL_INPUT_VECTOR_MEM, i, 0.0);
					}
					
					FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.HIGH_LEVEL_NOISE_LIMITER_OFFSET_DB, 0, 21.0);
					if (m_FirmwareDefinition.ParamExists(MemoryTypeID.INSTRUMENTCONTROL, ParamIdentifier.INT_AID_ELEC_PHONE_SENSOR_GAIN_DSP, 0))
					{
						FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.INSTRUMENTCONTROL, ParamIdentifier.INT_AID_ELEC_PHONE_SENSOR_GAIN_DSP, 0, 10.0);
					}

					int[] allFrequencies = new int[] { 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 1900, 2000, 2100, 2200, 2300, 2400, 2500,
                                                   2600, 2700, 2800, 2900, 3000, 3100, 3200, 3300, 3400, 3500, 3600, 3700, 3800, 3900, 4000, 4100, 4200, 4300, 4400, 4500, 4600, 4700, 
                                                   4800, 4900, 5000, 5100, 5200, 5300, 5400, 5500, 5600, 5700, 5800, 5900, 6000, 6100, 6200, 6300, 6400, 6500, 6600, 6700, 6800, 6900,
                                                   7000, 7100, 7200, 7300, 7400, 7500, 7600, 7700, 7800, 7900, 8000 };

					// A flat 110 dB SPL input at all 80 bins, modeled in static mode, serves as
					// the loud probe.
					ModelElement[] loudInput = new ModelElement[allFrequencies.Length];
					for (int i = 0; i < loudInput.Length; i++)
					{
						loudInput[i].Key = allFrequencies[i];
						loudInput[i].Value = 110;
					}

					ModelElement[] outputModelElement = this.CalculateResponse((ModelCalculationType.AcousticOutput), StimulisMode.Static, 0, loudInput);

					// Picks the output at each channel's center from GetCenterFrequencyFromChannel
					// (200, 500, 1000 up to 7500 Hz). All of these are grid frequencies, so each
					// is found in the 80-point result.
					for (int i = 0; i < NUMBER_OF_CHANNELS; i++)
					{
						int frequencyForChannel = GetCenterFrequencyFromChannel(i);

						foreach (ModelElement me in outputModelElement)
						{
							if (me.Key == frequencyForChannel)
							{
								_HiOutputLevelMinOclThreshold_dbSPL[i] = me.Value;
								break;
							}
						}
					}

					dataHiOutputLevelMinOclThreshold_dbSPL = _HiOutputLevelMinOclThreshold_dbSPL[channel];
					// The valid flag is set only after the whole table is filled. An exception
					// before this point leaves it false, and the next call recomputes.
					_HiOutputLevelMinOclThreshold_dbSPL_Valid = true;
				}
				finally
				{
					// Restore firmware values
					FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_POST_WDRC_PEAK_CLIP_DBFS_ANY_CHANNEL_OFFSET, 0, MasterClipOffset_HL);
					FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.OCL_BYPASS_ENABLE, 0, OCLBypassEnableL);

					for (int i = 0; i < NUMBER_OF_CHANNELS; i++)
					{
						FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_POST_WDRC_LIMITER_LEVEL_CHANNEL_MEM, i, ChanClipEnOrgL[i]);
						FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.HIGH_LEVEL_NOISE_LIMITER_LEVEL_DBFS, i, ChanGainOrgL[i]);
						FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_POST_WDRC_LIMITER_LEVEL_OFFSET_CHANNEL_MEM, i, ChanThreshOrgL[i]);
						FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_TOPAZ_CHANNEL_TIME_CONSTANT_MEM, i, OutputMaxOrgL[i]);
						FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_TOPAZ_CHANNEL_FINAL_INPUT_VECTOR_MEM, i, UsefulnessOrgL[i]);
					}

					FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FittingRam, ParamIdentifier.HIGH_LEVEL_NOISE_LIMITER_OFFSET_DB, 0, MaxOutputAdjustOrg);
					if (m_FirmwareDefinition.ParamExists(MemoryTypeID.INSTRUMENTCONTROL, ParamIdentifier.INT_AID_ELEC_PHONE_SENSOR_GAIN_DSP, 0))
					{
						FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.INSTRUMENTCONTROL, ParamIdentifier.INT_AID_ELEC_PHONE_SENSOR_GAIN_DSP, 0, MaxOutputAdjustOrg);
					}
				}
			}

			return dataHiOutputLevelMinOclThreshold_dbSPL;
		}

		private double GetInputToLevelDetectForChannel(int memoryIndex, int channelIndex)
		{
			// Filled once. The first call builds a 50 dB speech spectrum, runs it through the
			// input stage and the memory model's detector in speech mode, and stores the channel
			// band level minus the detector level. Later calls read the stored value without
			// consulting memoryIndex.
			if (_InputToLevelDetectCacheValid == false)
			{
				double[] spectrum100HzBands = Get50dBLTASS100HzSpectrum();

				ModelElement[] spectrumInModelElements = new ModelElement[spectrum100HzBands.Length];
				for (int step = 0; step < spectrum100HzBands.Length; step++)
				{
					// Keys run from 100 Hz at step 0 to 8000 Hz at step 79, matching the 80
					// spectrum values.
					spectrumInModelElements[step].Key = IndexToFrequency(step);
					spectrumInModelElements[step].Value = spectrum100HzBands[step];
				}

				double[] spectrum500HzBands = Convert100HzSpectrumTo500Hz16ElementSpectrum(spectrum100HzBands);
				TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);

				ModelElement[] spectrumWithReceiverGain = GetInputStageLevel(spectrumInModelElements);
				double[] spectrumWithDetectorGain = memoryModel.EFM_GetDetectorLevel(StimulisMode.Speech, spectrumWithReceiverGain);

				for (int fpbIndex = 0; fpbIndex < 16; fpbIndex++)
				{
					// Example: a band level of 58 dB with a detector level of 40 stores an offset
					// of 18 for that channel.
					_InputToLevelDetectCache[fpbIndex] = spectrum500HzBands[fpbIndex] - spectrumWithDetectorGain[fpbIndex];
				}
				_InputToLevelDetectCacheValid = true;
			}

			return _InputToLevelDetectCache[channelIndex];
		}

		/// <summary>
		/// Sums the 100 Hz bins of each channel as power. Two bins at 50 dB give 10 * log10(2 *
		/// 10^5) ≈ 53.01 dB.
		/// </summary>
		private double[] Convert100HzSpectrumTo500Hz16ElementSpectrum(double[] speechSpectrumCurve)
		{
			double[] output = new double[16];
			for (int fpbIndex = 0; fpbIndex < output.Length; fpbIndex++)
			{
				double f = 0.0;
				// The channel's bins come from the crossover edges, so each 100 Hz bin counts
				// toward exactly one channel.
				int[] frequencies = GetFrequenciesInChannel(fpbIndex);
				foreach (int frequency in frequencies)
				{
					f += Math.Pow(10, speechSpectrumCurve[FrequencyToIndex(frequency)] / 10);
				}

				output[fpbIndex] = 10 * Math.Log10(f);
			}

			return output;
		}

		/// <summary>
		/// Returns a 100 Hz band spectrum of 50 dB speech from 100Hz to 8000Hz
		/// </summary>
		private double[] Get50dBLTASS100HzSpectrum()
		{
			// Builds the 80 grid frequencies from 100 to 8000 Hz.
			List<int> bands = new List<int>();
			for (int i = 100; i <= 8000; i = i + 100)
			{
				bands.Add(i);
			}
			int[] _100HzBands_microsoftZeroBased100HzTo8000Hz = bands.ToArray();

			// Tabulated speech levels at third-octave frequencies from 63 Hz to 10 kHz. The 100 to
			// 8000 Hz grid lies inside that range, which LinearlyInterpolateCurve requires.
			SortedList<Double, Double> _50dBLTASS = new SortedList<Double, Double>(25);
			_50dBLTASS.Add(63, 38.6);
			_50dBLTASS.Add(80, 43.5);
			_50dBLTASS.Add(100, 55.5);
			_50dBLTASS.Add(125, 56.6);
			_50dBLTASS.Add(160, 57.8);
			_50dBLTASS.Add(200, 58.9);
			_50dBLTASS.Add(250, 59.8);
			_50dBLTASS.Add(315, 60.9);
			_50dBLTASS.Add(400, 62.1);
			_50dBLTASS.Add(500, 62.1);
			_50dBLTASS.Add(630, 60.5);
			_50dBLTASS.Add(800, 56.8);
			_50dBLTASS.Add(1000, 53.7);
			_50dBLTASS.Add(1250, 53.0);
			_50dBLTASS.Add(1600, 52.0);
			_50dBLTASS.Add(2000, 48.7);
			_50dBLTASS.Add(2500, 48.1);
			_50dBLTASS.Add(3150, 46.8);
			_50dBLTASS.Add(4000, 45.6);
			_50dBLTASS.Add(5000, 44.5);
			_50dBLTASS.Add(6300, 44.3);
			_50dBLTASS.Add(8000, 43.7);
			_50dBLTASS.Add(10000, 43.4);

			double[] bandFrequenciesHz = new double[_100HzBands_microsoftZeroBased100HzTo8000Hz.Length];
			for (int i = 0; i < _100HzBands_microsoftZeroBased100HzTo8000Hz.Length; i++)
			{
				bandFrequenciesHz[i] = _100HzBands_microsoftZeroBased100HzTo8000Hz[i];
			}

			// Interpolated on a log-frequency axis. 300 Hz lies between 250 Hz (59.8) and 315 Hz
			// (60.9), at ln(1.2) / ln(1.26) ≈ 0.79 of the way, which gives about 60.67.
			double[] lookForGain = LinearlyInterpolateCurve(_50dBLTASS, bandFrequenciesHz, TatraModel.InterpolationMode.LogarithmicAbscissa);

			// One weight per 100 Hz bin, 80 in all, matched to the grid by position in the loop
			// below.
			double[] classificationWeight = new double[]  {  6.368,   3.368,   1.499,   0.368,  -0.632,  -1.401,  -2.044,  -2.632,  -3.132,  -3.632,  -4.032,  
                                                                -4.432,  -4.775,  -5.060,  -5.346,  -5.632,  -5.882,  -6.132,  -6.382,  -6.632,  -6.832,  -7.032, 
                                                                -7.232,  -7.432,  -7.632,  -7.786,  -7.939,  -8.093,  -8.247,  -8.401,  -8.555,  -8.691,  -8.808,  
                                                                -8.926,  -9.044,  -9.161,  -9.279,  -9.340,  -9.514,  -9.632,  -9.732,  -9.832,  -9.932, -10.032, 
                                                                -10.132, -10.232, -10.332, -10.432, -10.532, -10.632, -10.709, -10.786, -10.862, -10.939, -11.016, 
                                                                -11.093, -11.170, -11.247, -11.324, -11.401, -11.478, -11.555, -11.632, -11.691, -11.749, -11.808, 
                                                                -11.867, -11.926, -11.985, -12.044, -12.102, -12.161, -12.220, -12.279, -12.338, -12.396, -12.455, 
                                                                -12.514, -12.573, -12.632}; // Scale factors are currently hardcoded to 50 dB


			double[] _50dBLTASS100HzSpectrum = new double[_100HzBands_microsoftZeroBased100HzTo8000Hz.Length];
			for (int fbIndex = 0; fbIndex < _100HzBands_microsoftZeroBased100HzTo8000Hz.Length; fbIndex++)
			{
				// Each bin adds its weight and a net -20 dB (-70 + 50). At 300 Hz that gives 60.67
				// + 1.499 - 20 ≈ 42.17.
				_50dBLTASS100HzSpectrum[fbIndex] = lookForGain[fbIndex] + classificationWeight[fbIndex] - 70 + 50; // scale factor is 50.  
			}
			return _50dBLTASS100HzSpectrum;
		}

		/// <summary>
		/// Linear interpolation between two points, optionally on a natural-log x axis. xUpper must
		/// exceed xLower, and in log mode all three x values must be positive, otherwise
		/// ArgumentException is thrown. An xInside outside the pair extrapolates.
		/// </summary>
		public static double LinearlyInterpolateValues(double xLower, double yLower, double xUpper, double yUpper, double xInside, InterpolationMode interpolationMode)
		{
			if (xUpper <= xLower)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "xUpper (={0}) must be greater than xLower (={1})", xUpper, xLower));
			}

			if (interpolationMode == InterpolationMode.LogarithmicAbscissa)
			{
				if (xLower <= 0)
				{
					throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "xLower (={0}) must be greater than zero", xLower));
				}
				if (xUpper <= 0)
				{
					throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "xUpper (={0}) must be greater than zero", xUpper));
				}
				if (xInside <= 0)
				{
					throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "xInside (={0}) must be greater than zero", xInside));
				}
				xLower = Math.Log(xLower);
				xUpper = Math.Log(xUpper);
				xInside = Math.Log(xInside);
			}

			// slope holds only the rise here; the division by the run happens in the formula
			// below.
			double slope = yUpper - yLower;
			double linearMappedKey = xUpper - xLower;

			double interpolatedValue = yLower + ((slope / linearMappedKey) * (xInside - xLower));
			return interpolatedValue;
		}

		private double[] LinearlyInterpolateCurve(SortedList<Double, Double> tabulatedCurveData, double[] xValues, InterpolationMode interpolationMode)
		{
			double[] interpolatedCurve = new double[xValues.Length];
			double[] xValuesFromCurve = new double[tabulatedCurveData.Count];
			tabulatedCurveData.Keys.CopyTo(xValuesFromCurve, 0);
			for (int ii = 0; ii < xValues.Length; ii++)
			{
				int binaryIndex;
				
				// Finds the table interval that holds each x. An exact hit uses that key as the
				// lower end. A miss uses the key just below, whose index is the complement of the
				// BinarySearch result minus one.
				int binary = Array.BinarySearch(xValuesFromCurve, xValues[ii]);
				if(binary < 0)
				{
					binaryIndex = ~binary - 1;
				}
				else
				{
					binaryIndex = binary;
				}

				// x must be at least the first key and below the last key. Otherwise the lower or
				// upper index falls outside the table and the key lookup throws
				// ArgumentOutOfRangeException.
				int xUpperIndex = binaryIndex + 1;

				double xLower = tabulatedCurveData.Keys[binaryIndex];
				double yLower = tabulatedCurveData.Values[binaryIndex];
				double xUpper = tabulatedCurveData.Keys[xUpperIndex];
				double yUpper = tabulatedCurveData.Values[xUpperIndex];

				double xInside = xValues[ii];

				interpolatedCurve[ii] = LinearlyInterpolateValues(xLower, yLower, xUpper, yUpper, xInside, interpolationMode); 
			}

			return interpolatedCurve;
		}

		public virtual ModelElement[] GetSystemAnalogGainWithoutSaturation(StimulisMode stimulusMode, int memoryIndex, ModelElement[] inputs)
		{
			ModelElement[] outputs = new ModelElement[inputs.Length];

			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);
			ModelElement[] inputGain = memoryModel.EFM_GetElectricalInputGain(); 
			ModelElement[] outputGain = memoryModel.EFM_GetElectricalOutputGain();

			for (int index = 0; index < inputs.Length; ++index)
			{
				outputs[index].Key = inputs[index].Key;
				outputs[index].Value = inputGain[index].Value + outputGain[index].Value;
				outputs[index].Value = double.NaN;
			}

			return outputs;
		}

		private double GetSystemAnalogGainWithoutSaturation(int memoryIndex, int frequency)
		{
			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);

			double inputStageGain = GetInputStageGain(frequency);
			double slowlogDifference = 0.0;
			double electricalOutputGain = 0.0;


			// The probe level is the dB V produced by a 50 dB SPL tone: with an input stage gain
			// of -114 dB it is -64 dB V.
			double variableNameInCorrectLinearScaling = inputStageGain + 50;

			ModelElement normalizedInput = new ModelElement(frequency, variableNameInCorrectLinearScaling);
			ModelElement calculatedElectricalGain = memoryModel.EFM_GetFirmwareInputLevel(StimulisMode.Static, normalizedInput);
			double outputFromCalculatedElectricalGain = calculatedElectricalGain.Value;

			// Firmware input level minus probe level is the electrical input gain at that level.
			slowlogDifference = outputFromCalculatedElectricalGain - variableNameInCorrectLinearScaling;

			ModelElement[] ArrayAdc = memoryModel.EFM_GetElectricalOutputGain();
			// Output gain is taken at the exact frequency. An off-grid frequency finds no match
			// and contributes 0.
			for (int i = 0; i < ArrayAdc.Length; i++)
			{
				if (ArrayAdc[i].Key == frequency)
				{
					electricalOutputGain = ArrayAdc[i].Value;
					break;
				}
			}

			double receiverOrSaturationOutputGain = GetOutputStageGain(frequency);
			// Sum of the four stages: microphone, electrical input, electrical output, and
			// receiver with plumbing. Saturation is not applied.
			return inputStageGain + slowlogDifference + electricalOutputGain + receiverOrSaturationOutputGain;
		}

		private void LogStaticModelCurves()
		{
			// Logs the fixed model data curves used by the conversions in this class. The optional
			// curves are logged only when the model data contains them.
			LogModelCurve("Mic Sensitivity", ModelDataComponent.InputToBits, "dB V re 74 dB SPL in");
			LogModelCurve("Hybrid input transfer function", ModelDataComponent.HybridInputTransfer, "dB FS re dB V in");
			LogModelCurve("Hybrid output transfer function", ModelDataComponent.HybridOutputTransfer, "dB V re dB FS in");
			LogModelCurve("Rec Sensitivity", ModelDataComponent.ReceiverSensitivity, "dB V re -74 dB SPL in");
			if (m_ModelData.Contains(ModelDataComponent.HearClear2))
			{
				LogModelCurve("Hear Clear 2", ModelDataComponent.HearClear2, "dB");
			}
			LogModelCurve("System Saturation", ModelDataComponent.SaturationLevelDbSpl, "dB SPL");
			if (m_ModelData.Contains(ModelDataComponent.AcousticPlumbing))
			{
				LogModelCurve("Acoustic Plumbing Item", ModelDataComponent.AcousticPlumbing, "dB");
			}
		}

		/// <summary>
		/// Copies a model data curve into a static log entry. Absent or empty curves are skipped,
		/// and nothing happens while logging is off.
		/// </summary>
		private void LogModelCurve(string name, ModelDataComponent modelDataComponent, string units)
		{
            if (this.ModelCurveCache.LogEnabled)
            {
                SortedList<int, double> plotPoints = m_ModelData.GetValueSet(modelDataComponent);
                if (plotPoints != null && plotPoints.Count > 0)
                {
                    CurveInformation ci = new CurveInformation();
                    ci.Name = name;
                    ci.AnalysisBandwidth = AnalysisBandwidth.NotApplicable;
                    foreach (int key in plotPoints.Keys)
                    {
                        ci.Curve.Add(key, plotPoints[key]);
                    }
                    ci.CurveType = CurveType.Static;
                    ci.ObjectThis = this;
                    ci.Units = units;
                    this.ModelCurveCache.AddCurve(ci);
                }
            }
		}

        /// <summary>
        /// Logs a computed curve as dynamic, tagged with its analysis bandwidth, point by point in
        /// array order.
        /// </summary>
        private void LogModelCurve(string name, ModelElement[] points, string units, AnalysisBandwidth bandwidth)
        {
            if (this.ModelCurveCache.LogEnabled)
            {
                CurveInformation ci = new CurveInformation();
                ci.Name = name;
                ci.Units = units;
                ci.AnalysisBandwidth = bandwidth;
                foreach (ModelElement element in points)
                {
                    ci.Curve.Add(element.Key, element.Value);
                }
                ci.CurveType = CurveType.Dynamic;
                ci.ObjectThis = this;
                this.ModelCurveCache.AddCurve(ci);
            }
        }

        /// <summary>
        /// Computes the firmware output level only while logging is enabled, so no extra modeling
        /// runs when logging is off.
        /// </summary>
        private void LogFirmwareOutputLevel(int memoryIndex, ModelElement[] microphoneOutputLeveldBV, StimulisMode stimulisMode)
        {
            if (this.ModelCurveCache.LogEnabled)
            {
		        TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);
                ModelElement[] fwOutput = memoryModel.EFM_GetFirmwareOutputLevel(stimulisMode, microphoneOutputLeveldBV);
                if (fwOutput != null)
                {
                    LogModelCurve("Firmware Output Level", fwOutput, "dB FS", AnalysisBandwidth.f100Hz);
                }
            }
        }

		/// <summary>
		/// Calculates the wave file gain for the given channel index.
		/// Hard codes the following:
		/// a) expected input level at compressor output (50 dB - ConstantMinDigInputLevel)
		/// b) compression knee point to detector output (20 dB)
		/// </summary>
		private double GetGainAtCompressionThresholdAcousticToDigitalDifference(int memoryIndex, int channel)
		{
			double gainAtCompressionThreshold = double.NaN;

			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex); 
			try
			{
				// Parameter refresh is off for the whole calculation, and the finally block turns
				// it back on even if modeling throws.
				memoryModel.EFM_EnableParameterRefresh = false;
				// These overrides go to the memory model only, not to FirmwareData as in
				// GetHiOutputLevelMinOclThreshold_dbSPL, and they are not reverted here.
				double desiredExpansion = FirmwareData.GetMaxValue(MemoryTypeID.FittingRam, ParamIdentifier.INT_AID_ELEC_POST_WDRC_PEAK_CLIP_DBFS_ANY_CHANNEL, 0); 
				memoryModel.EFM_UpdateParameter(ParamIdentifier.INT_AID_ELEC_POST_WDRC_PEAK_CLIP_DBFS_ANY_CHANNEL_OFFSET, new double[] { 0.0 });
				memoryModel.EFM_UpdateParameter(ParamIdentifier.OCL_BYPASS_ENABLE, new double[] { 0.0 });
				memoryModel.EFM_UpdateParameter(ParamIdentifier.HIGH_LEVEL_NOISE_LIMITER_LEVEL_DBFS, new double[] { 1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1 });
				memoryModel.EFM_UpdateParameter(ParamIdentifier.INT_AID_ELEC_POST_WDRC_PEAK_CLIP_DBFS_ANY_CHANNEL, new double[] { desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion, desiredExpansion });
				memoryModel.EFM_UpdateParameter(ParamIdentifier.INT_AID_ELEC_TOPAZ_CHANNEL_TIME_CONSTANT_MEM, new double[] { 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20 });
				memoryModel.EFM_UpdateParameter(ParamIdentifier.INT_AID_ELEC_POST_WDRC_LIMITER_LEVEL_OFFSET_CHANNEL_MEM, new double[] { 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20, 20 });
				memoryModel.EFM_UpdateParameter(ParamIdentifier.INT_AID_ELEC_TOPAZ_CHANNEL_FINAL_INPUT_VECTOR_MEM, new double[16]);

				int centerFrequency = CHANNEL_CENTER_FREQUENCIES[channel];
				double ConstantMinDigInputLevel = 50d;
				ModelElement loudInput = new ModelElement();
				loudInput.Key = centerFrequency;
				loudInput.Value = 50;

				// A 50 dB SPL tone at the channel center goes through the default
				// CalculateResponsePoint path, which is static acoustic output.
				ModelElement outputDBSPL = CalculateResponsePoint(ModelCalculationType.AcousticOutput, memoryIndex, loudInput);
				double accousticCompressionThreshold = outputDBSPL.Value;
				double compressionThresholdDetect = accousticCompressionThreshold - ConstantMinDigInputLevel;
				double volumeControlOffset = memoryModel.EFM_GetVolumeControlGain();
				// Example: an output of 95 dB SPL gives 95 - 50 = 45, minus 20 gives 25, and a
				// volume control gain of 5 leaves 20.
				gainAtCompressionThreshold = compressionThresholdDetect - 20  - volumeControlOffset; // HDTD3 - #13352
			}
			finally
			{
				memoryModel.EFM_EnableParameterRefresh = true;
			}

			return gainAtCompressionThreshold;
		}

		public virtual void GetMicrophoneOutputAndReceiverInput(StimulisMode stimulusMode, int memoryIndex, double[] fastLogMean, double[] finalGain, out ModelElement[] microphoneOutput, out ModelElement[] receiverInput)
		{
			// Turns detector-level and final-gain arrays back into microphone output and receiver
			// input levels through the memory model. The microphone output is returned through the
			// out parameter.
			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);
			receiverInput = memoryModel.EFM_GetReceiverInputLevelFromDetectorLevel(stimulusMode, fastLogMean, finalGain, out microphoneOutput);
		}

		private ModelElement[] GetElectricalInputToLevelDetectGainForSpeechAcousticTranslation(StimulisMode stimulusMode, int memoryIndex, ModelElement[] inputs)
		{
			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);
			ModelElement[] output = new ModelElement[inputs.Length];
			// Switches the memory model to its actual microphone calibration. The flag stays set
			// after this method returns.
			memoryModel.EFM_UseActualMicrophoneCalibration = true;
			// THIS OBJECT IS THE REAL DEAL. THIS GAIN DATA IS SAVED IN THE MEMORY FILE.
			ModelElement[] inputStageLevels = GetInputStageLevel(inputs); // inputStageLevels WILL BE USED IN THIS FUNCTION

			// THIS OBJECT IS THE OUTPUT OF THE MODEL GAIN. THIS IS THE ONLY CALCULATION DONE HERE, AND WE HAVE THE OUTPUT TO the FDM firmware input.
			double[] outputModels = memoryModel.EFM_GetDetectorLevel(stimulusMode, inputStageLevels);

			// The loop follows the detector's output count and pairs it by position with inputs.
			// The detector must return one level per input, and no more than inputs has.
			for (int i = 0; i < outputModels.Length; i++)
			{
				output[i].Key = inputs[i].Key;
				output[i].Value = outputModels[i] - inputStageLevels[i].Value;
			}

			return output;
		}

		private ModelElement[] GetDigitalStageGainForSpeechAcousticTranslation(StimulisMode stimulusMode, int memoryIndex, ModelElement[] dB_SPL_inputs)
		{
			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);
			memoryModel.EFM_UseActualMicrophoneCalibration = true;
			// THIS OBJECT IS THE REAL DEAL. THIS GAIN DATA IS SAVED IN THE MEMORY FILE.
			ModelElement[] inputStageLevels = GetInputStageLevel(dB_SPL_inputs); // inputStageLevels WILL BE USED IN THIS FUNCTION

			// THESE OBJECTS ARE THE ONLY CALCULATIONS DONE HERE. WE HAVE THE INPUT TO THE FDM INPUT AND THE OUTPUT OF THE FDM.
			ModelElement[] firmwareInputLevelModels = memoryModel.EFM_GetFirmwareInputLevel(stimulusMode, inputStageLevels);
			// Both levels come from the same electrical input curve, so their difference per point
			// is the digital stage gain.
			ModelElement[] firmwareOutputLevelModels = memoryModel.EFM_GetFirmwareOutputLevel(stimulusMode, inputStageLevels);

			ModelElement[] modelOutput = new ModelElement[dB_SPL_inputs.Length];
			for (int i = 0; i < modelOutput.Length; i++)
			{
				modelOutput[i].Key = dB_SPL_inputs[i].Key;
				modelOutput[i].Value = firmwareOutputLevelModels[i].Value - firmwareInputLevelModels[i].Value;
			}

			return modelOutput;
		}
		
		private ModelElement[] GetElectricalFirmwareInputToDetectorLevel(StimulisMode stimulusMode, int memoryIndex, ModelElement[] firmwareInputLevel)
		{
			int[] channelCenterFrequencies = new int[] { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };
			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);
			ModelElement[] electricalInputGain = memoryModel.EFM_GetElectricalInputGain();

			// THESE OBJECTS ARE THE ONLY CALCULATIONS DONE HERE. INPUT TO THE DETECTOR OUTPUT LEVEL.
			ModelElement[] inputLevelToRemoveRxGain = new ModelElement[firmwareInputLevel.Length];
			for (int i = 0; i < inputLevelToRemoveRxGain.Length; i++)
			{
				inputLevelToRemoveRxGain[i].Key = firmwareInputLevel[i].Key;
				// Subtracting the memory model's electrical input gain, paired by position, takes
				// a firmware input level back to an electrical level before the detector sees it.
				// For example, -20 with a gain of 30 gives -50.
				inputLevelToRemoveRxGain[i].Value = firmwareInputLevel[i].Value - electricalInputGain[i].Value;
			}

			double[] detectorLevels = memoryModel.EFM_GetDetectorLevel(stimulusMode, inputLevelToRemoveRxGain);
			
			// Only the first 16 detector levels are used, each labeled with its channel center
			// frequency.
			ModelElement[] modelOutput = new ModelElement[channelCenterFrequencies.Length];
			for (int i = 0; i < modelOutput.Length; i++)
			{
				modelOutput[i].Key = channelCenterFrequencies[i];
				modelOutput[i].Value = detectorLevels[i];
			}

			return modelOutput;
		}

		private ModelElement[] GetFirmwareInputToHearingInstrumentOutputLevel(StimulisMode stimulusMode, int memoryIndex, ModelElement[] firmwareInputLevel)
		{
			TatraMemoryModel memoryModel = CreateMemoryDependentModel(memoryIndex);
			ModelElement[] electricalInputGain = memoryModel.EFM_GetElectricalInputGain();

			// THESE OBJECTS ARE THE ONLY CALCULATIONS DONE HERE. FIRMWARE INPUT TO TOTAL INSTRUMENT OUTPUT LEVEL.
			ModelElement[] inputLevelToRemoveRxGain = new ModelElement[firmwareInputLevel.Length];
			for (int i = 0; i < inputLevelToRemoveRxGain.Length; i++)
			{
				inputLevelToRemoveRxGain[i].Key = firmwareInputLevel[i].Key;
				inputLevelToRemoveRxGain[i].Value = firmwareInputLevel[i].Value - electricalInputGain[i].Value;
			}
			// The receiver input level is computed from the same electrical levels that are handed
			// to the detector in the method above.
			ModelElement[] receiverInputLevel = memoryModel.EFM_GetReceiverInputLevel(stimulusMode, inputLevelToRemoveRxGain);

			SortedList<int, double> rxSensitivity = m_ModelData.GetValueSet(ModelDataComponent.ReceiverSensitivity);

			// HearClear2 is added key by key. It must contain every key of the receiver
			// sensitivity curve, or its indexer throws KeyNotFoundException.
			if (m_ModelData.Contains(ModelDataComponent.HearClear2))
			{
				SortedList<int, double> hearClear2 = m_ModelData.GetValueSet(ModelDataComponent.HearClear2);
				// The keys are copied first, because assigning through the indexer while
				// enumerating rxSensitivity.Keys would end the enumeration with an exception.
				int[] keys = new int[rxSensitivity.Keys.Count];
				rxSensitivity.Keys.CopyTo(keys, 0);
				foreach (int key in keys)
				{
					rxSensitivity[key] = rxSensitivity[key] + hearClear2[key];
				}
			}

			// Works on a new list, so adding the 74 dB reference leaves rxSensitivity unchanged.
			SortedList<int, double> normalizedSensitivity = new SortedList<int, double>(rxSensitivity);
			for (int i = 0; i < normalizedSensitivity.Count; i++)
			{
				int key = normalizedSensitivity.Keys[i];
				normalizedSensitivity[key] += MIC_LEVEL_USED_TO_MEASURE_DBV;
			}

			ModelElement[] modelOutput = new ModelElement[firmwareInputLevel.Length];
			// Sensitivity is paired with receiver levels by position, not by frequency. The model
			// data curve must therefore list the same frequencies, in the same order, as
			// firmwareInputLevel.
			for (int i = 0; i < modelOutput.Length; i++)
			{
				modelOutput[i].Key = firmwareInputLevel[i].Key;

				// Zenrovio's Engineering does not match Zenrovio's Audiology
				modelOutput[i].Value = receiverInputLevel[i].Value + normalizedSensitivity.Values[i];
				// This is the way Audiology does the translation from receiverInputLevel to total output
				// This will bypass the saturation curve
			}

			return modelOutput;
		}

		#endregion functions

		/// <summary>
		/// Populates a state object that holds the model state of this aid/memory. This object can be serialized and transported to the EngineeringModeler which can use the
		/// state object to build a model that should match this one.
		/// </summary>
		public override ModelState[] DumpModelState(params int[] memories)
		{
			// Null or empty selects memories 0 to 3. Any requested memory that was never modeled
			// is created and calibrated here on demand.
			memories = memories == null || memories.Length == 0 ? allMemories : memories;
			var states = new TatraModelState[memories.Length];
			int ndx = 0;
			foreach (var memory in memories)
			{
                // A fresh formatter for each memory, used for the curves that take a format
                // provider.
                var formatter = new CustomFloatFormatter();
				var fw = CreateMemoryDependentModel(memory) as TatraMemoryModel;
				// The state name is the memory index as invariant text, for example "2" for memory
				// 2.
				states[ndx] = new TatraModelState(memory.ToString(CultureInfo.InvariantCulture));
				states[ndx].SetHybridInputTransfer(fw.ElectricalFirmwareTatraData.ElectricalFirmwareTatraInput.ElectricalInputTransfer.ToString(formatter));
				states[ndx].SetHybridOutputTransfer(fw.ElectricalFirmwareTatraData.ElectricalFirmwareTatraOutput.ElectricalOutputTransferReceiver.ToString());
				var floatState = fw.ElectricalFirmwareTatraData.ElectricalFirmwareTatraFirmware;
				states[ndx].SetResponseShapingVector(floatState.ResponseShapingVector.ToString());
				states[ndx].SetAcousticDamperShaping(floatState.AcousticDamperResponseShaping.ToString());
				states[ndx].SetPartialLowFrequencyRollOff(floatState.PartialLowFrequencyRollOff.ToString(formatter));
				states[ndx].SetFullLowFrequencyRollOff(floatState.FullLowFrequencyRollOff.ToString(formatter));
				states[ndx].SetOCLThresholdOffset(floatState.OCLThresholdOffsetdB.ToString());
				states[ndx].SetFinerResponseShapingFilter1Real(floatState.FinerRespShapingFilter1Real.ToString());
				states[ndx].SetFinerResponseShapingFilter1Imaginary(floatState.FinerRespShapingFilter1Imaginary.ToString());
				states[ndx].SetFinerResponseShapingFilter2Real(floatState.FinerRespShapingFilter2Real.ToString());
				states[ndx].SetFinerResponseShapingFilter2Imaginary(floatState.FinerRespShapingFilter2Imaginary.ToString());
				states[ndx].SetFinerResponseShapingFilter3Real(floatState.FinerRespShapingFilter3Real.ToString());
				states[ndx].SetFinerResponseShapingFilter3Imaginary(floatState.FinerRespShapingFilter3Imaginary.ToString());
				states[ndx].SetFinerResponseShapingBandSelect(floatState.FinerRespShapingBandSelect.ToString(CultureInfo.InvariantCulture));
				states[ndx].SetDirectionalFullOnGain(floatState.DirectionalFullOnGain.ToString());
				states[ndx].SetManualResponseShaping(floatState.ManualResponseShaping.ToString());
				states[ndx].SetMicrophoneFrequencyResponseCalibrationActual(floatState.MicrophoneFrequencyResponseCalibrationActual.ToString());
				states[ndx].SetOutputCalibrationActual(floatState.OutputCalibrationActual.ToString());
				states[ndx].SetThresholdAtExpansiondBFS(floatState.ThresholdAtExpansiondBFS.ToString());
				states[ndx].SetThresholdAtCompressiondBFS(floatState.ThresholdAtCompressiondBFS.ToString());
				states[ndx].SetUsedSlopeOfExpansion(floatState.UsedSlopeOfExpansion.ToString());
				states[ndx].SetGainAtExpansionThreshold(floatState.GainAtExpansionThresholddB.ToString());
				states[ndx].SetSlopeOfCompression(floatState.SlopeOfCompression.ToString());
				states[ndx].SetGainAtCompressionThreshold(floatState.GainAtCompressionThresholddBFS.ToString());
				states[ndx].SetSliderShapingVector(floatState.SliderShapingVectordB.ToString());
				states[ndx].SetOCLThreshold(floatState.OCLThresholddBFS.ToString());
				states[ndx].SetVolumeControlPosition(floatState.VolumeControlPosition.ToString(CultureInfo.InvariantCulture));
				states[ndx].SetStaticDirectionalModeEnable(floatState.StaticDirectionalModeEnable.ToString());
				states[ndx].SetLowFrequencyRollOffEnable(floatState.LowFrequencyRollOffEnable.ToString());
				states[ndx].SetFullLowFrequencyRollOffEnable(floatState.LowFrequencyRollOffEnable.ToString());
				ndx++;
			}
			return states;
		}

	    /// <summary>
	    /// A cached speech spectrum: the per-frequency input levels and the identifier under which
	    /// the memory model stored its microphone levels.
	    /// </summary>
	    private class CachedSpectrum
	    {
		    public SpectrumIdentifier SpectrumIdentifier { get; set; }
		    public SortedList<int, double> SpectrumValues { get; set; }
	    }

	    /// <summary>
	    /// Formats every value with two decimal places in the culture that was current when the
	    /// formatter was created. It ignores the requested format string and provider: 3.14159
	    /// becomes "3.14", or "3,14" under a comma-decimal culture.
	    /// </summary>
	    internal class CustomFloatFormatter : IFormatProvider, ICustomFormatter
	    {
		    private readonly System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		    public string Format(string format, object arg, IFormatProvider formatProvider)
		    {
			    return String.Format(culture, "{0:0.00}", arg);
		    }

		    public object GetFormat(Type formatType)
		    {
			    // Returning itself for ICustomFormatter is what makes String.Format send each item
			    // through Format above.
			    return (formatType == typeof(ICustomFormatter)) ? this : null;
		    }
	    }

	    /// <summary>
	    /// Chooses whether interpolation runs on the frequency itself or on its natural logarithm.
	    /// </summary>
	    public enum InterpolationMode
        {
			LinearAbscissa,
			LogarithmicAbscissa
		}
    }
}

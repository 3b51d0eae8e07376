/*
 * Builds one ElectricalFirmwareTatra model for a single parameter-settings memory slot of the
 * instrument's firmware data, and answers signal-level queries through it. The constructor maps
 * the memory index to a MemoryTypeID, reads six arrays from the right user-preset memory, creates
 * the model and writes those arrays into it once. Before most queries,
 * LF_UpdateAllPublicParameters re-reads a fixed list of public parameters from the firmware
 * parameter values. It copies a parameter into the model only when it differs from what the model
 * holds, so the model follows edits made elsewhere. Query methods usually set the microphone
 * output level first, then refresh, then read a level back; EFM_EnableParameterRefresh can turn
 * the refresh step off.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// Model class whose basic purpose is to navigate the modeled potential electrical 
    /// operating conditions of the instrument.
    /// </summary>
    internal class TatraMemoryModel
    {
        #region Protected variables
        /// <summary>
        /// Slot memory from which the non-system public parameters are read on every refresh. It
        /// stays NotAssigned until HookupToFirmwareParameters sets it from _memoryIndex, and
        /// EFM_Init builds the model only when it is assigned.
        /// </summary>
        protected MemoryTypeID _paramSettingsMemoryID = MemoryTypeID.NotAssigned;
        /// <summary>
        /// Memory from which the parameters accepted by LF_IsSystemPublicParameter are read. It is
        /// set to ParamSettingsSystem during construction, before EFM_Init checks it.
        /// </summary>
        protected MemoryTypeID _paramSettingsSystemMemoryID = MemoryTypeID.NotAssigned;
        #endregion

        #region Private variables
        /// <summary>
        /// Every firmware read goes through _rootModel.Instrument.FirmwareData, so this must be
        /// usable before the constructor reaches HookupToFirmwareParameters.
        /// </summary>
        private TatraModel _rootModel;              // The overall Instrument model for reference when required during Gets.
        /// <summary>
        /// Values 0 to 5 select a specific memory in GetCurrentMemoryTypeID; any other value falls
        /// back to Preset0.
        /// </summary>
        private int _memoryIndex;

        /// <summary>
        /// Selector values for LF_SetHybridTransferFunction. Only the input value is tested there,
        /// so any value other than 0 selects the output-to-receiver transfer.
        /// </summary>
        private const uint LC_HYBRID_INPUT_LABEL = 0;
        private const uint LC_HYBRID_OUTPUT_LABEL = 1;

        /// <summary>
        /// Created by EFM_Init, or left null when either memory ID is unassigned. Most members
        /// below dereference it directly, so they need EFM_Init to have created it.
        /// </summary>
        private ElectricalFirmwareTatra _electricalFirmwareTatraData = null;     // Electrical Firmware Model
        #endregion

        #region Constructors
        /// <summary>
        /// The order of steps matters here. _rootModel and _memoryIndex must be assigned before
        /// HookupToFirmwareParameters, which reads both. The hookup also sets the two memory ID
        /// fields that EFM_Init receives.
        /// </summary>
        public TatraMemoryModel(TatraModel model, int memoryIndex)
        {
            _rootModel = model;
            _memoryIndex = memoryIndex;
            // An array that comes back null, or with a length other than the size the model
            // reports for its label, is skipped by LF_InitializeConstantParameter. The model then
            // keeps its own value for that label.
            double[] calDirFullOnGain = null;
            double[] receiverLinearity = null;
            double[] microphoneLinearity = null;
            double[] preAmpGain = null;
            double[] decimationGain = null;
            double[] manualResponseShaping = null;

            HookupToFirmwareParameters(out calDirFullOnGain, out receiverLinearity, out microphoneLinearity, out preAmpGain, out decimationGain, out manualResponseShaping);
            // The IDs passed here are the ones the hookup just stored. EFM_Init refreshes the
            // public parameters first and then loads these arrays.
            EFM_Init(_paramSettingsMemoryID, _paramSettingsSystemMemoryID, calDirFullOnGain, receiverLinearity, microphoneLinearity, preAmpGain, decimationGain, manualResponseShaping);
        }

        #endregion

        #region Publics

        /// <summary>
        /// Hands the sorted frequency-keyed list to the model as ElectricalInputTransfer, with no
        /// checks or conversion and no parameter refresh.
        /// </summary>
        internal void SetHybridInputResponse(SortedList<int, double> hybridInputResponse)
        {
            LF_SetHybridTransferFunction(hybridInputResponse, LC_HYBRID_INPUT_LABEL);
        }

        /// <summary>
        /// Same as the input case, but stored under ElectricalOutputToReceiverTransfer.
        /// </summary>
        internal void SetHybridOutputResponse(SortedList<int, double> hybridOutputResponse)
        {
            LF_SetHybridTransferFunction(hybridOutputResponse, LC_HYBRID_OUTPUT_LABEL);
        }

        #endregion

        #region EFM Properties
        /// <summary>
        /// Returns the live model instance, not a copy, so parameters changed through it are seen
        /// by this wrapper's later queries. It is null when EFM_Init could not assign both memory
        /// IDs.
        /// </summary>
        internal ElectricalFirmwareTatra ElectricalFirmwareTatraData
        {
            get { return _electricalFirmwareTatraData; }
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Worked mapping: _memoryIndex 2 gives ParamSettingsMemLocation3, 4 gives the temporary
        /// location, 5 gives PS1EEPROM, and -1 or 6 reach the default and give Preset0.
        /// </summary>
        private MemoryTypeID GetCurrentMemoryTypeID()
        {
            switch (_memoryIndex)
            {
                case 0: return MemoryTypeID.ParamSettingsMemLocation1;
                case 1: return MemoryTypeID.ParamSettingsMemLocation2;
                case 2: return MemoryTypeID.ParamSettingsMemLocation3;
                case 3: return MemoryTypeID.ParamSettingsMemLocation4;
                case 4: return MemoryTypeID.ParamSettingsMemTmpLocation;
                case 5: return MemoryTypeID.PS1EEPROM;

                default: return MemoryTypeID.Preset0;
            }
        }

        /// <summary>
        /// Only the two memory ID fields depend on _memoryIndex. All six arrays are read from
        /// UserPresetMemoryRight whatever slot this instance serves. A null array means that memory
        /// has no parameter collection.
        /// </summary>
        private void HookupToFirmwareParameters(out double[] calDirFullOnGain,
            out double[] receiverLinearity, out double[] microphoneLinearity,
            out double[] preAmpGain, out double[] decimationGain, out double[] manualResponseShaping)
        {
            // Stored in the field because every later refresh and query reads parameters from this
            // slot.
            MemoryTypeID memID = GetCurrentMemoryTypeID();
            _paramSettingsMemoryID = memID;
            _paramSettingsSystemMemoryID = MemoryTypeID.ParamSettingsSystem;

            MemoryTypeID tmpMemID = MemoryTypeID.UserPresetMemoryRight;       // Can be either UserPresetMemoryLeft or UserPresetMemoryRight.
            calDirFullOnGain = LF_GetParamValue(tmpMemID, ParamIdentifier.DirectionalFullOnGain);

            // Hack for fullon gain override of Neuron-2 in 10.1.2.  Note: if this code is removed, verify 
            // the Instrument Modulans FOG is updated.
            if (calDirFullOnGain != null && calDirFullOnGain.Length == 16 && calDirFullOnGain[0] == 0f)
            {
                // This block runs only for a 16-element array whose first element is exactly zero.
                // CopyTo writes these 16 values over it in place, so the same array object is
                // returned with new contents. Any other length, or a nonzero first element, leaves
                // the firmware values as read.
                double[] FOGOverride = { 46.0, 44.96, 43.72, 43.36, 42.08, 35.78,
                                         42.59, 41.14, 36.28, 35.86, 37.37, 40.04,
                                         34.75, 30.98, 32.54, 31.65
                                       };
                FOGOverride.CopyTo(calDirFullOnGain, 0);
            }          

            // The other five arrays come straight from the same memory with no override. Each one
            // may be null or empty under the same rules as LF_GetParamValue.
            receiverLinearity = LF_GetParamValue(tmpMemID, ParamIdentifier.OutputCalibrationActual);
            microphoneLinearity = LF_GetParamValue(tmpMemID, ParamIdentifier.MicrophoneFrequencyResponseCalibrationActual);
            preAmpGain = LF_GetParamValue(tmpMemID, ParamIdentifier.ADC0PreamplifierGainForAIX);
            decimationGain = LF_GetParamValue(tmpMemID, ParamIdentifier.ADC0DecimationFilterGainForAIX);
            manualResponseShaping = LF_GetParamValue(tmpMemID, ParamIdentifier.ManualResponseShaping);
        }

        /// <summary>
        /// Builds the whole array for one parameter by probing element indices 0, 1, 2 and so on
        /// until ParameterWrapper.Create returns null. The length is therefore the count of
        /// consecutive elements present from 0. The result is null when the memory has no parameter
        /// collection, and empty when the collection exists but element 0 is missing.
        /// </summary>
        private double[] LF_GetParamValue(MemoryTypeID memType, ParamIdentifier paramIdentifier)
        {
            double[] ParameterValueStatus = null;

            // The dictionary only stages values between the two loops. Its keys are 0 to n-1 added
            // in order, so Add never meets a duplicate key.
            Dictionary<int, double> paramDictionary = new Dictionary<int, double>();
            IParameterCollection paramCollection = _rootModel.Instrument.FirmwareData.GetParameterCollection(memType);
            if (paramCollection != null)
            {
                int paramIndex = 0;
                ParameterWrapper paramValue = ParameterWrapper.Create(_rootModel.Instrument.FirmwareData.ParameterValues, memType, paramIdentifier, paramIndex);
                // Stops at the first missing index. A gap therefore ends the array even if later
                // indices exist.
                while (paramValue != null)
                {
                    paramDictionary.Add(paramIndex, paramValue.Value);
                    paramIndex++;
                    paramValue = ParameterWrapper.Create(_rootModel.Instrument.FirmwareData.ParameterValues, memType, paramIdentifier, paramIndex);
                }

                // Example: with elements 0, 1 and 2 present and 3 missing, paramIndex ends at 3.
                // The array then gets three values, copied from keys 0 to 2.
                ParameterValueStatus = new double[paramIndex];
                paramIndex = 0;
                while (paramIndex < ParameterValueStatus.Length)
                {
                    ParameterValueStatus[paramIndex] = paramDictionary[paramIndex];
                    paramIndex++;
                }
            }
            return ParameterValueStatus;
        }

        /// <summary>
        /// Instantiate ElectricalFirmware and intialize constant parameters only.
        /// </summary>
        private void EFM_Init(MemoryTypeID paramSettingsMemory, MemoryTypeID paramSettingsSystem,
                              double[] calFullOnGain, double[] receiverLinearity, double[] microphoneLinearity,
                              double[] preAmpGain, double[] decimationGain, double[] manualResponseShaping)
        {
            // Both IDs must be assigned. Otherwise the model field is set to null, nothing is
            // loaded, and most later calls cannot be used.
            if (paramSettingsMemory != MemoryTypeID.NotAssigned && paramSettingsSystem != MemoryTypeID.NotAssigned)
            {
                _electricalFirmwareTatraData = new ElectricalFirmwareTatra();
                // Public parameters are pulled from firmware before the arrays are loaded. Each
                // array is written only if its length matches the size the model reports for that
                // label.
                LF_UpdateAllPublicParameters(paramSettingsMemory, paramSettingsSystem);
                LF_InitializeConstantParameter(calFullOnGain, ElectricalFirmwareTatraParameterLabel.DirectionalFullOnGain);
                LF_InitializeConstantParameter(preAmpGain, ElectricalFirmwareTatraParameterLabel.ADC0PreamplifierGainForAIX);
                LF_InitializeConstantParameter(decimationGain, ElectricalFirmwareTatraParameterLabel.ADC0DecimationFilterGainForAIX);
                LF_InitializeConstantParameter(receiverLinearity, ElectricalFirmwareTatraParameterLabel.OutputCalibrationActual); 
                LF_InitializeConstantParameter(microphoneLinearity, ElectricalFirmwareTatraParameterLabel.MicrophoneFrequencyResponseCalibrationActual);
                LF_InitializeConstantParameter(manualResponseShaping, ElectricalFirmwareTatraParameterLabel.ManualResponseShaping);
            }
            else
            {
                _electricalFirmwareTatraData = null;
            }
        }


        #region calibrate

        /// <summary>
        /// Use EFM to calibrate the microphone
        /// </summary>
        /// <param name="microphoneOutputdBV">Levels corresponding to EFMConstants.CalibrateMicrophoneFrequenciesHz on the acoustic input of the microphone</param>
        public double[] EFM_CalibrateMicrophone(ModelElement microphoneOutputdBV)
        {
            // Refreshes parameters first so the calibration runs on current settings. The value
            // returned is read back through EFM_MicrophoneResponseCalibration, which reads the
            // Golden calibration label, not a value returned by CalibrateMicrophone.
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            _electricalFirmwareTatraData.CalibrateMicrophone(microphoneOutputdBV);
            return EFM_MicrophoneResponseCalibration;
        }

        public bool EFM_HasBeenCalibrated()
        {
            // Relies on the ordering of the status enum. Any status at or after
            // MicrophoneCalibrated counts as calibrated, so later stages also return true.
            bool bCalibrated = false;
            ElectricalFirmwareTatraStatus modelStatus = _electricalFirmwareTatraData.GetModelStatus;
            if (modelStatus >= ElectricalFirmwareTatraStatus.MicrophoneCalibrated)
            {
                bCalibrated = true;
            }
            return bCalibrated;
        }
        #endregion

        public bool EFM_UpdateParameter(ParamIdentifier paramID, double[] paramValue)
        {
            // LF_FindParam maps the firmware id to a model label and also reads the model's
            // current value and size for it. Those are what the checks below compare against.
            ElectricalFirmwareTatraParameter[] efmParameter = LF_FindParam(paramID);
            bool paramUpdated = false;
            // A write needs both a mapped label and an exact length match. Example: giving 15
            // values for a 16-element parameter returns false and changes nothing. The result is
            // true only when SetParameter returns 1.
            if (efmParameter[0].ParameterLabel != ElectricalFirmwareTatraParameterLabel.NotAssigned &&
                efmParameter[0].GetParameterSize == paramValue.Length)
            {
                efmParameter[0].DoubleValue = paramValue;
                paramUpdated = _electricalFirmwareTatraData.SetParameter(efmParameter) == 1;
            }
            return paramUpdated;
        }


        /// <summary>
        /// Use EFM to set the power of the microphone
        /// </summary>
        /// <param name="microphoneOutputdBV">Array of power in dBV at the frequencies EFMConstants.DefaultFrequenciesHz</param>
        public void EFM_SetMicrophoneOutputLevel(ModelElement[] microphoneOutputdBV, SpectrumIdentifier spectrumIdentifier)
        {
            // Unlike the query methods, this only sets the microphone level for the given spectrum
            // and does not refresh public parameters.
            _electricalFirmwareTatraData.SetMicrophoneOutputLevel(microphoneOutputdBV, spectrumIdentifier);
        }

        /// <summary>
        /// Use EFM to pass signal through model and get input level for each frequency in EFMConstants.DefaultFrequenciesHz
        /// </summary>
        public ModelElement[] EFM_GetFirmwareInputLevel(StimulisMode stimulusMode, ModelElement[] microphoneOutputdBV)
        {
            // The stimulus is set first, parameters are refreshed second, and the level is read
            // last. That way the read sees both the new stimulus and the current firmware
            // settings.
            _electricalFirmwareTatraData.SetMicrophoneOutputLevel(microphoneOutputdBV, stimulusMode);
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            ModelElement[] outputValues = _electricalFirmwareTatraData.GetFirmwareInputLevel();
            return outputValues;
        }

        /// <summary>
        /// Use EFM to pass signal through model and get input level for each frequency in EFMConstants.DefaultFrequenciesHz
        /// </summary>
        public ModelElement EFM_GetFirmwareInputLevel(StimulisMode stimulusMode, ModelElement microphoneOutputdBV)
        {
            // Single-value variant: it follows the same sequence as the array overload and returns
            // only element 0 of the model's result.
            _electricalFirmwareTatraData.SetMicrophoneOutputLevel(microphoneOutputdBV, stimulusMode);
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            ModelElement[] outputValues = _electricalFirmwareTatraData.GetFirmwareInputLevel();
            return outputValues[0];
        }

        /// <summary>
        /// Use EFM to pass signal through model and get input level for each frequency in EFMConstants.DefaultFrequenciesHz
        /// </summary>
        public ModelElement[] EFM_GetFirmwareInputLevel(double[] desiredFrequenciesHz, SpectrumIdentifier spectrumIdentifier)
        {
            // No stimulus is set here. Only parameters are refreshed before the model is asked for
            // levels at desiredFrequenciesHz on the chosen spectrum.
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            return _electricalFirmwareTatraData.GetFirmwareInputLevel(desiredFrequenciesHz, spectrumIdentifier);
        }

        /// <summary>
        /// Use EFM to pass signal through model and get output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        public ModelElement[] EFM_GetFirmwareOutputLevel(StimulisMode stimulusMode, ModelElement[] microphoneOutputdBV)
        {
            // Same sequence as the input-level query (stimulus, refresh, read), but it reads the
            // firmware output stage.
            _electricalFirmwareTatraData.SetMicrophoneOutputLevel(microphoneOutputdBV, stimulusMode);
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            ModelElement[] outputValues = _electricalFirmwareTatraData.GetFirmwareOutputLevel();
            return outputValues;
        }

        /// <summary>
        /// Use EFM to pass signal through model and get output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        public ModelElement EFM_GetFirmwareOutputLevel(StimulisMode stimulusMode, ModelElement microphoneOutputdBV)
        {
            // Returns element 0 of the output-level array after the same stimulus, refresh and
            // read sequence.
            _electricalFirmwareTatraData.SetMicrophoneOutputLevel(microphoneOutputdBV, stimulusMode);
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            ModelElement[] outputValues = _electricalFirmwareTatraData.GetFirmwareOutputLevel();
            return outputValues[0];
        }

        /// <summary>
        /// Use EFM to pass signal through model and get output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        private ModelElement[] EFM_GetFirmwareOutputLevel(double[] desiredFrequenciesHz, SpectrumIdentifier spectrumIdentifier)
        {
            // Refreshes parameters and asks for output levels at the given frequencies and
            // spectrum, without setting any stimulus.
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            return _electricalFirmwareTatraData.GetFirmwareOutputLevel(desiredFrequenciesHz, spectrumIdentifier);
        }

        /// <summary>
        /// Use EFM to pass signal through model and get transformer output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        public ModelElement[] EFM_GetTransformerOutputLevel(StimulisMode stimulusMode, ModelElement[] microphoneOutputdBV)
        {
            // Stimulus, refresh, then a read of the electrical transformer output level from the
            // model.
            _electricalFirmwareTatraData.SetMicrophoneOutputLevel(microphoneOutputdBV, stimulusMode);
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            ModelElement[] outputValues = _electricalFirmwareTatraData.GetElectricalTransformerOutputLevel();
            return outputValues;
        }

        /// <summary>
        /// Use EFM to pass signal through model and get transformer output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        public ModelElement EFM_GetTransformerOutputLevel(StimulisMode stimulusMode, ModelElement microphoneOutputdBV)
        {
            // Single-value transformer variant that returns element 0 of the model's array.
            _electricalFirmwareTatraData.SetMicrophoneOutputLevel(microphoneOutputdBV, stimulusMode);
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            ModelElement[] outputValues = _electricalFirmwareTatraData.GetElectricalTransformerOutputLevel();
            return outputValues[0];
        }

        /// <summary>
        /// Use EFM to pass signal through model and get transformer output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        private ModelElement[] EFM_GetTransformerOutputLevel(double[] desiredFrequenciesHz, SpectrumIdentifier spectrumIdentifier)
        {
            // Transformer output at chosen frequencies and spectrum, after a refresh and with no
            // stimulus change.
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            return _electricalFirmwareTatraData.GetElectricalTransformerOutputLevel(desiredFrequenciesHz, spectrumIdentifier);
        }

        /// <summary>
        /// Use EFM to pass signal through model and get receiver output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        public ModelElement[] EFM_GetReceiverInputLevel(StimulisMode stimulusMode, ModelElement[] microphoneOutputdBV)
        {
            // Stimulus, refresh, then a read of receiver input level. The detector-level overloads
            // below also call this as their forward stage.
            _electricalFirmwareTatraData.SetMicrophoneOutputLevel(microphoneOutputdBV, stimulusMode);
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            ModelElement[] outputValues = _electricalFirmwareTatraData.GetReceiverInputLevel();
            return outputValues;
        }

        /// <summary>
        /// Use EFM to pass signal through model and get receiver output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        public ModelElement EFM_GetReceiverInputLevel(StimulisMode stimulusMode, ModelElement microphoneOutputdBV)
        {
            // Returns element 0 of the receiver input array after the same sequence.
            _electricalFirmwareTatraData.SetMicrophoneOutputLevel(microphoneOutputdBV, stimulusMode);
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            ModelElement[] outputValues = _electricalFirmwareTatraData.GetReceiverInputLevel();
            return outputValues[0];
        }

        /// <summary>
        /// Use EFM to pass signal through model and get receiver output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        public ModelElement[] EFM_GetReceiverInputLevel(double[] desiredFrequenciesHz, SpectrumIdentifier spectrumIdentifier)
        {
            // Receiver input at the requested frequencies and spectrum, after a refresh and with
            // no stimulus change.
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            return _electricalFirmwareTatraData.GetReceiverInputLevel(desiredFrequenciesHz, spectrumIdentifier);
        }

        /// <summary>
        /// Use EFM to pass signal through model and get detector level for the broadband channel
        /// </summary>
        public double[] EFM_GetDetectorLevel(StimulisMode stimulusMode, ModelElement[] microphoneOutputdBV)
        {
            // The detector is read on the BroadBand spectrum whatever stimulusMode was given. The
            // whole array from the model is returned.
            _electricalFirmwareTatraData.SetMicrophoneOutputLevel(microphoneOutputdBV, stimulusMode);
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            double[] outputValues = _electricalFirmwareTatraData.GetDetectorLevel(SpectrumIdentifier.BroadBand);
            return outputValues;
        }

        /// <summary>
        /// Use EFM to pass signal through model and get detector level for the broadband channel
        /// </summary>
        public double EFM_GetDetectorLevel(StimulisMode stimulusMode, ModelElement microphoneOutputdBV)
        {
            // BroadBand detector again, but only element 0 is returned as a scalar.
            _electricalFirmwareTatraData.SetMicrophoneOutputLevel(microphoneOutputdBV, stimulusMode);
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            double[] outputValues = _electricalFirmwareTatraData.GetDetectorLevel(SpectrumIdentifier.BroadBand);
            return outputValues[0];
        }

        /// <summary>
        /// Requests VolumeControlGain through a one-element array. A nonzero return from
        /// GetParameter is taken as success, which matches the return-of-1 test used with
        /// SetParameter elsewhere. On a zero return the method gives 0. The value is read from
        /// paramVolControl, the object placed in the array before the call.
        /// </summary>
        public double EFM_GetVolumeControlGain()
        {
            double volumeControlGain = 0;
            ElectricalFirmwareTatraParameter paramVolControl = new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.VolumeControlGain);
            ElectricalFirmwareTatraParameter[] param = new ElectricalFirmwareTatraParameter[] { paramVolControl };
            uint error = _electricalFirmwareTatraData.GetParameter(ref param);
            if (error > 0)
                volumeControlGain = paramVolControl.DoubleScalar;
            return volumeControlGain;
        }

        /// <summary>
        /// Use EFM to pass signal through model and get detector level for a particular spectrum
        /// </summary>
        public double[] EFM_GetDetectorLevel(SpectrumIdentifier spectrumIdentifier)
        {
            // Detector level for a caller-chosen spectrum after a refresh, with no stimulus set.
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            return _electricalFirmwareTatraData.GetDetectorLevel(spectrumIdentifier);
        }

        /// <summary>
        /// Use EFM to pass detector level through model and get receiver output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        /// <param name="detectorLeveldBFS">dBFS level at each frequency in EFMConstants.DefaultFrequenciesHZ (one value for now for broadband).</param>
        public ModelElement[] EFM_GetReceiverInputLevelFromDetectorLevel(StimulisMode stimulusMode, double[] detectorLeveldBFS)
        {
            // Convenience overload that calls the out overload and discards the microphone level
            // it produces.
            ModelElement[] microphoneOutputLeveldBV = null;
            return EFM_GetReceiverInputLevelFromDetectorLevel(stimulusMode, detectorLeveldBFS, out microphoneOutputLeveldBV);
        }

        /// <summary>
        /// Use EFM to pass detector level through model and get receiver output and microphone output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        /// <param name="detectorLeveldBFS">dBFS level at each frequency in EFMConstants.DefaultFrequenciesHZ (one value for now for broadband).</param>
        /// <param name="microphoneOutputLeveldBV">dBV output level at each frequency in EFMConstants.DefaultFrequenciesHZ.</param>
        public ModelElement[] EFM_GetReceiverInputLevelFromDetectorLevel(StimulisMode stimulusMode, double[] detectorLeveldBFS, out ModelElement[] microphoneOutputLeveldBV)
        {
            // Works in two stages. The detector level in dBFS is first converted back to a
            // microphone output level, and that level is then fed forward as the stimulus for the
            // receiver input query. With refresh enabled, parameters are refreshed three times per
            // call: here, inside the conversion and inside the forward query.
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            microphoneOutputLeveldBV = EFM_GetMicrophoneOutputLevelFromDetectorLevel(stimulusMode, detectorLeveldBFS);
            ModelElement[] outputValues = EFM_GetReceiverInputLevel(stimulusMode, microphoneOutputLeveldBV);
            return outputValues;
        }

        /// <summary>
        /// Use EFM to pass detector level through model and get receiver output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        /// <param name="detectorLeveldBFS">dBFS level at each frequency in EFMConstants.DefaultFrequenciesHZ (one value for now for broadband).</param>
        /// <param name="steadyStateGaindB">dB gain at each frequency to apply after the microphone (one value for now for broadband).</param>
        public ModelElement[] EFM_GetReceiverInputLevelFromDetectorLevel(StimulisMode stimulusMode, double[] detectorLeveldBFS, double[] steadyStateGaindB)
        {
            // Calls the steady-state-gain overload and discards its microphone output level.
            ModelElement[] microphoneOutputLeveldBV = null;
            return EFM_GetReceiverInputLevelFromDetectorLevel(stimulusMode, detectorLeveldBFS, steadyStateGaindB, out microphoneOutputLeveldBV);
        }

        /// <summary>
        /// Use EFM to pass detector level through model and get receiver output and microphone output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        /// <param name="detectorLeveldBFS">dBFS level at each frequency in EFMConstants.DefaultFrequenciesHZ (one value for now for broadband).</param>
        /// <param name="steadyStateGaindB">dB gain at each frequency to apply after the microphone (one value for now for broadband).</param>
        /// <param name="microphoneOutputLeveldBV">dBV output level at each frequency in EFMConstants.DefaultFrequenciesHZ.</param>
        public ModelElement[] EFM_GetReceiverInputLevelFromDetectorLevel(StimulisMode stimulusMode, double[] detectorLeveldBFS, double[] steadyStateGaindB, out ModelElement[] microphoneOutputLeveldBV)
        {
            // Runs the full detector-to-receiver path first, which also leaves the derived
            // microphone level set as the stimulus. The steady-state gain is then applied and the
            // receiver input read again without another refresh. The first result is replaced.
            ModelElement[] outputValues = EFM_GetReceiverInputLevelFromDetectorLevel(stimulusMode, detectorLeveldBFS, out microphoneOutputLeveldBV);

            // Set steady state gain
            _electricalFirmwareTatraData.SetSteadyStateGain(steadyStateGaindB);
            outputValues = _electricalFirmwareTatraData.GetReceiverInputLevel();
            return outputValues;
        }

        /// <summary>
        /// Use EFM to pass detector level through model and get microphone output level for each frequency in EFMConstants.DefaultFrequenciesHZ
        /// </summary>
        /// <param name="detectorLeveldBFS">dBFS level at each frequency in EFMConstants.DefaultFrequenciesHZ (one value for now for broadband).</param>
        public ModelElement[] EFM_GetMicrophoneOutputLevelFromDetectorLevel(StimulisMode stimulusMode, double[] detectorLeveldBFS)
        {
            // Refreshes, then asks the model for the microphone output in dBV that yields the
            // given detector levels under the given stimulus mode.
            LF_UpdateAllPublicParameters(_paramSettingsMemoryID, _paramSettingsSystemMemoryID);
            ModelElement[] outputValues = _electricalFirmwareTatraData.GetMicrophoneOutputLevelFromDetectorLevel(stimulusMode, detectorLeveldBFS);
            return outputValues;
        }

        /// <summary>
        /// No refresh here, so the gains reflect the parameters the model last received.
        /// </summary>
        public ModelElement[] EFM_GetElectricalInputGain()
        {
            return _electricalFirmwareTatraData.GetElectricalInputGain();
        }

        /// <summary>
        /// Same as the input gain: it reads from the model without a refresh.
        /// </summary>
        public ModelElement[] EFM_GetElectricalOutputGain()
        {
            return _electricalFirmwareTatraData.GetElectricalOutputGain();
        }

        /// <summary>
        /// Get the microphone frequency response calibration array
        /// </summary>
        public double[] EFM_MicrophoneResponseCalibration
        {
            get
            {
                // Reads the Golden calibration label, even though
                // EFM_UseActualMicrophoneCalibration may select the actual calibration for the
                // model.
                ElectricalFirmwareTatraParameter[] parameter = new ElectricalFirmwareTatraParameter[1];
                parameter[0] = new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.MicrophoneFrequencyResponseCalibrationGolden);
                _electricalFirmwareTatraData.GetParameter(ref parameter);
                return parameter[0].DoubleValue;
            }

            set
            {
                // Setting goes through CalibrateMicrophoneManual, not through SetParameter on the
                // label that the getter reads.
                _electricalFirmwareTatraData.CalibrateMicrophoneManual(value);
            }
        }

        /// <summary>
        /// Flag to inform a user they are within or outside of the expansion model range, if expansion is indeed enabled
        /// </summary>
        public bool EFM_EnableExpansion
        {
            get
            {
                // Boolean flags are stored as one-element integer parameters. A value of 1 reads
                // as true and any other value as false.
                ElectricalFirmwareTatraParameter[] parameter = new ElectricalFirmwareTatraParameter[1];
                parameter[0] = new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.ModelExpansionMode);
                _electricalFirmwareTatraData.GetParameter(ref parameter);
                return (parameter[0].IntScalar == 1) ? true : false;
            }

            set
            {
                // true is written as 1 and false as 0 in a one-element int array. The SetParameter
                // result is not checked.
                ElectricalFirmwareTatraParameter[] parameter = new ElectricalFirmwareTatraParameter[1];
                int[] parameterValues = new int[1];
                parameterValues[0] = value ? 1 : 0;
                parameter[0] = new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.ModelExpansionMode, parameterValues);
                _electricalFirmwareTatraData.SetParameter(parameter);
            }
        }

        /// <summary>
        /// Defaults to true. When false, LF_UpdateAllPublicParameters does nothing, so queries use
        /// the values last copied into the model even if the firmware data has since changed.
        /// </summary>
        private bool _efmEnableParameterRefresh = true;
        public bool EFM_EnableParameterRefresh
        {
            get { return _efmEnableParameterRefresh; }
            set { _efmEnableParameterRefresh = value; }
        }

        /// <summary>
        /// Flag to decide if the model is using the microphone calibration actually measured or the golden one.
        /// </summary>
        public bool EFM_UseActualMicrophoneCalibration
        {
            get
            {
                // Same one-element integer flag pattern as the expansion flag, read from
                // UseActualMicrophoneCalibration.
                ElectricalFirmwareTatraParameter[] parameter = new ElectricalFirmwareTatraParameter[1];
                parameter[0] = new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.UseActualMicrophoneCalibration);
                _electricalFirmwareTatraData.GetParameter(ref parameter);
                return (parameter[0].IntScalar == 1) ? true : false;
            }

            set
            {
                // Writes 1 or 0 under UseActualMicrophoneCalibration; the result is not checked.
                ElectricalFirmwareTatraParameter[] parameter = new ElectricalFirmwareTatraParameter[1];
                int[] parameterValues = new int[1];
                parameterValues[0] = value ? 1 : 0;
                parameter[0] = new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.UseActualMicrophoneCalibration, parameterValues);
                _electricalFirmwareTatraData.SetParameter(parameter);
            }
        }

        /// <summary>
        /// Flag to decide if the model is using the output calibration actually measured or the golden one.
        /// </summary>
        public bool EFM_UseActualOutputCalibration
        {
            get
            {
                // Same flag pattern, read from UseActualOutputCalibration.
                ElectricalFirmwareTatraParameter[] parameter = new ElectricalFirmwareTatraParameter[1];
                parameter[0] = new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.UseActualOutputCalibration);
                _electricalFirmwareTatraData.GetParameter(ref parameter);
                return (parameter[0].IntScalar == 1) ? true : false;
            }

            set
            {
                // Writes 1 or 0 under UseActualOutputCalibration; the result is not checked.
                ElectricalFirmwareTatraParameter[] parameter = new ElectricalFirmwareTatraParameter[1];
                int[] parameterValues = new int[1];
                parameterValues[0] = value ? 1 : 0;
                parameter[0] = new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.UseActualOutputCalibration, parameterValues);
                _electricalFirmwareTatraData.SetParameter(parameter);
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Is the parameter a public IID listed in the system memory location?
        /// </summary>
        private bool LF_IsSystemPublicParameter(ParamIdentifier paramIdentifier)
        {
            // LF_UpdateOneParameter uses this to choose the source memory. Ids listed here come
            // from the system memory and all others from the slot memory. Example:
            // ResponseShapingVector is read from ParamSettingsSystem, while VolumeControlPosition
            // is read from the slot chosen by _memoryIndex.
            bool IsSystemPublic = false;
            switch (paramIdentifier)
            {
                case ParamIdentifier.VolumeControlTableMaxIndex:
                case ParamIdentifier.VolumeControlTableMinIndex:
                case ParamIdentifier.ResponseShapingVector:
                case ParamIdentifier.FullLowFrequencyRollOff:
                case ParamIdentifier.PartialLowFrequencyRollOff:
                case ParamIdentifier.AcousticDamperResponseShaping:
                case ParamIdentifier.IndexsForVolumeControlTable:
                case ParamIdentifier.OCLThresholdOffset:
                case ParamIdentifier.FinerRespShapingFilter1Real:
                case ParamIdentifier.FinerRespShapingFilter1Imaginary:
                case ParamIdentifier.FinerRespShapingFilter2Real:
                case ParamIdentifier.FinerRespShapingFilter2Imaginary:
                case ParamIdentifier.FinerRespShapingFilter3Real:
                case ParamIdentifier.FinerRespShapingFilter3Imaginary:
                case ParamIdentifier.FinerRespShapingBandSelect:
                    IsSystemPublic = true;
                    break;
                default:
                    IsSystemPublic = false;
                    break;
            }
            return IsSystemPublic;
        }

        /// <summary>
        /// Map HIA firmware parameter ids to EFM id
        /// </summary>
        private ElectricalFirmwareTatraParameter[] LF_FindParam(ParamIdentifier paramID)
        {
            // Starts from a default-constructed parameter whose label the switch sets. Unlisted
            // ids get NotAssigned, and EFM_UpdateParameter and LF_UpdateOneParameter test for it
            // before going further.
            ElectricalFirmwareTatraParameter[] param = new ElectricalFirmwareTatraParameter[1];
            param[0] = new ElectricalFirmwareTatraParameter();

            switch (paramID)
            {
                #region "Public Parameter IIDs in PS memory"
                case ParamIdentifier.AcousticDamperResponseShaping:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.AcousticDamperResponseShaping;
                    break;
                case ParamIdentifier.FinerRespShapingFilter1Real:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter1Real;
                    break;
                case ParamIdentifier.FinerRespShapingFilter1Imaginary:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter1Imaginary;
                    break;
                case ParamIdentifier.FinerRespShapingFilter2Real:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter2Real;
                    break;
                case ParamIdentifier.FinerRespShapingFilter2Imaginary:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter2Imaginary;
                    break;
                case ParamIdentifier.FinerRespShapingFilter3Real:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter3Real;
                    break;
                case ParamIdentifier.FinerRespShapingFilter3Imaginary:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter3Imaginary;
                    break;
                case ParamIdentifier.FinerRespShapingBandSelect:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.FinerRespShapingBandSelect;
                    break;
                case ParamIdentifier.FullLowFrequencyRollOff:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.FullLowFrequencyRollOff;
                    break;
                case ParamIdentifier.PartialLowFrequencyRollOff:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.PartialLowFrequencyRollOff;
                    break;
                case ParamIdentifier.OCLThresholdOffset:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.OCLThresholdOffset;
                    break;
                case ParamIdentifier.ResponseShapingVector:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.ResponseShapingVector;
                    break;
                case ParamIdentifier.IndexsForVolumeControlTable:
                    // The firmware id IndexsForVolumeControlTable maps to the label spelled
                    // IndexForVolumeControlTable.
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.IndexForVolumeControlTable;
                    break;
                case ParamIdentifier.VolumeControlTableMaxIndex:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.VolumeControlTableMaxIndex;
                    break;
                case ParamIdentifier.VolumeControlTableMinIndex:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.VolumeControlTableMinIndex;
                    break;
                case ParamIdentifier.DynamicDirectionalityModeEnable:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.DynamicDirectionalityModeEnable;
                    break;
                case ParamIdentifier.FullLowFrequencyRollOffEnable:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.FullLowFrequencyRollOffEnable;
                    break;
                case ParamIdentifier.GainAtCompressionThreshold:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.GainAtCompressionThreshold;
                    break;
                case ParamIdentifier.GainAtExpansionThreshold:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.GainAtExpansionThreshold;
                    break;
                case ParamIdentifier.LowFrequencyRollOffEnable:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.LowFrequencyRollOffEnable;
                    break;
                case ParamIdentifier.OCLThreshold:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.OCLThreshold;
                    break;
                case ParamIdentifier.SliderShapingVector:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.SliderShapingVector;
                    break;
                case ParamIdentifier.SlopeOfCompression:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.SlopeOfCompression;
                    break;
                case ParamIdentifier.SlopeOfExpansion:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.SlopeOfExpansion;
                    break;
                case ParamIdentifier.StaticDirectionalityModeEnable:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.StaticDirectionalityModeEnable;
                    break;
                case ParamIdentifier.ThresholdAtExpansion:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.ThresholdAtExpansion;
                    break;
                case ParamIdentifier.ThreshholdAtCompression:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.ThreshholdAtCompression;
                    break;
                case ParamIdentifier.VolumeControlPosition:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.VolumeControlPosition;
                    break;
                #endregion

                #region "public parameter IIDs in XC0 memory"
                // These ids are the arrays EFM_Init loads at construction. Mapping them lets
                // EFM_UpdateParameter overwrite them later. They are not in the refresh list, so a
                // refresh never resets them.
                case ParamIdentifier.ADC0DecimationFilterGainForAIX:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.ADC0DecimationFilterGainForAIX;
                    break;
                case ParamIdentifier.ADC0PreamplifierGainForAIX:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.ADC0PreamplifierGainForAIX;
                    break;
                case ParamIdentifier.DirectionalFullOnGain:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.DirectionalFullOnGain;
                    break;
                case ParamIdentifier.MicrophoneFrequencyResponseCalibrationActual:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.MicrophoneFrequencyResponseCalibrationActual;
                    break;
                case ParamIdentifier.OutputCalibrationActual:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.OutputCalibrationActual;
                    break;
                #endregion

                // Any other id, including ManualResponseShaping, which EFM_Init loads, maps to
                // NotAssigned. EFM_UpdateParameter therefore cannot change it.
                default:
                    param[0].ParameterLabel = ElectricalFirmwareTatraParameterLabel.NotAssigned;
                    break;
            }

            // Runs even for NotAssigned. For mapped labels the model fills in the current value,
            // type and size, which callers use for size checks and change detection.
            _electricalFirmwareTatraData.GetParameter(ref param);

            return param;
        }


        /// <summary>
        /// Keep track of those parameters that actually update within the EFM parameter list.
        /// </summary>
        private bool LF_CopyParamValue(ParamIdentifier paramId, MemoryTypeID paramSettingsMemoryID, ref ElectricalFirmwareTatraParameter[] elecParam, ref bool parameterValueHasChanged)
        {
            // Starts as true and is cleared only when an element is missing. The method returns
            // true when all the model's elements were read, whether or not anything changed.
            bool dataIsAvailable = true;
            parameterValueHasChanged = false;
            // Element 0 is probed first. If it is missing, the parameter counts as unavailable,
            // the model is left untouched, and the method returns false.
            ParameterWrapper parameter = ParameterWrapper.Create(_rootModel.Instrument.FirmwareData.ParameterValues, paramSettingsMemoryID, paramId, 0);
            if (parameter != null)
            {
                // Create an array for test parameter scalars and actual parameter values
                double[] paramScalar = new double[elecParam[0].GetParameterSize];
                paramScalar[0] = parameter.Value;

                uint index = 0;
                uint maxIndex = elecParam[0].GetParameterSize;
                // Reads up to the size the model reports and stops at the first missing element.
                // Example: for size 8 with only elements 0 to 5 present, dataIsAvailable becomes
                // false and nothing is written.
                while (dataIsAvailable && index < maxIndex)
                {
                    parameter = ParameterWrapper.Create(_rootModel.Instrument.FirmwareData.ParameterValues, paramSettingsMemoryID, paramId, (int)index);
                    if (parameter != null)
                    {
                        paramScalar[index] = parameter.Value;
                        index++;
                    }
                    else
                        dataIsAvailable = false;
                }

                if (dataIsAvailable)
                {
                    // Update the ElecParam only if different.
                    index = 0;
                    // The comparison depends on the type the model reports. Types other than
                    // Double and Integer are neither compared nor written, but still return true.
                    if (elecParam[0].GetParameterType == ElectricalFirmwareTatraParameterType.Double)
                    {
                        double[] paramElementValue = elecParam[0].DoubleValue;

                        while (index < elecParam[0].GetParameterSize && !parameterValueHasChanged)
                        {
                            // Relative difference with a 1e-9 offset so that a zero model value
                            // does not divide by zero: firmware 0 against model 0 gives 0.
                            // Firmware 2.001 against model 2.0 gives about -0.0005, which is
                            // beyond ±1e-6 and counts as changed. Firmware 2.0000001 against 2.0
                            // gives about -5e-8, which counts as equal. The loop stops at the
                            // first changed element.
                            double relDiff = 1.0 - (paramScalar[index] + 1.0e-9) / (paramElementValue[index] + 1.0e-9);
                            parameterValueHasChanged = (relDiff < -1.0e-6 || relDiff > 1.0e-6) ? true : false;
                            index++;
                        }

                        if (parameterValueHasChanged)
                        {
                            // The whole scratch array replaces the value, including elements that
                            // did not differ.
                            elecParam[0].DoubleValue = paramScalar;
                        }
                    }
                    else if (elecParam[0].GetParameterType == ElectricalFirmwareTatraParameterType.Integer)
                    {
                        int[] paramElementValue = elecParam[0].IntValue;

                        while (index < elecParam[0].GetParameterSize)
                        {
                            // Firmware values are truncated toward zero by the cast before
                            // comparison, so 3.7 compares as 3 and -2.5 as -2. Unlike the double
                            // path, this loop does not stop early.
                            parameterValueHasChanged = parameterValueHasChanged || ((int)paramScalar[index] != paramElementValue[index]);
                            // This writes into the array returned by IntValue while the loop runs.
                            // Every element is copied here, and the loop runs over the whole
                            // array.
                            paramElementValue[index] = (int)paramScalar[index];
                            index++;
                        }

                        if (parameterValueHasChanged)
                        {
                            // When a change is found, the overwritten array is assigned
                            // back as the new integer value.
                            elecParam[0].IntValue = paramElementValue;                            
                        }
                    }
                }
            }
            else
                dataIsAvailable = false;
            // Callers treat false as a failed update. The out flag tells whether a new value was
            // placed in elecParam and so needs SetParameter.
            return dataIsAvailable;
        }


        /// <summary>
        /// Keep track of those parameters that actually update within the EFM parameter list.
        /// </summary>
        private void LF_UpdateAllPublicParameters(MemoryTypeID paramSettingsMemory, MemoryTypeID paramSettingsSystem)
        {
            // Each call re-reads all 28 listed ids from firmware. The two memory arguments are
            // passed through, and LF_IsSystemPublicParameter picks one of them per id.
            if (_efmEnableParameterRefresh)
            {
                // Every id here has a case in LF_FindParam. The six ids loaded in EFM_Init are
                // absent, so a refresh never overwrites them with firmware values.
                ParamIdentifier[] paramID = {
                                ParamIdentifier.AcousticDamperResponseShaping,
    ParamIdentifier.FullLowFrequencyRollOff,
    ParamIdentifier.PartialLowFrequencyRollOff,
    ParamIdentifier.OCLThresholdOffset,
    ParamIdentifier.ResponseShapingVector,
    ParamIdentifier.IndexsForVolumeControlTable,
    ParamIdentifier.VolumeControlTableMaxIndex,
    ParamIdentifier.VolumeControlTableMinIndex,
    ParamIdentifier.DynamicDirectionalityModeEnable,
    ParamIdentifier.FullLowFrequencyRollOffEnable,
    ParamIdentifier.GainAtCompressionThreshold,
    ParamIdentifier.GainAtExpansionThreshold,
    ParamIdentifier.LowFrequencyRollOffEnable,
    ParamIdentifier.OCLThreshold,
    ParamIdentifier.SliderShapingVector,
    ParamIdentifier.SlopeOfCompression,
    ParamIdentifier.SlopeOfExpansion,
    ParamIdentifier.StaticDirectionalityModeEnable,
    ParamIdentifier.ThreshholdAtCompression,
    ParamIdentifier.ThresholdAtExpansion,
    ParamIdentifier.VolumeControlPosition,
    ParamIdentifier.FinerRespShapingFilter1Real,
    ParamIdentifier.FinerRespShapingFilter1Imaginary,
    ParamIdentifier.FinerRespShapingFilter2Real,
    ParamIdentifier.FinerRespShapingFilter2Imaginary,
    ParamIdentifier.FinerRespShapingFilter3Real,
    ParamIdentifier.FinerRespShapingFilter3Imaginary,
    ParamIdentifier.FinerRespShapingBandSelect
    };

                uint paramSize = 0;
                uint paramSuccessfullyUpdated = 0;
                bool successful = true;
                // Ids are processed in list order and independently, so a failed read or write on
                // one does not stop the rest.
                while (paramSize < paramID.Length)
                {
                    successful = LF_UpdateOneParameter(paramID[paramSize], paramSettingsMemory, paramSettingsSystem);
                    if (successful)
                        paramSuccessfullyUpdated++;
                    paramSize++;
                }
            }
        }


        /// <summary>
        /// Returns false when the id is unmapped or its values cannot all be read. Otherwise it
        /// returns true when the value is unchanged or SetParameter returns 1. Example: an
        /// unchanged parameter returns true without any call into the model.
        /// </summary>
        private bool LF_UpdateOneParameter(ParamIdentifier paramID, MemoryTypeID paramSettingsMemory, MemoryTypeID paramSettingsSystem)
        {
            // This lookup also loads the model's current value, which LF_CopyParamValue compares
            // against.
            ElectricalFirmwareTatraParameter[] efmParam = LF_FindParam(paramID);
            bool paramUpdated = false;
            if (efmParam[0].ParameterLabel != ElectricalFirmwareTatraParameterLabel.NotAssigned)
            {
                bool success = false;
                bool paramValueUpdated = false;
                // Find which memory location to pull the parameter from based on the parameter identifier
                if (LF_IsSystemPublicParameter(paramID))
                {
                    // System-public ids are read from the system memory, not from this instance's
                    // slot.
                    success = LF_CopyParamValue(paramID, paramSettingsSystem, ref efmParam, ref paramValueUpdated);
                }
                else
                {
                    success = LF_CopyParamValue(paramID, paramSettingsMemory, ref efmParam, ref paramValueUpdated);
                }

                if (success)            
                {
                    // Starting at 1 lets an unchanged value count as success without calling
                    // SetParameter.
                    uint paramStatus = 1;
                    if (paramValueUpdated)
                        paramStatus = _electricalFirmwareTatraData.SetParameter(efmParam);

                    paramUpdated = (paramStatus == 1) ? true : false;
                }
            }
            return paramUpdated;
        }


        /// <summary>
        /// The size the model reports is the gate. A null array, or a length that differs from it,
        /// is dropped without notice and the model keeps its existing value. Example: 16 values for
        /// a 16-element label are written, and 15 are not.
        /// </summary>
        private void LF_InitializeConstantParameter(double[] paramValue, ElectricalFirmwareTatraParameterLabel paramLabel)
        {
            ElectricalFirmwareTatraParameter[] param = new ElectricalFirmwareTatraParameter[1];
            param[0] = new ElectricalFirmwareTatraParameter(paramLabel);

            // Determine the parameter size
            _electricalFirmwareTatraData.GetParameter(ref param);

            // Write only when the array is present and its length matches the model's size for
            // this label.
            if (paramValue != null && paramValue.Length == param[0].GetParameterSize)
            {
                param[0].DoubleValue = paramValue;
                _electricalFirmwareTatraData.SetParameter(param);
            }
        }

        private void LF_SetHybridTransferFunction(SortedList<int, double> hybridTransferFunction, uint whichHybridTransferFunction)
        {
            ElectricalFirmwareTatraParameterLabel transferFunctionLabel = ElectricalFirmwareTatraParameterLabel.NotAssigned;
            // Only the input selector picks ElectricalInputTransfer. Every other value, not just
            // the output constant, picks the output-to-receiver transfer.
            if (whichHybridTransferFunction == LC_HYBRID_INPUT_LABEL)
                transferFunctionLabel = ElectricalFirmwareTatraParameterLabel.ElectricalInputTransfer;
            else
                transferFunctionLabel = ElectricalFirmwareTatraParameterLabel.ElectricalOutputToReceiverTransfer;

            ElectricalFirmwareTatraParameter[] param = new ElectricalFirmwareTatraParameter[1];
            // The sorted list goes to the parameter constructor as is. Its keys and values are not
            // checked for range or count here.
            param[0] = new ElectricalFirmwareTatraParameter(transferFunctionLabel, hybridTransferFunction);
            
            uint paramSet = _electricalFirmwareTatraData.SetParameter(param);
        }
        #endregion
    }
}

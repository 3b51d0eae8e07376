/*
 * Builds the hearing-instrument model parameters from firmware parameter values and instrument
 * model data, so that a response model can read gain, compression, calibration and shaping curves.
 * The main constructor works out which memory blocks exist. It then registers each firmware
 * parameter with the base class, sometimes with a default curve and a value transform. After that
 * it caches the curves that stay fixed. Per-memory properties read the live value for
 * `_currentMemory` through `Get`. The instrument constructor also pulls the sensitivity and
 * saturation curves from the model data and refreshes them whenever that data raises ModelChanged.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    using System;
    using System.Linq;

    using Audiology;
    using Firmware;
    using Firmware.Memory;
    using Firmware.Specification;

    using Zenrovio.Hia.Engineering.Firmware.Interfaces;
    using Zenrovio.Hia.Engineering.Instrument.Model.Common;

    /// <summary>
    /// Model parameters for TATRA SBOs.
    /// </summary>
    public sealed class TatraModelParameters_v2 : ModelParametersBase
    {
        public delegate Broadband80Stimulus FinerFrequencyResponseUpdate(TatraModelParameters_v2 sender);

        /// <summary>
        /// Set only by the instrument constructor, so it stays null when the instance is built from
        /// raw parameter values alone. AutoAccOffsets checks for that case; ForceRefresh and the
        /// model-data handlers depend on it being set.
        /// </summary>
        private readonly EngineeringInstrument _instrument;

        private Broadband80Stimulus _microphoneSensitivity;

        private Broadband80Stimulus _receiverSensitivity;

        private Broadband80Stimulus _systemSaturation;

        private Broadband80Stimulus _acousticPlumbingItemGain;

        private Broadband80Stimulus _hearClear2;

        private bool _limitToSaturation;

        private bool _modelExpansion;

        private Broadband80Stimulus _hybridInputResponse;

        private Broadband80Stimulus _hybridOutputResponse;

        private readonly float[] _fullLowFrequencyRollOff;

        private readonly float[] _partialLowFrequencyRollOff;

        private bool _haVolumeControlPositionParameterExists;

        /// <summary>
        /// Holds the firmware microphone calibration when that parameter exists, and otherwise the
        /// shared `Broadband16Stimulus.Default`.
        /// </summary>
        private readonly Broadband16Stimulus _microphoneResponseCalibrationActual;

        /// <summary>
        /// The golden calibration curves are fresh, unmodified stimuli that the properties return
        /// whenever UseActualMicrophoneResponseCalibration is false.
        /// </summary>
        private readonly Broadband16Stimulus _microphoneResponseCalibrationGolden = new Broadband16Stimulus();

        private readonly Broadband16Stimulus _responseShaping;

        private readonly Broadband16Stimulus _outputCalibrationActual;

        public readonly Broadband16Stimulus _outputCalibrationGolden = new Broadband16Stimulus();

        private readonly Broadband16Stimulus _manualShaping;

        private readonly Broadband16Stimulus _oclThresholdOffset;

        private readonly Broadband16Stimulus _acousticDamperShaping;

        private readonly Broadband16Stimulus _directionalFullOnGain;

        /// <summary>
        /// Returned by SlopeOfExpansion whenever expansion modelling is off, so callers always get
        /// a non-null curve.
        /// </summary>
        private static readonly Broadband16Stimulus SlopeOfExpansionDefault = new Broadband16Stimulus();

        public TatraModelParameters_v2(IParameterValues paramValues, Broadband80Stimulus hybridInputResponse, Broadband80Stimulus hybridOutputResponse, bool modelExpansion = false, int maxMemories = 6)
        {
            _hybridInputResponse = hybridInputResponse;
            _hybridOutputResponse = hybridOutputResponse;
            _modelExpansion = modelExpansion;

            var memories = new MemoryTypeIDSet();
            // Probes memory indexes 0 through maxMemories - 1 and folds each one whose block
            // exists into the set. For example, with the default of 6 indexes 0 to 5 are tried.
            // Per-memory parameters below are registered against this set.
            foreach (int index in Enumerable.Range(0, maxMemories))
            {
                MemoryTypeID memory = GetMemory(index);
                if (paramValues.FirmwareData.MemoryBlockExists(memory))
                {
                    memories &= memory;
                }
            }

            // Records this once; VolumeControlIndex and VolumeControlGain later branch on it to
            // choose between the configuration-block position and the per-memory position.
            _haVolumeControlPositionParameterExists = paramValues.FirmwareData.ParamExists(MemoryTypeID.BmemCfg, ParamIdentifier.ModelSelector_t_vbti_VolumeControlPositionHA, 0);
            if (_haVolumeControlPositionParameterExists)
            {
                RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.ModelSelector_t_vbti_VolumeControlPositionHA, (MemoryTypeIDSet)MemoryTypeID.BmemCfg, null, null, false);
            }

            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.BmemCalibration, ParamIdentifier.ModelSelector_f_MicrophoneResponseCalibration, 0))
            {
                // Registration comes before `Get`, because `Get` reads the values that the base
                // class holds for registered parameters.
                RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_MicrophoneResponseCalibration, (MemoryTypeIDSet)MemoryTypeID.BmemCalibration, null, null, true);
                _microphoneResponseCalibrationActual = Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_MicrophoneResponseCalibration, MemoryTypeID.BmemCalibration);
            }
            else
            {
                _microphoneResponseCalibrationActual = Broadband16Stimulus.Default;
            }

            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.BmemOutputCalibration, ParamIdentifier.ModelSelector_f_OutputCalibration, 0))
            {
                RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_OutputCalibration, (MemoryTypeIDSet)MemoryTypeID.BmemOutputCalibration, null, null, true);
                _outputCalibrationActual = Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_OutputCalibration, MemoryTypeID.BmemOutputCalibration);
            }
            else
            {
                _outputCalibrationActual = Broadband16Stimulus.Default;
            }

            // ResponseShaping is registered here without an existence check, and it is read back
            // at the end of the constructor.
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_ResponseShaping, (MemoryTypeIDSet)MemoryTypeID.BmemCfg, null, null, false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_SBCR, memories, null, null, false);

            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.BmemShaping, ParamIdentifier.ModelSelector_f_ManualShaping, 0))
            {
                CreateParameterSetting<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_ManualShaping, (MemoryTypeIDSet)MemoryTypeID.BmemShaping, null, null, true);
                _manualShaping = Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_ManualShaping, MemoryTypeID.BmemShaping);
            }
            else
            {
                _manualShaping = Broadband16Stimulus.Default;
            }

            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_ThB, memories, null, null, false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_TkB, memories, null, null, false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_GrB, memories, null, null, false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_GkB, memories, null, null, false);
            // The transform clamps the raw value to [0.00775, 0.99611] and returns 1/x - 1. For
            // example, 0.5 gives 1/0.5 - 1 = 1, and 0.001 is clamped to 0.00775, which gives about
            // 128.03.
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_RPTA, memories, Constants.SlopeOfExpansionDefault, x => (1.0f / HelperExtensions.Clamp(x, 0.00775f, 0.99611f)) - 1.0f, false);
            // The ratio is clamped to [1, 10] before the same 1/x - 1 mapping. A ratio of 1 gives
            // 0, 2 gives -0.5, and 10 or more gives -0.9.
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_RATA, memories, Constants.SlopeOfCompressionDefault, x => (1.0f / HelperExtensions.Clamp(x, 1.0f, 10.0f)) - 1.0f, false);
            RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.ModelSelector_i_VolControlTaper, (MemoryTypeIDSet)MemoryTypeID.BmemCfg, null, null, false);

            // Only one volume-control position parameter is registered for reading: the per-memory
            // one when the HA variant is absent, and otherwise the configuration-block HA one.
            if (!HAVolumeControlPositionParameterExists)
            {
                RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.ModelSelector_t_vbti_VolumeControlPosition, memories, null, null, false);
            }
            else
            {
                RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.ModelSelector_t_vbti_VolumeControlPositionHA, (MemoryTypeIDSet)MemoryTypeID.BmemCfg, null, null, false);
            }

            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_PLd, memories, null, null, false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_PLd_Offset, (MemoryTypeIDSet)MemoryTypeID.BmemCfg, null, null, false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ModelSelector_f_AcousticDamperShaping, (MemoryTypeIDSet)MemoryTypeID.BmemCfg, null, null, false);

            // The first identifier found in Mem1 wins, and the second is tried only when the first
            // is missing. If neither exists, no directional memory selection is registered.
            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.Mem1, ParamIdentifier.ModelSelector_i_SDirMemSelID, 0))
            {
                RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.ModelSelector_i_SDirMemSelID, memories, null, null, true);
            }
            else if (paramValues.FirmwareData.ParamExists(MemoryTypeID.Mem1, ParamIdentifier.ModelSelector_i_SDirMemSelID_v2, 0))
            {
                RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.ModelSelector_i_SDirMemSelID_v2, memories, null, null, true);
            }

            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.BmemCalibration, ParamIdentifier.ModelSelector_f_DirectionalFullOnGain, 0))
            {
                // The 16-value array is passed as the default curve for this parameter, together
                // with no transform.
                RegisterForSettingChanges<Broadband16Stimulus>(
                    paramValues,
                    ParamIdentifier.ModelSelector_f_DirectionalFullOnGain,
                    (MemoryTypeIDSet)MemoryTypeID.BmemCalibration,
                    new float[] { 46f, 44.96f, 43.72f, 43.36f, 42.08f, 35.78f, 42.59f, 41.14f, 36.28f, 35.86f, 37.37f, 40.04f, 34.75f, 30.98f, 32.54f, 31.65f },
                    null,
                    true);
                _directionalFullOnGain = Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_DirectionalFullOnGain, MemoryTypeID.BmemCalibration);
            }
            else
            {
                _directionalFullOnGain = Broadband16Stimulus.Default;
            }

            RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.ModelSelector_f_LF_Shaping_Offset, memories, null, null, false);
            RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.ModelSelector_i_LF_Shaping, memories, null, null, false);

            // These built-in four-point roll-off tables stay in use unless the firmware has the
            // matching parameters. In that case the subscriptions below overwrite the tables in
            // place as the values change.
            _fullLowFrequencyRollOff = new float[] { -18.06f, -12.04f, -6.02f, -2.92f };
            _partialLowFrequencyRollOff = new float[] { -8.98f, -6.02f, -3.01f, -1.24633f };

            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.BmemCfg, ParamIdentifier.ModelSelector_f_FullLFRollOff, 0))
            {
                for (int i = 0; i < 4; i++)
                {
                    // Copying the loop variable gives each lambda its own channel index; capturing
                    // `i` directly would leave every handler writing at index 4.
                    int channel = i;
                    paramValues.SubscribeToValueChanged(MemoryTypeID.BmemCfg, ParamIdentifier.ModelSelector_f_FullLFRollOff, channel, (s, e) => { _fullLowFrequencyRollOff[channel] = (float)e.NewValue; });
                }
            }

            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.BmemCfg, ParamIdentifier.ModelSelector_f_PartialLFRollOff, 0))
            {
                for (int i = 0; i < 4; i++)
                {
                    int channel = i;
                    paramValues.SubscribeToValueChanged(MemoryTypeID.BmemCfg, ParamIdentifier.ModelSelector_f_PartialLFRollOff, channel, (s, e) => { _partialLowFrequencyRollOff[channel] = (float)e.NewValue; });
                }
            }

            // The offset falls back to a new, empty stimulus instead of the shared Default when
            // the parameter is missing.
            _oclThresholdOffset = paramValues.FirmwareData.ParamExists(MemoryTypeID.BmemCfg, ParamIdentifier.ModelSelector_f_PLd_Offset, 0)
                ? Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_PLd_Offset, MemoryTypeID.BmemCfg)
                : new Broadband16Stimulus();
            // These Gets rely on the registrations made above. AcousticDamperShaping is registered
            // without an existence check, so both reads assume the parameter is present in the
            // configuration block.
            _responseShaping = Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_ResponseShaping, MemoryTypeID.BmemCfg);
            _acousticDamperShaping = Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_AcousticDamperShaping, MemoryTypeID.BmemCfg);
        }

        /// <summary>
        /// Chains to the parameter constructor, passing the instrument's hybrid response curves. It
        /// then caches the remaining model-data curves and subscribes to ModelChanged so they are
        /// refreshed later.
        /// </summary>
        public TatraModelParameters_v2(EngineeringInstrument instrument, bool limitToSaturation = true, bool modelExpansion = false, int maxMemories = 6)
            : this(instrument.ParamValues, instrument.GetValues(ModelDataComponent.HybridInputResponse), instrument.GetValues(ModelDataComponent.HybridOutputResponse), modelExpansion, maxMemories)
        {
            CalibrationAdjustment = 0f;
            _instrument = instrument;
            _instrument.Model.ModelData.ModelChanged += ModelData_ModelChanged;
            _limitToSaturation = limitToSaturation;

            _microphoneSensitivity = instrument.GetValues(ModelDataComponent.MicrophoneSensitivity);
            _receiverSensitivity = instrument.GetValues(ModelDataComponent.ReceiverSensitivity);
            _systemSaturation = instrument.GetValues(ModelDataComponent.SystemSaturation);

            // An optional component falls back to the shared Default instance. ReceiverSensitivity
            // tests for that exact reference.
            _acousticPlumbingItemGain = instrument.Model.ModelData.Contains(ModelDataComponent.AcousticPlumbingItemGain) ? instrument.GetValues(ModelDataComponent.AcousticPlumbingItemGain) : Broadband80Stimulus.Default;
            _hearClear2 = instrument.Model.ModelData.Contains(ModelDataComponent.HearClear2) ? instrument.GetValues(ModelDataComponent.HearClear2) : Broadband80Stimulus.Default;
        }

        internal float CalibrationAdjustment
        {
            get;
            set;
        }

        /// <summary>
        /// When the parameter has a registered transform and useTransform is true, the raw value
        /// goes through the setting-changed handler, so the transform is applied the same way as
        /// for firmware updates. Otherwise the value is stored as given into the cached array for
        /// that memory and channel.
        /// </summary>
        internal void Set(ParamIdentifier paramIdentifier, MemoryTypeID memoryTypeId, int channel, float value, bool useTransform = true)
        {
            if (_paramTransforms.ContainsKey(paramIdentifier) && useTransform)
            {
                param_settingChangedEvent(this, new SettingChanged_EventArgs(paramIdentifier, channel, memoryTypeId, value));
            }
            else
            {
                _paramValues[paramIdentifier][memoryTypeId][channel] = value;
            }
        }

        public Broadband80Stimulus MicrophoneSensitivity
        {
            get { return _microphoneSensitivity; }
        }

        public Broadband80Stimulus ReceiverSensitivity
        {
            // HearClear2 is added only when the field holds some object other than the shared
            // Default instance. An instrument whose model data lacks HearClear2 therefore reports
            // the plain receiver sensitivity.
            get { return !ReferenceEquals(_hearClear2, Broadband80Stimulus.Default) ? _hearClear2 + _receiverSensitivity : _receiverSensitivity; }
        }

        public Broadband80Stimulus SystemSaturation
        {
            get { return _systemSaturation; }
        }

        public Broadband80Stimulus AcousticPlumbingItemGain
        {
            get { return _acousticPlumbingItemGain; }
        }

        public Broadband80Stimulus HearClear2
        {
            get { return _hearClear2; }
        }

        public bool LimitToSaturation
        {
            get { return _limitToSaturation; }

            set { _limitToSaturation = value; }
        }

        public bool ModelExpansion
        {
            get { return _modelExpansion; }

            set { _modelExpansion = value; }
        }

        public Broadband80Stimulus HybridInputResponse
        {
            get { return _hybridInputResponse; }
        }

        public Broadband80Stimulus HybridOutputResponse
        {
            get { return _hybridOutputResponse; }
        }

        /// <summary>
        /// Chooses between firmware calibration and golden calibration for both the microphone and
        /// the output calibration properties.
        /// </summary>
        public bool UseActualMicrophoneResponseCalibration { get; set; }

        public Broadband16Stimulus MicrophoneResponseCalibration
        {
            get { return UseActualMicrophoneResponseCalibration ? MicrophoneResponseCalibrationActual : MicrophoneResponseCalibrationGolden; }
        }

        public Broadband16Stimulus MicrophoneResponseCalibrationActual
        {
            get { return _microphoneResponseCalibrationActual; }
        }

        public Broadband16Stimulus MicrophoneResponseCalibrationGolden
        {
            get { return _microphoneResponseCalibrationGolden; }
        }

        public Broadband16Stimulus ResponseShaping
        {
            get { return _responseShaping; }
        }

        public Broadband16Stimulus OutputCalibration
        {
            // This is controlled by the same microphone flag as MicrophoneResponseCalibration, so
            // both calibrations switch together.
            get { return UseActualMicrophoneResponseCalibration ? OutputCalibrationActual : OutputCalibrationGolden; }
        }

        public Broadband16Stimulus OutputCalibrationActual
        {
            get { return _outputCalibrationActual; }
        }

        public Broadband16Stimulus OutputCalibrationGolden
        {
            get { return _outputCalibrationGolden; }
        }

        public Broadband16Stimulus SliderShaping
        {
            // Per-memory properties like this one read the value for `_currentMemory` on every
            // access instead of caching it, so they follow memory switches.
            get { return Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_SBCR, _currentMemory); }
        }

        public Broadband16Stimulus ManualShaping
        {
            get { return _manualShaping; }
        }

        public Broadband16Stimulus ThresholdAtExpansion
        {
            get { return Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_ThB, _currentMemory); }
        }

        public Broadband16Stimulus ThresholdAtCompression
        {
            get { return Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_TkB, _currentMemory); }
        }

        public Broadband16Stimulus GainAtExpansion
        {
            get { return Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_GrB, _currentMemory); }
        }

        public Broadband16Stimulus GainAtCompression
        {
            get { return Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_GkB, _currentMemory); }
        }

        public Broadband16Stimulus SlopeOfExpansion
        {
            // When ModelExpansion is false, the firmware slope is ignored and the static default
            // curve is returned.
            get { return _modelExpansion ? Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_RPTA, _currentMemory) : SlopeOfExpansionDefault; }
        }

        public Broadband16Stimulus SlopeOfCompression
        {
            get { return Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_RATA, _currentMemory); }
        }

        public IndexForVolumeControlTable VolumeControlTableType
        {
            // The stored float is cast to int, which truncates it, and then cast to the table
            // enum.
            get { return (IndexForVolumeControlTable)(int)Get<PuretoneStimulus>(ParamIdentifier.ModelSelector_i_VolControlTaper, MemoryTypeID.BmemCfg).Value; }
        }

        private bool HAVolumeControlPositionParameterExists
        {
            get { return _haVolumeControlPositionParameterExists; }
        }

        public int VolumeControlIndex
        {
            get
            {
                int VolumeControlIndex;
                if (!HAVolumeControlPositionParameterExists)
                {
                    VolumeControlIndex = (int)Get<PuretoneStimulus>(ParamIdentifier.ModelSelector_t_vbti_VolumeControlPosition, _currentMemory).Value;
                }
                else
                {
                    // With the HA parameter present, the position comes from the configuration
                    // block and so ignores the current memory.
                    VolumeControlIndex = (int)Get<PuretoneStimulus>(ParamIdentifier.ModelSelector_t_vbti_VolumeControlPositionHA, MemoryTypeID.BmemCfg).Value;
                }

                return VolumeControlIndex;
            }
        }

        public float VolumeControlGain
        {
            get
            {
                var VolumeControlGain = float.NaN;

                if (!HAVolumeControlPositionParameterExists)
                {
                    // The tapers are one flat array indexed as table * 42 + position. For example,
                    // table 2 at position 5 reads element 89. The HA case instead indexes a
                    // separate taper directly by position.
                    VolumeControlGain = Constants.VolumeControlTapers[((int)VolumeControlTableType * 42) + VolumeControlIndex];
                }
                else
                {
                    VolumeControlGain = Constants.RemoteOnlyVolumeControlTaper[VolumeControlIndex];
                }

                return VolumeControlGain;
            }
        }

        public Broadband16Stimulus OCLThreshold
        {
            get { return Get<Broadband16Stimulus>(ParamIdentifier.ModelSelector_f_PLd, _currentMemory); }
        }

        public Broadband16Stimulus OCLThresholdOffset
        {
            get { return _oclThresholdOffset; }
        }

        public Broadband16Stimulus AcousticDamperShaping
        {
            get { return _acousticDamperShaping; }
        }

        public bool StaticDirectionalityEnable
        {
            get
            {
                // Reports false regardless of any firmware parameter.
                return false;
            }
        }

        public bool DirectionalLowFrequencyRollOffEnable
        {
            // Enabled only when channel 0 of the current memory's value truncates to exactly 1.
            get { return (int)Get<PuretoneStimulus>(ParamIdentifier.ModelSelector_i_LF_Shaping, _currentMemory)[0] == 1; }

            // The setter writes 1 or 0 for the current memory through a Set overload that takes a
            // stimulus.
            set { Set(ParamIdentifier.ModelSelector_i_LF_Shaping, _currentMemory, new PuretoneStimulus { Value = (value) ? 1 : 0 }); }
        }

        public bool FullLowFrequencyRollOffEnable
        {
            get { return (int)Get<PuretoneStimulus>(ParamIdentifier.ModelSelector_f_LF_Shaping_Offset, _currentMemory)[0] == 1; }
        }

        public Broadband16Stimulus DirectionalFullOnGain
        {
            get { return _directionalFullOnGain; }
        }

        /// <summary>
        /// These return the live arrays, which the firmware subscriptions can change after the
        /// caller has read them.
        /// </summary>
        public float[] PartialLowFrequencyRollOff
        {
            get { return _partialLowFrequencyRollOff; }
        }

        public float[] FullLowFrequencyRollOff
        {
            get { return _fullLowFrequencyRollOff; }
        }

        public float[] AutoAccOffsets
        {
            get
            {
                // Returns null when the instance was built without an instrument or when the
                // instrument provides no offsets delegate.
                if (_instrument != null && _instrument.GetAutoAccOffsets != null)
                {
                    return _instrument.GetAutoAccOffsets();
                }

                return null;
            }
        }

        public Broadband16Stimulus AutoAccOffsetsBBS
        {
            get
            {
                float[] AutoAccOffsets = this.AutoAccOffsets;
                if (AutoAccOffsets != null)
                {
                    // Wraps the offsets in a new stimulus on each call and passes the null case
                    // through.
                    return new Broadband16Stimulus(AutoAccOffsets);
                }

                return null;
            }
        }

        /// <summary>
        /// Values at or below minValue are returned unchanged. Others are clamped to maxValue and
        /// mapped to 1/r - 1. For example, with a range of [1, 10], 4 gives -0.75, 20 is clamped to
        /// 10 and gives -0.9, and 0.5 is returned as 0.5.
        /// </summary>
        private static float RatioToSlope(float ratio, float minValue, float maxValue)
        {
            if (ratio <= minValue)
            {
                return ratio;
            }

            ratio = Math.Min(maxValue, Math.Max(minValue, ratio));
            return (1.0f / ratio) - 1.0f;
        }

        // subscribe to events to keep local copies updated
        private void ModelData_ModelChanged(object sender, ModelDataChangedEventArgs e)
        {
            this.FetchModelData(_instrument.Model.ModelData);
        }

        // copy relevant bits out of the model data
        private void FetchModelData(ModelData modelData)
        {
            // Copy is called on each existing field object instead of assigning a new one, so the
            // field references stay the same objects.
            _hybridInputResponse.Copy(modelData.GetValues(ModelDataComponent.HybridInputResponse));
            _hybridOutputResponse.Copy(modelData.GetValues(ModelDataComponent.HybridOutputResponse));

            _microphoneSensitivity.Copy(modelData.GetValues(ModelDataComponent.MicrophoneSensitivity));
            _receiverSensitivity.Copy(modelData.GetValues(ModelDataComponent.ReceiverSensitivity));
            _systemSaturation.Copy(modelData.GetValues(ModelDataComponent.SystemSaturation));

            // A missing optional component is copied from Default, matching the constructor's
            // fallback.
            _acousticPlumbingItemGain.Copy(modelData.Contains(ModelDataComponent.AcousticPlumbingItemGain) ? modelData.GetValues(ModelDataComponent.AcousticPlumbingItemGain) : Broadband80Stimulus.Default);
            _hearClear2.Copy(modelData.Contains(ModelDataComponent.HearClear2) ? modelData.GetValues(ModelDataComponent.HearClear2) : Broadband80Stimulus.Default);
        }

        /// <summary>
        /// Re-reads every registered parameter, memory and channel from the instrument and stores
        /// the transformed value when a transform is set. It requires the instrument constructor,
        /// because `_instrument` is used directly. Every key in `_paramValues` must also have an
        /// entry in `_paramTransforms`, where null means no transform.
        /// </summary>
        public void ForceRefresh()
        {
            foreach (ParamIdentifier paramIdentifierKey in _paramValues.Keys)
            {
                foreach (MemoryTypeID memoryTypeIDKey in _paramValues[paramIdentifierKey].Keys)
                {
                    for (int i = 0; i < _paramValues[paramIdentifierKey][memoryTypeIDKey].Length; i++)
                    {
                        float value = (float)_instrument.GetParamValue(memoryTypeIDKey, paramIdentifierKey, i);
                        if (_paramTransforms[paramIdentifierKey][memoryTypeIDKey] != null)
                        {
                            value = _paramTransforms[paramIdentifierKey][memoryTypeIDKey].Invoke(value);
                        }

                        _paramValues[paramIdentifierKey][memoryTypeIDKey][i] = value;
                    }
                }
            }
        }
    }
}

/*
 * Gathers the firmware parameter values and acoustic model data that a response model reads for
 * one instrument, and keeps the cached copies in step with firmware setting changes and model-data
 * reloads. The constructor registers each parameter against the memories whose blocks exist. When
 * a parameter is absent it either falls back to a default stimulus or skips it. It also subscribes
 * handlers that copy low-frequency roll-off amounts and finer-response filter coefficients into
 * local arrays. Setting changes, model reloads, ForceRefresh and filter edits set one dirty flag,
 * which the FinerFrequencyResponseShaping getter clears by calling UpdateFFRS. Most per-memory
 * properties read the base class's current memory, so their results follow that selection.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    /// <summary>
    /// State comes from two sources: values registered with the base class and read back through
    /// Get, and fields filled from model data or event handlers. An instance built only from
    /// IParameterValues leaves _instrument and the sensitivity, saturation, plumbing and HearClear2
    /// fields null, and it never hears model-data changes.
    /// </summary>
    public sealed class TatraModelParameters : ModelParametersBase
    {
        /// <summary>
        /// Set to true only when FinerRespShapingFilter1Real exists in ModelData, and never reset
        /// afterwards.
        /// </summary>
        private bool _ffrs_supported;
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
        /// <summary>
        /// Both roll-off arrays are readonly references, but value-changed handlers overwrite their
        /// elements, and the properties hand out these same arrays, so callers see later updates.
        /// </summary>
        private readonly float[] _fullLowFrequencyRollOff;
        private readonly float[] _partialLowFrequencyRollOff;
        /// <summary>
        /// True only when Enable_FinerRespShapingFilters exists; FinerRespBandSelect checks it so
        /// that it never calls Get on a parameter that was not registered.
        /// </summary>
        private readonly bool _finerRespBandSelectFound;
        private readonly Broadband16Stimulus _microphoneResponseCalibrationActual;
        private readonly Broadband16Stimulus _responseShaping;
        private readonly Broadband16Stimulus _outputCalibrationActual;
        private readonly Broadband16Stimulus _manualShaping;
        private readonly Broadband16Stimulus _oclThresholdOffset;
        private readonly Broadband16Stimulus _acousticDamperShaping;
        private readonly Broadband16Stimulus _directionalFullOnGain;

        /// <summary>
        /// Static, so one instance is shared by every TatraModelParameters; SlopeOfExpansion
        /// returns it in place of the per-memory values whenever model expansion is off.
        /// </summary>
        private static readonly Broadband16Stimulus SlopeOfExpansionDefault = new Broadband16Stimulus();

        /// <summary>
        /// Starts true so that the first read of FinerFrequencyResponseShaping runs UpdateFFRS.
        /// </summary>
        private bool _ffrsDirty = true;

        /// <summary>
        /// Each filter keeps three coefficients, indexed by the ChannelIndex (0 to 2) of the
        /// subscribed channels. Real parts start at 1 and imaginary parts at 0 until a handler
        /// writes them.
        /// </summary>
        private readonly float[] _finerRespShaping1Real = {1, 1, 1};
        private readonly float[] _finerRespShaping1Imaginary = new float[3];
        private readonly float[] _finerRespShaping2Real = {1, 1, 1};
        private readonly float[] _finerRespShaping2Imaginary = new float[3];
        private readonly float[] _finerRespShaping3Real = {1, 1, 1};
        private readonly float[] _finerRespShaping3Imaginary = new float[3];

        /// <summary>
        /// Default-constructed and not filled anywhere in this class; MicrophoneResponseCalibration
        /// returns it when UseActualMicrophoneResponseCalibration is false.
        /// </summary>
        private readonly Broadband16Stimulus _microphoneResponseCalibrationGolden = new Broadband16Stimulus();
        /// <summary>
        /// OutputCalibration returns this default-constructed stimulus when
        /// UseActualMicrophoneResponseCalibration is false.
        /// </summary>
        public readonly Broadband16Stimulus _outputCalibrationGolden = new Broadband16Stimulus();

        /// <summary>
        /// Subscribers receive this instance and return a Broadband80 curve, whose Data UpdateFFRS
        /// copies into the cached buffer.
        /// </summary>
        public delegate Broadband80Stimulus FinerFrequencyResponseUpdate(TatraModelParameters sender);

        /// <summary>
        /// UpdateFFRS writes into this object's Data element by element rather than replacing the
        /// object.
        /// </summary>
        private Broadband80Stimulus _finerFrequencyResponseShaping = new Broadband80Stimulus();

        /// <summary>
        /// The hybrid response objects are stored by reference, not copied, and FetchModelData
        /// later calls Copy on them. Parameters that must exist are checked at channel 0 of one
        /// fixed memory before registration. Parameters that may be missing are registered with
        /// shouldExist false.
        /// </summary>
        public TatraModelParameters(IParameterValues paramValues, Broadband80Stimulus hybridInputResponse, Broadband80Stimulus hybridOutputResponse, bool modelExpansion = false, int maxMemories = 6)
        {
            _hybridInputResponse = hybridInputResponse;
            _hybridOutputResponse = hybridOutputResponse;

            _modelExpansion = modelExpansion;
            // Builds the memory set for the per-memory registrations. With maxMemories 6, indices
            // 0 to 5 go through GetMemory, and only those whose memory block exists in firmware
            // data are combined into allMemories with &=.
            double maxFittingMemories = maxMemories;
            MemoryTypeIDSet allMemories = new MemoryTypeIDSet();
            foreach (int i in Enumerable.Range(0, (int) maxFittingMemories))
            {
                var memTypeId = GetMemory(i);
                if (paramValues.FirmwareData.MemoryBlockExists(memTypeId))
                {
                    allMemories &= memTypeId;
                }
            }

            // When the parameter is missing from ProCoreEQ, the field takes
            // Broadband16Stimulus.Default and nothing is registered, so later firmware changes
            // cannot reach it.
            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.ProCoreEQ, ParamIdentifier.MicInputResponseCalibration, 0))
            {
                RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.MicInputResponseCalibration, MemoryTypeID.ProCoreEQ, shouldExist: true);
                _microphoneResponseCalibrationActual = Get<Broadband16Stimulus>(ParamIdentifier.MicInputResponseCalibration, MemoryTypeID.ProCoreEQ);
            }
            else
            {
                _microphoneResponseCalibrationActual = Broadband16Stimulus.Default;
            }

            // Output calibration is looked up in the Telecoil memory and falls back to
            // Broadband16Stimulus.Default in the same way.
            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.Telecoil, ParamIdentifier.OutputCalibration, 0))
            {
                RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.OutputCalibration, MemoryTypeID.Telecoil, shouldExist: true);
                _outputCalibrationActual = Get<Broadband16Stimulus>(ParamIdentifier.OutputCalibration, MemoryTypeID.Telecoil);
            }
            else
            {
                _outputCalibrationActual = Broadband16Stimulus.Default;
            }

            //Fetch these values
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ShapingGainFilterDriven, MemoryTypeID.ModelData, shouldExist: false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.SliderGainRespShapGain, allMemories, shouldExist: false);

            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.Telecoil, ParamIdentifier.ManualGainRespShapGain, 0))
            {
                // This parameter goes through CreateParameterSetting rather than
                // RegisterForSettingChanges, and _manualShaping is read straight after it.
                CreateParameterSetting<Broadband16Stimulus>(paramValues, ParamIdentifier.ManualGainRespShapGain, MemoryTypeID.Telecoil, shouldExist: true);
                _manualShaping = Get<Broadband16Stimulus>(ParamIdentifier.ManualGainRespShapGain, MemoryTypeID.Telecoil);
            }
            else
            {
                _manualShaping = Broadband16Stimulus.Default;
            }

            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ThresholdOfExpansion, allMemories, shouldExist: false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.ThresholdOfCompression, allMemories, shouldExist: false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.MPOShapingGain, allMemories, shouldExist: false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.OPSShapingGain, allMemories, shouldExist: false);

            // The lambda maps each raw value to 1/x − 1 after clamping x to [0.00775, 0.99611].
            // For example, 0.5 gives 1; 0.001 clamps to 0.00775 and gives about 128.03; 1.0 clamps
            // to 0.99611 and gives about 0.0039.
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.SlopeOfExpansion, allMemories, Constants.SlopeOfExpansionDefault, x => 1.0f / x.Clamp(0.00775f, 0.99611f) - 1, false);
            // Here x is clamped to [1, 10] before 1/x − 1. For example, 2 gives −0.5, 1 or
            // anything lower gives 0, and 20 clamps to 10 and gives −0.9.
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.SlopeOfCompression, allMemories, Constants.SlopeOfCompressionDefault, x => 1.0f / x.Clamp(1f, 10f) - 1, false);

            RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.EnableDualVolumeControlTable, MemoryTypeID.ModelData, shouldExist: false);
            RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.SelectedParameterSet, allMemories, shouldExist: false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.OPSControlThreshold, allMemories, shouldExist: false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.OPSControlThresholdOffset, MemoryTypeID.ModelData, shouldExist: false);
            RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.DynamicRespShapingGain, MemoryTypeID.ModelData, shouldExist: false);

            //Some instrument don't have these settings
            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.Sounds, ParamIdentifier.StaticDirectionality_AlgSelect_Case, 0))
            {
                RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.StaticDirectionality_AlgSelect_Case, allMemories, shouldExist: true);
            }
            else if (paramValues.FirmwareData.ParamExists(MemoryTypeID.Sounds, ParamIdentifier.StaticDirectionalityEnable, 0))
            {
                RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.StaticDirectionalityEnable, allMemories, shouldExist: true);
            }

            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.ProCoreEQ, ParamIdentifier.FixedGainDynamicShapingGain, 0))
            {
                // When present, the parameter is registered with a 16-value default array, one
                // value per Broadband16 band, and then read into _directionalFullOnGain.
                RegisterForSettingChanges<Broadband16Stimulus>(paramValues, ParamIdentifier.FixedGainDynamicShapingGain, MemoryTypeID.ProCoreEQ, new[] {46, 44.96f, 43.72f, 43.36f, 42.08f, 35.78f, 42.59f, 41.14f, 36.28f, 35.86f, 37.37f, 40.04f, 34.75f, 30.98f, 32.54f, 31.65f}, shouldExist: true);
                _directionalFullOnGain = Get<Broadband16Stimulus>(ParamIdentifier.FixedGainDynamicShapingGain, MemoryTypeID.ProCoreEQ);
            }
            else
            {
                _directionalFullOnGain = Broadband16Stimulus.Default;
            }

            RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.LowFrequencyReductionEnable, allMemories, shouldExist: false);
            RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.FreqDependentLowFreqReduction, allMemories, shouldExist: false);

            // These four values stay in use unless Amount_LFR_Full exists; if it does, the
            // handlers below overwrite them channel by channel.
            _fullLowFrequencyRollOff = new[] {-18.06f, -12.04f, -6.02f, -2.92f};

            _partialLowFrequencyRollOff = new[] {-8.98f, -6.02f, -3.01f, -1.24633f};

            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.ModelData, ParamIdentifier.Amount_LFR_Full, 0))
            {
                // Each channel, 0 to 3, gets its own lambda that writes the matching array index.
                // These handlers do not set _ffrsDirty.
                paramValues.SubscribeToValueChanged(MemoryTypeID.ModelData, ParamIdentifier.Amount_LFR_Full, 0, (s, e) => { _fullLowFrequencyRollOff[0] = (float) e.NewValue; });
                paramValues.SubscribeToValueChanged(MemoryTypeID.ModelData, ParamIdentifier.Amount_LFR_Full, 1, (s, e) => { _fullLowFrequencyRollOff[1] = (float) e.NewValue; });
                paramValues.SubscribeToValueChanged(MemoryTypeID.ModelData, ParamIdentifier.Amount_LFR_Full, 2, (s, e) => { _fullLowFrequencyRollOff[2] = (float) e.NewValue; });
                paramValues.SubscribeToValueChanged(MemoryTypeID.ModelData, ParamIdentifier.Amount_LFR_Full, 3, (s, e) => { _fullLowFrequencyRollOff[3] = (float) e.NewValue; });
            }

            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.ModelData, ParamIdentifier.Amount_LFReduction, 0))
            {
                // Same per-channel pattern for the partial roll-off, which is fed by
                // Amount_LFReduction.
                paramValues.SubscribeToValueChanged(MemoryTypeID.ModelData, ParamIdentifier.Amount_LFReduction, 0, (s, e) => { _partialLowFrequencyRollOff[0] = (float) e.NewValue; });
                paramValues.SubscribeToValueChanged(MemoryTypeID.ModelData, ParamIdentifier.Amount_LFReduction, 1, (s, e) => { _partialLowFrequencyRollOff[1] = (float) e.NewValue; });
                paramValues.SubscribeToValueChanged(MemoryTypeID.ModelData, ParamIdentifier.Amount_LFReduction, 2, (s, e) => { _partialLowFrequencyRollOff[2] = (float) e.NewValue; });
                paramValues.SubscribeToValueChanged(MemoryTypeID.ModelData, ParamIdentifier.Amount_LFReduction, 3, (s, e) => { _partialLowFrequencyRollOff[3] = (float) e.NewValue; });
            }

            // The presence of FinerRespShapingFilter1Real at channel 0 gates FFRS_Supported and
            // all 18 subscriptions below: three filters, real and imaginary parts, channels 0 to
            // 2. Every one of them goes to the same handler, which dispatches on the identifier.
            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.ModelData, ParamIdentifier.FinerRespShapingFilter1Real, 0))
            {
                _ffrs_supported = true;

                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter1Real,
                    0,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter1Real,
                    1,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter1Real,
                    2,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter2Real,
                    0,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter2Real,
                    1,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter2Real,
                    2,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter3Real,
                    0,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter3Real,
                    1,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter3Real,
                    2,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter1Imaginary,
                    0,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter1Imaginary,
                    1,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter1Imaginary,
                    2,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter2Imaginary,
                    0,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter2Imaginary,
                    1,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter2Imaginary,
                    2,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter3Imaginary,
                    0,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter3Imaginary,
                    1,
                    FinerRespShapingFilter_SettingChangedEvent);
                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.FinerRespShapingFilter3Imaginary,
                    2,
                    FinerRespShapingFilter_SettingChangedEvent);
            }

            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.ModelData, ParamIdentifier.Enable_FinerRespShapingFilters, 0))
            {
                // The enable parameter is registered as a setting and also subscribed to the
                // shared filter handler, whose case for it only marks the cache dirty.
                RegisterForSettingChanges<PuretoneStimulus>(paramValues, ParamIdentifier.Enable_FinerRespShapingFilters, MemoryTypeID.ModelData, shouldExist: true);

                paramValues.SubscribeToValueChanged(
                    MemoryTypeID.ModelData,
                    ParamIdentifier.Enable_FinerRespShapingFilters,
                    0,
                    FinerRespShapingFilter_SettingChangedEvent);
                _finerRespBandSelectFound = true;
            }

            // OPSControlThresholdOffset was registered above with shouldExist false; it is read
            // here only if it exists, and an empty stimulus is used otherwise.
            if (paramValues.FirmwareData.ParamExists(MemoryTypeID.ModelData, ParamIdentifier.OPSControlThresholdOffset, 0))
            {
                _oclThresholdOffset = Get<Broadband16Stimulus>(ParamIdentifier.OPSControlThresholdOffset, MemoryTypeID.ModelData);
            }
            else
            {
                _oclThresholdOffset = new Broadband16Stimulus();
            }

            // These two reads come after their registrations above and run unconditionally.
            _responseShaping = Get<Broadband16Stimulus>(ParamIdentifier.ShapingGainFilterDriven, MemoryTypeID.ModelData);

            _acousticDamperShaping = Get<Broadband16Stimulus>(ParamIdentifier.DynamicRespShapingGain, MemoryTypeID.ModelData);
        }

        /// <summary>
        /// Runs the parameter-values constructor first, with the instrument's ParamValues and the
        /// two hybrid responses from its model data. It then fills the state that needs the
        /// instrument itself.
        /// </summary>
        public TatraModelParameters(EngineeringInstrument instrument, bool limitToSaturation = true, bool modelExpansion = false, int maxMemories = 6)
            : this(instrument.ParamValues,
                instrument.GetValues(ModelDataComponent.HybridFrequencyResponse),
                instrument.GetValues(ModelDataComponent.HybridFrequencyResponseOut),
                modelExpansion,
                maxMemories)
        {
            CalibrationAdjustment = 0;

            _instrument = instrument;
            // Makes FetchModelData run on every model-data change; the event now holds a reference
            // to this instance.
            _instrument.Model.ModelData.ModelChanged += ModelData_ModelChanged;

            _limitToSaturation = limitToSaturation;

            _microphoneSensitivity = instrument.GetValues(ModelDataComponent.MicrophoneGain);
            _receiverSensitivity = instrument.GetValues(ModelDataComponent.ReceiverGain);
            _systemSaturation = instrument.GetValues(ModelDataComponent.MaximumSpl);

            // Optional components fall back to the shared Broadband80Stimulus.Default instance.
            // ReceiverSensitivity later tests _hearClear2 against that instance by reference.
            _acousticPlumbingItemGain = instrument.Model.ModelData.Contains(ModelDataComponent.AcousticPlumbingItemGain)
                ? instrument.GetValues(ModelDataComponent.AcousticPlumbingItemGain)
                : Broadband80Stimulus.Default;

            _hearClear2 = instrument.Model.ModelData.Contains(ModelDataComponent.HearClear2)
                ? instrument.GetValues(ModelDataComponent.HearClear2)
                : Broadband80Stimulus.Default;
        }

        /// <summary>
        /// The base handler runs first, then any completed setting change invalidates the cached
        /// finer response curve.
        /// </summary>
        protected override void param_settingChangedEvent(object sender, SettingChanged_EventArgs e)
        {
            base.param_settingChangedEvent(sender, e);
            _ffrsDirty = true;
        }

        /// <summary>
        /// A pending (changing) setting also invalidates the cache, so a read during the change
        /// recomputes it.
        /// </summary>
        protected override void param_SettingChangingEvent(object sender, SettingChanging_EventArgs e)
        {
            base.param_SettingChangingEvent(sender, e);
            _ffrsDirty = true;
        }

        /// <summary>
        /// Set to 0 by the instrument constructor and otherwise left to callers.
        /// </summary>
        internal float CalibrationAdjustment { get; set; }

        /// <summary>
        /// When the identifier has a registered transform and useTransform is true, the value goes
        /// through param_settingChangedEvent, the same path as a firmware change, which also marks
        /// the cache dirty. Otherwise the raw value is written straight into the cache, with no
        /// transform and without setting _ffrsDirty.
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

        public event FinerFrequencyResponseUpdate UpdateFinerFrequencyResponseShaping;

        /// <summary>
        /// Stores each coefficient at e.ChannelIndex in the matching three-element array, so only
        /// channels 0 to 2 fit. Every accepted identifier, including the enable flag, ends by
        /// marking the cache dirty.
        /// </summary>
        private void FinerRespShapingFilter_SettingChangedEvent(object sender, SettingChanged_EventArgs e)
        {
            switch (e.ParamIdentifier)
            {
                case ParamIdentifier.FinerRespShapingFilter1Real:
                    _finerRespShaping1Real[e.ChannelIndex] = (float) e.NewValue;
                    break;
                case ParamIdentifier.FinerRespShapingFilter2Real:
                    _finerRespShaping2Real[e.ChannelIndex] = (float) e.NewValue;
                    break;
                case ParamIdentifier.FinerRespShapingFilter3Real:
                    _finerRespShaping3Real[e.ChannelIndex] = (float) e.NewValue;
                    break;
                case ParamIdentifier.FinerRespShapingFilter1Imaginary:
                    _finerRespShaping1Imaginary[e.ChannelIndex] = (float) e.NewValue;
                    break;
                case ParamIdentifier.FinerRespShapingFilter2Imaginary:
                    _finerRespShaping2Imaginary[e.ChannelIndex] = (float) e.NewValue;
                    break;
                case ParamIdentifier.FinerRespShapingFilter3Imaginary:
                    _finerRespShaping3Imaginary[e.ChannelIndex] = (float) e.NewValue;
                    break;
                case ParamIdentifier.Enable_FinerRespShapingFilters:
                    break;
                default:
                    // Any identifier subscribed to this handler without a case throws here instead
                    // of being silently ignored.
                    throw new InvalidOperationException("Wrong/unsupported parameter hooked up to FinerRespShapingFilter change event");
            }

            _ffrsDirty = true;
        }

        /// <summary>
        /// Does nothing when no one subscribes to UpdateFinerFrequencyResponseShaping, so the flag
        /// stays set and every getter read tries again.
        /// </summary>
        internal void UpdateFFRS()
        {
            if (UpdateFinerFrequencyResponseShaping != null)
            {
                // The curve is replaced only for instruments with the ShellCode.Astro_1001 shell
                // code. With _instrument null or any other shell code, the buffer keeps its
                // current contents.
                if (_instrument != null && ((EngineeringInstrumentConfigManufacturableAcousticModel) _instrument.EngineeringInstrumentConfig).ShellCode == ShellCode.Astro_1001)
                {
                    // Invoking a multicast delegate returns only the last subscriber's result.
                    var npsaffrs = UpdateFinerFrequencyResponseShaping.Invoke(this);
                    var npsaAsArray = npsaffrs.Data;
                    var npfsffrs = _finerFrequencyResponseShaping.Data;

                    // Copies Enumerator<Broadband80>.Length elements, so the returned curve must
                    // hold at least that many.
                    for (int i = 0; i < Enumerator<Broadband80>.Length; i++)
                    {
                        npfsffrs[i] = npsaAsArray[i];
                    }
                }

                // Cleared whenever a subscriber exists, even when no copy happened because of the
                // shell-code check.
                _ffrsDirty = false;
            }
        }

        /// <summary>
        /// A ratio at or below minValue is returned unchanged. Otherwise the ratio is clamped to
        /// [minValue, maxValue] and mapped to 1/ratio − 1. For example, with bounds 1 and 10, a
        /// ratio of 2 gives −0.5 and a ratio of 0.5 gives 0.5.
        /// </summary>
        private static float RatioToSlope(float ratio, float minValue, float maxValue)
        {
            if (ratio <= minValue)
            {
                return ratio;
            }

            var clampedRatio = Math.Min(maxValue, Math.Max(minValue, ratio));
            return (1.0f / clampedRatio) - 1.0f;
        }

        private void ModelData_ModelChanged(object sender, ModelDataChangedEventArgs e)
        {
            // Reads the instrument's current model data rather than anything in the event
            // arguments.
            FetchModelData(_instrument.Model.ModelData);
        }

        /// <summary>
        /// Calls Copy on the existing field objects instead of reassigning the fields, so the
        /// references set at construction stay in place. The microphone values are reached through
        /// the MicrophoneSensitivity property.
        /// </summary>
        private void FetchModelData(ModelData modelData)
        {
            _hybridInputResponse.Copy(modelData.GetValues(ModelDataComponent.HybridFrequencyResponse));
            _hybridOutputResponse.Copy(modelData.GetValues(ModelDataComponent.HybridFrequencyResponseOut));
            MicrophoneSensitivity.Copy(modelData.GetValues(ModelDataComponent.MicrophoneGain));
            _receiverSensitivity.Copy(modelData.GetValues(ModelDataComponent.ReceiverGain));
            _systemSaturation.Copy(modelData.GetValues(ModelDataComponent.MaximumSpl));

            _acousticPlumbingItemGain.Copy(modelData.Contains(ModelDataComponent.AcousticPlumbingItemGain)
                ? modelData.GetValues(ModelDataComponent.AcousticPlumbingItemGain)
                : Broadband80Stimulus.Default);

            // When HearClear2 is missing, Broadband80Stimulus.Default is copied into the existing
            // _hearClear2.
            _hearClear2.Copy(modelData.Contains(ModelDataComponent.HearClear2)
                ? modelData.GetValues(ModelDataComponent.HearClear2)
                : Broadband80Stimulus.Default);

            _ffrsDirty = true;
        }

        /// <summary>
        /// Re-reads every cached parameter, memory and channel from the instrument, applies the
        /// registered transform when one exists, and stores the result. It reads through
        /// _instrument, so it needs the instrument constructor.
        /// </summary>
        public void ForceRefresh()
        {
            foreach (var param in _paramValues.Keys)
            {
                foreach (var memory in _paramValues[param].Keys)
                {
                    for (int i = 0; i < _paramValues[param][memory].Length; i++)
                    {
                        var value = (float) _instrument.GetParamValue(memory, param, i);

                        if (_paramTransforms[param][memory] != null)
                        {
                            value = _paramTransforms[param][memory](value);
                        }

                        _paramValues[param][memory][i] = value;
                    }
                }
            }

            _ffrsDirty = true;
        }

        #region Properties
        public bool FFRS_Supported => _ffrs_supported;


        public Broadband80Stimulus MicrophoneSensitivity => _microphoneSensitivity;
        /// <summary>
        /// The reference test against the shared Default picks the raw receiver sensitivity when
        /// HearClear2 was absent at construction. Otherwise each read returns the HearClear2 sum
        /// computed by the stimulus + operator.
        /// </summary>
        public Broadband80Stimulus ReceiverSensitivity => ReferenceEquals(_hearClear2, Broadband80Stimulus.Default) ? _receiverSensitivity : _hearClear2 + _receiverSensitivity;
        public Broadband80Stimulus SystemSaturation => _systemSaturation;
        public Broadband80Stimulus AcousticPlumbingItemGain => _acousticPlumbingItemGain;
        public Broadband80Stimulus HearClear2 => _hearClear2;

        public bool LimitToSaturation
        {
            get => _limitToSaturation;
            set => _limitToSaturation = value;
        }

        public bool ModelExpansion
        {
            get => _modelExpansion;
            set => _modelExpansion = value;
        }

        public Broadband80Stimulus HybridInputResponse => _hybridInputResponse;
        public Broadband80Stimulus HybridOutputResponse => _hybridOutputResponse;

        public bool UseActualMicrophoneResponseCalibration { get; set; }

        /// <summary>
        /// Switches between the firmware-read calibration and the golden stimulus.
        /// </summary>
        public Broadband16Stimulus MicrophoneResponseCalibration =>
            UseActualMicrophoneResponseCalibration ? MicrophoneResponseCalibrationActual : MicrophoneResponseCalibrationGolden;

        public Broadband16Stimulus MicrophoneResponseCalibrationActual => _microphoneResponseCalibrationActual;
        public Broadband16Stimulus MicrophoneResponseCalibrationGolden => _microphoneResponseCalibrationGolden;

        public Broadband16Stimulus ResponseShaping => _responseShaping;

        /// <summary>
        /// Uses the same UseActualMicrophoneResponseCalibration flag as the microphone calibration,
        /// so the two always switch together.
        /// </summary>
        public Broadband16Stimulus OutputCalibration =>
            UseActualMicrophoneResponseCalibration ? OutputCalibrationActual : OutputCalibrationGolden;

        public Broadband16Stimulus OutputCalibrationActual => _outputCalibrationActual;
        public Broadband16Stimulus OutputCalibrationGolden => _outputCalibrationGolden;
        /// <summary>
        /// This and the other Get calls keyed on _currentMemory return values for whichever memory
        /// the base class has selected when they are read.
        /// </summary>
        public Broadband16Stimulus SliderShaping => Get<Broadband16Stimulus>(ParamIdentifier.SliderGainRespShapGain, _currentMemory);
        public Broadband16Stimulus ManualShaping => _manualShaping;
        public Broadband16Stimulus ThresholdAtExpansion => Get<Broadband16Stimulus>(ParamIdentifier.ThresholdOfExpansion, _currentMemory);
        public Broadband16Stimulus ThresholdAtCompression => Get<Broadband16Stimulus>(ParamIdentifier.ThresholdOfCompression, _currentMemory);
        public Broadband16Stimulus GainAtExpansion => Get<Broadband16Stimulus>(ParamIdentifier.MPOShapingGain, _currentMemory);

        public Broadband16Stimulus GainAtCompression => Get<Broadband16Stimulus>(ParamIdentifier.OPSShapingGain, _currentMemory);

        /// <summary>
        /// With model expansion off, every memory gets the shared default stimulus rather than its
        /// registered slope values.
        /// </summary>
        public Broadband16Stimulus SlopeOfExpansion => _modelExpansion ? Get<Broadband16Stimulus>(ParamIdentifier.SlopeOfExpansion, _currentMemory) : SlopeOfExpansionDefault;

        public Broadband16Stimulus SlopeOfCompression => Get<Broadband16Stimulus>(ParamIdentifier.SlopeOfCompression, _currentMemory);

        /// <summary>
        /// The stimulus value is truncated to int before the enum cast, so 1.9 becomes 1.
        /// </summary>
        public IndexForVolumeControlTable VolumeControlTableType => (IndexForVolumeControlTable) (int) Get<PuretoneStimulus>(ParamIdentifier.EnableDualVolumeControlTable, MemoryTypeID.ModelData).Value;

        public int VolumeControlIndex => (int) Get<PuretoneStimulus>(ParamIdentifier.SelectedParameterSet, _currentMemory).Value;

        public Broadband16Stimulus OCLThreshold => Get<Broadband16Stimulus>(ParamIdentifier.OPSControlThreshold, _currentMemory);

        public Broadband16Stimulus OCLThresholdOffset => _oclThresholdOffset;

        public Broadband16Stimulus AcousticDamperShaping => _acousticDamperShaping;

        /// <summary>
        /// Comparison values for the two directionality parameters: AlgSelect_Case counts as
        /// enabled when it is not 0, and the classic enable counts as enabled only when it equals
        /// 1.
        /// </summary>
        const float algCaseStaticDirectionalityDefault = 0f;
        const float classicStaticDirectionalityDefault = 1f;

        /// <summary>
        /// When neither directionality parameter was registered, the getter returns false and the
        /// setter does nothing.
        /// </summary>
        public bool StaticDirectionalityEnable
        {
            get
            {
                if (_paramValues.ContainsKey(ParamIdentifier.StaticDirectionality_AlgSelect_Case))
                {
                    var sdaSetting =
                        Get<PuretoneStimulus>(ParamIdentifier.StaticDirectionality_AlgSelect_Case, _currentMemory);
                    return sdaSetting.Value != algCaseStaticDirectionalityDefault;
                }
                else if(_paramValues.ContainsKey(ParamIdentifier.StaticDirectionalityEnable))
                {
                    var sdaSetting =
                        Get<PuretoneStimulus>(ParamIdentifier.StaticDirectionalityEnable, _currentMemory);
                    return sdaSetting.Value == classicStaticDirectionalityDefault;
                }

                return false;
            }
            set
            {
                if (_paramValues.ContainsKey(ParamIdentifier.StaticDirectionality_AlgSelect_Case))
                {
                    // Writes 1 for true and 0 for false, which the getter reads back as enabled
                    // and disabled.
                    Set(ParamIdentifier.StaticDirectionality_AlgSelect_Case, _currentMemory, new PuretoneStimulus() { Value = value ? 1 : 0 });
                }
                else if(_paramValues.ContainsKey(ParamIdentifier.StaticDirectionalityEnable))
                {
                    Set(ParamIdentifier.StaticDirectionalityEnable, _currentMemory, new PuretoneStimulus() { Value = value ? 1 : 0 });
                }
            }
        }

        public bool DirectionalLowFrequencyRollOffEnable
        {
            // Reads channel 0 truncated to int, so 1.7 counts as enabled and 0.9 does not. The
            // setter writes 1 or 0.
            get => (int) Get<PuretoneStimulus>(ParamIdentifier.FreqDependentLowFreqReduction, _currentMemory)[0] == 1;
            set => Set(ParamIdentifier.FreqDependentLowFreqReduction, _currentMemory, new PuretoneStimulus() { Value = value ? 1 : 0 });
        }

        /// <summary>
        /// Reads channel 0 of LowFrequencyReductionEnable for the current memory with the same
        /// truncate-then-compare-to-1 rule.
        /// </summary>
        public bool FullLowFrequencyRollOffEnable => (int) Get<PuretoneStimulus>(ParamIdentifier.LowFrequencyReductionEnable, _currentMemory)[0] == 1;

        public Broadband16Stimulus DirectionalFullOnGain => _directionalFullOnGain;

        public float[] PartialLowFrequencyRollOff => _partialLowFrequencyRollOff;
        public float[] FullLowFrequencyRollOff => _fullLowFrequencyRollOff;


        public float[] FinerRespShapingFilter1Real => _finerRespShaping1Real;
        public float[] FinerRespShapingFilter1Imaginary => _finerRespShaping1Imaginary;
        public float[] FinerRespShapingFilter2Real => _finerRespShaping2Real;
        public float[] FinerRespShapingFilter2Imaginary => _finerRespShaping2Imaginary;
        public float[] FinerRespShapingFilter3Real => _finerRespShaping3Real;
        public float[] FinerRespShapingFilter3Imaginary => _finerRespShaping3Imaginary;

        /// <summary>
        /// Returns 0 when the enable parameter was not found, without calling Get.
        /// </summary>
        public float FinerRespBandSelect => _finerRespBandSelectFound
                                                ? (float) Get<PuretoneStimulus>(ParamIdentifier.Enable_FinerRespShapingFilters, MemoryTypeID.ModelData).Value
                                                : 0;

        public Broadband80Stimulus FinerFrequencyResponseShaping
        {
            get
            {
                // Recomputes lazily: the update runs only while the dirty flag is set, and the
                // flag stays set when there are no subscribers.
                if (_ffrsDirty) UpdateFFRS();

                return _finerFrequencyResponseShaping;
            }
            // Replaces the buffer object but leaves the dirty flag alone; the next UpdateFFRS
            // copies into the new object.
            internal set { _finerFrequencyResponseShaping = value; }
        }

        /// <summary>
        /// Returns the current buffer's Data directly, without the dirty check the property getter
        /// makes, so it can hold an outdated curve.
        /// </summary>
        internal float[] FFRSData => _finerFrequencyResponseShaping.Data;

        #endregion Properties
    }
}

/*
 * Adapts the accelerated Tesla acoustic model to the instrument's model interface. Each public
 * calculation converts frequency/value points into the stimulus shape the backend expects,
 * dispatches on calculation type and stimulus mode, and maps the result back to points keyed by
 * frequency. Every public entry first logs the static model-data curves, and acoustic-output runs
 * then log the intermediate levels from LastResults; all logging happens only while the curve
 * cache has it enabled. Parameter changes that affect the response become model-changed events for
 * the matching memory types. A per-input-level cache keeps the first-stage result of a 100-point
 * broadband acoustic-output run, so later calls can run only the remaining stages.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Tesla.Accelerated
{
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Instrument.Model.Common;
    using Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class TeslaModel : ModelBase
    {
        /// <summary>
        /// The calculation backend is created once in the constructor and never replaced. Every
        /// calculation in this class goes through it.
        /// </summary>
        private readonly ITeslaModelCalculation _model;
        /// <summary>
        /// These five flags are set in SetEngineeringInstrument from ModelData and decide which
        /// optional static curves LogStaticModelCurves writes. They stay false until that method
        /// runs, so before then the optional curves are simply skipped.
        /// </summary>
        private bool _containsPreAmpGain;
        private bool _containsDecimationFilterGain;
        private bool _containsFilter;
        private bool _containsHearClear2;
        private bool _containsReceiverSaturationOCLPlus;
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(TeslaModel));
        /// <summary>
        /// Keyed by overall input level, so there is at most one cached first-stage result per
        /// level (50, 65 or 80 dB SPL). Only the broadband branch of the acoustic-output overload
        /// taking overallInputLevel fills, reads or removes entries, and it drops an entry when
        /// later inputs no longer match it.
        /// </summary>
        private readonly Dictionary<OverallInputLevel,InputCurveCacheValue>  _inputCurveCache = new Dictionary<OverallInputLevel,InputCurveCacheValue>();
        public TeslaModel()
        {
            // The backend is fixed here. The instrument is only attached later, in
            // SetEngineeringInstrument.
            _model = this.CreateAcousticModel();
        }
        /// <summary>
        /// Returns the same backend instance this class calculates with, not a new one.
        /// </summary>
        public ITeslaModelCalculation  ITeslaModelCalculation {
            get
            {
                return _model;
            }
    }
        private ITeslaModelCalculation  CreateAcousticModel() 
        {
            return new AcousticModel_Tesla();
        }
        /// <summary>
        /// Expands the 16 fast-log-mean band levels onto a 100 Hz grid for logging. Indices 0 and 1
        /// (100 and 200 Hz) take band 0. Each band k from 1 to 15 then fills five consecutive
        /// steps, for example band 1 gives 300 to 700 Hz and band 15 gives 7300 to 7700 Hz. Indices
        /// 77 to 79 repeat band 15 for 7800 to 8000 Hz.
        /// </summary>
        private static ModelElement[]  GetDetectorLevels100Freqeuncies(Broadband16Stimulus fastLogMean)
        {
            // Go from 100 Hz up to 8000 Hz in 100 Hz steps, clamping at both ends
            ModelElement [] detectorLevels100Freqeuncies = new ModelElement[100];
            var fastLogMeanArray = fastLogMean.Data;
            detectorLevels100Freqeuncies[0].Key = 100;
            detectorLevels100Freqeuncies [0].Value = fastLogMeanArray [0];
            detectorLevels100Freqeuncies [1].Key = 200;
            detectorLevels100Freqeuncies [1].Value = fastLogMeanArray [0];
            int freqeuncy = 200;
            int index = 1;
            // freqeuncy and index are incremented before each write, so the first write lands at
            // index 2 with 300 Hz. The 15 × 5 = 75 writes end at index 76 with 7700 Hz, which the
            // three assignments below continue.
            for( int k = 1; k < 16; k++ )
            {
                for( int l = 0; l < 5; l++ )
                {
                    freqeuncy += 100;
                    index += 1;
                    detectorLevels100Freqeuncies [index].Key = freqeuncy;
                    detectorLevels100Freqeuncies [index].Value = fastLogMeanArray[k];
                }
            }
            // Repeat the last band value up to 8000 Hz
            detectorLevels100Freqeuncies [77].Key = 7800;
            detectorLevels100Freqeuncies [77].Value = fastLogMeanArray [15];
            detectorLevels100Freqeuncies [78].Key = 7900;
            detectorLevels100Freqeuncies [78].Value = fastLogMeanArray [15];
            detectorLevels100Freqeuncies [79].Key = 8000;
            detectorLevels100Freqeuncies [79].Value = fastLogMeanArray [15];
            return detectorLevels100Freqeuncies;
        }
        /// <summary>
        /// Logs a component whose model data is a whole frequency set, copied into a new SortedList
        /// as a static curve at 100 Hz analysis bandwidth. It returns at once when logging is off.
        /// </summary>
        private void Log(ModelDataComponent modelDataComponent, string name, string units)
        {
            if (!ModelCurveCache.LogEnabled)
                return;
            ModelCurveCache.AddCurve(
                new CurveInformation()
                    {
                        AnalysisBandwidth = AnalysisBandwidth.f100Hz,
                        CurveType = CurveType.Static,
                        Name = name,
                        Units = units,
                        Curve = new SortedList<int,double>(ModelData.GetValueSet(modelDataComponent))
                    });
        }
        /// <summary>
        /// Logs a component held as one scalar value, such as a gain, by repeating that value at
        /// each given frequency so it appears as a flat curve. The frequencies must be distinct,
        /// because SortedList.Add throws on a duplicate key.
        /// </summary>
        private void Log(ModelDataComponent modelDataComponent, int[] frequencies, string name, string units)
        {
            if (!ModelCurveCache.LogEnabled)
                return;
            // The scalar is read once and reused for every frequency.
            var componentValue = ModelData.GetValue(modelDataComponent);
            var curve = new SortedList<int, double>();
            foreach (var i in frequencies)
                curve.Add(i, componentValue);
            ModelCurveCache.AddCurve(
                new CurveInformation()
                    {
                        AnalysisBandwidth = AnalysisBandwidth.f100Hz,
                        CurveType = CurveType.Static,
                        Name = name,
                        Units = units,
                        Curve = curve
                    });
        }
        /// <summary>
        /// Logs a curve computed by a calculation, marked Dynamic rather than Static. The bandwidth
        /// is NotApplicable unless the caller passes one.
        /// </summary>
        private void Log(ModelElement[] curve, string name, string units, AnalysisBandwidth analysisBandWidth = AnalysisBandwidth.NotApplicable)
        {
            if (!ModelCurveCache.LogEnabled)
                return;
            ModelCurveCache.AddCurve(
                new CurveInformation()
                    {
                        AnalysisBandwidth = analysisBandWidth,
                        CurveType = CurveType.Dynamic,
                        Name = name,
                        Units = units,
                        Curve = curve.ToSortedList()
                    });
        }
        /// <summary>
        /// Runs at the start of every public calculation entry; each Log overload returns at once
        /// when logging is off. The five mandatory curves are always requested, and each optional
        /// one only when SetEngineeringInstrument found its component in ModelData.
        /// </summary>
        private void LogStaticModelCurves()
        {
            Log(ModelDataComponent.MicrophoneSensitivity, CurveNames.MicSensitivity, CurveUnits.dB_V_re_74_dB_SPL_in);
            Log(ModelDataComponent.HybridInputTransferFunction, CurveNames.HybridInputTransferFunction, CurveUnits.dB_FS_re_dB_V_in);
            Log(ModelDataComponent.HybridOutputTransferFunction, CurveNames.HybridOutputTransferFunction, CurveUnits.dB_FS_re_dB_V_in);
            Log(ModelDataComponent.ReceiverSensitivity, CurveNames.ReceiverSensitivity, CurveUnits.dB_V_re_minus_74_dB_SPL_in);
            Log(ModelDataComponent.ReceiverSaturation, CurveNames.SystemSaturation, CurveUnits.dB_SPL);
            if(_containsReceiverSaturationOCLPlus)
                Log(ModelDataComponent.ReceiverSaturationPlus, CurveNames.SystemSaturationPlus, CurveUnits.dB_SPL);
            if (_containsDecimationFilterGain)
            {
                // Decimation filter gain and preamp gain are single values with no frequency axis.
                // The microphone sensitivity frequencies are used to spread them over the same
                // grid as the other static curves.
                var sorteList = ModelData.GetValueSet(ModelDataComponent.MicrophoneSensitivity);
                Log(ModelDataComponent.DecimationFilterGain, sorteList.Keys.ToArray(), CurveNames.DecimationFilterGain, CurveUnits.dB);
            }
            if (_containsPreAmpGain)
            {
                var sorteList = ModelData.GetValueSet(ModelDataComponent.MicrophoneSensitivity);
                Log(ModelDataComponent.PreAmpGain, sorteList.Keys.ToArray(), CurveNames.PreAmpGain, CurveUnits.dB);
            }
            if (_containsFilter)
                Log(ModelDataComponent.Filter, CurveNames.AcousticPlumbingItem, CurveUnits.dB);
            if(_containsHearClear2)
                Log(ModelDataComponent.HearClear2, CurveNames.HearClear2, CurveUnits.dB);
        }
        /// <summary>
        /// Logs each intermediate stage of the last calculation held in LastResults and skips any
        /// stage whose result is null. Only the acoustic-output branch of the point overload calls
        /// this, after its calculation has run.
        /// </summary>
        private void LogDynamicModelCurves()
        {
            if (!ModelCurveCache.LogEnabled)
                return;
            if (LastResults.MicrophoneInput != null)
            {
                Log(
                    LastResults.MicrophoneInput.ToModelElementArray(), 
                    CurveNames.MicInputLevel, 
                    CurveUnits.dB_SPL,
                    AnalysisBandwidth.f100Hz);
            }
            if (LastResults.FirmwareInput != null)
            {
                Log(
                    LastResults.FirmwareInput.ToModelElementArray(), 
                    CurveNames.ElectricalInputLevel, 
                    CurveUnits.dB_V,
                    AnalysisBandwidth.f100Hz);
            }
            // Fast log mean is a 16-band quantity, so it is first spread onto the 100 Hz grid. It
            // is then logged with a 500 Hz analysis bandwidth instead of the 100 Hz used for the
            // other stages.
            if ( LastResults.FastLogMean != null )
            {
                Log(
                    GetDetectorLevels100Freqeuncies( LastResults.FastLogMean ),                    
                    CurveNames.DetectionLevel,
                    CurveUnits.dB_FS,
                    AnalysisBandwidth.f500Hz
                );
            }
            if (LastResults.FirmwareOutput != null)
            {
                Log(
                    LastResults.FirmwareOutput.ToModelElementArray(),                    
                    CurveNames.FirmwareOutputLevel,
                    CurveUnits.dB_FS,
                    AnalysisBandwidth.f100Hz
                );
            }
            if (LastResults.ReceiverInput != null)
            {
                Log(
                    LastResults.ReceiverInput.ToModelElementArray(),
                    CurveNames.ReceiverInputLevel,
                    CurveUnits.dB_V,
                    AnalysisBandwidth.f100Hz
                );
            }
            if (LastResults.AcousticOutput != null)
            {
                Log(
                    LastResults.AcousticOutput.ToModelElementArray(),
                    CurveNames.PlumbingOutputLevel,
                    CurveUnits.dB_SPL,
                    AnalysisBandwidth.f100Hz
               );
            }
        }
        /// <summary>
        /// Only these parameters raise a model-changed event. Every other parameter is ignored by
        /// both change handlers.
        /// </summary>
        private static bool ModelChangedEventIsNeeded(ParamIdentifier paramId)
        {
            switch (paramId)
            {
                case ParamIdentifier.MicInputLevel1:
                case ParamIdentifier.MicInputLevel2:
                case ParamIdentifier.MicInputLevel3:
                case ParamIdentifier.MicInputLevel4:
                case ParamIdentifier.UserGain:
                case ParamIdentifier.TeslaNROut:
                case ParamIdentifier.OutputLimit:
                case ParamIdentifier.MPORubberBandProfile:
                case ParamIdentifier.MPORubberBandHighGain:
                case ParamIdentifier.MPORubberBandHighEnh:
                case ParamIdentifier.MPORubberBandMidEnh:
                case ParamIdentifier.MPORubberBandMidPosition:
                case ParamIdentifier.MPORubberBandLowEnh:
                case ParamIdentifier.MPORubberBandResonant:
                case ParamIdentifier.MPOEstimatedSubvalue:
                case ParamIdentifier.HearClear2NoiseFallGain:
                    return true;
            }
            return false;
        }
        private void RaiseModelChangedEvent(MemoryTypeID memoryTypeID)
        {
            // -1 means "no event"; memory types not listed in the switch keep it.
            int modelType = -1;

            switch (memoryTypeID)
            {
                // Each pair of memory IDs here maps to the same model type, so either member of a
                // pair notifies the same listeners.
                case MemoryTypeID.TescoAcousticBothMems:
                case MemoryTypeID.AcousticBothMems:
                    {
                        modelType = (int)ModelTypes.BothMems;
                        break;
                    }
                case MemoryTypeID.TescoAcousticMem0:
                case MemoryTypeID.AcousticMem0:
                    {
                        modelType = (int)ModelTypes.Mem0;
                        break;
                    }
                case MemoryTypeID.TescoAcousticMem1:
                case MemoryTypeID.AcousticMem1:
                    {
                        modelType = (int)ModelTypes.Mem1;
                        break;
                    }
                case MemoryTypeID.TescoAcousticMem2:
                case MemoryTypeID.AcousticMem2:
                    {
                        modelType = (int)ModelTypes.Mem2;
                        break;
                    }
                case MemoryTypeID.AcousticMem3:
                    {
                        modelType = (int)ModelTypes.Mem3;
                        break;
                    }
                case MemoryTypeID.CaddaMem0:
                    {
                        modelType = (int)ModelTypes.Mem4;
                        break;
                    }
                case MemoryTypeID.GLOBAL:
                case MemoryTypeID.GLOBAL_DNR:
                case MemoryTypeID.FittingRange:
                case MemoryTypeID.TescoHardware:
                    {
                        // int.MaxValue marks a change of global scope. It cannot collide with a
                        // real model type and is expanded below into one event per model type.
                        modelType = int.MaxValue;
                        break;
                    }
            }
            // Memory types not listed leave modelType at -1 and raise no event.
            if (modelType > -1)
            {
                if (modelType == int.MaxValue)
                {
                    // A global change affects every memory, so six events are raised in a fixed
                    // order: BothMems first, then Mem0 to Mem4.
                    this.OnModelChanged((int)ModelTypes.BothMems);
                    this.OnModelChanged((int)ModelTypes.Mem0);
                    this.OnModelChanged((int)ModelTypes.Mem1);
                    this.OnModelChanged((int)ModelTypes.Mem2);
                    this.OnModelChanged((int)ModelTypes.Mem3);
                    this.OnModelChanged((int)ModelTypes.Mem4);
                }
                else
                {
                    this.OnModelChanged(modelType);
                }
            }
        }
        /// <summary>
        /// A single relevant parameter change raises at most one event, for the memory it belongs
        /// to.
        /// </summary>
        public override void ParameterHasChanged(MemoryTypeID memoryTypeID, ParamIdentifier paramId)
        {
            if (!ModelChangedEventIsNeeded(paramId))
                return;
            RaiseModelChangedEvent(memoryTypeID);
        }
        /// <summary>
        /// Returns at the first relevant parameter, so a batch raises at most one event however
        /// many of its parameters matter. A batch with no relevant parameter raises none.
        /// </summary>
        public override void ParametersHaveChanged(MemoryTypeID memoryTypeID, ParameterStates paramStates)
        {
            foreach (ParameterState current in paramStates)
            {
                if (ModelChangedEventIsNeeded(current.ParamIdentifier))
                {
                    RaiseModelChangedEvent(memoryTypeID);
                    return;
                }
            }
        }
        /// <summary>
        /// Calls the base first, then registers this model and the firmware definition with the
        /// instrument and hands the instrument to the backend. The optional-component flags are
        /// read from ModelData only after that wiring.
        /// </summary>
        public override void SetEngineeringInstrument(EngineeringInstrument engineeringInstrument)
        {
            base.SetEngineeringInstrument(engineeringInstrument);
            engineeringInstrument.SetModel(this);
            engineeringInstrument.SetFirmwareDefinition(m_FirmwareDefinition);
            _model.Instrument = engineeringInstrument;
            _containsFilter = ModelData.Contains(ModelDataComponent.Filter);
            _containsHearClear2 = ModelData.Contains(ModelDataComponent.HearClear2);
            _containsDecimationFilterGain = ModelData.Contains(ModelDataComponent.DecimationFilterGain);
            _containsPreAmpGain = ModelData.Contains(ModelDataComponent.PreAmpGain);
            _containsReceiverSaturationOCLPlus = ModelData.Contains(ModelDataComponent.ReceiverSaturationPlus);
        }
        /// <summary>
        /// These five scalar and ref-array overloads all throw NotSupportedException. Callers must
        /// use the ModelElement or SortedList overloads instead.
        /// </summary>
        public override double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, double input)
        { throw new NotSupportedException("Please use the overloads with SortedList<...> input and output instead"); }
        public override double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, int frequency, double input)
        { throw new NotSupportedException("Please use the overloads with SortedList<...> input and output instead"); }
        public override void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int frequency, double inputLevel, ref ModelElement[] elements)
        { throw new NotSupportedException("Please use the overloads with SortedList<...> input and output instead"); }
        public override void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements)
        { throw new NotSupportedException("Please use the overloads with SortedList<...> input and output instead"); }
        public override void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements, double fakeVCOffset)
        { throw new NotSupportedException("Please use the overloads with SortedList<...> input and output instead"); }
        /// <summary>
        /// Puretone points become a tone array limited to 10 kHz, and broadband points become a
        /// 100-point stimulus. Unsupported mode combinations throw NotSupportedException, types
        /// without a backend path here throw NotImplementedException or EngineeringException, and
        /// unknown types throw ArgumentException.
        /// </summary>
        public override ModelElement[] CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[] points)
        {
            LogStaticModelCurves();
            switch (calculationType)
            {
                case ModelCalculationType.AcousticOutput:
                    // The puretone conversion fills frequencyArray through ref. The output is
                    // mapped back with it, so each result keeps the frequency of its input point.
                    // The broadband path needs no keys.
                    int[] frequencyArray = null;
                    var acOut =
                        stimulusMode == StimulisMode.Puretone
                            ? _model.CalculateAcousticOutput(points.ToPuretoneTo10KHzStimulusArray(ref frequencyArray), memoryIndex).ToModelElementArray(frequencyArray)
                            : _model.CalculateAcousticOutput(points.ToBroadband100Stimulus(), memoryIndex).ToModelElementArray();
                    // The dynamic curves are logged only here, after the calculation, so they
                    // reflect LastResults from this acoustic-output run.
                    LogDynamicModelCurves();
                    return acOut;
                // The backend call takes no stimulus, so the points are not used; only the memory
                // index matters. Puretone mode is refused.
                case ModelCalculationType.DigitalStageOutput:
                    if (stimulusMode == StimulisMode.Puretone )
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "ModelCalculationType {0} does not support puretone", calculationType));
                    return _model.CalculateDigitalStageOutputLevel(memoryIndex).ToModelElementArray();
                // This and the similar cases below pass the converted stimulus straight to the
                // matching backend method for both modes.
                case ModelCalculationType.InputStageLevel:
                    if (stimulusMode == StimulisMode.Puretone)
                        return _model.CalculateInputStageLevel(points.ToPuretoneTo10KHzStimulusArray(), memoryIndex).ToModelElementArray();
                    return _model.CalculateInputStageLevel(points.ToBroadband100Stimulus(), memoryIndex).ToModelElementArray();
                case ModelCalculationType.OutputStageLevel:
                    if (stimulusMode == StimulisMode.Puretone)
                        return _model.CalculateOutputStageLevel(points.ToPuretoneTo10KHzStimulusArray(), memoryIndex).ToModelElementArray();
                    return _model.CalculateOutputStageLevel(points.ToBroadband100Stimulus(), memoryIndex).ToModelElementArray();
                case ModelCalculationType.InputToLevelDetect:
                    if (stimulusMode == StimulisMode.Puretone)
                        return _model.CalculateInputToLevelDetect(points.ToPuretoneTo10KHzStimulusArray(), memoryIndex).ToModelElementArray();
                    return _model.CalculateInputToLevelDetect(points.ToBroadband100Stimulus(), memoryIndex).ToModelElementArray();
                case ModelCalculationType.ElectricalInputLevelPUD:
                    if (stimulusMode == StimulisMode.Puretone)
                        return _model.CalculateElectricalInputLevel(points.ToPuretoneTo10KHzStimulusArray(), memoryIndex).ToModelElementArray();
                    return _model.CalculateElectricalInputLevel(points.ToBroadband100Stimulus(), memoryIndex).ToModelElementArray();
                // This type accepts puretone only, the reverse of DigitalStageOutput.
                case ModelCalculationType.DigitalStageGainForSpeech:
                    if (stimulusMode == StimulisMode.Broadband)
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "ModelCalculationType {0} does not support broadband", calculationType));
                    return _model.CalculateDigitalStageGainForSpeechAcousticTranslation(points.ToPuretoneTo10KHzStimulusArray(), memoryIndex).ToModelElementArray();
                case ModelCalculationType.FirmwareInputToLevelDetect:
                    if (stimulusMode == StimulisMode.Puretone)
                        return _model.CalculateFirmwareInputToDetectorLevel(points.ToPuretoneTo10KHzStimulusArray(), memoryIndex).ToModelElementArray();
                    return _model.CalculateFirmwareInputToDetectorLevel(points.ToBroadband100Stimulus(), memoryIndex).ToModelElementArray();
                case ModelCalculationType.FirmwareInputToOutput:
                    if (stimulusMode == StimulisMode.Puretone)
                        return _model.CalculateFirmwareInputToHearingInstrumentOutputLevel(points.ToPuretoneTo10KHzStimulusArray(), memoryIndex).ToModelElementArray();
                    return _model.CalculateFirmwareInputToHearingInstrumentOutputLevel(points.ToBroadband100Stimulus(), memoryIndex).ToModelElementArray();
                case ModelCalculationType.ElectricGain:
                    if (stimulusMode == StimulisMode.Puretone)
                        return _model.CalculateElectricalGain(points.ToPuretoneTo10KHzStimulusArray(), memoryIndex).ToModelElementArray();
                    return _model.CalculateElectricalGain(points.ToBroadband100Stimulus(), memoryIndex).ToModelElementArray();
                // This type accepts broadband only.
                case ModelCalculationType.MicrophonePlusElectricalInputGain:
                    if (stimulusMode == StimulisMode.Puretone)
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "ModelCalculationType {0} does not support puretone", calculationType));
                    return _model.CalculateMicrophonePlusElectricalInputGain(points.ToBroadband100Stimulus(), memoryIndex).ToModelElementArray();
                case ModelCalculationType.AllPassGain:
                    throw new NotSupportedException("This ModelCalculationType is not supported. Please contact Alex Doe if you need this model calculation");
                // Depends only on the memory index; the mode and the points are not used.
                case ModelCalculationType.ApproximateOCLGain:
                    return ConversionExtensions.ToModelElementArray (
                        _model.CalculateApproximateOCLGain(memoryIndex));
                case ModelCalculationType.DigitalStageInput:
                    throw new NotImplementedException("This modeling function is not implemented because it is not found to be in use.");
                case ModelCalculationType.GainForSpeech:
                    throw new EngineeringException("AD: Let me know if you are using this. It's not implemented correctly, but I'm not going to fix it unless it's needed");
                // These are single-point calculations served by CalculateResponsePoint. Both point
                // overloads fall back to this method for types they do not handle themselves;
                // through the ModelElement overload, PeakClipping2 and AcousticToDigital end at
                // this throw.
                case ModelCalculationType.PeakClipping1:
                case ModelCalculationType.PeakClipping2:
                case ModelCalculationType.AcousticToDigital:
                    throw new NotImplementedException("This ModelCalculationType does not return a response. Call  CalculateResponsePoint instead.");
                case ModelCalculationType.AcousticGain:
                case ModelCalculationType.FastLogMeanLevel:
                case ModelCalculationType.MPO:
                case ModelCalculationType.MPOwithFbC2:
                case ModelCalculationType.FirmwareMinimumGains:
                case ModelCalculationType.FirmwareMaximumGains:
                case ModelCalculationType.FatZero:
                case ModelCalculationType.FullBandwidth:
                case ModelCalculationType.TotalMemoryGain:
                case ModelCalculationType.TotalMemoryOutput:
                case ModelCalculationType.StaticGainLookup:
                case ModelCalculationType.DigitalAcousticTransferFunction:
                    throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "The {0} acoustic translation is not implemented yet.", calculationType));
                // Reached by any calculation type not listed above.
                default:
                    throw new ArgumentException("Unsupported or unrecognized ModelCalculationType");
            }
        }
        /// <summary>
        /// Each curve is converted to points and goes through the point overload above.
        /// </summary>
        public override SortedList<int, double>[] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double>[] inputCurves)
        {
            // Results keep the order of the input curves. Each curve is converted to points and
            // back, so the returned lists are keyed by the same frequencies the point results
            // carry.
            return CalculateResponses(calculationType, stimulusMode, memoryIndex, inputCurves.Select(curve => curve.ToModelElementArray()).ToArray()).Select(curve => curve.ToSortedList()).ToArray();
        }
        /// <summary>
        /// Static curves are logged here and again inside each CalculateResponse call. Results keep
        /// input order, and an empty array gives an empty result.
        /// </summary>
        public override ModelElement[][] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[][] points)
        {
            LogStaticModelCurves();
            var calc = new List<ModelElement[]>();
            foreach( var curve in  points )
            {
                calc.Add(CalculateResponse(calculationType, stimulusMode, memoryIndex, curve));
            }
            return calc.ToArray();
        }
        /// <summary>
        /// PeakClipping1, GainForSpeech and DigitalStageOutput are computed directly from the
        /// point's frequency, and the point's value is not used for them. Any other type becomes a
        /// one-point puretone call to CalculateResponse, and its first element is returned.
        /// </summary>
        public override ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, ModelElement point)
        {
            LogStaticModelCurves();
            switch (calculationType)
            {
                case ModelCalculationType.PeakClipping1:
                case ModelCalculationType.GainForSpeech:
                    // The frequency becomes a tone limited to 10 kHz. The result keeps point.Key,
                    // so the caller gets the frequency it asked for.
                    return new ModelElement(point.Key, _model.CalculateFullAnalogWithoutSaturationConsideration(point.Key.PureToneTo10KHz(), memoryIndex));
                case ModelCalculationType.DigitalStageOutput:
                    // A one-element tone array is passed, so the output has exactly one element to
                    // read.
                    var output = _model.CalculateDigitalStageOutputLevel(new[]{point.Key.PureToneTo10KHz()}, memoryIndex);
                    return new ModelElement(point.Key, output[0].Value);

            }
            // For example, an AcousticOutput point at 1000 Hz becomes a one-element puretone
            // array, and the single result comes back keyed at 1000 Hz.
            return CalculateResponse(calculationType, StimulisMode.Puretone, memoryIndex, new[]{point}).First();
        }
        /// <summary>
        /// CalculateResponsePoint
        /// </summary>
        /// <param name="calculationType">Must be one of the following enumerated types:<br />
        /// <see cref="ModelCalculationType.DigitalStageOutput"/>, <see cref="ModelCalculationType.AcousticToDigital"/>,<br />
        /// <see cref="ModelCalculationType.GainForSpeech"/>, <see cref="ModelCalculationType.CompressionThreshold"/>,<br />
        /// <see cref="ModelCalculationType.OCLGainMinimums"/>
        /// </param>
        /// <param name="memoryIndex"></param>
        /// <param name="channelIndex">If calcType is DigitalStageOutput, acousticToDigital, gainForSpeech or
        /// compressionThreshold, Must be one of the Frequency24BandIndex enumerated types (Broadband24).<br />
        /// <br />
        /// If calcType is OCLGainMinimums, must must be one of the Freqeuncy16BandIndex enumerated types (Broadband16).<br />
        /// Broadband16Extensions.GeometricCenterFrequency() can be used to convert from
        /// Frequency16BandIndex to GeometricCenterFreqeuncy.<br />
        /// </param>
        /// <returns></returns>
        public override ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, int channelIndex)
        {
            LogStaticModelCurves();
            // For every calculation type, the result's frequency key is the geometric center of
            // channelIndex read as a Broadband24 band, including OCLGainMinimums, which passes the
            // index to the backend as a Broadband16To10KHz band.
            var freq = ((Broadband24)channelIndex).GeometricCenterFrequency();
            switch (calculationType)
            {
                case ModelCalculationType.DigitalStageOutput:
                    var output =_model.CalculateDigitalStageOutputLevel(new[] { freq.PureToneTo10KHz() }, memoryIndex);
                    return new ModelElement(freq, output[0].Value);
                case ModelCalculationType.AcousticToDigital:
                    // AcousticToDigital and OCLGainMinimums both call the per-channel
                    // input-to-level-detect method, differing only in the band type the index is
                    // cast to.
                    return new ModelElement(freq, _model.CalculateInputToLevelDetectForChannel((Broadband24)channelIndex, memoryIndex));
                case ModelCalculationType.OCLGainMinimums:
                    return new ModelElement(freq, _model.CalculateInputToLevelDetectForChannel((Broadband16To10KHz)channelIndex, memoryIndex));
                case ModelCalculationType.PeakClipping1:
                case ModelCalculationType.PeakClipping2:
                case ModelCalculationType.GainForSpeech:
                    // These use the same analog calculation as the ModelElement overload, but with
                    // the band's center frequency as the tone.
                    return new ModelElement(freq, _model.CalculateFullAnalogWithoutSaturationConsideration(freq.PureToneTo10KHz(), memoryIndex));
                case ModelCalculationType.CompressionThreshold:
                    // CompressionThreshold and GainAtCompressionThreshold take no memory index, so
                    // their result does not depend on memoryIndex.
                    return new ModelElement(freq, _model.CalculateHiOutputLevelMinOclThreshold_dBSPL((Broadband24)channelIndex));
                case ModelCalculationType.GainAtCompressionThreshold:
                    return new ModelElement ( freq, _model.CalculateGainAtCompressionThresholdAcousticToDigitalDifference ( (Broadband24)channelIndex ) );
            }
            // Any type not matched above throws here, including AcousticOutput.
            throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "The {0} calculationType is not supported by this method.", calculationType));
        }
        public override SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode,
                                                              int memoryIndex, SortedList<int, double> inputCurve)
        {
            LogStaticModelCurves();
            // Converts the curve to points, runs the ModelElement overload and converts the result
            // back to a frequency-keyed list.
            return CalculateResponse(calculationType, stimulusMode, memoryIndex, inputCurve.ToModelElementArray()).ToSortedList();
        }
        public override SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double> inputCurve, int overallInputLevel, bool cacheResult = true)
        {
            LogStaticModelCurves();
            // Delegates to the ModelElement overload below, which accepts only AcousticOutput and
            // uses the per-level cache unless cacheResult is false.
            return 
                CalculateResponse(calculationType, stimulusMode, memoryIndex, inputCurve.ToModelElementArray(),
                    overallInputLevel, cacheResult).ToSortedList();
        }
        /// <summary>
        /// For use to calculate the microphone and receiver input in Field for monaural instruments.
        /// </summary>
        /// <param name="calculationType"></param>
        /// <param name="stimulusMode"></param>
        /// <param name="memoryIndex"></param>
        /// <param name="inputCurves1"></param>
        /// <param name="inputCurves2"></param>
        /// <param name="outputCurves1"></param>
        /// <param name="outputCurves2"></param>
        public override void CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode,
                                      int memoryIndex, double[] inputCurves1, double[] inputCurves2, out ModelElement[] outputCurves1, out ModelElement[] outputCurves2)
        {
            LogStaticModelCurves();
            // Both outputs start as null. A stimulus mode matching neither case below leaves the
            // switch and returns nulls rather than unassigned values.
            outputCurves1 = null;
            outputCurves2 = null;
            if (calculationType != ModelCalculationType.MicrophoneOutputAndReceiverInput)
                throw new ArgumentException( "This method only supports the ModelCalculationType.MicrophoneOutputAndReceiverInput calculation type " + calculationType );
            switch (stimulusMode)
            {
                case StimulisMode.Broadband:
                    Broadband100Stimulus microphoneOut;
                    Broadband100Stimulus receiverIn;
                    // Each input array is read by Broadband24 band index through the lambda and
                    // narrowed to float. Each array must therefore hold an entry for every index
                    // the stimulus constructor asks for. Both results come back as 100-point
                    // broadband stimuli.
                    _model.CalculateMicrophoneOutputAndReceiverInput(
                        new Broadband24Stimulus(i => (float)inputCurves1[(int)i]),
                        new Broadband24Stimulus(i => (float)inputCurves2[(int)i]),
                        memoryIndex, out microphoneOut, out receiverIn);
                    outputCurves1 = microphoneOut.ToModelElementArray();
                    outputCurves2 = receiverIn.ToModelElementArray();
                    break;
                case StimulisMode.Puretone:
                    throw new NotSupportedException( "MicrophoneOutputAndReceiverInput does not support puretone" );
            }
        }
        /// <summary>
        /// Calculates the response curve (ModelCalculationType.AcousticOutput only). using
        /// </summary>
        /// <param name="calculationType">Only calculationType.AcousticOutput is supported by this overload.</param>
        /// <param name="stimulusMode">see StimulisMode</param>
        /// <param name="memoryIndex"></param>
        /// <param name="inputs">Must be a a 100 curve (StimulisMode.Broadband) - or a 13 point (StimulusMode.Puretone)curve.</param>
        /// <param name="overallInputLevel">Valid input values are 50dB-SPL, 65dB-SPL and 80dB-SPL</param>
        /// <param name="cacheResult">Cache the input-dependent steps of the model for faster calculation of subsequent broadband calculations using the <see cref="overallInputLevel"/> argument.</param>
        /// <returns></returns>
        public ModelElement[] CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[] inputs, int overallInputLevel, bool cacheResult = true)
        {
            LogStaticModelCurves();
            // Other calculation types are refused before any conversion or caching happens.
            if (calculationType != ModelCalculationType.AcousticOutput)
                throw new ArgumentException("This method only supports the ModelCalculationType.AcousticOutput calculation type");
            switch (stimulusMode)
            {
                case StimulisMode.Broadband:
                    // Partial execution needs the internal interface. A backend without it fails
                    // here with InvalidOperationException before any model stage runs.
                    var modelCalculationAsInternal = _model as IModelCalculationInternal;
                    if (modelCalculationAsInternal == null)
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Model type {0} does not implement the interface {1}", 
                            _model.GetType().FullName, 
                            typeof(IModelCalculationInternal<>).FullName));
                    InputCurveCacheValue cacheValue = null;
                    Broadband100Stimulus broadbandInput;
                    OverallInputLevel overallInputLevelEnum;
                    // Only the three standard levels can use the cache. Any other level must
                    // supply all 100 points and runs the full model.
                    if ( overallInputLevel == (int) OverallInputLevel._50dB_SPL ||
                            overallInputLevel == (int) OverallInputLevel._65dB_SPL ||
                            overallInputLevel == (int) OverallInputLevel._80dB_SPL )
                    {
                        // A call with any count other than 100 reuses the cached 100-point input.
                        // Each point's frequency is mapped to its broadband index, and its value
                        // is compared with the cached one within 0.01; for example, a cached 62.30
                        // at 1000 Hz accepts 62.305 but rejects 62.32.
                        if (inputs.Length != 100)
                        {
                            if (!cacheResult)
                                throw new EngineeringException(string.Format("Input caching has been turned off, and a {0} curve provided as broadband input. Cannot compute response.", inputs.Length));
                            // No cache exists for this level yet, so there is nothing to validate
                            // the partial input against.
                            if (!_inputCurveCache.TryGetValue((OverallInputLevel)overallInputLevel, out cacheValue))
                                throw new EngineeringException(
                                    string.Format(CultureInfo.InvariantCulture,
                                                  "You must call this method at least once with 100 points for input level {0} to create a cache that will allow you to get < 100 frequencies.",
                                                  overallInputLevel));
                            // check stays true only while every point matches; the loop breaks at
                            // the first mismatch.
                            var check = true;
                            var cacheData = cacheValue.Input.Data;
                            for ( var i = 0; i < inputs.Length; i++ )
                            {
                                var dif = Math.Abs(cacheData[(int)inputs[i].Key.Broadband()] - inputs[i].Value);
                                check &= dif <= 0.01f;
                                if( !check )
                                    break;
                            }
                            if( ! check )
                            {
                                 // The stale entry is removed, so the next call for this level
                                 // must supply 100 points to rebuild it.
                                 _inputCurveCache.Remove((OverallInputLevel)overallInputLevel);
                                 throw new EngineeringException(
                                    string.Format(CultureInfo.InvariantCulture,
                                                  "The values for level {0} have changed since they were last cached. You must call this method with 100 new values to re-cache values for level {0}",
                                                  overallInputLevel));
                            }
                            // The remaining stages then run on the whole cached input, and the
                            // output is cut down to the requested keys.
                            broadbandInput = cacheValue.Input;
                        }
                        else
                        {
                            broadbandInput = inputs.ToBroadband100Stimulus();
                            // Runs the model only from CalculateMicOutput through
                            // CalcFastLogMeanBroadband. Its operand is what later calls at the
                            // same level resume from when their input matches.
                            var preCalc = modelCalculationAsInternal.ExecutePartBroadband<Broadband100Stimulus, ITeslaModelOperand>(
                                broadbandInput,
                                "CalculateMicOutput", "CalcFastLogMeanBroadband", memoryIndex, null);
                            // When the operand supports cloning, the cache keeps its own copy
                            // instead of the instance the first stage returned.
                            preCalc = (preCalc is ICloneable) ? (ITeslaModelOperand)(preCalc as ICloneable).Clone() : preCalc;
                            cacheValue = new InputCurveCacheValue()
                                {
                                    Input = broadbandInput,
                                    ModelOperand = preCalc
                                };
                            // With cacheResult false, this call still resumes from the fresh
                            // first-stage result below, but the result is not stored for later
                            // calls.
                            if (cacheResult)
                                _inputCurveCache[(OverallInputLevel) overallInputLevel] = cacheValue;
                        }
                    }
                    else
                    {
                        if (inputs.Length != 100)
                        {
                            throw new EngineeringException("Cannot cache speech curve for levels other than 50, 65 or 80. Pass all 100 points.");
                        }
                        broadbandInput = inputs.ToBroadband100Stimulus();
                    }
                    // cacheValue is set on every standard-level path, whether from the cache or
                    // freshly computed. Those calls resume at CalcMECGain and stop at
                    // CalcAcousticOutput with the requested keys, and only non-standard levels
                    // reach the full calculation.
                    if( cacheValue != null )
                    {
                        var keys = inputs.Select(me => me.Key).ToArray();
                        return modelCalculationAsInternal.ExecutePartBroadband<ITeslaModelOperand, Broadband100Stimulus>(
                            cacheValue.ModelOperand as ITeslaModelOperand, 
                            "CalcMECGain", "CalcAcousticOutput", memoryIndex, keys).ToModelElementArray(inputs);
                    }
                        return _model.CalculateAcousticOutput ( broadbandInput, memoryIndex ).ToModelElementArray(inputs);
                case StimulisMode.Puretone:
                    int[] keysOut = null;
                    // Puretone ignores overallInputLevel and the cache; keysOut maps each output
                    // back to its input frequency.
                    var output = _model.CalculateAcousticOutput(inputs.ToPuretoneTo10KHzStimulusArray(ref keysOut), memoryIndex).ToModelElementArray(keysOut);
                    return output;
                default:
                    throw new ArgumentException( "This method only supports broadband and puretone calculations" );
                }                
        }
        // Represents a set of data sufficient to recompute the third stage of the Tesla accelerated model
        // if the microphone input to the model will be left unchanged - this is represented by the Input
        // field.  This allows you to recompute the model with many different values, such as MPO, OGCThreshold
        // or compression ratio - this drastically accelerates the amount of time it takes to calculate OCL.
        private sealed class InputCurveCacheValue
        {
            /// <summary>
            /// Input is the 100-point curve the operand was computed from; partial calls are
            /// checked against it. ModelOperand is the first-stage result, stored as object and
            /// cast back to ITeslaModelOperand when resumed.
            /// </summary>
            public Broadband100Stimulus Input;
            public object ModelOperand;
        }
    }

}

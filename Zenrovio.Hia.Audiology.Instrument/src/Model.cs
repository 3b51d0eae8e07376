/*
 * Keeps the acoustic modeling state of one hearing instrument and turns it into predicted curves
 * by handing work to an IModelAdapter. Setters for global inputs store the value, then raise
 * ModelChanged once per memory; inside an adjustment change transaction they ask the adapter to
 * fire it instead. Every output or gain request runs through GetAcoustic_Common, which builds a
 * ModelCalculation fed by GetAudiologyMetadata. Measured RECD, ARE and auto REM data move between
 * the fitting MDA, the adapter's stores and a comma-joined string, whose block order Serialize and
 * DeserializeInto must keep in step. The plumbing item and the vented acoustic option are kept in
 * sync, and each change drives the open/occluded level adjustments.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using log4net;
using Zenrovio.Framework;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using InspireStringEnums;
using Zenrovio.Framework.Xml;
using Zenrovio.Translation;
using Zenrovio.Hia.Audiology.Definition;
using ShellCode = Zenrovio.Hia.Audiology.Definition.ShellCode;
using ModelChangedEventArgs = Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs;

// ReSharper disable once CheckNamespace
namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Sealed and disposable. Dispose detaches the MDA event handlers that this instance subscribes
    /// lazily, then detaches and disposes the adapter it was given.
    /// </summary>
    public sealed class Model : IDisposable
    {
        /// <summary>
        /// Backing delegate for GetAutoAccOffsets. While IgnoreAutoAccOffsets is true the property
        /// returns null, but the stored delegate is kept.
        /// </summary>
        private Func<float[]> _getAutoAccOffsets;
        /// <summary>
        /// The owning instrument, which supplies the definition, fitting MDA, memories and
        /// services. Several paths reach this model again through m_parentInstrument.Model.
        /// </summary>
        private readonly IAudiologyInstrument m_parentInstrument;
        /// <summary>
        /// Assigned through the ModelAdapter property, which also subscribes to its ModelChanged.
        /// Dispose unsubscribes, disposes the adapter and sets this field to null.
        /// </summary>
        private IModelAdapter m_modelAdapter;
        /// <summary>
        /// _disposeInProgress makes a nested Dispose call, made while the first is still running,
        /// return early. _disposed is set only once the first call has finished.
        /// </summary>
        private bool _disposed;
        private bool _disposeInProgress;
        /// <summary>
        /// Starting soft, average and loud levels. Each is also the dictionary key under which
        /// GetAcoustic_Common returns that level's curve in the three-curve overload.
        /// </summary>
        private int m_softInputLevel = 50;
        private int m_averageInputLevel = 70;
        private int m_loudInputLevel = 90;
        /// <summary>
        /// Global inputs that ModelCalculation reads through this model. The property setters
        /// notify listeners. The Set...WithOutEvents methods don't, which lets the ARE code swap a
        /// value in and restore it without a flood of change events.
        /// </summary>
        private Coupler m_coupler;
        private InputStimulus m_inputStimulus;
        private ViewMode m_viewMode;
        /// <summary>
        /// Fixed level returned for InputLevel.HeadRoom. InitModelForARE also uses the value 200 as
        /// a frequency key, and DeserializeInto uses it for the leak-check frequency.
        /// </summary>
        private const int HEADROOM_CURVE_INPUT = 200;
        /// <summary>
        /// Birth date passed into every AudiologyMetadata until BirthDate is assigned.
        /// </summary>
        private DateTime m_birthDate = new DateTime(1810, 8, 8);
        private Gender m_gender;
        /// <summary>
        /// Lazily built insert RECD curve. It is set back to null whenever BirthDate or Gender is
        /// assigned or CurrentRECDType changes, because all three feed the metadata the curve is
        /// built from.
        /// </summary>
        private Curve m_cachedInsertRECD;
        private Recd_Type _currentRECDType;
        /// <summary>
        /// Slots of the six-field header that Serialize writes first and DeserializeInto reads. The
        /// three levels occupy 0–2, the coupler 3, the stimulus 4 and the format version 5.
        /// Variable-length blocks start at index 6.
        /// </summary>
        private const int SOFT_INPUT_LEVEL_INDEX = 0;
        private const int AVERAGE_INPUT_LEVEL_INDEX = 1;
        private const int LOUD_INPUT_LEVEL_INDEX = 2;
        private const int MODEL_SERIALIZE_DEFAULT_ARRAY_LENGTH = 6;
        private const int COUPLER_INDEX = 3;
        private const int STIMULUS_INDEX = 4;
        private const int VERSION_INDEX = 5;
        /// <summary>
        /// Single-field payload written into an ARE block when the RealEarMeasurement memory block
        /// is not yet valid. On seeing it, the block readers return the length 1 and leave state
        /// unchanged.
        /// </summary>
        public const string NotReadyToSerialize = "NotReadyToSerialize";

        /// <summary>
        /// When true, ModelCalculation is told to leave out vent-in or vent-out data. Only
        /// GetPredictedCurveForARE changes these flags, and it puts the prior values back
        /// afterwards.
        /// </summary>
        private bool m_ventInDataOff;
        private bool m_ventOutDataOff;

        /// <summary>
        /// Cached copy of the MDA's UseMeasuredRECD. The subscribed flag records whether the getter
        /// has already hooked the MDA's change event, so the hook happens only once.
        /// </summary>
        private bool m_useMeasuredRECD;
        private bool m_subscribedToUseMeasuredRECDChangedEvent;
        /// <summary>
        /// The raw curve is what engineering returned, and it is the one that gets serialized. The
        /// interpolated curve is derived from it and is what metadata receives.
        /// </summary>
        private Curve m_measuredRawRECDFromAid;
        private Curve m_measuredRECDInterpolatedCurve;

        /// <summary>
        /// Advanced real-ear state. The error curve and the per-level responses are stored without
        /// the direct path; AdvancedRealEarResponses adds the direct path only to copies.
        /// </summary>
        private bool m_useAdvancedRealEarModelError;
        private bool m_subscribedToUseAdvancedRealEarModelErrorChangedEvent;
        private Curve m_advancedRealEarModelError;
        private Dictionary<InputLevel, Curve> m_advancedRealEarResponses;
        /// <summary>
        /// Returned by ARE_LeakCheckLowFrequency. DeserializeInto resets it to 500, or to 200 for
        /// version 10, when reading formats older than 11.
        /// </summary>
        private int m_ARE_LeakCheckLowFrequency = 200;

        /// <summary>
        /// Auto REM counterpart of the ARE error state. Its MDA hook is made only on instruments
        /// that support the automatic feature.
        /// </summary>
        private bool m_useAutoREMModelError;
        private Curve m_autoRealEarModelError;
        private bool m_subscribedToUseAutoREMModelErrorChangedEvent;

        /// <summary>
        /// Forwarded to the adapter on every plumbing item change. The MDA restore path replaces it
        /// temporarily with its own argument.
        /// </summary>
        private AcousticPlumbingItem m_acousticPlumbingItem;
        private bool m_loadParametersForAcousticPlumbingItem = true;
        /// <summary>
        /// Null until OpenEar is first read, when it is derived from the instrument configuration.
        /// ResetBaselineLevelsAndReapplyOpenEar sets it back to null.
        /// </summary>
        private bool? m_openEar;
        /// <summary>
        /// Caches tied to the engineering instrument id held in _cacheEiId. EnsureValidCache drops
        /// them when the adapter reports a different id.
        /// </summary>
        private AcousticPlumbingItems m_acousticPlumbingItems;
        private AcousticPlumbingCategories m_acousticPlumbingCategories;
        private bool m_subscribedToAcousticPlumbingItemChangedEvent;

        private bool m_isModelingInitializedFromAudiogramResolution = false;
        /// <summary>
        /// Starts true, and while true SetAcousticOption does not set the MDA's VentSetByInspire.
        /// InitializeModelingVentDueToAudiogramResolution clears it.
        /// </summary>
        private bool _preserveVentFlagDueToLackOfAudiogram = true;

        /// <summary>
        /// True only inside SetModelingVentAndAcousticPlumbingItemFromMDAWithoutLevelUpdates. While
        /// set, plumbing item and option changes skip noise and self-diagnostic level updates, skip
        /// baseline capture, and do not raise the option-changed event.
        /// </summary>
        private bool m_suppressLevelUpdatesDuringAcousticPlumbingItemChange;
        /// <summary>
        /// Baselines captured once by InitializeNoiseLevelGuards; NaN or null means not captured
        /// yet. They are the reference for the ±5 open-ear offset.
        /// ResetBaselineLevelsAndReapplyOpenEar clears them.
        /// </summary>
        private double _guard_baselineAcousticNoiseGeneratorLevel = double.NaN;
        private double _guard_baselineSelfDiagStimuliLevel = double.NaN;
        private bool? _guard_baselineIsOccluded = null;

        /// <summary>
        /// Six slots for MSG-style curves. String deserialization fills them in MSGCurveIdentifer
        /// order.
        /// </summary>
        private const int NumberOfMSGCurves = 6;
        /// <summary>
        /// True only when the cached MSG curves came from the device through SaveMSGCurves or
        /// SaveMSGCurvesOnRead. Assigning MSGCurves or deserializing sets it false.
        /// </summary>
        private bool m_areMSGCurvesDirectlyFromAid;
        private Curve[] m_outputCurvesMSGCached = new Curve[NumberOfMSGCurves];

        /// <summary>
        /// One wrapper instance per model, passed into every AudiologyMetadata this model builds.
        /// </summary>
        private DSLIOWrapper.DslioMain m_dslv5Wrapper = new DSLIOWrapper.DslioMain();

        /// <summary>
        /// Sixteen frequencies from 200 to 7500 Hz.
        /// </summary>
        public static readonly int[] MSG_FREQUENCIES = new int[] { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };

        /// <summary>
        /// Sets the RECD and REUG types to Average before any data is loaded. The three CustomCurve
        /// objects receive this model. ModelAdapter and FrequencySetProvider are not set here.
        /// Transformation and every curve calculation go through the adapter, so it must be
        /// assigned before any of them is used.
        /// </summary>
        internal Model(IAudiologyInstrument parentInstrument)
        {
            m_parentInstrument = parentInstrument;
            CurrentRECDType = Recd_Type.Average;
            CurrentREUGType = Reug_Type.Average;
            CustomRECD = new CustomCurve(this);
            CustomREUG = new CustomCurve(this);
            CustomREUGCurveForAutoREM = new CustomCurve(this);
            CurrentClientType = Client_Type.None;
            CurrentTransducerType = Transducer_Type.NORMAL;
            nHLtoeHL = ABR_nHL_eHL.eHL;
            nHLToeHLConversionCurve = Corrections.NHLToEHLConversionData.Value;
        }

        #region FrequencySetProvider

        public IFrequencySetProvider FrequencySetProvider { get; set; }

        #endregion

        public bool IgnoreAutoAccOffsets { get; set; }

        /// <summary>
        /// The getter returns null while IgnoreAutoAccOffsets is set; clearing the flag brings the
        /// stored delegate back without reassigning it.
        /// </summary>
        public Func<float[]> GetAutoAccOffsets
        {
            get => this.IgnoreAutoAccOffsets ? null : _getAutoAccOffsets;
            set => _getAutoAccOffsets = value;
        }

        /// <summary>
        /// Adds a direct-path level to realEarResponse in place, point by point. The level is the
        /// current REUG plus the current vent-in curve plus the input-level curve. It is converted
        /// with DBtoLinear, added to the converted response, and converted back with LinearToDB.
        /// When curveTracker is given, clones of the three ingredient curves are stored under fixed
        /// names for diagnostics. A null response is left untouched.
        /// </summary>
        private void AddDirectPath(int inputLevel, Curve realEarResponse, InputStimulus inputStimulus, Dictionary<string,Curve> curveTracker)
        {
            if (realEarResponse != null)
            {
                Curve inputlevels = GetInputLevelsForDirectPathCalculation(inputLevel, realEarResponse.Keys.ToArray(), inputStimulus);

                // Both curves are built from fresh metadata on each call, so they reflect the
                // current acoustic option, vent and REUG type.
                Curve reug = m_parentInstrument.Model.GetCurrentlyUsedReugCurve;
                Curve vent = m_parentInstrument.Model.GetCurrentlyUsedVentInCurve;

                if (curveTracker != null)
                {
                    curveTracker["Input Level (for Direct Path Calculation)"] = inputlevels.Clone() as Curve;
                    curveTracker["REUG (for Direct Path Calculation)"] = reug.Clone() as Curve;
                    curveTracker["Vent In"] = vent.Clone() as Curve;
                }

                // Keys are copied into an array first because the loop writes into the same curve
                // it walks over.
                foreach (int key in realEarResponse.Keys.ToArray())
                { 
                    double response = realEarResponse[key];
                    // Points that hold -32767 are left as they are instead of being combined with
                    // the direct path.
                    if (response != -32767)
                    {
                        double value = CurveCalculation.DBtoLinear(reug[key] + vent[key] + inputlevels[key], 10);
                        realEarResponse[key] = CurveCalculation.LinearToDB(CurveCalculation.DBtoLinear(response, 10) + value, 10);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the per-frequency input level. A level that Corrections classifies as HeadRoom
        /// gives 90 at every frequency. Noise stimulus takes the transformation's third-octave
        /// speech spectrum for the current fitting formula. Anything else is flat. Example: level
        /// 65, speech stimulus, keys 500 and 1000 give {500: 65, 1000: 65}.
        /// </summary>
        private Curve GetInputLevelsForDirectPathCalculation(int inputLevel, int[] frequencies, InputStimulus inputStimulus)
        {
            Curve inputlevels;
            if (Corrections.DetermineInputLevel(inputLevel) == InputLevel.HeadRoom)
            {
                inputlevels = new Curve();
                foreach (int f in frequencies)
                {
                    inputlevels[f] = 90;
                }
            }
            else if (inputStimulus == InputStimulus.Noise)
            {
                FittingFormula formula = ((IFittingMdaV1) m_parentInstrument.FittingMDA).FittingFormula;
                // Casts Transformation to TatraTransformations, so any other transformation type
                // throws InvalidCastException here. frequencies is not passed in, so the keys are
                // whatever that method produces.
                inputlevels = ((TatraTransformations)Transformation).GetSpeechInput3rdOctave(inputLevel, formula); 
            }
            else
            {
                inputlevels = new Curve(frequencies);
                foreach (int f in frequencies)
                {
                    inputlevels[f] = inputLevel;
                }
            }
            return inputlevels;
        }

        public TransformationBase Transformation
        {
            // Reads through the adapter, so it throws NullReferenceException until ModelAdapter
            // has been assigned.
            get { return ModelAdapter.Transformation; }
        }

        public IModelAdapter ModelAdapter 
        { 
            get { return m_modelAdapter; } 
            // Subscribes right away, so the value must not be null.
            set 
            { 
                m_modelAdapter = value;
                m_modelAdapter.ModelChanged += m_modelAdapter_ModelChanged;
            } 
        }

        public Coupler Coupler 
        { 
            get { return m_coupler; } 
            // Setting notifies model listeners first and raises CouplerChanged second. Temporary
            // swaps use SetCouplerWithOutEvents.
            set 
            { 
                m_coupler = value; 
                GlobalInputHasChanged();
                OnCouplerChanged();
            } 
        }

        public event EventHandler CouplerChanged;
        private void OnCouplerChanged()
        {
            CouplerChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Changes the coupler without ModelChanged or CouplerChanged. InitModelForARE and
        /// GetPredictedCurveForARE use it to swap the coupler in and restore it.
        /// </summary>
        public void SetCouplerWithOutEvents(Coupler coupler)
        {
            m_coupler = coupler;
        }

        public InputStimulus InputStimulus 
        { 
            get { return m_inputStimulus; } 
            // Setting notifies every memory through GlobalInputHasChanged.
            // SetInputStimulusWithOutEvents is the quiet variant.
            set 
            { 
                m_inputStimulus = value; 
                GlobalInputHasChanged();
            } 
        }

        public void SetInputStimulusWithOutEvents(InputStimulus stimuli)
        {
            m_inputStimulus = stimuli;
        }

        public ViewMode ViewMode 
        { 
            get { return m_viewMode; } 
            // Setting notifies every memory. SetViewModeWithNoEvents stores the mode without
            // notifying.
            set 
            { 
                m_viewMode = value; 
                GlobalInputHasChanged();
            } 
        }

        public void SetViewModeWithNoEvents(ViewMode mode)
        {
            m_viewMode = mode;
        }

        /// <summary>
        /// These three setters store without notifying; SetInputLevels is the variant that raises
        /// the model change.
        /// </summary>
        public int SoftInputLevel { get { return m_softInputLevel; } set { m_softInputLevel = value; } }

        public int AverageInputLevel { get { return m_averageInputLevel; } set { m_averageInputLevel = value; } }

        public int LoudInputLevel { get { return m_loudInputLevel; } set { m_loudInputLevel = value; } }

        public int HeadRoomInputLevel
        {
            get { return HEADROOM_CURVE_INPUT; }
        }

        /// <summary>
        /// All three levels are assigned before the single notification, so listeners never see a
        /// partly updated set.
        /// </summary>
        public void SetInputLevels(int softInputLevel, int averageInputLevel, int loudInputLevel)
        {
            m_softInputLevel = softInputLevel;
            m_averageInputLevel = averageInputLevel;
            m_loudInputLevel = loudInputLevel;
            GlobalInputHasChanged();
        }

        /// <summary>
        /// Reads the positions named by Constants.SOFT_LEVEL_INDEX, AVERAGE_LEVEL_INDEX and
        /// LOUD_LEVEL_INDEX; the array must be long enough to hold all three.
        /// </summary>
        public void SetInputLevels(int[] inputLevels)
        {
            m_softInputLevel = inputLevels[Constants.SOFT_LEVEL_INDEX];
            m_averageInputLevel = inputLevels[Constants.AVERAGE_LEVEL_INDEX];
            m_loudInputLevel = inputLevels[Constants.LOUD_LEVEL_INDEX];
            GlobalInputHasChanged();
        }

        /// <summary>
        /// Same copy as SetInputLevels(int[]) but without raising any change.
        /// </summary>
        public void SetInputLevelsNoEvents(int[] inputLevels)
        {
            m_softInputLevel = inputLevels[Constants.SOFT_LEVEL_INDEX];
            m_averageInputLevel = inputLevels[Constants.AVERAGE_LEVEL_INDEX];
            m_loudInputLevel = inputLevels[Constants.LOUD_LEVEL_INDEX];
        }
        
        /// <summary>
        /// Maps an InputLevel to this model's stored level and ignores the memory type. HeadRoom
        /// always gives 200. Any other enum value throws AudiologyException.
        /// </summary>
        public int GetInputLevelFromEnum(InputLevel inputLevel)
        {
            switch (inputLevel)
            {
                case InputLevel.Soft:
                    return m_softInputLevel;
                case InputLevel.Average:
                    return m_averageInputLevel;
                case InputLevel.Loud:
                    return m_loudInputLevel;
                case InputLevel.HeadRoom:
                    return HeadRoomInputLevel;
                default:
                    throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "Could not find an Input Level for the enum value of {0}.", (int)inputLevel));
            }
        }
        /// <summary>
        /// Memory-aware variant. When the memory at memoryIndex is a music MECO memory, soft,
        /// average and loud come from the Constants music levels instead of this model's fields. A
        /// null memory falls back to the model's levels. The four-curve GetAcoustic overloads use
        /// this to key their dictionaries.
        /// </summary>
        public int GetInputLevelFromEnum(InputLevel inputLevel, int memoryIndex)
        {
            IMemory memory = m_parentInstrument.GetMemory(memoryIndex);
            bool IsPianoOrMusicMeco = memory != null && memory.IsMusicMECOMemory();
            
            switch (inputLevel)
            {
                case InputLevel.Soft:
                    return IsPianoOrMusicMeco ? Constants.SOFT_INPUT_LEVEL_MUSIC : m_softInputLevel;
                case InputLevel.Average:
                    return IsPianoOrMusicMeco ? Constants.AVERAGE_INPUT_LEVEL_MUSIC : m_averageInputLevel;
                case InputLevel.Loud:
                    return IsPianoOrMusicMeco ? Constants.LOUD_INPUT_LEVEL_MUSIC : m_loudInputLevel;
                case InputLevel.HeadRoom:
                    return HeadRoomInputLevel;
                default:
                    throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "Could not find an Input Level for the enum value of {0}.", (int)inputLevel));
            }
        }

        public DateTime BirthDate 
        { 
            get { return m_birthDate; } 
            set
            {
 	            // The date also goes to the adapter. The insert RECD cache is cleared because the
 	            // metadata it was built from carries the birth date.
 	            m_birthDate=value;
                GlobalInputHasChanged();
                ModelAdapter.SetBirthdate(value);

                m_cachedInsertRECD = null;

            }
        }

        public Gender Gender
        {
            get { return m_gender; }
            set
            {
                // Gender is part of the metadata behind the insert RECD, so the cache is dropped
                // here as well.
                m_gender = value;
                GlobalInputHasChanged();

                m_cachedInsertRECD = null;
            }
        }

        /// <summary>
        /// Builds the insert RECD once from current metadata at the provider's 100 Hz third-octave
        /// audiometric frequencies. It is reused until BirthDate, Gender or a different
        /// CurrentRECDType invalidates it. FrequencySetProvider must be set.
        /// </summary>
        private Curve GetCachedInsertRECD()
        {
            if (m_cachedInsertRECD == null)
            {
                AudiologyMetadata metadata = GetAudiologyMetadata();
                //if we are using the cached value we need to enforce that we're not calling back into the engineering 
                metadata.GetCachedInsertRECD = null;
                m_cachedInsertRECD = new CurveData().GetRECDInsertCurve(metadata, FrequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies);
            }
            return m_cachedInsertRECD;
        }

        /// <summary>
        /// Perform model calculation
        /// </summary>
        /// <param name="modelCalculation">Model Calculation object</param> 
        /// <returns></returns>
        internal Dictionary<int, CurveCalculation> PerformModelCalculation(ModelCalculation modelCalculation)
        {
            // Fresh metadata is built on each call, so the adapter sees the current acoustic
            // option, RECD and REUG state and measured data.
            return m_modelAdapter.PerformModelCalculation(modelCalculation, GetAudiologyMetadata());
        }

        #region IL and GAIN calculation
        /// <summary>
        /// Shared engine for every GetAcousticOutput and GetAcousticGain overload. levelsAndCurves
        /// maps an input level to the caller's curve, and all curves are taken to share the first
        /// curve's keys. After calculation each caller curve is overwritten with the result for its
        /// level, which is how the void overloads deliver results. An empty dictionary makes First
        /// throw InvalidOperationException. A null or empty first curve throws ArgumentException.
        /// </summary>
        private void GetAcoustic_Common(int memoryIndex, AudiologyModelCalculationType calculationType,
                                        ModelConsumerType modelConsumerType, Curve inputStimulus3rdOctaveCurve,
                                        int inputStimulusLevel, Dictionary<int, Curve> levelsAndCurves)
        {
            Curve firstCurve = levelsAndCurves.Values.First();
            if (firstCurve == null)
            {
                throw new ArgumentException("Cannot pass a null curve into GetAcoustic_Common");
            }
            if (firstCurve.Count == 0)
            {
                throw new ArgumentException("Passed an empty curve into GetAcoustic_Common");
            }

            // DSL v5 firmware calculates directly at the caller's keys; other firmware first
            // calculates at the transformation's input resolution.
            bool isDsl = m_parentInstrument.Definition.AudiologyInstrumentConfig.Firmware == Definition.Firmware.DslV5;

            int[] keys;
            bool same;
            int[] keysOriginal;
            if (isDsl)
            {
                keys = firstCurve.Keys.ToArray(); // original keys
                keysOriginal = keys;
                same = true;
            }
            else
            {
                // When the caller's keys equal the input resolution one pass is enough; otherwise
                // the model is calculated at input resolution and then again at the caller's keys.
                keys = this.GetInputResolutionCurve().Keys.ToArray(); // Input Resolution keys
                keysOriginal = firstCurve.Keys.ToArray(); // original keys
                same = keys.SequenceEqual(keysOriginal);
            }
            // The dictionary keys become the levels to compute. The vent flags pass on any
            // temporary override set by GetPredictedCurveForARE.
            ModelCalculation modelCalculation = new ModelCalculation(this,
                                                                     calculationType,
                                                                     modelConsumerType,
                                                                     inputStimulus3rdOctaveCurve,
                                                                     inputStimulusLevel,
                                                                     memoryIndex,
                                                                     levelsAndCurves.Keys.ToArray())
            {
                Frequencies = keys,
                VentInDataOff = m_ventInDataOff,
                VentOutDataOff = m_ventOutDataOff
            };

            Dictionary<int, CurveCalculation> curveCalculationsSimpleSimple;
            if (same)
            {
                curveCalculationsSimpleSimple = modelCalculation.Calculate();
            }
            else
            {
                //when forced to calc twice we should ignore return value from the first pass
                modelCalculation.Calculate();
                // The second pass runs at the caller's keys, and only its result is kept. Example:
                // if the input resolution has 20 keys and the caller asked for {500}, the first
                // Calculate runs on 20 keys and the second on {500}.
                modelCalculation.Frequencies = keysOriginal;
                curveCalculationsSimpleSimple = modelCalculation.Calculate();
            }

            //Give the result back
            foreach (KeyValuePair<int, Curve> kvp in levelsAndCurves)
            {
                // Replace with NoInterpolation copies the result into the caller's own curve
                // object. A level missing from the result dictionary throws KeyNotFoundException.
                kvp.Value.Replace(curveCalculationsSimpleSimple[kvp.Key].GetResult(), InterpolationType.NoInterpolation);
            }
        }
        #endregion IL and GAIN calculation


        /// <summary>
        /// Compute one output curve for the given input stimulus
        /// </summary>
        public Curve GetAcousticOutput(int memoryIndex, Curve inputStimulus3rdOctaveCurve, int inputStimulusLevel, ModelConsumerType modelConsumerType, double level)
        {
            // The output curve starts at input resolution, and the stimulus curve and level are
            // passed through to ModelCalculation. level is truncated to an int key, so 65.7 is
            // computed as 65.
            Curve outputLevelResolution = GetInputResolutionCurve();
            GetAcoustic_Common(memoryIndex, AudiologyModelCalculationType.AcousticOutput, modelConsumerType, inputStimulus3rdOctaveCurve,
             inputStimulusLevel, new Dictionary<int, Curve> { { (int)level, outputLevelResolution } });
            return outputLevelResolution;
        }

        /// <summary>
        /// Compute one acoustic output curve for the given input level 
        /// </summary>
        /// <param name="memoryIndex">The memory index.</param>
        /// <param name="modelConsumerType">Type of the model consumer.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        public Curve GetAcousticOutput(int memoryIndex, ModelConsumerType modelConsumerType, double level)
        {
            // Allocates a curve at input resolution and fills it through the double-level
            // overload.
            Curve outputLevelResolution = GetInputResolutionCurve();

            GetAcousticOutput(memoryIndex, modelConsumerType, level, outputLevelResolution);
            return outputLevelResolution;
        }

        /// <summary>
        /// Compute three output curves which correspond to the soft, average and loud input levels
        /// </summary>
        /// <param name="memoryIndex">The memory index.</param>
        /// <param name="modelConsumerType">Type of the model consumer.</param>
        /// <param name="softCurve">The soft curve.</param>
        /// <param name="averageCurve">The average curve.</param>
        /// <param name="loudCurve">The loud curve.</param>
        public void GetAcousticOutput(int memoryIndex, ModelConsumerType modelConsumerType, Curve softCurve, Curve averageCurve, Curve loudCurve)
        {
            // Keys the dictionary by the model's raw soft, average and loud levels and ignores
            // music memories. If two levels are equal, the collection initializer's second Add
            // throws ArgumentException.
            GetAcoustic_Common(memoryIndex, AudiologyModelCalculationType.AcousticOutput, modelConsumerType, null, 0, new Dictionary<int, Curve>
                                                                                            {
                                                                                                {SoftInputLevel, softCurve},
                                                                                                {AverageInputLevel, averageCurve},
                                                                                                {LoudInputLevel, loudCurve}
                                                                                            });
        }

        public void GetAcousticOutput(int memoryIndex, ModelConsumerType modelConsumerType, Curve softCurve, Curve averageCurve, Curve loudCurve, Curve headRoomCurve)
        {
            // Uses memory-aware levels, so a music MECO memory is computed at the music constants;
            // headroom is keyed at 200.
            GetAcoustic_Common(memoryIndex, AudiologyModelCalculationType.AcousticOutput, modelConsumerType, null, 0, new Dictionary<int, Curve>
                                                                                            {
                                                                                                {GetInputLevelFromEnum(InputLevel.Soft, memoryIndex), softCurve},
                                                                                                {GetInputLevelFromEnum(InputLevel.Average, memoryIndex), averageCurve},
                                                                                                {GetInputLevelFromEnum(InputLevel.Loud, memoryIndex), loudCurve},
                                                                                                {GetInputLevelFromEnum(InputLevel.HeadRoom, memoryIndex), headRoomCurve}
                                                                                            });
        }

        public void GetAcousticOutput(int memoryIndex, ModelConsumerType modelConsumerType, InputLevel inputLevel, Curve curve)
        {
            // Resolves the enum to this memory's level, then calculates that single curve.
            double level = GetInputLevelFromEnum(inputLevel, memoryIndex);
            GetAcousticOutput(memoryIndex, modelConsumerType, level, curve);
        }

        public void GetAcousticOutput(int memoryIndex, ModelConsumerType modelConsumerType, double level, Curve curve)
        {
            // Truncates level to an int key, so 69.9 is computed as 69.
            GetAcoustic_Common(memoryIndex, AudiologyModelCalculationType.AcousticOutput, modelConsumerType, null, 0, new Dictionary<int, Curve>
                                                                                            {
                                                                                                {(int)level, curve},
                                                                                            });
        }

        /// <summary>
        /// Compute one gain curve for the given input level
        /// </summary>
        /// <param name="memoryIndex">The memory index.</param>
        /// <param name="modelConsumerType">Type of the model consumer.</param>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        public Curve GetAcousticGain(int memoryIndex, ModelConsumerType modelConsumerType, double level)
        {
            // Back_Coupler_Gain calculation on a fresh curve at input resolution.
            Curve gainCurve = GetInputResolutionCurve();
            GetAcousticGain(memoryIndex, modelConsumerType, level, gainCurve);
            return gainCurve;
        }

        /// <summary>
        /// Compute one gain curve for the given input level
        /// </summary>
        /// <param name="memoryIndex">The memory index.</param>
        /// <param name="modelConsumerType">Type of the model consumer.</param>
        /// <param name="level">The level.</param>
        /// <param name="curve">Curve buffer.</param>
        public void GetAcousticGain(int memoryIndex, ModelConsumerType modelConsumerType, double level, Curve curve)
        {
            // Same flow as the output overload, but with the Back_Coupler_Gain calculation type.
            GetAcoustic_Common(memoryIndex, AudiologyModelCalculationType.Back_Coupler_Gain, modelConsumerType, null, 0, new Dictionary<int, Curve>
                                                                                            {
                                                                                                {(int)level, curve},
                                                                                            });
        }

        /// <summary>
        /// Compute four gain curves which correspond to the input levels in the analyzed memory (soft, average, loud, headroom)
        /// </summary>
        /// <param name="memoryIndex">The memory index.</param>
        /// <param name="modelConsumerType">Type of the model consumer.</param>
        /// <param name="softCurve">The soft curve.</param>
        /// <param name="averageCurve">The average curve.</param>
        /// <param name="loudCurve">The loud curve.</param>
        public void GetAcousticGain(int memoryIndex, ModelConsumerType modelConsumerType, Curve softCurve, Curve averageCurve, Curve loudCurve, Curve headRoomCurve)
        {
            // Four gain curves keyed by memory-aware levels. Equal soft, average or loud levels
            // throw ArgumentException from the dictionary initializer.
            GetAcoustic_Common(memoryIndex, AudiologyModelCalculationType.Back_Coupler_Gain, modelConsumerType, null, 0, new Dictionary<int, Curve>
                                                                                            {
                                                                                                {GetInputLevelFromEnum(InputLevel.Soft,memoryIndex), softCurve},
                                                                                                {GetInputLevelFromEnum(InputLevel.Average,memoryIndex), averageCurve},
                                                                                                {GetInputLevelFromEnum(InputLevel.Loud,memoryIndex), loudCurve},
                                                                                                {GetInputLevelFromEnum(InputLevel.HeadRoom,memoryIndex), headRoomCurve}
                                                                                            });
        }


        /// <summary>
        /// Gets the acoustic gain.
        /// </summary>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <param name="modelConsumerType">Type of the model consumer.</param>
        /// <param name="inputLevel">The input level.</param>
        /// <param name="frequency">The frequency.</param>
        /// <returns></returns>
        public double GetAcousticGain(int memoryIndex, ModelConsumerType modelConsumerType, InputLevel inputLevel, int frequency)
        {
            // Resolves the memory-aware level, then reads the gain at one frequency.
            return GetAcousticGain(memoryIndex, modelConsumerType, GetInputLevelFromEnum(inputLevel, memoryIndex), frequency);
        }

        /// <summary>
        /// Gets the acoustic gain.
        /// </summary>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <param name="modelConsumerType">Type of the model consumer.</param>
        /// <param name="inputLevel">The input level.</param>
        /// <param name="curve">The curve.</param>
        public void GetAcousticGain(int memoryIndex, ModelConsumerType modelConsumerType, InputLevel inputLevel, Curve curve)
        {
            GetAcousticGain(memoryIndex, modelConsumerType, GetInputLevelFromEnum(inputLevel, memoryIndex), curve);
        }

        /// <summary>
        /// Gets the acoustic gain.
        /// </summary>
        /// <param name="memoryIndex">The memory index.</param>
        /// <param name="modelConsumerType">Type of the model consumer.</param>
        /// <param name="level">The level.</param>
        /// <param name="frequency">The frequency.</param>
        public double GetAcousticGain(int memoryIndex, ModelConsumerType modelConsumerType, double level, int frequency)
        {
            // A one-point curve limits the result to that frequency. On non-DSL firmware
            // GetAcoustic_Common still runs an input-resolution pass first, unless that single key
            // happens to equal the input resolution.
            Curve curve = new Curve {{frequency, 0}};
            GetAcousticGain(memoryIndex, modelConsumerType, level, curve);
            return curve[frequency];
        }

        /// <summary>
        /// Gets the max output curve.
        /// </summary>
        /// <param name="memoryIndex">The memory index.</param>
        /// <returns></returns>
        public Curve GetMaxOutputOCLCurve(int memoryIndex)
        {
            // Returns null when no adapter has been assigned.
            return m_modelAdapter != null ? m_modelAdapter.GetMaxOutputOCLDisplayCurve(memoryIndex) : null;
        }

        #region Real-Time Response
        public AudiologyMetadata GetAudiologyMetadata()
        {
            // Builds a new metadata snapshot on each call. Vent, connector and earbud come from
            // the acoustic option only on devices with vented options whose option is already set.
            // IsAcousticOptionWithVentInitialized is checked instead of the property because
            // reading AcousticOptionWithVent can start InitializeModelingVent. Otherwise None,
            // OneMms and EarbudType.None are used.
            bool isAcousticsProduct = (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.DeviceHasAcousticOptionsWithVent)) && IsAcousticOptionWithVentInitialized;
            ModelingVent vent = ModelingVent.None;
            Connector connector = Connector.OneMms;
            EarbudType earbudType = EarbudType.None;
            if(isAcousticsProduct)
            {
                vent = AcousticOptionWithVent.Vent;
                connector = AcousticOptionWithVent.ConnectorType;
                earbudType = AcousticOptionWithVent.EarbudType;
            }

            // The measured RECD, ARE error and auto REM error go in as clones, so a calculation
            // cannot change the curves this model keeps.
            return new AudiologyMetadata(AcousticPlumbingItem,
                                         (Definition.Style)m_parentInstrument.Definition.AudiologyInstrumentConfig.StyleID,
                                         (Definition.FitDepth)m_parentInstrument.Definition.AudiologyInstrumentConfig.FitDepthID,
                                         (Definition.ProductFamily)m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID,
                                         ((IFittingMdaV1)m_parentInstrument.FittingMDA).FittingFormula,
                                         CurrentRECDType, 
                                         CurrentREUGType,
                                         CurrentClientType,
                                         m_birthDate,
                                         vent,
                                         OpenEar,
                                         CloneMeasuredRECDInterpolatedCurve(),
                                         AdvancedRealEarModelError,
                                         AutoRealEarModelError,
                                         CustomRECD.CustomCorrectionCurve,
                                         CustomREUG.CustomCorrectionCurve,
                                         CustomREUGCurveForAutoREM.CustomCorrectionCurve,
                                         m_dslv5Wrapper,
                                         Gender,
                                         connector, Transducer_Type.NORMAL) 
            {
                // Lets curve data reuse this model's cached insert RECD. GetCachedInsertRECD
                // clears this delegate on its own metadata before it builds the cache.
                GetCachedInsertRECD = GetCachedInsertRECD,
                ReceiverPartName = ((AudiologyInstrumentBase)m_parentInstrument).GetReceiverPartName(),
                EarbudType = earbudType, // NA for non Acoustics Plumbing devices.
                ChannelCount = m_parentInstrument.Definition.ChannelCount
            };
        }

        public Recd_Type CurrentRECDType
        {
            get => _currentRECDType;
            set
            {
                // The insert RECD cache is cleared only when the type really changes; assigning
                // the same type keeps it. Unlike most global inputs, this setter raises no model
                // change.
                if (_currentRECDType != value)
                {
                    m_cachedInsertRECD = null;
                }
                _currentRECDType = value;
            }
        }

        public Curve GetCurrentlyUsedRecdCurve
        {
            // Each read builds metadata and runs the transformation, so callers in a loop should
            // keep the result.
            get { return Transformation.CorrectAudilogyCurveUsingRECD(GetAudiologyMetadata()); }
        }

        public Curve GetCurrentlyUsedInsertRECDCurve
        {
            get { return GetCachedInsertRECD(); }
        }

        public Curve GetCurrentlyUsedVentInCurve
        {
            get { return Transformation.GetVentInData(GetAudiologyMetadata()); }
        }

        public Curve GetAverageRecdCurve()
        {
            // Works on a metadata copy with the type forced to Average, leaving CurrentRECDType
            // unchanged.
            AudiologyMetadata metadata = GetAudiologyMetadata();
            metadata.RecdType = Recd_Type.Average;

            return Transformation.CorrectAudilogyCurveUsingRECD(metadata);
        }

        /// <summary>
        /// Plain property. Changing it raises no event and clears no cache.
        /// </summary>
        public Reug_Type CurrentREUGType { get; set; }

        public Curve GetCurrentlyUsedReugCurve
        {
            get { return Transformation.CorrectAudilogyCurveUsingREUG(GetAudiologyMetadata()); }
        }

        public Curve GetAverageReugCurve()
        {
            // Same as GetAverageRecdCurve, but for REUG: the type is overridden only on the
            // metadata copy.
            AudiologyMetadata metadata = GetAudiologyMetadata();
            metadata.ReugType = Reug_Type.Average;
            return Transformation.CorrectAudilogyCurveUsingREUG(metadata);
        }

        public Curve GetMLE
        {
            get
            {
                return Transformation.CorrectAudilogyCurveUsingMLE(GetAudiologyMetadata());
            }
        }

        public double[] ApplyCorrectionsForRealTimeData(int memoryIndex, double[] inputLevels, double[] outputLevels)
        {
            // Corrections for real-time display come from the adapter, using fresh metadata and
            // the given memory's context.
            return m_modelAdapter.ApplyCorrectionsForRealTimeData(GetAudiologyMetadata(), memoryIndex, inputLevels, outputLevels);
        }

        public double[] ApplyCorrectionsForRealTimeData(double[] inputLevels, double[] outputLevels)
        {
            return m_modelAdapter.ApplyCorrectionsForRealTimeData(GetAudiologyMetadata(), inputLevels, outputLevels);
        }
        #endregion Real-Time Response

        public event ModelChangedEventHandler ModelChanged;
        /// <summary>
        /// Marks every music MECO memory in BaseMemories as needing a gain-target update and
        /// recomputes its targets at once. Other memories are untouched.
        /// </summary>
        public void ForceMusicTargetRecalculationForReserveGainChange()
        {
            foreach (var memory in m_parentInstrument.BaseMemories)
            {
                if (memory.IsMusicMECOMemory())
                {
                    memory.DoGainTargetsNeedUpdate = true;
                    memory.UpdateMusicMECOGainTargets();
                } 
            }
        }
        #region Internal Event Methods
        private void GlobalInputHasChanged()
        {
            // Notifies once per memory in m_parentInstrument.Memories. Inside an adjustment change
            // transaction each memory index goes to the adapter's ManuallyFireModelChangedEvent
            // instead of ModelChanged. Outside one, ModelChanged is raised with that memory's
            // index, and nothing happens when there are no subscribers.
            if (((AudiologyInstrumentBase)m_parentInstrument).CurrentlyInAdjustmentChangeTransaction)
            {
                foreach (var memory in m_parentInstrument.Memories)
                {
                    m_modelAdapter.ManuallyFireModelChangedEvent(memory.MemoryIndex);
                }
            }
            else
            {
                // The delegate is copied to a local so an unsubscribe between the null check and
                // the calls cannot leave it null.
                ModelChangedEventHandler h = ModelChanged;
                if (h != null)
                {
                    foreach (var memory in m_parentInstrument.Memories)
                    {
                        h(this, new ModelChangedEventArgs(memory.MemoryIndex));
                    }
                }
            }
        }

        private void m_modelAdapter_ModelChanged(object sender, Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs e)
        {
            // Re-raises adapter changes with this model as sender, keeping the adapter's event
            // args.
            ModelChanged?.Invoke(this, e);
        }

        public void OnSpatialHearingChanged(int memoryIndex)
        {
            FireEventsForSpatialHearingChanged(memoryIndex);
        }

        public event ModelChangedEventHandler SpatialHearingStatusChanged;
        private void FireEventsForSpatialHearingChanged(int memoryIndex)
        {
            // A spatial hearing status change also raises MSGCurvesChanged, so MSG curve displays
            // refresh with it.
            SpatialHearingStatusChanged?.Invoke(this, new ModelChangedEventArgs(memoryIndex));
            MSGCurvesChanged?.Invoke(this, EventArgs.Empty);
        }

        public event ModelChangedEventHandler SpatialHearingEnabledChanged;
        public void OnSpatialHearingEnabledChanged(int memoryIndex)
        {
            SpatialHearingEnabledChanged?.Invoke(this, new ModelChangedEventArgs(memoryIndex));
        }

        #endregion
        #region RECD Measurement and Calculations

        /// <summary>
        /// Get or set whether or not to use measured or predicted (derived from all of the boxes, selectors, etc.) data.
        /// </summary>
        public bool UseMeasuredRECD
        {
            get
            {
                // On first read, subscribes to the MDA's UseMeasuredRECDChanged and copies the MDA
                // value in through the setter; later reads return the cached field.
                if (!m_subscribedToUseMeasuredRECDChangedEvent)
                {
                    IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                    mda.UseMeasuredRECDChanged += FittingMda_UseMeasuredRECDChanged;
                    m_subscribedToUseMeasuredRECDChangedEvent = true;
                    UseMeasuredRECD = mda.UseMeasuredRECD; // Calls this method again, but takes the other branch.  That's okay.
                }
                return m_useMeasuredRECD;
            }

            set
            {
                if (value != m_useMeasuredRECD)
                {
                    m_useMeasuredRECD = value;

                    IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                    // The field is written before the MDA. If the MDA raises
                    // UseMeasuredRECDChanged synchronously, the handler finds the values equal and
                    // stops without recursing.
                    mda.UseMeasuredRECD = m_useMeasuredRECD;

                    GlobalInputHasChanged();
                }
            }
        }

        /// <summary>
        /// Get the MSG frequencies.
        /// </summary>
        public int[] MSGFrequencies
        {
            // Read through the adapter, so ModelAdapter must be set.
            get { return ModelAdapter.MSGFrequencies; }
        }

        public Curve MeasuredRECDInterpolatedCurve
        {
            // Derived curve built in SetRECDMeasuredCurveAndFireChangedEvent. It is returned by
            // reference, unlike the clone that goes into metadata.
            get { return m_measuredRECDInterpolatedCurve; }
        }

        /// <summary>
        /// Measured RECD Results stored from RECD module
        /// </summary>
        public Curve RECDMeasuredCurve { get { return m_measuredRawRECDFromAid; } }

        private void FittingMda_UseMeasuredRECDChanged(object sender, EventArgs e)
        {
            // Copies the MDA flag in; the setter's equality check stops an echo of the same value.
            IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
            UseMeasuredRECD = mda.UseMeasuredRECD;
        }

        /// <summary>
        /// Clears the measured RECD data
        /// </summary>
        public void ClearRECDMeasuredCurve()
        {
            // Does nothing when no raw curve is held. Otherwise it clears the adapter's
            // RECD-available flag, drops the raw curve, which fires RECDMeasuredCurveChanged, and
            // then drops the derived curve.
            if (m_measuredRawRECDFromAid != null)
            {
                ModelAdapter.ClearRECDAvailableFlag();
                SetRECDMeasuredCurveAndFireChangedEvent(null);
                // SetRECDMeasuredCurveAndFireChangedEvent leaves the derived curve alone when
                // given null, so it is cleared here, after listeners of RECDMeasuredCurveChanged
                // have already run.
                m_measuredRECDInterpolatedCurve = null;
            }
        }

        public void PushRECDMeasuredCurveIntoEngineering(Curve RECDCurve)
        {
            // Only hands the curve to engineering. LoadRECDMeasuredCurveFromEngineering must
            // follow for the model to hold it.
            ModelAdapter.PushRECDMeasuredCurveIntoEngineering(RECDCurve);
        }

        /// <summary>
        /// Loads the Real-Ear data from the I/O Board
        /// </summary>
        public void LoadRECDMeasuredCurveFromEngineering()
        {
            Curve rawMeasuredData = null;

            // Whatever the adapter returns, null included, replaces the held raw curve and
            // rebuilds the derived one.
            rawMeasuredData = ModelAdapter.GetRECDMeasuredCurve();

            SetRECDMeasuredCurveAndFireChangedEvent(rawMeasuredData);
        }

        /// <summary>
        /// Stores the raw measured curve. When it is non-null, the derived curve is rebuilt from a
        /// clone: missing points at 125, 250 and 750 Hz are added, and the points from 200 to 900
        /// Hz other than 500 are forced, all to -32767. InterpolateMissingUsingLog10 then runs, and
        /// for an occluded ear the low points are clamped. The event fires in every case, null
        /// included.
        /// </summary>
        private void SetRECDMeasuredCurveAndFireChangedEvent(Curve curve)
        {
            //either a valid curve or null
            m_measuredRawRECDFromAid = curve;

            //if we have data
            if (m_measuredRawRECDFromAid != null)
            {
                m_measuredRECDInterpolatedCurve = m_measuredRawRECDFromAid.Clone() as Curve;

                if (m_measuredRECDInterpolatedCurve != null)
                {
                    // These three are added only when absent, so measured values there survive;
                    // the seven points set below are overwritten even when measured.
                    if (!m_measuredRECDInterpolatedCurve.ContainsKey(125))
                        m_measuredRECDInterpolatedCurve.Add(125, -32767);
                    if (!m_measuredRECDInterpolatedCurve.ContainsKey(250))
                        m_measuredRECDInterpolatedCurve.Add(250, -32767);
                    if (!m_measuredRECDInterpolatedCurve.ContainsKey(750))
                        m_measuredRECDInterpolatedCurve.Add(750, -32767);

                    m_measuredRECDInterpolatedCurve[200] = -32767;
                    m_measuredRECDInterpolatedCurve[300] = -32767;
                    m_measuredRECDInterpolatedCurve[400] = -32767;
                    m_measuredRECDInterpolatedCurve[600] = -32767;
                    m_measuredRECDInterpolatedCurve[700] = -32767;
                    m_measuredRECDInterpolatedCurve[800] = -32767;
                    m_measuredRECDInterpolatedCurve[900] = -32767;

                    m_measuredRECDInterpolatedCurve.InterpolateMissingUsingLog10();

                    //this code needs to mimic the logic for the ARE and straighten it out as much as possible
                    if (!OpenEar)
                    {
                        //if in occluded mode, insert a min value for all freqs below 1500Hz
                        //using the value of 1500
                        foreach (int key in m_measuredRECDInterpolatedCurve.GetKeysInFrequencyRange(0, 1500)) 
                        {
                            // Example: with 1500 Hz at -3, a 1000 Hz value of -5 becomes -3; with
                            // 1500 Hz at +2, it becomes 0. Non-negative points are kept as they
                            // are.
                            if (m_measuredRECDInterpolatedCurve[key] < 0)
                            {
                                if (m_measuredRECDInterpolatedCurve[1500] <= 0)
                                {
                                    m_measuredRECDInterpolatedCurve[key] = m_measuredRECDInterpolatedCurve[1500];
                                }
                                else
                                {
                                    //interpolating between 1500 and 1200 puts any negative result into the lowest freqs
                                    m_measuredRECDInterpolatedCurve[key] = 0;
                                }
                            }
                        }
                    }
                }
                // Re-reads the MDA flag, so UseMeasuredRECD follows the MDA each time new data
                // arrives.
                IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                UseMeasuredRECD = mda.UseMeasuredRECD;
            }

            RECDMeasuredCurveChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool IsRECDMeasuredCurveDataAvailable()
        {
            // Asks the adapter, not the local curve. SerializeRECDMeasuredCurve writes data only
            // when both agree.
            return ModelAdapter.IsRECDMeasuredCurveDataAvailable();
        }

        public void CopyRealEarMeasurementDataInto(Model sourceModel)
        {
            // Copies the measured RECD by serializing the source's block into an empty array, so
            // the block's length field sits at index 0. Deserializing it here pushes the curve
            // into this model's engineering and reloads it. If the source has no data the block is
            // just 0, and on devices with RECD this model's available flag is cleared. A null
            // source is ignored.
            if (sourceModel != null)
            {
                // Measured RECD
                string[] serializedRECD = { };
                sourceModel.SerializeRECDMeasuredCurve(ref serializedRECD);
                DeserializeRECDMeasuredCurve(serializedRECD, 0);
            }
        }
        
        public void ProcessDesiredREMResponseQualityFile()
        {
            m_modelAdapter.ProcessDesiredREMResponseQualityFile();
        }

        private Curve CloneMeasuredRECDInterpolatedCurve()
        {
            // A missing or empty curve both give null, so metadata treats either as no
            // measurement.
            if (m_measuredRECDInterpolatedCurve != null && m_measuredRECDInterpolatedCurve.Count > 0)
            {
                return m_measuredRECDInterpolatedCurve.Clone() as Curve;
            }
            return null;
        }

        // ReSharper disable once EventNeverSubscribedTo.Global
        public event EventHandler RECDMeasuredCurveChanged;

        public int ARE_LeakCheckLowFrequency
        {
            // Read-only here; only DeserializeInto changes the value, when it reads an older
            // format.
            get { return m_ARE_LeakCheckLowFrequency; }
        }

        #endregion RECD Measurement and Calculations

        #region ARE Methods

        //ARE Advanced Real-Ear Calibration
        public bool UseAdvancedRealEarModelError
        {
            get
            {
                // Same lazy subscribe-and-sync pattern as UseMeasuredRECD. The setter writes to
                // the MDA and notifies only on a real change.
                if (!m_subscribedToUseAdvancedRealEarModelErrorChangedEvent)
                {
                    IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                    mda.UseAdvancedRealEarModelErrorChanged += FittingMda_UseAdvancedRealEarModelErrorChanged;
                    m_subscribedToUseAdvancedRealEarModelErrorChangedEvent = true;
                    UseAdvancedRealEarModelError = mda.UseAdvancedRealEarModelError; // Calls this method again, but takes the other branch.  That's okay.
                }
                return m_useAdvancedRealEarModelError;
            }

            set
            {
                if (value != m_useAdvancedRealEarModelError)
                {
                    m_useAdvancedRealEarModelError = value;

                    IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                    mda.UseAdvancedRealEarModelError = m_useAdvancedRealEarModelError;

                    GlobalInputHasChanged();
                }
            }
        }

        private void FittingMda_UseAdvancedRealEarModelErrorChanged(object sender, EventArgs e)
        {
            IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
            // Copies the MDA flag in; the setter's equality check stops an echo of the same value.
            UseAdvancedRealEarModelError = mda.UseAdvancedRealEarModelError;
        }

        /// <summary>
        /// Get a copy of the advanced real ear model error
        /// </summary>
        public Curve AdvancedRealEarModelError
        {
            // A clone, so neither callers nor metadata can alter the stored error.
            // GetAdvancedRealEarModelError returns the stored instance itself.
            get { return m_advancedRealEarModelError != null ? m_advancedRealEarModelError.Clone() as Curve : null; }
        }

        /// <summary>
        /// Get the advanced real ear model error
        /// </summary>
        /// <returns>The current advanced real ear model error.</returns>
        public Curve GetAdvancedRealEarModelError()
        {
            return m_advancedRealEarModelError;
        }

        /// <summary>
        /// Get the Advanced Real Ear Response Curves with the direct path added
        /// </summary>
        public IDictionary<InputLevel, Curve> AdvancedRealEarResponses
        {
            // Returns null when no responses are stored. Otherwise every curve is deep-copied, and
            // the direct path is added to each copy using the model's non-memory-aware level for
            // its InputLevel and the current stimulus. The stored responses never carry the direct
            // path.
            get
            {

                // Return a deep copy of m_advancedRealEarResponses.
                Dictionary<InputLevel, Curve> advancedRealEarResponses = null;
                if (m_advancedRealEarResponses != null)
                {
                    advancedRealEarResponses = new Dictionary<InputLevel, Curve>();
                    foreach (var response in m_advancedRealEarResponses)
                    {
                        advancedRealEarResponses.Add(response.Key, response.Value.Clone() as Curve);
                    }
                }

                // Add direct path calculations to advanced real ear responses.  The direct path calculations mimic the RECD and REUG curves.
                 if (advancedRealEarResponses != null)
                 {
                     foreach (var input in advancedRealEarResponses.Keys)
                     {
                         // A throwaway tracker is passed in, so these intermediate curves are not
                         // kept.
                         AddDirectPath(GetInputLevelFromEnum(input), advancedRealEarResponses[input], m_inputStimulus, new Dictionary<string, Curve>());
                     }
                 }
                return advancedRealEarResponses;
            }
        }

        public Dictionary<InputLevel, Curve> GetAdvanceRealEarResponsesWithoutAddingDirectPath()
        {
            // Returns the stored dictionary itself, so a caller's changes alter model state.
            return m_advancedRealEarResponses;
        }

        /// <summary>
        /// Diagnostic snapshots of intermediate curves from each ARE step. Each step creates a new
        /// tracker and replaces the previous one.
        /// </summary>
        public AREInputStimulusCurveTrackers MostRecentAREInputStimulusCurveTrackers { get; set; }
        public MeasureOnlyCurveTrackers MeasureOnlyCurveTrackers { get; private set; }

        public AREInputStimulusCurveTrackers AREInputStimulusCurveTrackers1 { get; private set; }
        public AREInputStimulusCurveTrackers AREInputStimulusCurveTrackers2 { get; private set; }
        public FirstMeasureAndCalculateErrorCurveTrackers FirstMeasureAndCalculateErrorCurveTrackers
        { get; private set; }
        public SecondMeasureCurveTrackers SecondMeasureCurveTrackers { get; private set; }
        public DeserializeResponseCurveTrackers DeserializeResponseCurveTrackers { get; private set; }
        public DeserializeErrorCurveTrackers DeserializeErrorCurveTrackers { get; private set; }
        public LoadAREFromReadCurveTrackers LoadAREFromReadCurveTrackers { get; private set; }
        public ReloadAREModelErrorAfterFailureCurveTrackers ReloadAREModelErrorAfterFailureCurveTrackers { get; private set; }
        #endregion ARE Methods

        public IDictionary<InputLevel, Curve> GetAdvancedRealEarMeasureOnlyResults()
        {
            // Fetches responses from the ARE data manager at model input levels, adds the direct
            // path in place to the returned curves, and returns them without storing them in the
            // model. Each call replaces MeasureOnlyCurveTrackers and copies the stimulus factors
            // from the latest stimulus tracker when one exists.
            MeasureOnlyCurveTrackers = new MeasureOnlyCurveTrackers();
            if(MostRecentAREInputStimulusCurveTrackers != null)
            {
                MeasureOnlyCurveTrackers.StimulusFactors = MostRecentAREInputStimulusCurveTrackers.StimulusFactors;
            }
            MeasureOnlyCurveTrackers.LoadResponses = new Dictionary<string, Curve>();

            IDictionary<InputLevel, Curve> curves = m_modelAdapter.GetAdvancedRealEarResponsesFromAREDataManager(true,
                    MeasureOnlyCurveTrackers.LoadResponses);

            if (curves != null)
            {
                // Add direct path calculations
                foreach (var input in curves.Keys)
                {
                    AddDirectPath(GetInputLevelFromEnum(input), curves[input], m_inputStimulus, new Dictionary<string, Curve>());
                }
            }
            return curves;
        }

        public void InitModelForARE()
        {
            // Prepares memory 0 for an ARE measurement inside one adjustment change transaction,
            // with speech stimulus and the HA2 coupler swapped in silently. Band 0 is searched
            // against 21 at 200 Hz, band 1 against 22 at 500 Hz, and band 0 may then be stepped
            // back up. Every channel's MaxOutput is then set to maximum. The finally block
            // restores coupler and stimulus even when an exception escapes.
            using (m_parentInstrument.BeginAdjustmentChangeTransaction())
            {
                InputStimulus priorInputStimulus = m_inputStimulus;
                Coupler priorCoupler = m_coupler;
                try
                {
                    this.SetInputStimulusWithOutEvents(InputStimulus.Speech);
                    this.SetCouplerWithOutEvents(Coupler.HA2);

                    // One-point curve keyed at 200, the value of HeadRoomInputLevel, used here as
                    // a frequency.
                    var gainCurve = new Curve(new[] { HeadRoomInputLevel });

                    //use average as the guide for what 21 max gain looks like, and then apply that to the 200 curve
                    GetAcousticGain(0, ModelConsumerType.Other, AverageInputLevel, gainCurve);

                    var bass = m_parentInstrument.Memories[0].Bands[0].Adjustment;

                    bool lowPositionEnumAdjusted = false;

                    // Each step lowers band 0 by one position and recomputes the average-level
                    // gain. The loop ends once the gain exceeds 21, or when a step leaves it
                    // unchanged, which is taken as the lowest position. Example: gains 18, then
                    // 20, then 23 end the loop at 23.
                    while (gainCurve[HeadRoomInputLevel] <= 21)
                    {
                        var gainBefore = gainCurve[HeadRoomInputLevel];
                        --bass.Position;
                        lowPositionEnumAdjusted = true;
                        m_parentInstrument.Model.GetAcousticGain(0, ModelConsumerType.Other, AverageInputLevel, gainCurve);

                        if (gainBefore == gainCurve[HeadRoomInputLevel])
                        {
                            break; //lowest position must have been hit as the displayed curve did not change
                        }
                    }

                    //we will have judged too low a position, so move back to the last productive position
                    if (lowPositionEnumAdjusted && gainCurve[HeadRoomInputLevel] > 21)
                    {
                        ++bass.Position;
                    }

                    //use average as the guide for what 22 gain looks like at 500, and then apply that to the 500 curve
                    gainCurve = new Curve(new[] { 500 });

                    bool highPositionEnumAdjusted = false;

                    // Same search for band 1, against 22 at 500 Hz.
                    GetAcousticGain(0, ModelConsumerType.Other, AverageInputLevel, gainCurve);
                    var mid = m_parentInstrument.Memories[0].Bands[1].Adjustment;
                    while (gainCurve[500] <= 22)
                    {
                        var gainBefore = gainCurve[500];
                        --mid.Position;
                        highPositionEnumAdjusted = true;
                        m_parentInstrument.Model.GetAcousticGain(0, ModelConsumerType.Other, AverageInputLevel, gainCurve);

                        if (gainBefore == gainCurve[500])
                        {
                            break; //lowest position must have been hit as the displayed curve did not change
                        }
                    }
                    //we will have judged too low a position, so move back to the last productive position
                    if (highPositionEnumAdjusted && gainCurve[500] > 22)
                    {
                        ++mid.Position;
                    }

                    //use the 500 calibration as the anchor
                    //we don't want both the high and the low pieces dropping off 
                    //or else we potentially miss the second region of gain
                    if (lowPositionEnumAdjusted)
                    {
                        var curveForOrigin = new Curve(new[] { HeadRoomInputLevel });
                        m_parentInstrument.Model.GetAcousticGain(0, ModelConsumerType.Other, AverageInputLevel, curveForOrigin);
                        while (curveForOrigin[HeadRoomInputLevel] > 21)
                        {
                            var originCurveValue = curveForOrigin[HeadRoomInputLevel];
                            ++bass.Position;
                            m_parentInstrument.Model.GetAcousticGain(0, ModelConsumerType.Other, AverageInputLevel, curveForOrigin);

                            if (originCurveValue == curveForOrigin[HeadRoomInputLevel])
                            {
                                break; //highest position must have been hit as the displayed curve did not change
                            }
                        }
                    }

                    // Only channels that have a MaxOutput adjustment are touched.
                    foreach (var channel in m_parentInstrument.Memories[0].Channels.Where(channel => channel.Adjustments["MaxOutput"] != null))
                    {
                        channel.Adjustments["MaxOutput"].SetToMax();
                    }
                }
                finally
                {
                    // Restored without events, like the swap, so the transaction's notifications
                    // are the only ones raised.
                    this.SetCouplerWithOutEvents(priorCoupler);
                    this.SetInputStimulusWithOutEvents(priorInputStimulus);
                }
            }
        }

        public void ProcessAdvancedRealEarMeasureAndMatchFirstPass(int memoryIndex, double level)
        {
            // Computes the ARE model error. The measured average minus a prediction with both vent
            // data sets off gives a raw error. Subtracting its 2500–3500 Hz mean normalizes it,
            // and the value at 300 Hz picks a vent. With that vent's option applied, the error is
            // recomputed against a prediction that includes vent-out data. It is held flat above
            // 6000 Hz, stored in the ARE data manager and reloaded. A missing Average response
            // throws AudiologyException.
            var firstPassCurveTrackers = new FirstMeasureAndCalculateErrorCurveTrackers();
            IDictionary<InputLevel, Curve> areResponseCurves = ModelAdapter.GetAdvancedRealEarResponsesFromAREDataManager(true, firstPassCurveTrackers.LoadResponses);

            if (!areResponseCurves.ContainsKey(InputLevel.Average))
                throw new AudiologyException("Average measured response is null (this should never happen); cannot calculate Model Error curve.");

            // Cloned, so the subtraction below cannot alter the stored response.
            var advResponseCurve = (Curve)areResponseCurves[InputLevel.Average].Clone();
            firstPassCurveTrackers.CalculateError.Add("Measured Average", advResponseCurve.Clone() as Curve);
            var predictedCurve = GetPredictedCurveForARE(advResponseCurve.Keys.ToArray(), memoryIndex, level, true, true);
            firstPassCurveTrackers.CalculateError.Add("Predicted Average", predictedCurve.Clone() as Curve);
            var advancedRealEarModelError = advResponseCurve.CloneCurve().SubtractCurve(predictedCurve);
            firstPassCurveTrackers.CalculateError.Add("Predicted - Measured", advancedRealEarModelError.Clone() as Curve);

            // Normalizing puts the 2500–3500 Hz region at 0 on average, so only the shape below it
            // decides the vent.
            var normalizeFactor = DetermineNormalizationFactor(advancedRealEarModelError);
            var advNormalizedCurve = advancedRealEarModelError.SubtractCurve(normalizeFactor);
            firstPassCurveTrackers.CalculateError.Add("Predicted - Measured (Normalized)", advNormalizedCurve.Clone() as Curve);
            // The curve must contain 300 Hz. DetermineVentSelection maps this value; for example
            // -8 gives Tight.
            var ventCalcVal = advNormalizedCurve[300];
            ModelingVent vent = DetermineVentSelection(ventCalcVal);

            // Assigning the property applies the option and notifies listeners, so the second
            // prediction below uses the new vent.
            AcousticOptionWithVent = GetAcousticOptionWithVent(vent);

            // Re-read from the measured data. ventInDataOff stays true, but vent-out data is now
            // included.
            advResponseCurve = (Curve)areResponseCurves[InputLevel.Average].Clone();
            var predictedCurveWithVent = GetPredictedCurveForARE(advResponseCurve.Keys.ToArray(), memoryIndex, level, true, false);
            firstPassCurveTrackers.CalculateError.Add("Predicted Average With Vent", predictedCurveWithVent.Clone() as Curve);
            advancedRealEarModelError = advResponseCurve.SubtractCurve(predictedCurveWithVent);
            // Every point above 6000 Hz takes the 6000 Hz value, so the curve must contain 6000.
            // Example: with 6000 at +4, both 7000 and 8000 become +4.
            foreach (var freq in advancedRealEarModelError.Keys.ToArray().Where(freq => freq > 6000))
            {
                advancedRealEarModelError[freq] = advancedRealEarModelError[6000];
            }
            firstPassCurveTrackers.CalculateError.Add("Predicted - Measured w/ 6K limit", advancedRealEarModelError.Clone() as Curve);
            // Stored and then reloaded, so the model holds what the data manager returns rather
            // than this local curve.
            ModelAdapter.PushAdvancedRealEarModelErrorIntoAREDataManager(advancedRealEarModelError, firstPassCurveTrackers.StoreError);
            LoadAdvancedRealEarModelErrorFromAREDataManager(firstPassCurveTrackers.LoadError);
            FirstMeasureAndCalculateErrorCurveTrackers = firstPassCurveTrackers;
            // Keeps the stimulus tracker current at the end of this pass so it can be inspected
            // later.
            AREInputStimulusCurveTrackers1 = this.MostRecentAREInputStimulusCurveTrackers;
        }

        private IAcousticOption GetAcousticOptionWithVent(ModelingVent vent)
        {
            // Finds an available vented option that has the requested vent plus the current
            // option's connector and tube size. Custom products map Leaky to Medium first. With no
            // match, a Medium option with the same connector and tube is used; failing that it
            // throws. The current AcousticOptionWithVent must be set, since its connector and tube
            // are compared.
            AudiologyInstrumentConfig config = m_parentInstrument.Definition.AudiologyInstrumentConfig;
            if (StyleExtensions.ConvertToProductType(config.Style) == Definition.ProductType.Custom &&
                vent == ModelingVent.Leaky)
            {
                vent = ModelingVent.Medium; // Custom and Leaky is not an option during ARE
            }


            foreach (var option in
                        AvailableAcousticOptionsWithVent.Where(a => a.Vent == vent &&
                                                                    a.ConnectorType == this.AcousticOptionWithVent.ConnectorType &&
                                                                    string.Equals(a.TubeSizeString, this.AcousticOptionWithVent.TubeSizeString)))
            {
                return option;
            }

            // Could not find it, so fall back to the Medium version of the vent.
            foreach (var option in
                        AvailableAcousticOptionsWithVent.Where(a => a.Vent == ModelingVent.Medium &&
                                                                    a.ConnectorType == this.AcousticOptionWithVent.ConnectorType &&
                                                                    string.Equals(a.TubeSizeString, this.AcousticOptionWithVent.TubeSizeString)))
            {
                return option;
            }

            throw new Exception("I could not find this vent! " + vent);
        }

        private Curve GetPredictedCurveForARE(int[] keys, int memoryIndex, double level, bool ventInDataOff, bool ventOutDataOff)
        {
            // Predicts the acoustic output at level into a curve keyed by keys. Stimulus is set to
            // Noise, coupler to IEC and the vent flags to the given values, all without events.
            // Stimulus and coupler are restored in the finally block; the vent flags are restored
            // after it.
            Curve retVal = new Curve(keys);
            InputStimulus priorInputStimulus = m_inputStimulus;
            Coupler priorCoupler = m_coupler;
            bool priorVentInDataOff = m_ventInDataOff;
            bool priorVentOutDataOff = m_ventOutDataOff;
            m_ventOutDataOff = ventOutDataOff;
            m_ventInDataOff = ventInDataOff;
            try
            {
                this.SetInputStimulusWithOutEvents(InputStimulus.Noise);
                this.SetCouplerWithOutEvents(Coupler.IEC);
                this.GetAcousticOutput(memoryIndex, ModelConsumerType.Other, level, retVal);
            }
            finally
            {
                this.SetCouplerWithOutEvents(priorCoupler);
                this.SetInputStimulusWithOutEvents(priorInputStimulus);
            }
            m_ventInDataOff = priorVentInDataOff;
            m_ventOutDataOff = priorVentOutDataOff;
            return retVal;
        }

        private double DetermineNormalizationFactor(Curve advancedRealEarModelError)
        {
            // Averages the eleven points 2500, 2600, …, 3500, each of which must exist in the
            // curve. Example: eleven values that sum to 33 give 3.
            var total = 0d;
            var count = 0;
            for (var f = 2500; f <= 3500; f += 100)
            {
                total += advancedRealEarModelError[f];
                count++;
            }

            return (total/count);
        }

        private static ModelingVent DetermineVentSelection(double ventOut)
        {
            // Bands for the value: above -2 FullyOccluded, (-6, -2] SuperTight, (-12, -6] Tight,
            // (-20, -12] Medium, below -20 Leaky. Exactly -20 falls in no band and returns None,
            // as does NaN. Example: -2 gives SuperTight and -12 gives Medium.
            if (ventOut > -2)
            {
                return ModelingVent.FullyOccluded;
            }
            if (ventOut > -6 && ventOut <= -2)
            {
                return ModelingVent.SuperTight;
            }
            if (ventOut > -12 && ventOut <= -6)
            {
                return ModelingVent.Tight;
            }
            if (ventOut > -20 && ventOut <= -12)
            {
                return ModelingVent.Medium;
            }
            if (ventOut < -20)
            {
                return ModelingVent.Leaky;
            }
            return ModelingVent.None;
        }

        public void ProcessAdvancedRealEarMeasureAndMatchSecondPass()
        {
            // Reloads the responses at model input levels, which replaces the stored responses and
            // fires their change event. The MDA records the average input level used, and the soft
            // level only when a Soft response exists. The ARE data is then committed to the
            // device.
            var secondMeasureCurveTrackers = new SecondMeasureCurveTrackers();
            //second pass to re-measure and show on the graph 
            LoadAdvancedRealEarResponsesFromAREDataManager(true, secondMeasureCurveTrackers.LoadResponses);
            SecondMeasureCurveTrackers = secondMeasureCurveTrackers;
            AREInputStimulusCurveTrackers2 = this.MostRecentAREInputStimulusCurveTrackers;

            IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
            mda.AverageAREInputLevel = AverageInputLevel;
            if (m_advancedRealEarResponses.ContainsKey(InputLevel.Soft))
            {
                mda.SoftAREInputLevel = SoftInputLevel;
            }

            CommitAdvancedRealEarDataToInstrument();
        }

        public void HandleAdvancedRealEarMeasureAndMatchFailure()
        {
            //get rid of the bad results, and force reload of the previously stored error
            ModelAdapter.ReInitializeAREDataManager();
            var reloadAREModelErrorAfterFailureCurveTrackers = new ReloadAREModelErrorAfterFailureCurveTrackers();
            LoadAdvancedRealEarModelErrorFromAREDataManager(reloadAREModelErrorAfterFailureCurveTrackers.LoadError);
            ReloadAREModelErrorAfterFailureCurveTrackers = reloadAREModelErrorAfterFailureCurveTrackers;
        }

        /// <summary>
        /// Clears the advanced real ear data, both local and device copies.
        /// </summary>
        public void ClearAdvancedRealEarData()
        {
            // Clears the local error, which also turns UseAdvancedRealEarModelError off, and the
            // responses, each only when present. Then it empties the data manager and pushes the
            // empty state to firmware on ARE cylinder devices.
            if (m_advancedRealEarModelError != null)
                SetAdvancedRealEarModelError(null);
            if (m_advancedRealEarResponses != null)
                SetAdvancedRealEarResponseCurvesAndFireChangedEvent(null);

            m_modelAdapter.ClearAdvancedRealEarDataFromAREDataManager();

            CommitAdvancedRealEarDataToInstrument();
        }

        /// <summary>
        /// Clears the automatic real ear measurement data.
        /// </summary>
        public void ClearAutoRealEarMeasurementData()
        {
            // Resets the RECD and REUG types to Average and clears the auto REM custom REUG curve.
            // The event fires even when no auto error was held.
            if (m_autoRealEarModelError != null)
                SetAutoRealEarModelError(null);
            CurrentREUGType = Reug_Type.Average;
            CurrentRECDType = Recd_Type.Average;
            CustomREUGCurveForAutoREM.SetCustomCurve(null);
            AutoRealEarModelErrorChanged?.Invoke(this, EventArgs.Empty);
        }

        public void CopyAdvancedRealEarMeasurementDataInto(Model sourceModel)
        {
            // Copies the ARE input levels through the two MDAs, and the response and error curves
            // through serialize/deserialize pairs on empty arrays, then commits. Each deserialize
            // stores into this model's ARE data manager and reloads. If the source's memory block
            // is valid but it holds no error, the error block is 0, which clears this model's ARE
            // data on cylinder devices.
            if (sourceModel != null)
            {
                IFittingMdaV1 sourceMda = (IFittingMdaV1)sourceModel.m_parentInstrument.FittingMDA;
                IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                mda.SoftAREInputLevel = sourceMda.SoftAREInputLevel;
                mda.AverageAREInputLevel = sourceMda.AverageAREInputLevel;

                // ARE Advanced Data
                string[] serializedAREResponseCurves = { };
                sourceModel.SerializeAdvancedRealEarResponseCurves(ref serializedAREResponseCurves);
                DeserializeAdvancedRealEarResponseCurves(serializedAREResponseCurves, 0);

                string[] serializedAREModelCurve = { };
                sourceModel.SerializeAdvancedRealEarModelErrorCurve(ref serializedAREModelCurve);
                DeserializeAdvancedRealEarModelErrorCurve(serializedAREModelCurve, 0);

                CommitAdvancedRealEarDataToInstrument();
            }
        }

        public event EventHandler AdvancedRealEarDataCommittedToInstrument;
        private void CommitAdvancedRealEarDataToInstrument()
        {
            // On devices without the ARE cylinder feature neither the firmware push nor the event
            // happens.
            if (!m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.IHIF_ARECylinder))
            {
                return; // Bail.
            }

            // Push the model into the device.  This has to happen before we fire the 
            // event, since the state of memory needs to be set for the event handlers.
            m_modelAdapter.PushAREDataManagerIntoFirmware();

            AdvancedRealEarDataCommittedToInstrument?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Loads the advanced real ear model error from engineering on read.
        /// </summary>
        public void LoadAdvancedRealEarErrorFromEngineeringOnRead()
        {
            // Reuses the read-time tracker but starts a fresh error dictionary on each call,
            // leaving its LoadResponses untouched.
            if(this.LoadAREFromReadCurveTrackers == null)
            {
                this.LoadAREFromReadCurveTrackers = new LoadAREFromReadCurveTrackers();
            }
            this.LoadAREFromReadCurveTrackers.LoadError = new Dictionary<string, Curve>();
            LoadAdvancedRealEarModelErrorFromAREDataManager(this.LoadAREFromReadCurveTrackers.LoadError);
        }
        /// <summary>
        /// Loads the advanced real ear responses from engineering on read.
        /// </summary>
        public void LoadAdvancedRealEarResponsesFromEngineeringOnRead()
        {
            // Loads with useModelInputLevels false, unlike the measurement passes.
            if (this.LoadAREFromReadCurveTrackers == null)
            {
                this.LoadAREFromReadCurveTrackers = new LoadAREFromReadCurveTrackers();
            }
            this.LoadAREFromReadCurveTrackers.LoadResponses = new Dictionary<string, Curve>();
            LoadAdvancedRealEarResponsesFromAREDataManager(false, this.LoadAREFromReadCurveTrackers.LoadResponses);
        }

        private void LoadAdvancedRealEarModelErrorFromAREDataManager(Dictionary<string, Curve> curveTracker)
        {
            // The tracker receives the intermediate curves; the result replaces the stored error
            // through SetAdvancedRealEarModelError.
            Curve advancedRealEarModelError = ModelAdapter.GetAdvancedRealEarModelErrorFromAREDataManager(curveTracker);

            SetAdvancedRealEarModelError(advancedRealEarModelError);
        }

        private void LoadAdvancedRealEarResponsesFromAREDataManager(bool useModelInputLevels, Dictionary<string, Curve> curveTracker)
        {
            IDictionary<InputLevel, Curve> curves = ModelAdapter.GetAdvancedRealEarResponsesFromAREDataManager(useModelInputLevels, curveTracker);

            SetAdvancedRealEarResponseCurvesAndFireChangedEvent(curves);
        }

        private void SetAdvancedRealEarModelError(ICloneable modelError)
        {
            // A non-null error is stored as a clone and the Use flag is re-synced from the MDA.
            // Null clears the error and forces the flag false, which is written back to the MDA
            // and notifies if it changed.
            if (modelError != null)
            {
                m_advancedRealEarModelError = modelError.Clone() as Curve;

                IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                UseAdvancedRealEarModelError = mda.UseAdvancedRealEarModelError;
            }
            else
            {
                m_advancedRealEarModelError = null;
                UseAdvancedRealEarModelError = false;
            }
        }

        private void SetAdvancedRealEarResponseCurvesAndFireChangedEvent(IEnumerable<KeyValuePair<InputLevel, Curve>> responses)
        {
            // Replaces the stored dictionary with clones of each response, or with null. The event
            // fires in both cases.
            if (responses != null)
            {
                m_advancedRealEarResponses = new Dictionary<InputLevel, Curve>();
                foreach (var response in responses)
                {
                    m_advancedRealEarResponses.Add(response.Key, response.Value.Clone() as Curve);
                }
            }
            else
            {
                m_advancedRealEarResponses = null;
            }

            AdvancedRealEarResponsesChanged?.Invoke(this, EventArgs.Empty);
        }

        // ReSharper disable once EventNeverSubscribedTo.Global
        public event EventHandler AdvancedRealEarResponsesChanged;

        // ReSharper disable once EventNeverSubscribedTo.Global
        public event EventHandler AutoRealEarModelErrorChanged;

        //ARE Auto Calibration
        public bool UseAutoREMModelError
        {
            get
            {
                // Subscribes to the MDA only on instruments with SupportsRealEarAutomaticLessADL;
                // elsewhere the getter just returns the field.
                if (m_parentInstrument.Has(Definition.AudiologyFeature.SupportsRealEarAutomaticLessADL))
                {
                    if (!m_subscribedToUseAutoREMModelErrorChangedEvent)
                    {
                        IFittingMdaV6 mda = (IFittingMdaV6)m_parentInstrument.FittingMDA;
                        mda.UseAutoREMModelErrorChanged += FittingMda_UseAutoREMModelErrorChanged;
                        m_subscribedToUseAutoREMModelErrorChangedEvent = true;
                        UseAutoREMModelError = mda.UseAutoREMModelError; // Calls this method again, but takes the other branch.  That's okay.
                    }
                    
                }
                return m_useAutoREMModelError;
            }

            set
            {
                if (value != m_useAutoREMModelError)
                {
                    m_useAutoREMModelError = value;
                
                    // Casts the MDA to IFittingMdaV6 whenever the value changes, regardless of the
                    // feature check in the getter.
                    IFittingMdaV6 mda = (IFittingMdaV6)m_parentInstrument.FittingMDA;
                    mda.UseAutoREMModelError = m_useAutoREMModelError;

                    GlobalInputHasChanged();
                }
            }
        }

        private void FittingMda_UseAutoREMModelErrorChanged(object sender, EventArgs e)
        {
            IFittingMdaV6 mda = (IFittingMdaV6)m_parentInstrument.FittingMDA;
            // Copies the V6 MDA flag in; the setter's equality check ends any echo.
            UseAutoREMModelError = mda.UseAutoREMModelError;
        }

        public void SetAutoRealEarModelError(ICloneable modelError)
        {
            // A non-null error is stored as a clone and the flag re-synced from the MDA. Null
            // clears it and forces the flag false.
            if (modelError != null)
            {
                m_autoRealEarModelError = modelError.Clone() as Curve;

                IFittingMdaV6 mda = (IFittingMdaV6)m_parentInstrument.FittingMDA;
                UseAutoREMModelError = mda.UseAutoREMModelError;
            }
            else
            {
                m_autoRealEarModelError = null;
                UseAutoREMModelError = false;
            }
        }

        /// <summary>
        /// Get a copy of the automatic real ear model error
        /// </summary>
        public Curve AutoRealEarModelError
        {
            get
            {
                // A clone; GetAutoRealEarModelError returns the stored instance.
                return m_autoRealEarModelError != null ? m_autoRealEarModelError.Clone() as Curve : null;
            }
        }

        /// <summary>
        /// Get the automatic real ear model error
        /// </summary>
        /// <returns>The current automatic real ear model error.</returns>
        public Curve GetAutoRealEarModelError()
        {
            return m_autoRealEarModelError;
        }

        public CustomCurve CustomREUGCurveForAutoREM { get; private set; }

        /// <summary>
        /// Gets the TAF curve.
        /// </summary>
        /// <returns></returns>
        public Curve GetTubeAttenuationFactor()
        {
            // Built from fresh metadata on every call.
            Curve tafCurve = new CurveData().GetTAFCurve(GetAudiologyMetadata());
            return tafCurve;
        }

        #region Acoustic Plumbing Item

        public bool LoadParamsOnAcousticPlumbingItemChange
        {
            // Passed to the adapter on each plumbing item change to decide whether parameters are
            // loaded.
            get { return m_loadParametersForAcousticPlumbingItem; }
            set { m_loadParametersForAcousticPlumbingItem = value; }
        }
        /// <summary>
        /// Gets the currently selected acoustic plumbing item.
        /// </summary>
        public AcousticPlumbingItem AcousticPlumbingItem
        {
            get
            {
                // The first read subscribes to the MDA's AcousticPlumbingItemChanged. The value
                // itself changes only through SetAcousticPlumbingItem.
                if (!m_subscribedToAcousticPlumbingItemChangedEvent)
                {
                    IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                    mda.AcousticPlumbingItemChanged += FittingMda_AcousticPlumbingItemChanged;
                    m_subscribedToAcousticPlumbingItemChangedEvent = true;
                }
                return m_acousticPlumbingItem;
            }
            set
            {
                // After the item is stored, devices with vented options also pick a matching
                // option. That option's own plumbing item is then applied, and an item with the
                // same Id is ignored.
                SetAcousticPlumbingItem(value);

                if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.DeviceHasAcousticOptionsWithVent))
                {
                    SynchronizeAcousticOptionWithAcousticPlumbingItem(value);
                }
            }
        }

        private void SynchronizeAcousticOptionWithAcousticPlumbingItem(AcousticPlumbingItem api)
        {
            // Picks the option that matches a plumbing item. A sole available option wins, then a
            // sole option whose item Id matches. Without the open/closed choice feature, matching
            // options with the default vent are kept, preferring the instrument's receiver when
            // several remain. With that feature, matching options must agree on openness,
            // connector and tube size, ordered by receiver match then DefaultWeighting. First
            // throws InvalidOperationException when nothing qualifies.
            if (api == null)
            {
                throw new System.ArgumentNullException("api");
            }

            IList<IAcousticOption> remaining = new List<IAcousticOption>(this.AvailableAcousticOptionsWithVent);

            if (remaining.Count == 1)
            {
                // If there is only one acoustic option with vent, then it wins.
                SetAcousticOption(remaining.First());
                return;
            }

            // Compared by Id, so distinct instances of the same item match.
            IList<IAcousticOption> matchingOptions = new List<IAcousticOption>(from o in remaining where o.AcousticPlumbingItem.Id == api.Id select o);
            if (matchingOptions.Count == 1)
            {
                // If there is only ONE Acoustic Option whose AcousticPlumbingItem
                // matches what we are about to set, then use that one as the
                // "initial" recommendation.
                SetAcousticOption(matchingOptions.First());
                return;
            }

            if (!m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.HasOpenClosedAcousticPlumbingChoice))
            {
                // Open items default to Leaky and all others to FullyOccluded.
                ModelingVent defaultVent = api.IsOpen
                                               ? ModelingVent.Leaky
                                               : ModelingVent.FullyOccluded;

                 List<IAcousticOption> optionsList = new List<IAcousticOption>(from o in matchingOptions where o.Vent == defaultVent select o);
                // If there is more than one occluded/leaky Acoustic Option whose
                // AcousticPlumbingItem matches what we are about to set,
                // prefer the ones that match the receiver type.
                if (optionsList.Count > 1)
                {
                    RICReceiverTypeEnum receiver = m_parentInstrument.GetReceiverTypeForAcousticOptions();

                    if (optionsList.Any(o => o.RICReceiverTypeEnum == receiver))
                    {
                        optionsList.RemoveAll(o => !(o.RICReceiverTypeEnum == receiver));
                    }
                }

                SetAcousticOption(optionsList.First());
                return;

            }
            else
            {
                bool isOpen = api.IsOpen;
                Connector connector = ConvertAcousticPlumbingConnectorToConnector(api.AcousticPlumbingConnector);
                string tubeSize = api.TubeSizeString ?? string.Empty;
                // Options whose receiver equals the configured one sort first, because descending
                // puts true before false; higher DefaultWeighting breaks ties.
                var recommendedOption = new List<IAcousticOption>(from o in matchingOptions where o.IsOpen == isOpen && o.ConnectorType == connector && o.TubeSizeString == tubeSize orderby o.RICReceiverTypeEnum == m_parentInstrument.Definition.AudiologyInstrumentConfig.RICReceiverType descending, o.DefaultWeighting descending select o);
                SetAcousticOption(recommendedOption.First());
            }
        }

        private Connector ConvertAcousticPlumbingConnectorToConnector(AcousticPlumbingConnector apc)
        {
            // The enum's default value maps to OneMms, as OneMms itself does; unlisted values
            // throw ArgumentOutOfRangeException.
            switch (apc)
            {
                case default(AcousticPlumbingConnector):
                case AcousticPlumbingConnector.OneMms:
                    // NOTE: 'One mms' is an obsolete case and should never be encountered.
                    // See the AcousticPlumbingConnector enum for verification.
                    return Connector.OneMms;
                case AcousticPlumbingConnector.OneAndAHalfMms:
                    return Connector.OneAndAHalfMms;
                case AcousticPlumbingConnector.ThreeMms:
                    return Connector.ThreeMms;
                case AcousticPlumbingConnector.typeCTwoAndAHalfMms:
                    return Connector.TwoAndAHalfMms;
                default:
                    throw new ArgumentOutOfRangeException("apc",apc,null);
            }
        }

        private void SetAcousticPlumbingItem(AcousticPlumbingItem value)
        {
            // Validate the value.
            if (value == null)
            {
                // There currently is no clear-path method in the UI.
                throw new AudiologyException("Setting the AcousticPlumbingItem to null in the Model is not allowed");
            }

            // Ignore no-op.
            if (m_acousticPlumbingItem != null && m_acousticPlumbingItem.Id == value.Id)
            {
                return;
            }

            // Make sure it is from among currently available items.
            bool valid = AvailableAcousticPlumbingItems.Any(t => t.Id == value.Id);
            if (!valid)
            {
                throw new AudiologyException(
                    (AudiologyTranslator.GetString(AudiologyStringKeys.IncorrectAcousticPlumbing)));
            }

            // Reading through the property also makes the lazy MDA subscription happen.
            AcousticPlumbingItem oldApi = AcousticPlumbingItem;

            // Assigned before the MDA is updated below. If that update raises
            // AcousticPlumbingItemChanged and re-enters this method, the same-Id check ends the
            // nested call.
            m_acousticPlumbingItem = value;

            var engineeringId = value.Id;
            if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.DeviceHasAcousticOptionsWithVent))
            {
                if (value.IsOpen)
                {
                    // We can't push the open acoustic plumbing level curves, since they aren't supported.  We push the occluded instead.
                    AcousticPlumbingItem apiOcc = FindCorrespondingOccludedAcousticPlumbingItemForEngineering(value);
                    engineeringId = apiOcc.Id;
                }
            }
            // Level updates are requested unless suppression is on; parameter loading follows
            // m_loadParametersForAcousticPlumbingItem.
            m_modelAdapter.SetAcousticPlumbingItem(engineeringId, !m_suppressLevelUpdatesDuringAcousticPlumbingItemChange, m_loadParametersForAcousticPlumbingItem);

            IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
            mda.AcousticPlumbingItemId = m_acousticPlumbingItem.MdaIndex;

            if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.DeviceHasAcousticOptionsWithVent))
            {
                if (oldApi != null)
                {
                    // The old occlusion state comes from the current acoustic option's item, not
                    // from oldApi.
                    bool oldValueIsOccluded = this.AcousticOptionWithVent.AcousticPlumbingItem.IsOccluded;
                    ChangeThingsAffectedByOpenEar(oldApi, oldValueIsOccluded, value.IsOccluded);
                }
            }
            else
            {
                // With no previous item, the old state counts as not occluded.
                ChangeThingsAffectedByOpenEar(oldApi, oldApi?.IsOccluded ?? false, value.IsOccluded);
            }

            AcousticPlumbingItemChanged?.Invoke(this, EventArgs.Empty);

            if (m_subscribedToAcousticPlumbingItemChangedEvent)
            {
                GlobalInputHasChanged();
            }
        }

        private void FittingMda_AcousticPlumbingItemChanged(object sender, EventArgs e)
        {
            // Only on devices without vented options: the available item whose MdaIndex equals the
            // MDA's id is applied. No match leaves the model unchanged.
            if (!m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.DeviceHasAcousticOptionsWithVent))
            {
                IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                uint api = mda.AcousticPlumbingItemId;
                // Find the model's Acoustic Plumbing Item with this id.
                foreach (AcousticPlumbingItem item in m_parentInstrument.Model.AvailableAcousticPlumbingItems)
                {
                    if (item.MdaIndex == api)
                    {
                        SetAcousticPlumbingItem(item);
                        break;
                    }
                }
            }
        }

        public event EventHandler AcousticPlumbingItemChanged;
        public event EventHandler AcousticOptionWithVentItemChanged;

        /// <summary>
        /// Set the modeling vent and acoustic plumbing from MDA without any level updates.
        /// </summary>
        public void SetModelingVentAndAcousticPlumbingItemFromMDAWithoutLevelUpdates(bool bLoadParameters)
        {
            // Restores the plumbing item and vent from the MDA with level updates suppressed
            // throughout, and the finally block always clears the flag. For occluded products the
            // item comes from the MDA id, with bLoadParameters standing in for the
            // parameter-loading flag for that call only. If no item is in place afterwards, the
            // first available item is applied and warnings are logged. Devices with vented options
            // then initialize the vent from the MDA.
            try
            {
                // Suppress level updates since this method is 
                // called when restoring original model, 
                // reverting to factory default, or fam requested model
                m_suppressLevelUpdatesDuringAcousticPlumbingItemChange = true;

                IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;

                // For occluded instruments, we need to use the Acoustic Plumbing Item selector on the
                // MDA to determine the correct item to use.
                if(m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductType == Definition.ProductType.Occluded)
                {
                    uint apiId = mda.AcousticPlumbingItemId;

                    AcousticPlumbingItem item = AvailableAcousticPlumbingItems.FirstOrDefault(i => i.MdaIndex == apiId);

                    if(item != null)
                    {
                        // Since we are in the process of initializing the whole instrument (from reading
                        // the IO Board or a file), we always want to initialize from the IO Board /
                        // file since we are likely in the same memory index. This is different from when
                        // the FAM pulls down the instrument config, where we want to use the factory default
                        // for the Acoustic Plumbing item.
                        bool oldLoadParams = m_loadParametersForAcousticPlumbingItem;
                        m_loadParametersForAcousticPlumbingItem = bLoadParameters;
                        SetAcousticPlumbingItem(item);
                        m_loadParametersForAcousticPlumbingItem = oldLoadParams;
                    }

                    // Null only when no item was ever applied. A previously applied item stays in
                    // place when the MDA id is not found.
                    if(this.AcousticPlumbingItem == null)
                    {
                        // This should never happen!  In case it does, we will still have an AcousticPlumbingItem in the device, because
                        // the MDA cannot select an item that is not in the table.  Since we were in some inconsistent state, repair with
                        // the first available acoustic plumbing item and log it!
                        ILog log = LogManager.GetLogger(typeof(IFittingMdaV1));
                        string message = string.Format(CultureInfo.InvariantCulture, "The device has a mis-matched acoustic plumbing item id:{0}.",apiId);
                        log.Warn(message);

                        AcousticPlumbingItem recoveryItem = AvailableAcousticPlumbingItems.FirstOrDefault();
                        if (recoveryItem != null)
                        {
                            message = string.Format(CultureInfo.InvariantCulture, "Attempting to recover the device using acoustic plumbing item id:{0}.", recoveryItem.Id);
                            log.Warn(message);

                            // Since we are in the process of initializing the whole instrument (from reading
                            // the IO Board or a file), we always want to initialize from the IO Board /
                            // file since we are likely in the same memory index. This is different from when
                            // the FAM pulls down the instrument config, where we want to use the factory default
                            // for the Acoustic Plumbing item.
                            bool oldLoadParams = m_loadParametersForAcousticPlumbingItem;
                            m_loadParametersForAcousticPlumbingItem = bLoadParameters;
                            SetAcousticPlumbingItem(recoveryItem);
                            m_loadParametersForAcousticPlumbingItem = oldLoadParams;
                        }
                        else
                        {
                            message = string.Format(CultureInfo.InvariantCulture, "Unable to recover the device.  No suitable acoustic plumbing item available.");
                            log.Warn(message);
                        }
                    }
                }

                if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.DeviceHasAcousticOptionsWithVent))
                {
                    InitializeModelingVent(mda);
                }
            }
            finally
            {
                // Always make sure level updates suppression is turned off before returning
                m_suppressLevelUpdatesDuringAcousticPlumbingItemChange = false;
            }
        }

        /// <summary>
        /// Initialize the modeling vent
        /// </summary>
        /// <param name="otherSideAudiogram">Optional otherSideAudiogram to be passed into InitializeModelingVent</param>
        public void InitializeModelingVent(AudiogramCurve otherSideAudiogram = null)
        {
            // Does nothing on devices without vented acoustic options.
            if (!m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.DeviceHasAcousticOptionsWithVent))
                return;

            IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
            InitializeModelingVent(mda, otherSideAudiogram);
        }

        /// <summary>
        /// Should be called after the audiogram resolution was processed
        /// </summary>
        public bool IsModelingInitializedFromAudiogramResolution
        {
            // Stored only; the setter has no side effects.
            get { return m_isModelingInitializedFromAudiogramResolution; }
            set { m_isModelingInitializedFromAudiogramResolution = value; }
        }

        /// <summary>
        /// This is the call to be made from an audiogram resolution such as the two sided fitting
        /// 
        /// IMPORTANT: This MUST be changed with extreme care. The InitializeModelingVent method gets complicated
        /// as multiple variables are used to set the AcousticOption along with cross product receiver type. 
        /// If the cross product of receiver type does not match then from the calculation of vents only the receiver type is changed causing a mismatch. 
        /// This is caused only during upgrade. 
        /// So, for more info please look at the code and make sure you handle that. This has been fixed by setting a flag variable
        /// called IsModelingInitializedFromAudiogramResolution.
        /// </summary>
        /// <param name="otherSideAudiogram">if not null, ignores this (which allows for resolution both ways)</param>
        public void InitializeModelingVentDueToAudiogramResolution(AudiogramCurve otherSideAudiogram = null)
        {
            // Clears the lack-of-audiogram preserve flag first, so the following option change can
            // set VentSetByInspire. The recommendation is then re-evaluated against the resulting
            // option.
            if (!m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.DeviceHasAcousticOptionsWithVent))
                return;

            PreserveVentFlagDueToLackOfAudiogram = false;
            this.InitializeModelingVent(otherSideAudiogram);
            ReevaluateAcousticOptionRecommendation();
        }

        /// <summary>
        /// Convert an int to a modeling vent type. 
        /// Will automatically return None if the value is not defined in the Enum.
        /// </summary>
        /// <param name="id">integer to be used to generate a Vent type</param>
        /// <returns>the Vent type associated with the id, or "None" if it is not defined in the Modeling Vent enum</returns>
        private static ModelingVent ConvertIDToModelingVent(int id)
        {
            // Example: an id that ModelingVent does not define gives None instead of an
            // out-of-range enum value.
            ModelingVent vent = Enum.IsDefined(typeof(ModelingVent), id) ? (ModelingVent) id : ModelingVent.None;
            return vent;
        }

        private void InitializeModelingVent(IFittingMdaV1 fittingMda, AudiogramCurve otherSideAudiogram = null)
        {
            // Non-occluded products set the option from the MDA vent. Occluded products restore it
            // from the MDA when the vent was set by VentSetByInspire or during a suppressed
            // restore; V6 MDAs use the full MDA description, older ones only the vent. Otherwise a
            // default option is computed, but only when the PreserveVentFlag setting is false. Any
            // exception is rethrown as VentModelingException carrying the original.
            try
            {
                ModelingVent vent = ConvertIDToModelingVent(fittingMda.VentID);
                bool isVentSetByInspire = fittingMda.VentSetByInspire;
                bool isDeviceOccluded = m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductType == Definition.ProductType.Occluded;
                IFittingMdaV6 mdaV6 = fittingMda as IFittingMdaV6;
                if (!isDeviceOccluded)
                {
                    SetAcousticOptionBasedOnVent(vent);
                }
                else if (isVentSetByInspire || m_suppressLevelUpdatesDuringAcousticPlumbingItemChange)
                {
                    // This is the case when (a) a Vent was manually selected in the FM,
                    // or (b) when we are loading an instrument and need to maintain the
                    // vent/recommendation.
                    if (mdaV6 != null)
                    {
                        // A null result leaves the current option unchanged.
                        IAcousticOption option = GetAcousticOptionFromMDA(mdaV6);
                        if (option != null)
                        {
                            SetAcousticOption(option);
                        }

                    }
                    else
                    {
                        SetAcousticOptionBasedOnVent(vent);
                    }
                }
                else if (!isVentSetByInspire && !PreserveVentFlag && !m_suppressLevelUpdatesDuringAcousticPlumbingItemChange)
                {
                    // This is the case where a brand new client is being
                    // created and we need to use our recommendations to set
                    // Until audiogram is explicitly resolved, this code will set the ModelingVent based on LTL PTAs.
                    // After Audiogram is resolved, the Vent will be remain preserved and not reassigned through there.

                    SetDefaultAcousticOption(fittingMda, otherSideAudiogram);
                }

            }
            catch (Exception ex)
            {
                VentModelingException modelingVentException = new VentModelingException("Exception in InitializeModelingVent\n" + ex.Message, ex);
                throw modelingVentException;
            }
        }

        private void SetDefaultAcousticOption(IFittingMdaV1 fittingMda, AudiogramCurve otherSideAudiogram)
        {
            // V6 MDAs try a recommendation first. RIC shells with a known receiver choose among
            // options of that receiver; others use the audiogram templates. If that gives nothing,
            // or the MDA is older, CommonFunctions picks the vent from this side's audiogram,
            // merged with the other instrument's side when there is one.
            IFittingMdaV6 mdaV6 = fittingMda as IFittingMdaV6;
            if (mdaV6 != null)
            {
                AudiologyInstrumentConfig config = m_parentInstrument.Definition.AudiologyInstrumentConfig;
                IAcousticOption option = config.ShellCode == ShellCode.RIC &&
                                         m_parentInstrument.GetReceiverTypeForAcousticOptions() !=
                                         RICReceiverTypeEnum.None
                                             ? GetDefaultAcousticOptionUsingAudiogramAndReceiverType(m_parentInstrument, otherSideAudiogram)
                                             : GetDefaultAcousticOptionUsingAudiogram(m_parentInstrument);
                if (option != null)
                {
                    SetAcousticOption(option);
                    return;
                }
            }

            // Original (or fallback) logic.
            Audiogram audiogram = fittingMda.GetAudiogramCopy(true);
            IOtherInstrumentProvider otherInstrumentProvider =
                m_parentInstrument.ExternalServices.GetService<IOtherInstrumentProvider>();
            if (otherInstrumentProvider != null)
            {
                IAudiologyInstrument otherInstrument = otherInstrumentProvider.GetOtherInstrument(m_parentInstrument);
                if (otherInstrument != null)
                {
                    var secondaryFittingMda = (IFittingMdaV1)otherInstrument.FittingMDA;
                    Audiogram secondaryAudiogram = secondaryFittingMda.GetAudiogramCopy(true);
                    // The other instrument's side replaces that side in this copy, so the vent
                    // choice sees both ears.
                    audiogram.ReplaceSide(otherInstrument.Side, secondaryAudiogram, otherInstrument.Side);
                }
            }

            Matrix matrix = m_parentInstrument.Definition.AudiologyInstrumentConfig.Matrix;
            RICReceiverTypeEnum receiver = m_parentInstrument.GetReceiverTypeForAcousticOptions();
            int styleId = m_parentInstrument.Definition.AudiologyInstrumentConfig.StyleID;
            Side activeSide = m_parentInstrument.Side;
            Side showingSide = activeSide;
            ProductFamily productFamely = (ProductFamily)m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID;

            ModelingVent ventSize = CommonFunctions.GetDefaultModelingVent(audiogram, matrix, styleId, receiver, activeSide, showingSide, productFamely);

            // This is the case where an audiogram declares No Vent
            if (ventSize == ModelingVent.None && mdaV6 == null)
            {
                // Only older MDAs map None to FullyOccluded. With V6, None reaches
                // SetAcousticOptionBasedOnVent, which then considers all options.
                ventSize = ModelingVent.FullyOccluded;
            }
            SetAcousticOptionBasedOnVent(ventSize);
        }

        private IAcousticOption GetAcousticOptionFromMDA(IFittingMdaV6 fittingMdaV6)
        {
            // Recovers the stored option from MDA fields by successive narrowing. It returns as
            // soon as one candidate is left. When a filter empties the list, it returns the
            // best-weighted survivor of the stage before. It returns null if several remain after
            // every filter.
            ShellCode shellCode = m_parentInstrument.Definition.AudiologyInstrumentConfig.ShellCode;
            AcousticPlumbingItem api = AvailableAcousticPlumbingItems.Where(aapi => aapi.MdaIndex == ((IFittingMdaV1)fittingMdaV6).AcousticPlumbingItemId).FirstOrDefault();
            RICReceiverTypeEnum ricReceiverType = m_parentInstrument.GetReceiverTypeForAcousticOptions();
            EarpieceType earpiece = fittingMdaV6.EarpieceType == EarpieceType.Custom &&
                                    fittingMdaV6.IsCustomHeartRateReceiver
                                        ? EarpieceType.CustomHR
                                        : fittingMdaV6.EarpieceType;
            EarbudType earbud = fittingMdaV6.EarbudType;
            ModelingVent vent = ConvertIDToModelingVent(((IFittingMdaV1)fittingMdaV6).VentID);
            Connector connector = Connector.OneMms;
            string tubeSize = string.Empty;
            if (api != null)
            {
                connector = ConvertAcousticPlumbingConnectorToConnector(api.AcousticPlumbingConnector);
                tubeSize = api.TubeSizeString ?? string.Empty;
            }

            // Loop through all possible options.
            // Keep selecting and culling until we reach 0 or 1 items.
            List<IAcousticOption> candidates = this.AvailableAcousticOptionsWithVent.ToList();
            if (candidates.Count == 1)
            {
                return candidates.First();
            }

            // Not single
            var fallbackList = (from c in candidates select c).ToList();
            // RIC without earpiece or earbud: match vent and receiver together, and for
            // Traditional receivers drop options that have an earpiece.
            if (shellCode == ShellCode.RIC && earpiece == EarpieceType.None && earbud == EarbudType.None)
            {
                // Loose vent
                candidates.RemoveAll(o => !(o.Vent == vent &&
                                            o.RICReceiverTypeEnum == ricReceiverType));
                if (ricReceiverType == RICReceiverTypeEnum.Traditional)
                {
                    // No earpiece for a Traditional RIC.
                    candidates.RemoveAll(o => o.EarpieceType != EarpieceType.None);
                }
                // An empty result restores the full list instead of returning, so the single-field
                // filters below still get a chance.
                if (candidates.Count == 0)
                {
                    // Go back since that last one went overboard. Usually means that
                    // the mecometdata didn't have exactly matching data.
                    candidates = fallbackList;
                }
                else if (candidates.Count == 1)
                {
                    return candidates.First();
                }
            }
            else if (shellCode == ShellCode.BTE && earpiece == EarpieceType.None && earbud == EarbudType.None)
            {
                // Connector select    
                candidates.RemoveAll(o => !(o.ConnectorType == connector &&
                                            o.TubeSizeString == tubeSize &&
                                            o.Vent == vent &&
                                            o.EarbudType == earbud));
                // Only for the 2.5 mm connector must the earpiece match at this stage too.
                if (connector == Connector.TwoAndAHalfMms)
                {
                    // Specialty Custom.
                    candidates.RemoveAll(o => o.EarpieceType != earpiece);
                }
                if (candidates.Count == 0)
                {
                    // Go back since that last one went overboard. Usually means that
                    // the mecometdata didn't have exactly matching data.
                    candidates = fallbackList;
                }
                else if (candidates.Count == 1)
                {
                    return candidates.First();
                }
            }

            // From here each stage keeps the survivors as fallbackList. Example: three options
            // survive the item filter and none has the receiver type, so the best-weighted of
            // those three is returned.
            fallbackList = (from c in candidates select c).ToList();

            // Next is the AcousticPlumbingItem bit. At this point we have either a RIC or a BTE.
            if (api != null)
            {
                // Options without a plumbing item are dropped too.
                candidates.RemoveAll(o => o.AcousticPlumbingItem == null || o.AcousticPlumbingItem.Id != api.Id);

                if (candidates.Count == 0)
                {
                    // Go back since that last one went overboard. Usually means that
                    // the mecometdata didn't have exactly matching data.
                    return (from c in fallbackList  orderby c.DefaultWeighting descending select c).First();
                }

                if (candidates.Count == 1)
                {
                    return candidates.First();
                }
            }

            fallbackList = (from c in candidates select c).ToList();

            candidates.RemoveAll(o =>  o.RICReceiverTypeEnum != ricReceiverType);
            if (candidates.Count == 0)
            {
                // Go back since that last one went overboard. Usually means that
                // the mecometdata didn't have exactly matching data.
                return (from c in fallbackList orderby c.DefaultWeighting descending select c).First();
            }

            if (candidates.Count == 1)
            {
                return candidates.First();
            }

            fallbackList = (from c in candidates select c).ToList();

            candidates.RemoveAll(o => o.ConnectorType != connector);
            if (candidates.Count == 0)
            {
                // Go back since that last one went overboard. Usually means that
                // the mecometdata didn't have exactly matching data.
                return (from c in fallbackList orderby c.DefaultWeighting descending select c).First();
            }

            if (candidates.Count == 1)
            {
                return candidates.First();
            }

            fallbackList = (from c in candidates select c).ToList();

            candidates.RemoveAll(o => o.TubeSizeString != tubeSize);
            if (candidates.Count == 0)
            {
                // Go back since that last one went overboard. Usually means that
                // the mecometdata didn't have exactly matching data.
                return (from c in fallbackList orderby c.DefaultWeighting descending select c).First();
            }

            if (candidates.Count == 1)
            {
                return candidates.First();
            }

            fallbackList = (from c in candidates select c).ToList();

            candidates.RemoveAll(o => o.EarpieceType != earpiece);
            if (candidates.Count == 0)
            {
                // Go back since that last one went overboard. Usually means that
                // the mecometdata didn't have exactly matching data.
                return (from c in fallbackList orderby c.DefaultWeighting descending select c).First();
            }

            if (candidates.Count == 1)
            {
                return candidates.First();
            }

            fallbackList = (from c in candidates select c).ToList();

            candidates.RemoveAll(o => o.EarbudType != earbud);
            if (candidates.Count == 0)
            {
                // Go back since that last one went overboard. Usually means that
                // the mecometdata didn't have exactly matching data.
                return (from c in fallbackList orderby c.DefaultWeighting descending select c).First();
            }

            if (candidates.Count == 1)
            {
                return candidates.First();
            }
            
            fallbackList = (from c in candidates select c).ToList();

            candidates.RemoveAll(o => o.Vent != vent);
            if (candidates.Count == 0)
            {
                // Go back since that last one went overboard. Usually means that
                // the mecometdata didn't have exactly matching data.
                return (from c in fallbackList orderby c.DefaultWeighting descending select c).First();
            }

            if (candidates.Count == 1)
            {
                return candidates.First();
            }

            // More than one option matches every MDA field.
            return null;
        }

        /// <summary>
        /// Gets the default acoustic option using audiogram.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        private IAcousticOption GetDefaultAcousticOptionUsingAudiogram(IAudiologyInstrument ai)
        {
            // Thresholds come from this instrument's filled-in ATL curve.
            AudiogramCurve thresholdCurve = GetATLCurveForDefaultAcousticOptionLogic(ai);

            return GetDefaultAcousticOptionUsingAudiogram(thresholdCurve);
        }

        /// <summary>
        /// Gets the default RIC receiver type using audiogram.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        private RICReceiverTypeEnum GetDefaultRICReceiverTypeEnumUsingAudiogram(IAudiologyInstrument ai)
        {
            // Uses the audiogram template's receiver type, or None when no option can be picked.
            AudiogramCurve thresholdCurve = GetATLCurveForDefaultAcousticOptionLogic(ai);

            // Pass in false here to skip trying to look at engineering instrument ids (as it will fail this early on).  Doesn't matter, since we don't need details below the RIC receiver enum.
            IAcousticOption option = GetDefaultAcousticOptionUsingAudiogram(thresholdCurve, false);
            
            return option == null ? RICReceiverTypeEnum.None : option.RICReceiverTypeEnum;
        }

        private IAcousticOption GetDefaultAcousticOptionUsingAudiogramAndReceiverType(IAudiologyInstrument ai, AudiogramCurve otherSideAudiogram)
        {
            // If no option has the instrument's receiver and that receiver is Traditional, Wired
            // options are tried instead. An empty candidate list makes the next call throw.
            AudiogramCurve audiogramCurve = GetATLCurveForDefaultAcousticOptionLogic(ai);
            RICReceiverTypeEnum receiver = ai.GetReceiverTypeForAcousticOptions();
            var candidates = AvailableAcousticOptionsWithVent.Where(option => option.RICReceiverTypeEnum == receiver).ToList();
            if (candidates.Count == 0 && receiver == RICReceiverTypeEnum.Traditional)
            {
                receiver = RICReceiverTypeEnum.Wired;
                candidates = AvailableAcousticOptionsWithVent.Where(option => option.RICReceiverTypeEnum == receiver).ToList();
            }
            return DetermineBestAcousticOptionFromListOfCandidates(candidates, otherSideAudiogram);
        }

        private IAcousticOption GetDefaultAcousticOptionUsingAudiogram(AudiogramCurve thresholdCurve, bool useEngineeringID = true)
        {
            // Builds a template option from the audiogram under RIC or BTE rules, then returns the
            // available option closest to it. PickAcousticOptions narrows field by field, and the
            // highest weight wins. With useEngineeringID, only options of the template's
            // engineering instrument count. Returns null if nothing is left.
            ShellCode code = m_parentInstrument.Definition.AudiologyInstrumentConfig.ShellCode;
            IAcousticOption defaultOption = null;

            if (code == ShellCode.RIC)
            {
                defaultOption = GetDefaultAcousticOptionForRICUsingAudiogram(thresholdCurve);
            }
            else
            {
                defaultOption = GetDefaultAcousticOptionForBTEUsingAudiogram(thresholdCurve);
            }

            if (defaultOption != null)
            {
                List<IAcousticOption> masterOptions = AllAvailableAcousticOptionsWithVent.ToList();

                // Some instruments provide Acoustic Options across several EI's.
                // We only want to pick among these that came from the 
                // EI that matches the one we are currently associated with now.
                if (useEngineeringID)
                {
                    masterOptions.RemoveAll(o => o.EngineeringInstrumentId != defaultOption.EngineeringInstrumentId);
                }
                List<IAcousticOption> candidates = PickAcousticOptions(defaultOption, masterOptions);
                if (candidates.Count >= 1)
                {
                    return candidates.First();
                }
            }

            return null;
        }

        private static List<IAcousticOption> PickAcousticOptions(IAcousticOption option,IEnumerable<IAcousticOption> masterOptions)
        {
            // Each field filters only when at least one candidate has the template's value, so a
            // field with no match is skipped instead of emptying the list. Example: if no option
            // has the template's tube size, that step is skipped and the connector filter still
            // runs. The result is sorted by DefaultWeighting, highest first.
            var candidates = masterOptions.ToList();
            if (candidates.Any(o => o.Vent == option.Vent))
            {
                candidates.RemoveAll(o => o.Vent != option.Vent);
            }
            if (candidates.Any(o => o.EarpieceType == option.EarpieceType))
            {
                candidates.RemoveAll(o => o.EarpieceType != option.EarpieceType);
            }
            if (candidates.Any(o => o.EarbudType == option.EarbudType))
            {
                candidates.RemoveAll(o => o.EarbudType != option.EarbudType);
            }
            if (candidates.Any(o => o.TubeSizeString == option.TubeSizeString))
            {
                candidates.RemoveAll(o => o.TubeSizeString != option.TubeSizeString);
            }
            if (candidates.Any(o => o.ConnectorType == option.ConnectorType))
            {
                candidates.RemoveAll(o => o.ConnectorType != option.ConnectorType);
            }
            if (candidates.Any(o => o.RICReceiverTypeEnum == option.RICReceiverTypeEnum))
            {
                candidates.RemoveAll(o => o.RICReceiverTypeEnum != option.RICReceiverTypeEnum);
            }

            var retCandidates = candidates.OrderByDescending(o => o.DefaultWeighting).ToList();
            return retCandidates;
        }

        private IAcousticOption GetDefaultAcousticOptionForBTEUsingAudiogram(AudiogramCurve thresholdCurve)
        {
            // Thresholds are truncated to int. 250 or 500 above 50, or 1000 above 60, gives an
            // age-appropriate earhook, the 1.5 mm default tube, a closed earpiece and a vent from
            // the 500/1000 thresholds. Otherwise 250 or 500 in 31–50 gives a 2.5 mm open fitting
            // with a 3 mm earbud, and anything lower a 1 mm earbud. Example: 250=40, 500=20,
            // 1000=30 selects the 3 mm earbud.
            int tL250 = (int)thresholdCurve[250].Value;
            int tL500 = (int)thresholdCurve[500].Value;
            int tL1000 = (int)thresholdCurve[1000].Value;
            int tL2000 = (int)thresholdCurve[2000].Value;

            if (tL250 > 50 || tL500 > 50 || tL1000 > 60)
            {
                return new AcousticOptionWithVent(m_parentInstrument.Model.ModelAdapter.GetEngineeringInstrumentId(), RICReceiverTypeEnum.None)
                {
                    ConnectorType = GetAgeAppropriateEarhook(),
                    TubeSizeString = GetDefaultTubeSizeGivenConnectorType(Connector.OneAndAHalfMms),
                    EarpieceType = EarpieceType.Closed,
                    Vent = GetDefaultVentSizeForCustomRic(tL500, tL1000)
                };
            }
            if ((tL250 > 30 && tL250 <= 50) || (tL500 > 30 && tL500 <= 50))
            {

                return new AcousticOptionWithVent(m_parentInstrument.Model.ModelAdapter.GetEngineeringInstrumentId(), RICReceiverTypeEnum.None)
                {
                    ConnectorType = Connector.TwoAndAHalfMms,
                    TubeSizeString = GetDefaultTubeSizeGivenConnectorType(Connector.TwoAndAHalfMms),
                    EarpieceType = EarpieceType.Open,
                    EarbudType = EarbudType.ThreeMm

                };
            }
            return new AcousticOptionWithVent(m_parentInstrument.Model.ModelAdapter.GetEngineeringInstrumentId(), RICReceiverTypeEnum.None)
            {
                ConnectorType = Connector.TwoAndAHalfMms,
                TubeSizeString = GetDefaultTubeSizeGivenConnectorType(Connector.TwoAndAHalfMms),
                EarpieceType = EarpieceType.Open,
                EarbudType = EarbudType.OneMm

            };
        }

        private IAcousticOption GetDefaultAcousticOptionForRICUsingAudiogram(AudiogramCurve thresholdCurve)
        {
            // 1000 above 60, or 250 or 500 above 50, gives Wired with a custom earpiece and a vent
            // from 500/1000. 250 or 500 in 31–50 gives Traditional open with a 3 mm earbud; lower
            // thresholds give the 1 mm earbud. Example: 250=55 selects Wired even with 1000=20.
            int tL250 = (int)thresholdCurve[250].Value;
            int tL500 = (int)thresholdCurve[500].Value;
            int tL1000 = (int)thresholdCurve[1000].Value;
            int tL2000 = (int)thresholdCurve[2000].Value;

            if (tL1000 > 60) 
            {
                return new AcousticOptionWithVent(m_parentInstrument.Model.ModelAdapter.GetEngineeringInstrumentId(), RICReceiverTypeEnum.Wired)
                {
                    EarpieceType = EarpieceType.Custom,
                    Vent = GetDefaultVentSizeForCustomRic(tL500, tL1000)
                };
            }
            if (tL250 > 50 || tL500 > 50)
            {
                return new AcousticOptionWithVent(m_parentInstrument.Model.ModelAdapter.GetEngineeringInstrumentId(), RICReceiverTypeEnum.Wired)
                {
                    EarpieceType = EarpieceType.Custom,
                    Vent = GetDefaultVentSizeForCustomRic(tL500, tL1000)
                };
            }
            if ((tL250 > 30 && tL250 <= 50) || (tL500 > 30 && tL500 <= 50))
            {

                return new AcousticOptionWithVent(m_parentInstrument.Model.ModelAdapter.GetEngineeringInstrumentId(), RICReceiverTypeEnum.Traditional)
                {
                    EarpieceType = EarpieceType.Open,
                    EarbudType = EarbudType.ThreeMm                   
                };
            }
            return new AcousticOptionWithVent(m_parentInstrument.Model.ModelAdapter.GetEngineeringInstrumentId(), RICReceiverTypeEnum.Traditional)
            {
                EarpieceType = EarpieceType.Open,
                EarbudType = EarbudType.OneMm
            };
        }

        /// <summary>
        /// Determines the best acoustic option from list of candidates.
        /// </summary>
        /// <param name="candidates">The candidates.</param>
        /// <param name="otherSideAudiogram"> if not null, ignores all other logic due to the need to have a deterministic solution either way (begin user created or expected recommendations perspective)</param>
        /// <returns></returns>
        public IAcousticOption DetermineBestAcousticOptionFromListOfCandidates(IEnumerable<IAcousticOption> candidates, AudiogramCurve otherSideAudiogram = null)
        {
            // Throws on an empty list and returns a single candidate as it is. RIC with the
            // open/closed choice uses audiogram-driven narrowing. RIC without it prefers the MDA's
            // receiver type when any candidate has it. BTE with the choice uses the BTE narrowing.
            // Everything else takes the first candidate in the order given.
            var list = candidates.ToList();
            if (list.Count == 0)
            {
                throw new AudiologyException("Could not determine default acoustic option from empty list of candidates");
            }
            if (list.Count == 1)
            {
                return list.First();
            }

            IAcousticOption returnValue = null;
            if (m_parentInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC)
            {
                if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.HasOpenClosedAcousticPlumbingChoice))
                {
                    returnValue = DetermineDefaultAcousticOptionFromListOfCandidatesRIC(list, otherSideAudiogram);
                }
                else
                {
                    IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                    RICReceiverTypeEnum receiver = mda.RICReceiverType;

                    if (list.Any(o => o.RICReceiverTypeEnum == receiver))
                        list.RemoveAll(o => !(o.RICReceiverTypeEnum == receiver));

                    returnValue = list.First();
                }
            }
            else if (m_parentInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.BTE)
            {
                if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.HasOpenClosedAcousticPlumbingChoice))
                {
                    returnValue = DetermineDefaultAcousticOptionFromListOfCandidatesBTE(list);
                }
                else
                {
                    returnValue = list.First();
                }
            }
            else
            {
                returnValue = list.First();
            }
            return returnValue;
        }

        private IAcousticOption DetermineDefaultAcousticOptionFromListOfCandidatesRIC(List<IAcousticOption> candidates, AudiogramCurve otherSideAudiogram = null)
        {
            // Narrows one attribute at a time, and only when candidates disagree on it: receiver
            // from the audiogram, earpiece from receiver and thresholds, then earbud for open
            // earpieces or vent otherwise. The vent uses both ears' 500/1000 thresholds when
            // otherSideAudiogram is given. CustomHeartRate options are removed unless they are the
            // only kind.
            RICReceiverTypeEnum defaultReceiverType = RICReceiverTypeEnum.None;
            EarpieceType defaultEarpieceType = EarpieceType.None;
            EarbudType defaultEarbudType = EarbudType.None;
            ModelingVent defaultVent = ModelingVent.None;

            AudiogramCurve thresholdCurve = GetATLCurveForDefaultAcousticOptionLogic(m_parentInstrument);

            if (otherSideAudiogram != null)
            {
                // Filled in place, so the caller's curve gains the missing points.
                otherSideAudiogram = this.FillMissingAudiogramData(otherSideAudiogram);
            }

            // Skip if we are already on CustomHeartRate, because we don't want to remove CustomHeartRate in that case (since it can have the same LTL).
            if (!candidates.All(o => o.RICReceiverTypeEnum == RICReceiverTypeEnum.CustomHeartRateReceiver))
            {
                // Remove all CustomHeartRate options.  It cannot be the default unless we really need it.
                candidates.RemoveAll(o => o.RICReceiverTypeEnum == RICReceiverTypeEnum.CustomHeartRateReceiver);
            }

            #region RIC Receiver Type

            RICReceiverTypeEnum receiverType = candidates.First().RICReceiverTypeEnum;
            if (!candidates.All(o => o.RICReceiverTypeEnum == receiverType))
            {
                defaultReceiverType = this.GetDefaultRICReceiverTypeEnumUsingAudiogram(m_parentInstrument);
                // If no candidate has the chosen receiver the list empties, and the final First
                // throws InvalidOperationException.
                candidates.RemoveAll(o => o.RICReceiverTypeEnum != defaultReceiverType);
            }
            else
            {
                defaultReceiverType = receiverType;
            }
            #endregion RIC Receiver Type

            #region Earpiece Type
            EarpieceType earpieceType = candidates.First().EarpieceType;
            if (!candidates.All(o => o.EarpieceType == earpieceType))
            {
                defaultEarpieceType = this.GetDefaultEarpieceGivenRICReceiverType(defaultReceiverType, thresholdCurve);
                candidates.RemoveAll(o => o.EarpieceType != defaultEarpieceType);
            }
            else
            {
                defaultEarpieceType = earpieceType;
            }
            #endregion Earpiece Type

            #region Earbud Size or Vent Size
            if (defaultEarpieceType == EarpieceType.Open)
            {
                EarbudType earbudType = candidates.First().EarbudType;
                if (!candidates.All(o => o.EarbudType == earbudType))
                {
                    defaultEarbudType = this.GetDefaultEarbudFromAudiogram(thresholdCurve);
                    candidates.RemoveAll(o => o.EarbudType != defaultEarbudType);
                }
            }
            else
            {
                ModelingVent ventSize = candidates.First().Vent;
                if (!candidates.All(o => o.Vent == ventSize))
                {
                    // The vent comes from this ear alone, or from both ears when the other side's
                    // audiogram was supplied.
                    defaultVent = otherSideAudiogram == null
                                      ? this.GetDefaultVentSizeForCustomRic((int)thresholdCurve[500].Value, (int)thresholdCurve[1000].Value)
                                      : this.GetDefaultVentSizeForCustomRicWithOtherSideAudiogram((int)thresholdCurve[500].Value, (int)thresholdCurve[1000].Value, (int)otherSideAudiogram[500].Value, (int)otherSideAudiogram[1000].Value);

                    candidates.RemoveAll(o => o.Vent != defaultVent);
                }
            }
            #endregion Earbud Size or Vent Size

            return candidates.First();
        }

        private IAcousticOption DetermineDefaultAcousticOptionFromListOfCandidatesBTE(List<IAcousticOption> candidates)
        {
            // Narrows connector, tube size, earpiece and then earbud or vent, each only when
            // candidates disagree; the defaults come from the audiogram and the chosen connector.
            Connector defaultConnectorType = Connector.OneMms;
            string defaultTubeSize = "";
            EarpieceType defaultEarpieceType = EarpieceType.None;
            EarbudType defaultEarbudType = EarbudType.None;
            ModelingVent defaultVent = ModelingVent.None;

            AudiogramCurve thresholdCurve = GetATLCurveForDefaultAcousticOptionLogic(m_parentInstrument);

            #region Connector Type
            Connector connectorType = candidates.First().ConnectorType;
            if (!candidates.All(o => o.ConnectorType == connectorType))
            {
                // Only the connector is taken from the BTE template; the template's other fields
                // are ignored here.
                defaultConnectorType = this.GetDefaultAcousticOptionForBTEUsingAudiogram(thresholdCurve).ConnectorType;
                candidates.RemoveAll(o => o.ConnectorType != defaultConnectorType);
            }
            else
            {
                defaultConnectorType = connectorType;
            }
            #endregion Connector Type

            #region Tube Size
            string tubeSize = candidates.First().TubeSizeString;
            if (!candidates.All(o => o.TubeSizeString == tubeSize))
            {
                defaultTubeSize = this.GetDefaultTubeSizeGivenConnectorType(defaultConnectorType);
                candidates.RemoveAll(o => o.TubeSizeString != defaultTubeSize);
            }
            else
            {
                defaultTubeSize = tubeSize;
            }
            #endregion Tube Size

            #region Earpiece Type
            EarpieceType earpieceType = candidates.First().EarpieceType;
            if (!candidates.All(o => o.EarpieceType == earpieceType))
            {
                defaultEarpieceType = this.GetDefaultEarpieceGivenConnectorType(defaultConnectorType);
                candidates.RemoveAll(o => o.EarpieceType != defaultEarpieceType);
            }
            else
            {
                defaultEarpieceType = earpieceType;
            }
            #endregion Earpiece Type

            #region Earbud Size or Vent Size
            if (defaultEarpieceType == EarpieceType.Open)
            {
                EarbudType earbudType = candidates.First().EarbudType;
                if (!candidates.All(o => o.EarbudType == earbudType))
                {
                    defaultEarbudType = this.GetDefaultEarbudFromAudiogram(thresholdCurve);
                    candidates.RemoveAll(o => o.EarbudType != defaultEarbudType);
                }
            }
            else
            {
                ModelingVent ventSize = candidates.First().Vent;
                if (!candidates.All(o => o.Vent == ventSize))
                {
                    defaultVent = this.GetDefaultVentSizeForCustomRic((int)thresholdCurve[500].Value, (int)thresholdCurve[1000].Value);
                    candidates.RemoveAll(o => o.Vent != defaultVent);
                }
            }
            #endregion Earbud Size or Vent Size

            return candidates.First();
        }

        private Connector GetAgeAppropriateEarhook()
        {
            // Infant and SchoolAged groups get the 3 mm earhook; everyone else gets 1.5 mm.
            PediatricGroup pedGroup = ((IFittingMdaV1)m_parentInstrument.FittingMDA).PediatricGroup;

            if (pedGroup == PediatricGroup.Infant || pedGroup == PediatricGroup.SchoolAged)
            {
                return Connector.ThreeMms;
            }

            return Connector.OneAndAHalfMms;
        }

        private ModelingVent GetDefaultVentSizeForCustomRic(int threshold500, int threshold1000)
        {
            // Both steps are delegated to CommonFunctions: a vent option code from the two
            // thresholds, then its ModelingVent.
            var enumerated = CommonFunctions.GetDefaultVentOptionCodeForCustomOrCustomAP(threshold500, threshold1000);
            return CommonFunctions.ConvertVentOptionToModelingVent(enumerated);
        }

        private ModelingVent GetDefaultVentSizeForCustomRicWithOtherSideAudiogram(int threshold500, int threshold1000, int otherSideThreshold500, int otherSideThreshold1000)
        {
            // Same as the one-sided version, with the other ear's two thresholds passed in as
            // well.
            var enumerated = CommonFunctions.GetDefaultVentOptionCodeForCustomOrCustomAP(threshold500, threshold1000, otherSideThreshold500, otherSideThreshold1000);
            return CommonFunctions.ConvertVentOptionToModelingVent(enumerated);
        }

        private EarpieceType GetDefaultEarpieceGivenRICReceiverType(RICReceiverTypeEnum receiverType, AudiogramCurve thresholdCurve)
        {
            // Wired gives Custom and CustomHeartRate gives CustomHR. Otherwise the earpiece is
            // open when 250 ≤ 50, 500 ≤ 50 and 1000 ≤ 60, and closed if not. Example: 250=50,
            // 500=45, 1000=61 gives Closed.
            if (receiverType == RICReceiverTypeEnum.Wired)
            {
                return EarpieceType.Custom;
            }

            if (receiverType == RICReceiverTypeEnum.CustomHeartRateReceiver)
            {
                return EarpieceType.CustomHR;
            }

            int tL250 = (int)thresholdCurve[250].Value;
            int tL500 = (int)thresholdCurve[500].Value;
            int tL1000 = (int)thresholdCurve[1000].Value;

            if (tL250 <= 50 && tL500 <= 50 && tL1000 <= 60)
            {
                return EarpieceType.Open;
            }

            return EarpieceType.Closed;
        }

        private EarpieceType GetDefaultEarpieceGivenConnectorType(Connector connectorType)
        {
            // Only the 2.5 mm connector gives an open earpiece.
            if (connectorType == Connector.TwoAndAHalfMms)
            {
                return EarpieceType.Open;
            }

            return EarpieceType.Closed;
        }
        /// <summary>
        /// Gets the default size of the tube given connector type.
        /// </summary>
        /// <param name="connectorType">Type of the connector.</param>
        /// <returns></returns>
        public string GetDefaultTubeSizeGivenConnectorType(Connector connectorType)
        {
            // Takes the first available option whose item is the category default and whose
            // thin-tube flag matches; only 2.5 mm counts as thin tube. First throws when no option
            // qualifies.
            bool matchThinTube = connectorType == Connector.TwoAndAHalfMms;

            IAcousticOption option = this.AvailableAcousticOptionsWithVent.First(o => o.AcousticPlumbingItem != null &&
                                                                                      o.AcousticPlumbingItem.IsThinTube == matchThinTube &&
                                                                                      o.AcousticPlumbingItem.IsCategoryDefault == true);

            return option.TubeSizeString;
        }

        private EarbudType GetDefaultEarbudFromAudiogram(AudiogramCurve thresholdCurve)
        {
            // Example: 250=30, 500=25, 1000=60 gives OneMm; raising 250 to 31 gives ThreeMm.
            int tL250 = (int)thresholdCurve[250].Value;
            int tL500 = (int)thresholdCurve[500].Value;
            int tL1000 = (int)thresholdCurve[1000].Value;
            int tL2000 = (int)thresholdCurve[2000].Value;

            if (tL250 <= 30 && tL500 <= 30 && tL1000 <= 60)
            {
                return EarbudType.OneMm;
            }

            return EarbudType.ThreeMm;
        }

        private ModelingVent ChooseVentBasedOnThresholdDifference(ModelingVent smallerVent, ModelingVent largerVent, int threshold1000, int threshold2000)
        {
            // Example: 1000=40 and 2000=50 differ by 10, under 15, so the larger vent is returned;
            // 2000=60 gives the smaller one.
            if ((threshold2000 - threshold1000) < 15)
            {
                return largerVent;
            }

            return smallerVent;
        }

        private AudiogramCurve GetATLCurveForDefaultAcousticOptionLogic(IAudiologyInstrument ai)
        {
            // Uses the MDA audiogram's ATL curve for this instrument's side, then fills its gaps.
            AudiogramCurve atl = ((IFittingMdaV1)ai.FittingMDA).GetAudiogramCopy(true).GetATLCurve(ai.Side);
            #region Fill in missing pediatric data

            atl = FillMissingAudiogramData(atl);

            #endregion Fill in missing pediatric data
            return atl;
        }

        private AudiogramCurve FillMissingAudiogramData(AudiogramCurve thresholdCurve)
        {
            // Example: a curve with only 500=40 and 1000=55 gains 250=40 and 2000=55. A curve with
            // none of the four key frequencies gets 50 at each.
            if (thresholdCurve.ContainsKey(500) && !thresholdCurve.ContainsKey(250))
            {
                thresholdCurve.Add(250, thresholdCurve[500]);
            }

            if (thresholdCurve.ContainsKey(1000) && !thresholdCurve.ContainsKey(2000))
            {
                thresholdCurve.Add(2000, thresholdCurve[1000]);
            }

            foreach (int frequency in new[] { 250, 500, 1000, 2000 })
            {
                if (!thresholdCurve.ContainsKey(frequency))
                {
                    thresholdCurve.Add(frequency, new AudiogramPoint(50));
                }
            }

            return thresholdCurve;
        }

        /// <summary>
        /// This is for the case when the audiogram has been revised after the initial population of vent
        /// It is better to use RecommendedAcousticOption to re-evaluate the recommendation but we don't currently have a way to do that. 
        /// </summary>
        public void ReevaluateRecommendedAcousticOptionDueToAudiogramChange()
        {
            // Only devices with the open/closed choice feature re-evaluate.
            if (!m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.HasOpenClosedAcousticPlumbingChoice))
                return;

            ReevaluateAcousticOptionRecommendation();
        }

        public void ReevaluateRecommendedAcousticOptionFromSelectedAcousticOption(IAcousticOption selectedAcousticOption)
        {
            // Re-evaluates against the given option instead of the current one.
            ReevaluateAcousticOptionRecommendation(selectedAcousticOption);
        }

        private bool AudiogramIsMissingAnyKeyThresholds()
        {
            // Checks the raw curve before any filling, so a missing key threshold is detected even
            // though other paths would substitute values.
            AudiogramCurve thresholdCurve = ((IFittingMdaV1)m_parentInstrument.FittingMDA).GetAudiogramCopy(true).GetATLCurve(m_parentInstrument.Side);
            return !thresholdCurve.ContainsKey(250) || !thresholdCurve.ContainsKey(500) || !thresholdCurve.ContainsKey(1000) || !thresholdCurve.ContainsKey(2000);
        }

        private void ReevaluateAcousticOptionRecommendation()
        {
            if (!m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.HasOpenClosedAcousticPlumbingChoice))
            {
                return;
            }

            ReevaluateAcousticOptionRecommendation(this.AcousticOptionWithVent);
        }

        private void ReevaluateAcousticOptionRecommendation(IAcousticOption selectedAcousticOption)
        {
            // With any key threshold missing, every recommendation item gets a neutral value
            // marked false. Otherwise RIC shells, BTE shells and then custom products each get
            // their own rules. A null result keeps the previous recommendation.
            if (!m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.HasOpenClosedAcousticPlumbingChoice))
            {
                return;
            }

            AcousticOptionWithVentRecommendation recommendation = null;

            if (AudiogramIsMissingAnyKeyThresholds())
            {
                recommendation = new AcousticOptionWithVentRecommendation
                                 {
                                     RICReceiverType = new AcousticOptionRecommendationItem<RICReceiverTypeEnum>(RICReceiverTypeEnum.None, false),
                                     ConnectorType = new AcousticOptionRecommendationItem<Connector>(Connector.OneMms, false),
                                     Matrix = new AcousticOptionRecommendationItem<Matrix>(null, false),
                                     TubeSizeString = new AcousticOptionRecommendationItem<string>(string.Empty, false),
                                     EarpieceType = new AcousticOptionRecommendationItem<EarpieceType>(EarpieceType.None, false),
                                     EarbudType = new AcousticOptionRecommendationItem<EarbudType>(EarbudType.None, false),
                                     Vent = new AcousticOptionRecommendationItem<ModelingVent>(ModelingVent.None, false)
                                 };
            }
            else if (m_parentInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC)
            {
                recommendation = ReevaluateAcousticOptionRecommendationForRIC(selectedAcousticOption);
            }
            else if (m_parentInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.BTE)
            {
                recommendation = ReevaluateAcousticOptionRecommendationForBTE(selectedAcousticOption);
            }
            else if (m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductType == Definition.ProductType.Custom)
            {
                recommendation = ReevaluateAcousticOptionRecommendationForCustomProduct(selectedAcousticOption);
            }

            if (recommendation != null)
            {
                this.RecommendedAcousticOption = recommendation;
            }
        }

        private AcousticOptionWithVentRecommendation ReevaluateAcousticOptionRecommendationForRIC(IAcousticOption selectedAcousticOption)
        {
            // The recommended receiver comes from the audiogram, but the matrix list is built for
            // the selected option's receiver.
            RICReceiverTypeEnum receiverType = GetDefaultRICReceiverTypeEnumUsingAudiogram(m_parentInstrument);
            var receiverTypeItem = new AcousticOptionRecommendationItem<RICReceiverTypeEnum>(receiverType, true);

            // Matrix
            int matrixRank;
            bool straightOutputLimitingCurve;
            AudiogramCurve thresholdCurve = GetATLCurveForDefaultAcousticOptionLogic(m_parentInstrument);
            AudiologyInstrumentConfig config = m_parentInstrument.Definition.AudiologyInstrumentConfig;
            // Matrix selection treats CustomHeartRate as Wired
            RICReceiverTypeEnum recieverTypeEnumToUseForMatrixSelection = selectedAcousticOption.RICReceiverTypeEnum == RICReceiverTypeEnum.CustomHeartRateReceiver ? RICReceiverTypeEnum.Wired : selectedAcousticOption.RICReceiverTypeEnum;
            var matrices = AudiologyInstrumentBuilder.GetAvailableRICMatrices(config.ProductFamily, config.Style, (CircuitFeaturePackageID)config.CircuitFeaturePackageID, 1, config.Matrix, selectedAcousticOption.RICReceiverTypeEnum);
            var available = matrices.Keys.ToList();

            // Some products may not use the same receiver type compliment
            available.RemoveAll(m => m.RICRcvrType != recieverTypeEnumToUseForMatrixSelection);
            if (recieverTypeEnumToUseForMatrixSelection == RICReceiverTypeEnum.Traditional)
            {
                // For Traditional receivers, the matrix with output 107 and gain 40 is excluded
                // before ranking.
                available.RemoveAll(m => m.Output == 107 && m.Gain == 40);  // Higher than normal HL with skinny RIC product family gain
            }

            string[] availableStrings = available.Select(matrix => matrix.ToString()).ToArray();
            // Rank returns an index into availableStrings, which line up one-to-one with
            // available.
            MatrixRank.Rank(thresholdCurve, availableStrings, config.Style, out matrixRank, out straightOutputLimitingCurve);

            RICReceiverMatrix selectedMatrix = available[matrixRank];
            var matrixItem = new AcousticOptionRecommendationItem<Matrix>(selectedMatrix, true);

            // Earpiece Type.
            EarpieceType earpieceType = GetDefaultEarpieceGivenRICReceiverType(selectedAcousticOption.RICReceiverTypeEnum, thresholdCurve);
            var earpieceItem = new AcousticOptionRecommendationItem<EarpieceType>(earpieceType, true);


            AcousticOptionWithVentRecommendation recommendation = null;
            EarpieceType selectedEarpiece = selectedAcousticOption.EarpieceType;

            // The selected option's earpiece, not the recommended one, decides between an earbud
            // item and a vent item.
            if (selectedEarpiece == EarpieceType.Open)
            {
                // Earbud
                EarbudType earbudType = GetDefaultEarbudFromAudiogram(thresholdCurve);
                var earbudItem = new AcousticOptionRecommendationItem<EarbudType>(earbudType, true);
                recommendation = new AcousticOptionWithVentRecommendation(receiverTypeItem, matrixItem, earpieceItem, earbudItem);
            }
            else
            {
                ModelingVent ventType = GetDefaultVentSizeForCustomRic((int)thresholdCurve[500].Value, (int)thresholdCurve[1000].Value);
                var ventItem = new AcousticOptionRecommendationItem<ModelingVent>(ventType, true);
                recommendation = new AcousticOptionWithVentRecommendation(receiverTypeItem, matrixItem, earpieceItem, ventItem);
            }

            return recommendation;
        }

        private AcousticOptionWithVentRecommendation ReevaluateAcousticOptionRecommendationForBTE(IAcousticOption selectedAcousticOption)
        {
            // The connector comes from the audiogram template. Tube size and earpiece follow the
            // selected option's connector. The tube item is marked recommended only when it equals
            // the 1.5 mm connector default.
            AudiogramCurve thresholdCurve = GetATLCurveForDefaultAcousticOptionLogic(m_parentInstrument);

            // Connector type
            Connector connectorType = GetDefaultAcousticOptionUsingAudiogram(m_parentInstrument).ConnectorType;
            var connectorTypeItem = new AcousticOptionRecommendationItem<Connector>(connectorType, true);

            // Tube Size.
            string tubeSize = GetDefaultTubeSizeGivenConnectorType(selectedAcousticOption.ConnectorType);
            var tubeSizeItem = new AcousticOptionRecommendationItem<string>(tubeSize, (tubeSize == GetDefaultTubeSizeGivenConnectorType(Connector.OneAndAHalfMms)));

            // Earpiece type.
            EarpieceType earpieceType = GetDefaultEarpieceGivenConnectorType(selectedAcousticOption.ConnectorType);
            var earpieceTypeItem = new AcousticOptionRecommendationItem<EarpieceType>(earpieceType, true);

            AcousticOptionWithVentRecommendation recommendation = null;
            EarpieceType selectedEarpieceType = selectedAcousticOption.EarpieceType;
            Connector selectedConnectorType = selectedAcousticOption.ConnectorType;
            var recommendationEarbudTypeItem = new AcousticOptionRecommendationItem<EarbudType>(EarbudType.None, false);
            var recommendationVentItm = new AcousticOptionRecommendationItem<ModelingVent>(ModelingVent.None, false);

            if (selectedEarpieceType == EarpieceType.Open)
            {
                // Earbud
                EarbudType earbudType = GetDefaultEarbudFromAudiogram(thresholdCurve);
                recommendationEarbudTypeItem = new AcousticOptionRecommendationItem<EarbudType>(earbudType, true);
                recommendation = new AcousticOptionWithVentRecommendation(connectorTypeItem, tubeSizeItem, earpieceTypeItem, recommendationEarbudTypeItem);
            }
            else if (selectedEarpieceType == EarpieceType.Closed && selectedConnectorType == Connector.TwoAndAHalfMms)
            {
                ModelingVent ventType = GetDefaultVentSizeForCustomRic((int)thresholdCurve[500].Value, (int)thresholdCurve[1000].Value);
                recommendationVentItm = new AcousticOptionRecommendationItem<ModelingVent>(ventType, true);
                recommendation = new AcousticOptionWithVentRecommendation(connectorTypeItem, tubeSizeItem, earpieceTypeItem, recommendationVentItm);
            }
            else
            {
                ModelingVent ventType = GetDefaultVentSizeForCustomRic((int)thresholdCurve[500].Value, (int)thresholdCurve[1000].Value);
                recommendationVentItm = new AcousticOptionRecommendationItem<ModelingVent>(ventType, true);
                recommendation = new AcousticOptionWithVentRecommendation(connectorTypeItem, tubeSizeItem, earpieceTypeItem, recommendationVentItm);
            }

            return recommendation;
        }

        private AcousticOptionWithVentRecommendation ReevaluateAcousticOptionRecommendationForCustomProduct(IAcousticOption selectedAcousticOption)
        {
            // Simulated devices get a vent from CommonFunctions using the MDA receiver. Real
            // devices get one only when no recommendation exists yet, taken straight from the MDA
            // VentID cast to ModelingVent. Otherwise it returns null.
            AcousticOptionWithVentRecommendation recommendation = null;
            if (this.m_parentInstrument.IsSimulatedDevice())
            {
                IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                Audiogram audiogram = mda.GetAudiogramCopy(true);
                AudiologyInstrumentConfig config = m_parentInstrument.Definition.AudiologyInstrumentConfig;
                ModelingVent ventSize = CommonFunctions.GetDefaultModelingVent(audiogram, config.Matrix, config.StyleID, mda.RICReceiverType, m_parentInstrument.Side, m_parentInstrument.Side, config.ProductFamily);
                var ventItem = new AcousticOptionRecommendationItem<ModelingVent>(ventSize, true);
                recommendation = new AcousticOptionWithVentRecommendation(ventItem);
            }
            else if (this.RecommendedAcousticOption == null)
            {
                IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;

                int ventTypeAsInt = mda.VentID;
                ModelingVent ventType = (ModelingVent)ventTypeAsInt;
                var ventItem = new AcousticOptionRecommendationItem<ModelingVent>(ventType, true);
                recommendation = new AcousticOptionWithVentRecommendation(ventItem);
            }

            return recommendation;
        }

        private void SetAcousticOptionBasedOnVent(ModelingVent vent)
        {
            // A single available option is applied directly. Otherwise options with the requested
            // vent are preferred when any exist; None or no match keeps them all.
            // DetermineAcousticOptionToBeSet picks among them.
            AcousticPlumbingItem api = this.AcousticPlumbingItem;
            IList<IAcousticOption> all = this.AvailableAcousticOptionsWithVent;

            if (all.Count == 1)
            {
                SetAcousticOption(all.First());
                return;
            }

            IAcousticOption acousticOption = null;

            IList<IAcousticOption> options = all;

            if (vent != ModelingVent.None)
            {
                List<IAcousticOption> limited = new List<IAcousticOption>(from o in all where o.Vent == vent select o);
                if (limited.Any())
                {
                    options = limited;
                }
            }

            acousticOption = DetermineAcousticOptionToBeSet(options, api);

            Assert(acousticOption != null, "impossible: option cannot be null at this point");

            SetAcousticOption(acousticOption);
        }

        private IAcousticOption DetermineAcousticOptionToBeSet(IList<IAcousticOption> options, AcousticPlumbingItem api)
        {
            // Custom products take the highest weight. Others need a plumbing item, and options
            // are narrowed to the instrument's receiver and the item's connector, highest weight
            // first. RIC returns the first of those, else an option with the same item Id: the
            // only one, else Leaky, else FullyOccluded. BTE thin tubes must also match tube size.
            if (options.Count == 1)
            {
                return options.First();
            }

            if (m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductType == Definition.ProductType.Custom)
            {
                return (from option in options orderby option.DefaultWeighting descending select option).First();
            }

            if (api == null)
            {
                throw new System.ArgumentNullException("api");
            }

            Assert(m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductType != Definition.ProductType.EarMold,
                                                                                        "ProductType cannot be EarMold");
            Assert(options.Count >= 1, "Must have at least one RIC / BTE Acoustic Option in the list.");

            // This is OK even for BTE because we won't use it in that case.
            RICReceiverTypeEnum receiverType = m_parentInstrument.GetReceiverTypeForAcousticOptions();

            var limitedOptions = new List<IAcousticOption>(from o in options where o.RICReceiverTypeEnum == receiverType && o.AcousticPlumbingItem.AcousticPlumbingConnector == api.AcousticPlumbingConnector orderby o.DefaultWeighting descending select o);

            IAcousticOption defaultAcousticOption;
            if (m_parentInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC)
            {
                // First item in the list MUST be the best fit. 
                if (limitedOptions.Any())
                {
                    return limitedOptions.First();
                }

                var supplementalList = new List<IAcousticOption>(from o in options where o.AcousticPlumbingItem.Id == api.Id select o);
                if (supplementalList.Count == 1)
                {
                    return supplementalList.First();
                }
                defaultAcousticOption = supplementalList.FirstOrDefault(o => o.Vent == ModelingVent.Leaky) ??
                                        supplementalList.First(o => o.Vent == ModelingVent.FullyOccluded);
                return defaultAcousticOption;
            }
            else
            {
                if (api.IsThinTube)
                {
                    // Have to special case thin tube. 
                    defaultAcousticOption = (from o in limitedOptions where o.AcousticPlumbingItem.TubeSizeString == api.TubeSizeString orderby o.DefaultWeighting descending select o).First();
                }
                else
                {
                    // First item in the list MUST be the best fit. 
                    defaultAcousticOption = limitedOptions.First();
                }                
                return defaultAcousticOption;
            }
        }


        private static void Assert(bool assertion, string message)
        {
            // Throws VentModelingException instead of a debug assertion, so a failure surfaces as
            // the same type InitializeModelingVent throws.
            if (!assertion)
            {
                throw new VentModelingException(message);
            }
        }

        private AcousticPlumbingItem FindCorrespondingOccludedAcousticPlumbingItemForEngineering(AcousticPlumbingItem api)
        {
            // Removes every occurrence of the text Open from the description, then takes the first
            // occluded available item whose description contains what is left. First throws when
            // none does.
            AcousticPlumbingItem apiOcc = null;
            string strDescriptionWithOpenRemoved = api.Description.Replace("Open", "");
            var apiListMatchingTubeSize = (from xApi in AvailableAcousticPlumbingItems where xApi.Description.Contains(strDescriptionWithOpenRemoved) select xApi).ToList();
            var apiListOccluded = ((from xApi in apiListMatchingTubeSize where xApi.IsOccluded select xApi)).ToList();
            apiOcc = apiListOccluded.First();
            return apiOcc;
        }

        /// <summary>
        /// Calculate if the current memory is open ear based on the open ear flag and current receiver.
        /// </summary>
        public bool OpenEar
        {
            get
            {
                // Derived from the configuration the first time it is read and cached after that.
                if (!m_openEar.HasValue)
                {
                    m_openEar = !IsInitialNoiseGeneratorLevelOccluded();
                }

                return m_openEar.Value;
            }
            private set
            {
                m_openEar = value;
            }
        }

        /// <summary>
        /// This flag is used to keep the vent when an instrument or fitting is loaded or in other scenarios so
        /// that the vent is not reset it to default as per selected receiver and audiogram.
        /// Note that FmData's AcousticPlumbingItemId, VentId, & VentSetByInspire are all public members of the
        /// ipl/mda, and are now preserved through the reading of instrument; in case of a new instrument,
        /// they are re-calculated such that VentSetByInspire=false.
        /// Note, PreserveVentFlag depicts similar behaviour as this member.
        /// Note, In the field there is no way setting PreserveVent variable to FALSE, since this variable is only read from
        /// the App.Config file. And it is not there. For any internal testing, developer can set the value to preserve vent,
        /// and test accordingly.
        /// </summary>
        private bool PreserveVentFlag
        {
            get
            {
                // Read from app settings on every access. A missing key parses as false; text
                // other than true or false throws FormatException.
                return bool.Parse(ConfigurationManager.AppSettings["PreserveVentFlag"] ?? false.ToString());
            }
        }

        /// <summary>
        /// Use this flag to avoid reseting of vent.
        /// </summary>
        private bool PreserveVentFlagDueToLackOfAudiogram
        {
            get
            {
                // Starts true, cleared only by InitializeModelingVentDueToAudiogramResolution.
                return _preserveVentFlagDueToLackOfAudiogram;
            }
            set
            {
                _preserveVentFlagDueToLackOfAudiogram = value;
            }
        }

        /// <summary>
        /// Re/set the OpenEar direct path flag without firing an event.
        /// </summary>
        /// <param name="openEar">True if direct path is open.</param>
        public void SetOpenEarDirectPathWithOutEvents(bool openEar)
        {
            // Only stores the flag; no levels, measured RECD or events change.
            OpenEar = openEar;
        }

        /// <summary>
        /// Change everything that is affected by open ear.
        /// </summary>
        /// <param name="oldApi">The old acoustic plumbing item.</param>
        /// <param name="bOldValueIsOccluded"> the old open ear value</param>
        /// <param name="bNewValueIsOccluded"> the new open ear value</param>
        private void ChangeThingsAffectedByOpenEar(AcousticPlumbingItem oldApi, bool bOldValueIsOccluded, bool bNewValueIsOccluded)
        {
            // Runs after a plumbing item or option change, capturing baselines from the old state
            // first. Inside an undo-transaction bracket it updates OpenEar and reloads the
            // measured RECD, whose clamp depends on it. It stops if there was no previous item. A
            // transition applies offset levels and resets directionality and quiet expansion; no
            // transition reapplies the baseline noise level with its current offset.
            InitializeNoiseLevelGuards(bOldValueIsOccluded);
            // Begin and Abort are always paired; the early return for a missing old item still
            // passes through finally.
            try
            {
                ((AudiologyInstrumentBase)m_parentInstrument).FireUndoTransactionBegin(string.Empty);

                // determine the Open/closed value:
                bool bNewValueOpen = !bNewValueIsOccluded;

                // Set the direct path RECD/REUG.
                if (OpenEar != bNewValueOpen)
                {
                    OpenEar = bNewValueOpen;
                    this.LoadRECDMeasuredCurveFromEngineering();
                    this.OpenEarChanged?.Invoke(this, EventArgs.Empty);
                }

                // If there was no previous API, then we don't need to undo.
                if (null == oldApi)
                {
                    return;
                }

                // Change every related item to be consistent with the open/closed transition.
                if (bOldValueIsOccluded != bNewValueIsOccluded)
                {
                    UpdateOpenEarDependentParametersIfUpdatingLevels(bNewValueIsOccluded);
                    MakeAdjustmentsForOccluded_OpenTransition();
                }
                else
                {
                    double currentNoiseLevel = m_modelAdapter.GetAcousticNoiseGeneratorLevel();

                    double newNoiseLevel = currentNoiseLevel;
                    double levelAdjustmentForOpenEar = 0;

                    // If we are doing recommended adjustments associated with going from/to Occluded/Open, apply the corrections
                    if (!m_suppressLevelUpdatesDuringAcousticPlumbingItemChange)
                    {
                        // The level is reset to the captured baseline plus the offset, so repeated
                        // same-state changes do not pile up offsets. The self-diagnostic level is
                        // re-sent unchanged with offset 0.
                        newNoiseLevel = _guard_baselineAcousticNoiseGeneratorLevel;
                        levelAdjustmentForOpenEar = GetOpenEarOffset(bNewValueIsOccluded);
                        m_modelAdapter.AdjustNoiseGeneratorLevelForOpenEar(newNoiseLevel, levelAdjustmentForOpenEar);

                        if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.FrontEndTestingFeatures))
                        {
                            double testsLevel = m_modelAdapter.GetAcousticSelfDiagStimuliLevel();

                            m_modelAdapter.AdjustSelfDiagnosticsLevelForOpenEar(testsLevel, 0);
                        }
                    }
                }
            }
            finally
            {
                ((AudiologyInstrumentBase)m_parentInstrument).FireUndoTransactionAbort();
            }
        }

        private void UpdateOpenEarDependentParametersIfUpdatingLevels(bool newValueIsOccluded)
        {
            // Skipped while level updates are suppressed. The offset is applied to both captured
            // baselines, and to self-diagnostics only on devices with front-end testing features.
            if (m_suppressLevelUpdatesDuringAcousticPlumbingItemChange)
                return;

            double levelAdjustmentForOpenEar = GetOpenEarOffset(newValueIsOccluded);
            m_modelAdapter.AdjustNoiseGeneratorLevelForOpenEar(_guard_baselineAcousticNoiseGeneratorLevel, levelAdjustmentForOpenEar);

            if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.FrontEndTestingFeatures))
                m_modelAdapter.AdjustSelfDiagnosticsLevelForOpenEar(_guard_baselineSelfDiagStimuliLevel, levelAdjustmentForOpenEar);
        }

        /// <summary>
        /// Make adjustments for going from occluded to open or vice versa.
        /// </summary>
        private void MakeAdjustmentsForOccluded_OpenTransition()
        {
            // Directionality is reset only for the MiniBTE1 style or the Swan family group; quiet
            // gain reduction or expansion only for RIC and BTE shells.
            AudiologyInstrumentConfig config = m_parentInstrument.Definition.AudiologyInstrumentConfig;

            // Supports Direction Enum settings in Directionality.
            if (config.Style == Definition.Style.MiniBTE1 || config.ProductFamilyGroup == Definition.ProductFamilyGroup.Swan)
            {
                ResetPositionDirectionality();
            }

            // Supports Quiet Gain Reduction and Expansion.
            if (config.ShellCode == ShellCode.RIC || config.ShellCode == ShellCode.BTE)
            {
                ResetPositionQuietExpansion();
            }
        }

        private void ResetPositionQuietExpansion()
        {
            // For each enabled memory, QuietGainReduction is reset if present, otherwise
            // Expansion; memories with neither are skipped.
            IList<IMemory> memories = m_parentInstrument.GetAllMemories().ToList();

            foreach (IMemory mem in memories)
            {
                if (mem.Enabled)
                {
                    // First try QuietGainReduction.
                    string memAdj = string.Empty;
                    if (mem.Adjustments["QuietGainReduction"] != null)
                    {
                        memAdj = "QuietGainReduction";
                    }
                    else if (mem.Adjustments["Expansion"] != null)
                    {
                        memAdj = "Expansion";
                    }
                    

                    if (memAdj != string.Empty)
                    {
                        IMemoryAdjustment adj = mem.Adjustments[memAdj];
                        if (adj != null)
                        {
                            adj.PositionReset();    // use the appropriate default
                        }
                    }
                }
            }
        }

        private void ResetPositionDirectionality()
        {
            // Resets Directionality in every enabled memory that has it.
            IList<IMemory> memories = m_parentInstrument.GetAllMemories().ToList();
            foreach (IMemory mem in memories)
            {
                if (mem.Enabled)
                {
                    IMemoryAdjustment adj = mem.Adjustments["Directionality"];
                    if (adj != null)
                    {
                        adj.PositionReset();    // use the appropriate default
                    }
                }
            }
        }

        private double GetOpenEarOffset(bool isCurrentlyOccluded)
        {
            // Measured against the state captured as baseline, which counts as occluded if none
            // was captured. The same state gives 0, occluded now gives +5, open now gives -5.
            // Example: an occluded baseline switched to open gives -5; switching back gives 0.
            if (isCurrentlyOccluded == (_guard_baselineIsOccluded ?? true) )
            {
                return 0.0;
            }
            return isCurrentlyOccluded ? 5.0 : -5.0;
        }

        private bool IsInitialNoiseGeneratorLevelOccluded()
        {
            // True when no definition is available, for non-RIC shells, for matrices with output
            // 123 or more, and for two product families checked separately.
            if (m_parentInstrument == null || m_parentInstrument.Definition == null)
            {
                return true;
            }

            AudiologyInstrumentConfig config = m_parentInstrument.Definition.AudiologyInstrumentConfig;
            return (config.ShellCode != ShellCode.RIC || 
                    config.Matrix.Output >= 123 ||
                    // Since these have different matrices, we used a different mechanism to determine OE/OCC.
                    config.ProductFamily.IsVelradexProductFamily() || 
                    config.ProductFamily.IsPelvitixMedBoneProductFamily());
        }

        private void InitializeNoiseLevelGuards(bool isCurrentlyOccluded)
        {
            // Each baseline is captured only once and skipped while updates are suppressed, so
            // later changes are measured against the first state seen.
            if (m_suppressLevelUpdatesDuringAcousticPlumbingItemChange)
                return;

            if (Double.IsNaN(_guard_baselineAcousticNoiseGeneratorLevel))
            {
                _guard_baselineAcousticNoiseGeneratorLevel = m_modelAdapter.GetAcousticNoiseGeneratorLevel();
            }

            if (Double.IsNaN(_guard_baselineSelfDiagStimuliLevel))
            {
                // 94 is the fallback when the device has no front-end testing features.
                _guard_baselineSelfDiagStimuliLevel = 94;
                if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.FrontEndTestingFeatures))
                {
                    _guard_baselineSelfDiagStimuliLevel = m_modelAdapter.GetAcousticSelfDiagStimuliLevel();
                }
            }

            if (_guard_baselineIsOccluded == null)
            {
                _guard_baselineIsOccluded = isCurrentlyOccluded;
            }
        }

        // ReSharper disable once EventNeverSubscribedTo.Global
        public event EventHandler OpenEarChanged;

        #endregion Acoustic Plumbing Item

        /// <summary>
        /// -1 until the first load, so the first EnsureValidCache always finds a mismatch unless
        /// the adapter reports -1.
        /// </summary>
        private int _cacheEiId = -1;
        /// <summary>
        /// The AcousticPlumbingItems that are allowed on this instrument.
        /// </summary>
        public AcousticPlumbingItems AvailableAcousticPlumbingItems
        {
            get
            {
                // Only load the APIs once, since the APIs are not memory dependent.
                if (m_acousticPlumbingItems == null)
                {
                    m_acousticPlumbingItems = m_modelAdapter.GetAvailableAcousticPlumbingItems(true);
                    _cacheEiId = m_modelAdapter.GetEngineeringInstrumentId();

                }
                return m_acousticPlumbingItems;
            }
        }

        public AcousticPlumbingCategories AvailableAcousticPlumbingCategories
        {
            get
            {
                // Built from the available items and kept until EnsureValidCache rebuilds it.
                if (m_acousticPlumbingCategories == null)
                {
                    m_acousticPlumbingCategories = new AcousticPlumbingCategories(this.AvailableAcousticPlumbingItems.ToArray());
                }
                return m_acousticPlumbingCategories;
            }
        }

        #region Spatial Hearing (Multi-Source Gain)
        /// <summary>
        /// There are multiple "MSG-style curves" that engineering will provide curves for at a time, keep them all so
        /// that they may serialized together.
        /// </summary>
        /// <value>The MSG curves.</value>
        public Curve[] MSGCurves
        {
            // Returns the array itself. Assigning marks the curves as not from the device and
            // raises MSGCurvesChanged.
            get { return m_outputCurvesMSGCached; }
            set
            {
                m_areMSGCurvesDirectlyFromAid = false;
                m_outputCurvesMSGCached = value;
                MSGCurvesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool AreMSGCurvesDirectlyFromAid
        {
            get { return m_areMSGCurvesDirectlyFromAid; }
            set { m_areMSGCurvesDirectlyFromAid = value; }
        }

        public void SaveMSGCurves()
        {
            // Reads all six curves from the adapter and marks them as coming from the device.
            Curve[] msgStyleCurves = new Curve[NumberOfMSGCurves];
            ModelAdapter.GetMSGCurves(msgStyleCurves);

            m_areMSGCurvesDirectlyFromAid = true;
            m_outputCurvesMSGCached = msgStyleCurves;
            MSGCurvesChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SaveMSGCurvesOnRead()
        {
            // Same as SaveMSGCurves, but read from the adapter's memory region.
            Curve[] msgStyleCurves = new Curve[NumberOfMSGCurves];
            ModelAdapter.GetMSGCurvesFromMemoryRegion(msgStyleCurves);

            m_areMSGCurvesDirectlyFromAid = true;
            m_outputCurvesMSGCached = msgStyleCurves;
            MSGCurvesChanged?.Invoke(this, EventArgs.Empty);
        }
        
        public void ClearMSGCurves()
        {
            // Keeps the array and nulls each slot. A null array leaves everything untouched, the
            // event included.
            if(m_outputCurvesMSGCached != null)
            {
                m_areMSGCurvesDirectlyFromAid = false;
                for (int n= m_outputCurvesMSGCached.Length - 1; n >= 0; n--)
                {
                    m_outputCurvesMSGCached[n] = null;
                }
                MSGCurvesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler MSGCurvesChanged;
        #endregion Spatial Hearing (Multi-Source Gain)

        #region FBC testing utilities
        public string GetFBCDataTrackingData()
        {
            return ModelAdapter.GetFBCDataTrackingData();
        }

        public bool HasFBCBeenRun
        {
            get
            {
                // Asked of the adapter on every read.
                return ModelAdapter.HasFBCBeenRun();
            }
        }
        #endregion

        public string GetSerializedDigitalGain()
        {
            return ModelAdapter.GetSerializedDigitalGain();
        }

        public Curve GetFOGSoftCurveFromInstrumentForMemoryZero()
        {
            // Works on a clone of the instrument so entering full-on-gain test mode leaves the
            // real instrument's memory 0 alone. The clone's coupler and stimulus are set through
            // notifying setters, the gain is computed at level 50, and test mode is exited. For an
            // open ear negative gains are raised to 0, so -3 becomes 0 and 4 stays 4.
            Curve result;
            //THE first memory should not be harmed by this get and undo operation
            IAudiologyInstrument ai = (IAudiologyInstrument)((ICloneable) m_parentInstrument).Clone();
            ai.Model.Coupler = m_parentInstrument.Model.Coupler;
            ai.Model.InputStimulus = m_parentInstrument.Model.InputStimulus;
            ai.EnterTestMode(TestMode.FullOnGain);
            result = ai.Model.GetAcousticGain(0, ModelConsumerType.FullOnGain, 50);
            ai.ExitTestMode();
            if (OpenEar)
            {
                //bottom out at 0 for FoG open ear
                for (var i =0; i < result.Count; i++)
                {
                    result[result.GetKey(i)] = Math.Max(result[result.GetKey(i)], 0);
                }
            }

            return result;
        }

        //Retrieves the maximum gain for each band of the memory
        public Curve GetMaxAcousticGainForEachBand(int memoryIndex)
        {
            // Keys are the band display frequencies, starting at 0; the adapter fills in the
            // maximum gains.
            Curve retCurve = new Curve();
            foreach (Band band in m_parentInstrument.GetMemory(memoryIndex).Bands)
            {
                retCurve.Add(band.DisplayFrequency, 0);
            }
            m_modelAdapter.GetMaxAcousticGain(memoryIndex, retCurve);
            return retCurve;
        }

        public Curve GetHighResolutionCurve()
        {
            // These three helpers return fresh curves from the transformation at correction,
            // display and input resolution.
            return Transformation.CreateHighResolutionCurveForCorrections();
        }

        public Curve GetDisplayResolutionCurve()
        {
            return Transformation.CreateLowResolutionCurveForDisplay();
        }

        public Curve GetInputResolutionCurve()
        {
            return Transformation.CreateCurveForInput();
        }

        public CustomCurve CustomRECD { get; private set; }
        public CustomCurve CustomREUG { get; private set; }

        public Transducer_Type CurrentTransducerType { get; set; }
        public Client_Type CurrentClientType { get; set; }
        public Curve nHLToeHLConversionCurve { get; set; }
        public ABR_nHL_eHL nHLtoeHL { get; set; }

        /// <summary>
        /// Serializes this instance.  Defaults to a non-undo serialization. 
        /// This is a little silly RE using a string as a serialzied array since we are bumping it up into a bytesource
        /// and currently writing to dev. When that goes away we can kill this.
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // A plain, non-undo serialization.
            return Serialize(false);
        }

        private void InitSerialization(bool undo, string[] modelConfigurationData)
        {
            // Undo snapshots leave the level fields empty, which DeserializeInto reads as keeping
            // the current levels. Coupler and stimulus fields are always 0 and are not read back.
            // The version field is 11.
            if (!undo)
            {
                modelConfigurationData[SOFT_INPUT_LEVEL_INDEX] = SoftInputLevel.ToString(CultureInfo.InvariantCulture);
                modelConfigurationData[AVERAGE_INPUT_LEVEL_INDEX] = AverageInputLevel.ToString(CultureInfo.InvariantCulture);
                modelConfigurationData[LOUD_INPUT_LEVEL_INDEX] = LoudInputLevel.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                modelConfigurationData[SOFT_INPUT_LEVEL_INDEX] = string.Empty;
                modelConfigurationData[AVERAGE_INPUT_LEVEL_INDEX] = string.Empty;
                modelConfigurationData[LOUD_INPUT_LEVEL_INDEX] = string.Empty;
            }

            modelConfigurationData[STIMULUS_INDEX] = "0";
            modelConfigurationData[COUPLER_INDEX] = "0";
            modelConfigurationData[VERSION_INDEX] = "11";
        }
        
        /// <summary>
        /// Serializes this instance.
        /// This is a little silly RE using a string as a serialzied array since we are bumping it up into a bytesource
        /// and currently writing to dev. When that goes away we can kill this.
        /// </summary>
        /// <returns></returns>
        public string Serialize(bool serializingFromUndo)
        {
            {
                // Appends blocks to the six-field header in the order the version-11 reader
                // expects: MSG curves, measured RECD, RECD, REUG, nHL/eHL and transducer types,
                // custom RECD, custom REUG, nHL threshold, ARE responses, ARE error, client type,
                // auto REM custom REUG, auto REM error. Each curve block is a length field
                // followed by that many fields. A new block needs a new version and a matching
                // reader.
                string[] modelConfigurationData = new string[MODEL_SERIALIZE_DEFAULT_ARRAY_LENGTH];

                InitSerialization(serializingFromUndo, modelConfigurationData);

                SerializeMSGCurves(ref modelConfigurationData, serializingFromUndo);
                SerializeRECDMeasuredCurve(ref modelConfigurationData);


                // Single-field entries carry no length field; the reader moves past each by one.
                Array.Resize(ref modelConfigurationData, modelConfigurationData.Length + 1);
                modelConfigurationData[modelConfigurationData.Length - 1] = ((int)CurrentRECDType).ToString(CultureInfo.InvariantCulture);

                Array.Resize(ref modelConfigurationData, modelConfigurationData.Length + 1);
                modelConfigurationData[modelConfigurationData.Length - 1] = ((int)CurrentREUGType).ToString(CultureInfo.InvariantCulture);

                Array.Resize(ref modelConfigurationData, modelConfigurationData.Length + 1);
                modelConfigurationData[modelConfigurationData.Length - 1] = ((int)nHLtoeHL).ToString(CultureInfo.InvariantCulture);

                Array.Resize(ref modelConfigurationData, modelConfigurationData.Length + 1);
                modelConfigurationData[modelConfigurationData.Length - 1] = ((int)CurrentTransducerType).ToString(CultureInfo.InvariantCulture);


                SerializeCustomRECDCurve(ref modelConfigurationData, serializingFromUndo);
                SerializeCustomREUGCurve(ref modelConfigurationData, serializingFromUndo);
                SerializenHLThresholdCurve(ref modelConfigurationData);

                //ARE serialize calls
                SerializeAdvancedRealEarResponseCurves(ref modelConfigurationData);
                SerializeAdvancedRealEarModelErrorCurve(ref modelConfigurationData);

                Array.Resize(ref modelConfigurationData, modelConfigurationData.Length + 1);
                modelConfigurationData[modelConfigurationData.Length - 1] = ((int)CurrentClientType).ToString(CultureInfo.InvariantCulture);

                SerializeCustomREUGForAutoREMCurve(ref modelConfigurationData, serializingFromUndo);
                SerializeAutoRealEarModelErrorCurve(ref modelConfigurationData);

                // Numbers are written with the invariant culture, so decimals use points rather
                // than commas that would break the split.
                string serializedModelString = string.Join(",", modelConfigurationData);
                return serializedModelString;
            }
        }

        /// <summary>
        /// Serializes the custom REUG curve for auto REM on its own.
        /// </summary>
        /// <param name="serializingFromUndo"></param>
        /// <returns></returns>
        public string SerializeCustomREUGForAutoREM(bool serializingFromUndo)
        {
            // A standalone string with no length prefix. Unless serializing for undo or the REUG
            // type is AutoREM, an empty curve is written, which gives just 0.
            if (CustomREUGCurveForAutoREM.CustomDisplayCurve == null)
            {
                return string.Empty;
            }
            

            Curve customREUGCurve = serializingFromUndo || CurrentREUGType == Reug_Type.AutoREM ? CustomREUGCurveForAutoREM.CustomDisplayCurve : new Curve();
            string[] serializedCurve = SerializeACurve(customREUGCurve);
            return string.Join(",", serializedCurve);
        }

        public void DeserializeInto(IGpbSerializable stateData)
        {
            {
                // Applies a GPB state object; any other type throws InvalidCastException. Zero
                // input levels keep the current values. Curves, RECD and REUG settings, auto REM
                // and ARE data are restored, and ARE committed, before the client type and levels.
                // SetInputLevels notifies once at the end when there is an instrument.
                ModelStateForGPBSerialization model = (ModelStateForGPBSerialization) stateData;

                int softInputLevel = model.SoftInputLevel != 0
                                         ? model.SoftInputLevel
                                         : SoftInputLevel;

                int averageInputLevel = model.AverageInputLevel != 0
                                            ? model.AverageInputLevel
                                            : AverageInputLevel;

                int loudInputLevel = model.LoudInputLevel != 0
                                         ? model.LoudInputLevel
                                         : LoudInputLevel;

                DeserializeMSGCurves(model);
                // Pushes a stored RECD curve through engineering, or clears the available flag on
                // RECD devices when the state has none.
                DeserializeRECDMeasuredCurve(model);


                CurrentRECDType = (Recd_Type) model.RECDType;
                CurrentREUGType = (Reug_Type) model.REUGType;
                nHLtoeHL = (ABR_nHL_eHL) model.nHlToEHl;
                CurrentTransducerType = (Transducer_Type) model.TransducerType;

                if (model.CustomRECDCurve != null)
                {
                    CustomRECD.SetCustomCurve(model.CustomRECDCurve);
                }

                if (model.CustomREUGCurve != null)
                {
                    CustomREUG.SetCustomCurve(model.CustomREUGCurve);
                }
                if (model.CustomREUGCurveForAutoREM != null)
                {
                    CustomREUGCurveForAutoREM.SetCustomCurve(model.CustomREUGCurveForAutoREM);
                }
                CustomREUGCurveForAutoREM.SetCustomCurve(model.CustomREUGCurveForAutoREM);
                SetAutoRealEarModelError(model.AutoREMModelErrorCurve);
                UseAutoREMModelError = model.UseAutoREMModelError;

                DeserializeAdvancedRealEarResponseCurves(model);
                DeserializeAdvancedRealEarModelErrorCurve(model);
                // Committed after both ARE blocks are loaded, so firmware receives them together.
                CommitAdvancedRealEarDataToInstrument();

                //Client Type & ARE Input vars don't require a model object
                //ARE initialization might not be completed at this point
                //as this deserialization is called normally by the sequencer.

                //ClientType
                CurrentClientType = (Client_Type) model.ClientType;

                // Inputs
                if (m_parentInstrument != null)
                {
                    SetInputLevels(softInputLevel,
                                   averageInputLevel,
                                   loudInputLevel);
                }

                if (Deserialized != null)
                {
                    Deserialized(this, EventArgs.Empty);
                }
            }
        }

        private void DeserializeMSGCurves(ModelStateForGPBSerialization serializedData)
        {
            // Only slots 0–3 are restored from the state's dictionary; the rest stay null after
            // the clear. A null dictionary leaves the cache unchanged.
            if (serializedData.MSGCurves != null)
            {
                ClearMSGCurves();
                m_areMSGCurvesDirectlyFromAid = false;

                Curve theCurve;
                if (serializedData.MSGCurves.TryGetValue(0, out theCurve))
                {
                    m_outputCurvesMSGCached[0] = theCurve;
                }
                if (serializedData.MSGCurves.TryGetValue(1, out theCurve))
                {
                    m_outputCurvesMSGCached[1] = theCurve;
                }
                if (serializedData.MSGCurves.TryGetValue(2, out theCurve))
                {
                    m_outputCurvesMSGCached[2] = theCurve;
                }
                if (serializedData.MSGCurves.TryGetValue(3, out theCurve))
                {
                    m_outputCurvesMSGCached[3] = theCurve;
                }
                MSGCurvesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void DeserializeInto(string serializedData)
        {
            // Even if there's no serializedMod or serializedFOG we still want
            // to write the current RECD type.

            if (serializedData != string.Empty)
            {
                // Reads the format written by Serialize. The version field at index 5 decides
                // which blocks follow index 6; a missing or empty field means version 1. Each
                // block reader returns the number of fields after its leading field, so
                // nextReadIndex moves on by that count plus one. Empty level fields keep the
                // current levels. Deserialized fires even for an empty string.
                string[] serializedFields = serializedData.Split(',');

                //use the current model data version to drive the parse of the generic string
                int modelSerializationVersion;

                // Example: '55,70,90,0,0,' has six fields with an empty version, so it is read as
                // version 1 and only the levels apply.
                if (serializedFields.Length > VERSION_INDEX)
                {
                    if (serializedFields[VERSION_INDEX] == string.Empty)
                    {
                        modelSerializationVersion = 1; // blissfully unaware of model serialization version markup
                    }
                    else
                    {
                        modelSerializationVersion = Convert.ToInt32(serializedFields[VERSION_INDEX], CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    modelSerializationVersion = 1;
                }

                // Non-numeric level text throws FormatException.
                int softInputLevel = (serializedFields[SOFT_INPUT_LEVEL_INDEX] != string.Empty
                                          ? Convert.ToInt32(serializedFields[SOFT_INPUT_LEVEL_INDEX], CultureInfo.InvariantCulture)
                                          : SoftInputLevel);

                int averageInputLevel = (serializedFields[AVERAGE_INPUT_LEVEL_INDEX] != string.Empty
                                             ? Convert.ToInt32(serializedFields[AVERAGE_INPUT_LEVEL_INDEX], CultureInfo.InvariantCulture)
                                             : AverageInputLevel);

                int loudInputLevel = (serializedFields[LOUD_INPUT_LEVEL_INDEX] != string.Empty
                                          ? Convert.ToInt32(serializedFields[LOUD_INPUT_LEVEL_INDEX], CultureInfo.InvariantCulture)
                                          : LoudInputLevel);

                if (modelSerializationVersion >= 2)
                {

                    // Example for version 11: MSG block '0' returns 0 and moves to 7. A measured
                    // RECD block of 7 fields, a three-point curve, returns 7 and moves to 15. Each
                    // single-field type then moves by one.
                    int nextReadIndex = 6;

                    int iNumberOfBytesRead = DeserializeMSGCurves(serializedFields, nextReadIndex);
                    nextReadIndex += (iNumberOfBytesRead + 1);

                    if (modelSerializationVersion >= 4)
                    {
                        iNumberOfBytesRead = DeserializeRECDMeasuredCurve(serializedFields, nextReadIndex);
                        nextReadIndex += (iNumberOfBytesRead + 1);
                    }

                    if (modelSerializationVersion >= 5)
                    {

                        iNumberOfBytesRead = DeserializeRECD_TYPE(serializedFields, nextReadIndex);
                        nextReadIndex += (iNumberOfBytesRead + 1);

                        iNumberOfBytesRead = DeserializeREUG_TYPE(serializedFields, nextReadIndex);
                        nextReadIndex += (iNumberOfBytesRead + 1);

                        iNumberOfBytesRead = DeserializenHLtoEhl_TYPE(serializedFields, nextReadIndex);
                        nextReadIndex += (iNumberOfBytesRead + 1);

                        iNumberOfBytesRead = DeserializeTransducer_TYPE(serializedFields, nextReadIndex);
                        nextReadIndex += (iNumberOfBytesRead + 1);

                        // Versions 5 and 6 carry one custom RECD curve and no custom REUG.
                        if (modelSerializationVersion <7)
                        {
                            //version 6 will do one curve only
                            iNumberOfBytesRead = DeserializeCustomRECDCurve(serializedFields, nextReadIndex);
                            nextReadIndex += (iNumberOfBytesRead + 1);
                        }
                        else if (modelSerializationVersion <= 8)
                        {
                            //it comes in as a dictionary....
                            //its a good chance to keep the current type valid
                            Dictionary<Recd_Type, Curve> customRecd = new Dictionary<Recd_Type, Curve>();
                            iNumberOfBytesRead = DeserializeADictionaryOfCurves(serializedFields, nextReadIndex, customRecd);
                            nextReadIndex += (iNumberOfBytesRead + 1);
                            if (Corrections.GetRealEarMode(CurrentRECDType) == RealEarMode.Custom)
                            {
                                CustomRECD.SetCustomCurve(customRecd[CurrentRECDType]);
                            }

                            Dictionary<Reug_Type, Curve> customREUG = new Dictionary<Reug_Type, Curve>();
                            iNumberOfBytesRead = DeserializeADictionaryOfCurves(serializedFields, nextReadIndex, customREUG);
                            nextReadIndex += (iNumberOfBytesRead + 1);

                            if (CurrentREUGType != Reug_Type.Average)
                            {
                                CustomREUG.SetCustomCurve(customREUG[CurrentREUGType]);
                            }
                        }
                        else if (modelSerializationVersion >= 9)
                        {
                            iNumberOfBytesRead = DeserializeCustomRECDCurve(serializedFields, nextReadIndex);
                            nextReadIndex += (iNumberOfBytesRead + 1);

                            iNumberOfBytesRead = DeserializeCustomREUGCurve(serializedFields, nextReadIndex);
                            nextReadIndex += (iNumberOfBytesRead + 1);
                        }

                        // The nHL threshold block is skipped: its length is read, but its curve is
                        // not applied.
                        iNumberOfBytesRead = DeserializenHLThresholdCurve(serializedFields, nextReadIndex);
                        nextReadIndex += (iNumberOfBytesRead + 1);
                    }

                    //ARE Deserialize Calls
                    if (modelSerializationVersion >= 8)
                    {
                        if (modelSerializationVersion < 11)
                        {
                            //previous versions of the serialization should send data to our sweet spot
                            m_ARE_LeakCheckLowFrequency = modelSerializationVersion >= 10
                                                              ? HeadRoomInputLevel
                                                              : 500;
                            // Versions 8 and 9 set the leak-check frequency to 500 and version 10
                            // to 200; both then read the same two ARE blocks as version 11.
                            iNumberOfBytesRead = DeserializeAdvancedRealEarResponseCurves(serializedFields, nextReadIndex);
                            nextReadIndex += (iNumberOfBytesRead + 1);

                            iNumberOfBytesRead = DeserializeAdvancedRealEarModelErrorCurve(serializedFields, nextReadIndex);
                            nextReadIndex += (iNumberOfBytesRead + 1);

                            CommitAdvancedRealEarDataToInstrument();
                        }
                        else
                        {
                            iNumberOfBytesRead = DeserializeAdvancedRealEarResponseCurves(serializedFields, nextReadIndex);
                            nextReadIndex += (iNumberOfBytesRead + 1);

                            iNumberOfBytesRead = DeserializeAdvancedRealEarModelErrorCurve(serializedFields, nextReadIndex);
                            nextReadIndex += (iNumberOfBytesRead + 1);

                            CommitAdvancedRealEarDataToInstrument();
                        }
                    }

                    if (modelSerializationVersion >= 6)
                    {
                        // The client type entry exists from version 6.
                        iNumberOfBytesRead = DeserializeClientType(serializedFields, nextReadIndex);
                        nextReadIndex += (iNumberOfBytesRead + 1);
                    }
                    if (modelSerializationVersion == 11)
                    {
                        // The auto REM blocks are read only for version 11.
                        iNumberOfBytesRead = DeserializeCustomREUGForAutoREMCurve(serializedFields, nextReadIndex);
                        nextReadIndex += (iNumberOfBytesRead + 1);

                        iNumberOfBytesRead = DeserializeAutoRealEarModelErrorCurve(serializedFields, nextReadIndex);
                        nextReadIndex += (iNumberOfBytesRead + 1);
                    }
                }
                // Inputs
                if (m_parentInstrument != null)
                {
                    SetInputLevels(softInputLevel,
                                   averageInputLevel,
                                   loudInputLevel);
                }
            }

            if(Deserialized!=null)
                Deserialized(this, EventArgs.Empty);
        }

        private int DeserializeRECD_TYPE(string[] serializedData, int startingIndex)
        {
            // Single-field readers return 0 so the caller moves by one; an index past the end
            // keeps the current value.
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                CurrentRECDType = (Recd_Type)Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
            }
            return 0;
        }

        private int DeserializeREUG_TYPE(string[] serializedData, int startingIndex)
        {
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                CurrentREUGType = (Reug_Type)Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
            }
            return 0;
        }

        private int DeserializenHLtoEhl_TYPE(string[] serializedData, int startingIndex)
        {
            if (serializedData != null  && serializedData.Length > startingIndex)
            {
                nHLtoeHL = (ABR_nHL_eHL)Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
            }
            return 0;
        }

        private int DeserializeTransducer_TYPE(string[] serializedData, int startingIndex)
        {
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                CurrentTransducerType = (Transducer_Type)Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
            }
            return 0;
        }

        private int DeserializeClientType(string[] serializedData, int startingIndex)
        {
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                CurrentClientType = (Client_Type)Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
            }
            return 0;
        }

        private static string[] SerializeACurve(Curve curveHandle)
        {
            // Layout: count, then all keys, then all values. Example: keys 250, 500, 1000 with
            // values 1.5, 2, 3 give 3,250,500,1000,1.5,2,3. A null curve gives null.
            string[] retVal = null;

            if (curveHandle != null)
            {
                int numberOfPoints = curveHandle.Count;
                retVal = new String[(numberOfPoints * 2) + 1];
                retVal[0] = curveHandle.Count.ToString(CultureInfo.InvariantCulture);
                for (int index = 0; index < numberOfPoints; index++)
                {
                    retVal[index + 1] =
                        curveHandle.GetKey(index).ToString(CultureInfo.InvariantCulture);
                }
                for (int index = 0; index < numberOfPoints; index++)
                {
                    retVal[index + numberOfPoints + 1] =
                        curveHandle.GetByIndex(index).ToString(CultureInfo.InvariantCulture);
                }
            }
            return retVal;
        }

        private static Curve DeserializeACurve(string[] serializedData, int curveIndex)
        {
            // Reads the SerializeACurve layout starting at curveIndex, where the count sits; it
            // consumes 2n+1 fields.
            int i;

            int numberOfPoints = Convert.ToInt32(serializedData[curveIndex], CultureInfo.InvariantCulture);
            int[] keys = new int[numberOfPoints];
            for (i = 0; i < numberOfPoints; i++)
            {
                keys[i] = Convert.ToInt32(serializedData[curveIndex + i + 1], CultureInfo.InvariantCulture);
            }

            double[] values = new Double[numberOfPoints];
            for (i = 0; i < numberOfPoints; i++)
            {
                values[i] = Convert.ToDouble(serializedData[curveIndex + i + numberOfPoints + 1], CultureInfo.InvariantCulture);
            }
            Curve returnCurve = new Curve(keys);
            returnCurve.TransferValuesIn(keys, values);
            return returnCurve;
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        private static string[] SerializeADictionaryOfCurves<TEnum>(IDictionary<TEnum, Curve> dictionaryOfCurves)
        {
            // The number of (key,value) pairs should be at a minimum the number of curves in the dictionary (and would be if all the keys were found an only looked at once).
            int lengthOfAllStringData = 1;
            foreach (var curve in dictionaryOfCurves.Values)
            {
                int lengthOfCurveString = (curve.Count * 2) + 1;        // See SerializeACurve().
                lengthOfAllStringData += lengthOfCurveString;
                lengthOfAllStringData += 1;                             // For the real ear value of the curve.
            }

            string[] serializedData = new string[lengthOfAllStringData];

            // The first index contains the number of recd curves serialized (which is all of the dictionary).
            serializedData[0] = dictionaryOfCurves.Count.ToString(CultureInfo.InvariantCulture);

            // Loop through the dictionary, curve by curve, serializing each one.
            int indexOfCurve = 1;
            foreach (TEnum recdType in dictionaryOfCurves.Keys)
            {
                Curve recdCurve = dictionaryOfCurves[recdType];
                string[] curveData = SerializeACurve(recdCurve);

                serializedData[indexOfCurve] = ((int)(object)recdType).ToString(CultureInfo.InvariantCulture);
                indexOfCurve += 1;
                Array.Copy(curveData, 0, serializedData, indexOfCurve, curveData.Length);
                indexOfCurve += curveData.Length;
            }

            return serializedData;
        }

        private static int DeserializeADictionaryOfCurves<TEnum>(string[] serializedData, int startingIndex, IDictionary<TEnum, Curve> dictionaryToBuild)
        {
            // Expects a block whose first field is its total length and second the curve count;
            // entries start two fields later. Returns the length, so the caller skips the whole
            // block, or 0 when the length is 0 or the index is past the end. A duplicate key keeps
            // the later curve.
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                int recdCurvesSerialized = Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
                if (recdCurvesSerialized > 0)
                {
                    int curvesRead = Convert.ToInt32(serializedData[startingIndex + 1], CultureInfo.InvariantCulture);
                    int indexOfCurve = startingIndex + 2;
                    for (int i = 0; i < curvesRead; i++)
                    {
                        TEnum recdType = (TEnum)(object)Convert.ToInt32(serializedData[indexOfCurve], CultureInfo.InvariantCulture);
                        indexOfCurve += 1;

                        Curve recdCurve = DeserializeACurve(serializedData, indexOfCurve);
                        indexOfCurve += (Convert.ToInt32(serializedData[indexOfCurve], CultureInfo.InvariantCulture) * 2) + 1;

                        if (dictionaryToBuild.ContainsKey(recdType))
                        {
                            dictionaryToBuild[recdType] = recdCurve;
                        }
                        else
                        {
                            dictionaryToBuild.Add(recdType, recdCurve);
                        }
                    }
                    return recdCurvesSerialized;
                }
            }
            return 0;
        }

        /// <summary>
        /// Serializes the MSG curves.
        /// </summary>
        /// <param name="serializedData">The serialized data.</param>
        /// <param name="serializeForUndo">If true, serializes without the curves attached.</param>
        private void SerializeMSGCurves(ref string[] serializedData, bool serializeForUndo)
        {
            // Writes a length field, 0 by default, then, unless for undo, each non-null slot in
            // MSGCurveIdentifer order as a curve. The length counts every field after it. Example:
            // two 16-point curves add 33 fields each, so the length becomes 66.
            Array.Resize(ref serializedData, serializedData.Length + 1);
            int idxMSGSerializedPosition = serializedData.Length - 1;
            serializedData[idxMSGSerializedPosition] = "0";

            if (!serializeForUndo)
            {
                string[] serializedCurve = null;
                foreach (MSGCurveIdentifer identifier in Enum.GetValues(typeof(MSGCurveIdentifer)))
                {
                    if (m_outputCurvesMSGCached[(int)identifier] != null)
                    {
                        serializedCurve = SerializeACurve(m_outputCurvesMSGCached[(int)identifier]);
                        Array.Resize(ref serializedData, serializedData.Length + serializedCurve.Length);
                        serializedCurve.CopyTo(serializedData, serializedData.Length - serializedCurve.Length);
                    }
                }
                if (serializedCurve != null)
                {
                    serializedData[idxMSGSerializedPosition] = Convert.ToString((serializedData.Length - idxMSGSerializedPosition - 1), CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Deserializes the MSG curves.
        /// </summary>
        /// <param name="serializedData">The serialized data.</param>
        /// <param name="startingIndex">The starting index.</param>
        /// <returns>The total number of bytes read</returns>
        int DeserializeMSGCurves(string[] serializedData, int startingIndex)
        {
            // A length of 0 returns at once and leaves the cache untouched. Otherwise the cache is
            // cleared and slots are filled in MSGCurveIdentifer order while fields remain, keeping
            // only frequencies in MSGFrequencies. The length is returned so the caller skips the
            // block.
            int numberOfMSGBytes = 0;
            if (serializedData.Length > startingIndex)
            {
                numberOfMSGBytes = Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
                if (numberOfMSGBytes == 0)
                {
                    return 0;
                }
            }

            int totalBytesRead = numberOfMSGBytes; //only makes sense once we start

            ++startingIndex;

            ClearMSGCurves();
            m_areMSGCurvesDirectlyFromAid = false;

            foreach (MSGCurveIdentifer identifier in Enum.GetValues(typeof(MSGCurveIdentifer)))
            {
                if (serializedData.Length > startingIndex && numberOfMSGBytes > 0)
                {
                    int length = Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
                    m_outputCurvesMSGCached[(int)identifier] = DeserializeAnMSGCurve(serializedData, startingIndex, length, MSGFrequencies);
                    // Each curve uses 2n+1 fields, and the remaining count drops by the same
                    // amount. Example: 66 minus a 16-point curve leaves 33 for the next slot.
                    startingIndex += (length*2 + 1);
                    numberOfMSGBytes -= (length*2 + 1);//clear all bytes used
                }
            }
            MSGCurvesChanged?.Invoke(this, EventArgs.Empty);

            return totalBytesRead;
        }

        /// <summary>
        /// Deserializes the custom RECD curve.
        /// </summary>
        /// <param name="serializedData">The serialized data.</param>
        /// <param name="startingIndex">The starting index.</param>
        /// <returns>The total number of bytes used from the serialized data</returns>
        int DeserializeCustomRECDCurve(string[] serializedData, int startingIndex)
        {
            //return the total number of rec bytes consumed from the index
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                // The length counts the fields after it; the curve itself starts one field later.
                int recCurveBytes = Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
                if (recCurveBytes> 0)
                {
                    //reference the lengthbyte, the custom curves, were never many to start with.
                    CustomRECD.SetCustomCurve(DeserializeACurve(serializedData, startingIndex + 1));
                    return recCurveBytes;
                }
            }
            return 0;
        }

        /// <summary>
        /// Deserializes the custom REUG curve.
        /// </summary>
        /// <param name="serializedData">The serialized data.</param>
        /// <param name="startingIndex">The starting index.</param>
        /// <returns>The total number of bytes used from the serialized data</returns>
        int DeserializeCustomREUGCurve(string[] serializedData, int startingIndex)
        {
            //return the total number of rec bytes consumed from the index
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                // Same layout as the custom RECD block, applied to CustomREUG.
                int reugCurveBytes = Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
                if (reugCurveBytes > 0)
                {
                    //reference the lengthbyte, the custom curves, were never many to start with.
                    CustomREUG.SetCustomCurve(DeserializeACurve(serializedData, startingIndex + 1));
                    return reugCurveBytes;
                }
            }
            return 0;
        }
        /// <summary>
        /// Deserializes the custom REUG curve for auto REM
        /// </summary>
        /// <param name="serializedData">The serialized data.</param>
        /// <param name="startingIndex">The starting index.</param>
        /// <returns>The total number of bytes used from the serialized data</returns>
        int DeserializeCustomREUGForAutoREMCurve(string[] serializedData, int startingIndex)
        {
            //return the total number of rec bytes consumed from the index
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                // Same layout, applied to the auto REM custom REUG curve.
                int reugCurveBytes = Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
                if (reugCurveBytes > 0)
                {
                    //reference the lengthbyte, the custom curves, were never many to start with.
                    CustomREUGCurveForAutoREM.SetCustomCurve(DeserializeACurve(serializedData, startingIndex + 1));
                    return reugCurveBytes;
                }
            }
            return 0;
        }

        private void SerializeCustomRECDCurve(ref string[] serializedData, bool serializingFromUndo)
        {
            // Writes 0 and stops unless the fitting formula is RIE_2cc and a display curve exists.
            // Outside undo, the Average type writes an empty curve. It serializes as a single 0
            // and sets the length to 1, and on reading that installs an empty custom curve.
            Array.Resize(ref serializedData, serializedData.Length + 1);
            int idxRecCurveBytePosition = serializedData.Length - 1;
            serializedData[idxRecCurveBytePosition] = "0";

            if (((IFittingMdaV1)m_parentInstrument.FittingMDA).FittingFormula != FittingFormula.RIE_2cc)
            {
                return;//this is a moot point, no custom curves anywhere else
            }

            if (CustomRECD.CustomDisplayCurve == null)
            {
                return;//easy safety check in case it went away
            }
            Curve customRECDCurve = serializingFromUndo || CurrentRECDType != Recd_Type.Average ? CustomRECD.CustomDisplayCurve : new Curve();
            string[] serializedCurve = SerializeACurve(customRECDCurve);

            Array.Resize(ref serializedData, serializedData.Length + serializedCurve.Length);
            serializedCurve.CopyTo(serializedData, serializedData.Length - serializedCurve.Length);
            if (serializedCurve.Length != 0)
            {
                //delay assignment till complete to override default value
                serializedData[idxRecCurveBytePosition] = serializedCurve.Length.ToString(CultureInfo.InvariantCulture);
            }
        }

        private void SerializeCustomREUGCurve(ref string[] serializedData, bool serializingFromUndo)
        {
            // Same as the RECD block but without the fitting formula check.
            Array.Resize(ref serializedData, serializedData.Length + 1);
            int idxRecCurveBytePosition = serializedData.Length - 1;
            serializedData[idxRecCurveBytePosition] = "0";

            
            if (CustomREUG.CustomDisplayCurve == null)
            {
                return;//easy safety check in case it went away
            }
            Curve customREUGCurve = serializingFromUndo || CurrentREUGType != Reug_Type.Average ? CustomREUG.CustomDisplayCurve : new Curve();
            string[] serializedCurve = SerializeACurve(customREUGCurve);

            Array.Resize(ref serializedData, serializedData.Length + serializedCurve.Length);
            serializedCurve.CopyTo(serializedData, serializedData.Length - serializedCurve.Length);
            if (serializedCurve.Length != 0)
            {
                //delay assignment till complete to override default value
                serializedData[idxRecCurveBytePosition] = serializedCurve.Length.ToString(CultureInfo.InvariantCulture);
            }
        }

        private void SerializeCustomREUGForAutoREMCurve(ref string[] serializedData, bool serializingFromUndo)
        {
            // A curve is written only for undo or when the REUG type is AutoREM; otherwise an
            // empty curve is written.
            Array.Resize(ref serializedData, serializedData.Length + 1);
            int idxRecCurveBytePosition = serializedData.Length - 1;
            serializedData[idxRecCurveBytePosition] = "0";

            if (CustomREUGCurveForAutoREM.CustomDisplayCurve == null)
            {
                return;//easy safety check in case it went away
            }

            Curve customREUGCurveForAutoREM = serializingFromUndo || CurrentREUGType == Reug_Type.AutoREM ? CustomREUGCurveForAutoREM.CustomDisplayCurve : new Curve();
            string[] serializedCurve = SerializeACurve(customREUGCurveForAutoREM);

            Array.Resize(ref serializedData, serializedData.Length + serializedCurve.Length);
            serializedCurve.CopyTo(serializedData, serializedData.Length - serializedCurve.Length);
            if (serializedCurve.Length != 0)
            {
                //delay assignment till complete to override default value
                serializedData[idxRecCurveBytePosition] = serializedCurve.Length.ToString(CultureInfo.InvariantCulture);
            }
        }

        private void SerializenHLThresholdCurve(ref string[] serializedData)
        {
            // Written only for RIE_2cc in nHL mode, and it stores
            // Corrections.NHLToEHLConversionData.Value rather than the nHLToeHLConversionCurve
            // property.
            Array.Resize(ref serializedData, serializedData.Length + 1);
            int idxRecCurveBytePosition = serializedData.Length - 1;
            serializedData[idxRecCurveBytePosition] = "0";

            if (((IFittingMdaV1)m_parentInstrument.FittingMDA).FittingFormula != FittingFormula.RIE_2cc)
            {
                return;//this is a moot point, no custom curves anywhere else
            }

            // This only serializes the internal value, not the display value, which might
            // appear a little confusing to someone who sets a new nHLtoeHLConversionCurve &
            // serializes the model, gets the original serialization (because the sequencer
            // has not been updated with the new value) and then deserializes that
            // serialization.
            if (nHLtoeHL != ABR_nHL_eHL.nHL)
            {
                return;//only will serialize in this corner case...
            }
            string[] serializedCurve = SerializeACurve(Corrections.NHLToEHLConversionData.Value);

            Array.Resize(ref serializedData, serializedData.Length + serializedCurve.Length);
            serializedCurve.CopyTo(serializedData, serializedData.Length - serializedCurve.Length);
            if (serializedCurve.Length != 0)
            {
                //delay assignment till complete to override default value
                serializedData[idxRecCurveBytePosition] = serializedCurve.Length.ToString(CultureInfo.InvariantCulture);
            }
        }

        private static int DeserializenHLThresholdCurve(string[] serializedData, int startingIndex)
        {
            //return the total number of rec bytes consumed from the index
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                int totalBytes = Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
                if (totalBytes > 0)
                {
                    return totalBytes;
                }
            }
            return 0;
        }

        private void SerializeRECDMeasuredCurve(ref string[] serializedData)
        {
            // Written only when a raw curve is held and the adapter still reports RECD data
            // available; the raw curve is stored, not the derived one.
            Array.Resize(ref serializedData, serializedData.Length + 1);
            int idxRecCurveBytePosition = serializedData.Length - 1;
            serializedData[idxRecCurveBytePosition] = "0";

            string[] serializedCurve = null;
            if (m_measuredRawRECDFromAid != null && IsRECDMeasuredCurveDataAvailable())
            {
                serializedCurve = SerializeACurve(m_measuredRawRECDFromAid);
                Array.Resize(ref serializedData, serializedData.Length + serializedCurve.Length);
                serializedCurve.CopyTo(serializedData, serializedData.Length - serializedCurve.Length);
            }
            if (serializedCurve != null && serializedCurve.Length != 0)
            {
                //delay assignment till complete to override default value
                serializedData[idxRecCurveBytePosition] = serializedCurve.Length.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Deserializes an MSG curve.
        /// </summary>
        private static Curve DeserializeAnMSGCurve(string[] serializedData, int curveIndex, int curveCount, int[] msgFrequencies)
        {
            // With no frequency list every point is kept. Otherwise points at frequencies outside
            // the list are dropped, while the reader still consumes all fields. Example: keys 200,
            // 250, 500 against a list with 200 and 500 but not 250 keep 200 and 500.
            Curve returnCurve = msgFrequencies == null || curveCount == 0
                                    ? new Curve(curveCount)
                                    : new Curve(msgFrequencies.Length);
            for (int index = 0; index < curveCount; index++)
            {
                int frequency = Convert.ToInt32(serializedData[curveIndex + index + 1], CultureInfo.InvariantCulture);

                if (msgFrequencies is null)
                {
                    //old school
                    double value = Convert.ToDouble(serializedData[curveIndex + index + curveCount + 1], CultureInfo.InvariantCulture);
                    returnCurve.Add(frequency, value);
                }
                else if (msgFrequencies.Contains(frequency))
                {
                    double value = Convert.ToDouble(serializedData[curveIndex + index + curveCount + 1], CultureInfo.InvariantCulture);
                    returnCurve.Add(frequency, value);
                }
            }

            return returnCurve;
        }

        private int DeserializeRECDMeasuredCurve(string[] serializedData, int startingIndex)
        {
            //return the total number of rec bytes consumed from the index
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                int recCurveBytes = Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
                if (recCurveBytes > 0)
                {
                    Curve curveToPush = DeserializeACurve(serializedData, startingIndex + 1);
                    PushRECDMeasuredCurveIntoEngineering(curveToPush);
                    LoadRECDMeasuredCurveFromEngineering();
                    return recCurveBytes;
                }
            }

            if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.HasRECD))
            {
                ModelAdapter.ClearRECDAvailableFlag();
            }

            return 0;
        }

        private void DeserializeRECDMeasuredCurve(ModelStateForGPBSerialization serializedData)
        {
            // GPB counterpart with the same push-and-reload or clear behavior.
            if (serializedData.RECDMeasuredCurve != null)
            {
                Curve curveToPush = serializedData.RECDMeasuredCurve;
                PushRECDMeasuredCurveIntoEngineering(curveToPush);
                LoadRECDMeasuredCurveFromEngineering();
            }

            else if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.HasRECD))
            {
                ModelAdapter.ClearRECDAvailableFlag();
            }
        }

        private void SerializeAdvancedRealEarResponseCurves(ref string[] serializedData)
        {
            // Writes a length field, then a dictionary block keyed by each response's input level
            // as an int, using model levels rather than memory-aware ones. When the
            // RealEarMeasurement block is not valid, cylinder devices write the
            // NotReadyToSerialize marker with length 1 and others write just 0.
            List<string> dataAVL = new List<string>(serializedData);
            dataAVL.AddRange(new[] { "0" });

            int idxDataLengthSerializedPosition = dataAVL.Count - 1;

            List<string> serializedCurve = null;

            if (((AudiologyInstrumentBase)m_parentInstrument).IsMemoryBlockValidToSerialize(SerializationMemoryBlock.RealEarMeasurement))
            {
                if (m_advancedRealEarResponses != null)
                {
                    Dictionary<int, Curve> intBasedKeyCurves = new Dictionary<int, Curve>();
                    foreach (var response in m_advancedRealEarResponses)
                    {
                        // The indexer is used, so two InputLevel keys that map to the same level
                        // keep only the later curve.
                        intBasedKeyCurves[GetInputLevelFromEnum(response.Key)] = response.Value;
                    }
                    serializedCurve = new List<string>(SerializeADictionaryOfCurves(intBasedKeyCurves));
                }
            }
            else if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.IHIF_ARECylinder))
            {
                serializedCurve = new List<string> { NotReadyToSerialize };
            }

            if (serializedCurve != null)
            {
                dataAVL.AddRange(serializedCurve);
                dataAVL[idxDataLengthSerializedPosition] = serializedCurve.Count.ToString(CultureInfo.InvariantCulture);
            }

            serializedData = dataAVL.ToArray();
        }

        private int DeserializeAdvancedRealEarResponseCurves(string[] serializedData, int startingIndex)
        {
            // Each int key is mapped back through Corrections.DetermineInputLevel, and the result
            // is stored through the data manager and reloaded into the model.
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                int lengthOfData = Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
                if (lengthOfData > 0)
                {
                    if (lengthOfData == 1 && serializedData[(startingIndex + 1)] == NotReadyToSerialize)
                    {
                        return lengthOfData;
                    }

                    Dictionary<int, Curve> buildingDictionary = new Dictionary<int, Curve>();
                    lengthOfData = DeserializeADictionaryOfCurves(serializedData, startingIndex, buildingDictionary);

                    Dictionary<InputLevel, Curve> areResponses = new Dictionary<InputLevel, Curve>();
                    foreach (var response in buildingDictionary)
                    {
                        InputLevel inputLevel = Corrections.DetermineInputLevel(response.Key);
                        areResponses[inputLevel] = response.Value;
                    }
                    StoreAndReloadAREResponses(areResponses);

                    return lengthOfData;
                }
            }
            return 0;
        }

        private void DeserializeAdvancedRealEarResponseCurves(ModelStateForGPBSerialization serializedData)
        {
            // Ignored when the state carries no responses.
            if ((serializedData != null) && (serializedData.AREResponseCurves != null && serializedData.AREResponseCurves.Count > 0))
            {
                StoreAndReloadAREResponses(serializedData.AREResponseCurves);
            }
        }

        private void StoreAndReloadAREResponses(Dictionary<InputLevel, Curve> areResponseCurves)
        {
            // Pushes the responses into the ARE data manager and reloads them with
            // useModelInputLevels false, replacing the stored responses and firing the change
            // event.
            var deserializeResponseCurveTrackers = new DeserializeResponseCurveTrackers();
            ModelAdapter.PushAdvancedRealEarResponsesIntoAREDataManager(areResponseCurves, deserializeResponseCurveTrackers.StoreResponses);
            LoadAdvancedRealEarResponsesFromAREDataManager(false, deserializeResponseCurveTrackers.LoadResponses);
            DeserializeResponseCurveTrackers = deserializeResponseCurveTrackers;
        }

        private void SerializeAdvancedRealEarModelErrorCurve(ref string[] serializedData)
        {
            // Layout is a length field followed by a curve block; with an invalid memory block it
            // follows the same NotReadyToSerialize rule as the responses.
            List<string> dataAVL = new List<string>(serializedData);
            dataAVL.AddRange(new[] { "0" });

            int idxDataLengthSerializedPosition = dataAVL.Count - 1;

            List<string> serializedCurve = null;

            if (((AudiologyInstrumentBase)m_parentInstrument).IsMemoryBlockValidToSerialize(SerializationMemoryBlock.RealEarMeasurement))
            {
                if (m_advancedRealEarModelError != null &&
                     ((AudiologyInstrumentBase)m_parentInstrument).IsMemoryBlockValidToSerialize(SerializationMemoryBlock.RealEarMeasurement))
                {
                    serializedCurve = new List<string>(SerializeACurve(m_advancedRealEarModelError));
                }
            }
            else if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.IHIF_ARECylinder))
            {
                serializedCurve = new List<string> { NotReadyToSerialize };
            }

            if (serializedCurve != null && serializedCurve.Count > 0)
            {
                dataAVL.AddRange(serializedCurve);
                dataAVL[idxDataLengthSerializedPosition] = serializedCurve.Count.ToString(CultureInfo.InvariantCulture);
            }

            serializedData = dataAVL.ToArray();
        }
        private void SerializeAutoRealEarModelErrorCurve(ref string[] serializedData)
        {
            // No memory-block check and no NotReadyToSerialize marker here; a null error writes
            // just 0.
            List<string> dataAVL = new List<string>(serializedData);
            dataAVL.AddRange(new[] { "0" });

            int idxDataLengthSerializedPosition = dataAVL.Count - 1;

            List<string> serializedCurve = null;

            if (m_autoRealEarModelError != null)
            {
                    serializedCurve = new List<string>(SerializeACurve(m_autoRealEarModelError));
            }

            if (serializedCurve != null && serializedCurve.Count > 0)
            {
                dataAVL.AddRange(serializedCurve);
                dataAVL[idxDataLengthSerializedPosition] = serializedCurve.Count.ToString(CultureInfo.InvariantCulture);
            }

            serializedData = dataAVL.ToArray();
        }
        private void DeserializeAdvancedRealEarModelErrorCurve(ModelStateForGPBSerialization serializedData)
        {
            // Does nothing unless AREReadyToSerialize is set. A null curve clears all ARE data on
            // cylinder devices.
            if (!serializedData.AREReadyToSerialize)
            {
                return;
            }
            Curve deserializedCurve = serializedData.AREModelErrorCurve;
            if (deserializedCurve != null)
            {
                StoreAREModelErrorCurve(deserializedCurve);
            }
            else if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.IHIF_ARECylinder))
            {
                ClearAdvancedRealEarData();
            }
        }

        private int DeserializeAdvancedRealEarModelErrorCurve(string[] serializedData, int startingIndex)
        {
            // A length of 0 clears all ARE data on cylinder devices and commits, including
            // responses just loaded from the previous block.
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                int lengthOfData = Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
                if (lengthOfData > 0)
                {
                    if (lengthOfData == 1 && serializedData[(startingIndex + 1)] == NotReadyToSerialize)
                    {
                        return lengthOfData;
                    }

                    ++startingIndex;
                    Curve deserializedCurve = DeserializeACurve(serializedData, startingIndex);
                    StoreAREModelErrorCurve(deserializedCurve);

                    return lengthOfData;
                }
                else if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.IHIF_ARECylinder))
                {
                    ClearAdvancedRealEarData();
                }
            }
            return 0;
        }
        private int DeserializeAutoRealEarModelErrorCurve(string[] serializedData, int startingIndex)
        {
            // Same layout as the ARE error block, but the curve goes straight to
            // SetAutoRealEarModelError.
            if (serializedData != null && serializedData.Length > startingIndex)
            {
                int lengthOfData = Convert.ToInt32(serializedData[startingIndex], CultureInfo.InvariantCulture);
                if (lengthOfData > 0)
                {
                    if (lengthOfData == 1 && serializedData[(startingIndex + 1)] == NotReadyToSerialize)
                    {
                        return lengthOfData;
                    }

                    ++startingIndex;
                    SetAutoRealEarModelError(DeserializeACurve(serializedData, startingIndex));

                    return lengthOfData;
                }
            }
            return 0;
        }

        private void StoreAREModelErrorCurve(Curve deserializedCurve)
        {
            // After the error is stored and reloaded, the current responses are pushed and
            // reloaded again.
            var deserializeErrorCurveTrackers = new DeserializeErrorCurveTrackers();
            ModelAdapter.PushAdvancedRealEarModelErrorIntoAREDataManager(deserializedCurve, deserializeErrorCurveTrackers.StoreError);
            LoadAdvancedRealEarModelErrorFromAREDataManager(deserializeErrorCurveTrackers.LoadError);
            DeserializeErrorCurveTrackers = deserializeErrorCurveTrackers;
            if (m_advancedRealEarResponses != null)
            {
                StoreAndReloadAREResponses(m_advancedRealEarResponses);
            }
        }

        #region Audiometer related code
        // Used by the Audiometer.

        public double ConvertHearingLossToTwoCCSPL(int frequency, double hearingLoss)
        {
            // Converts hearing loss to insert-earphone SPL, then subtracts the real-ear-to-2cc
            // transform at that frequency for the instrument's style.
            double transducerValue = AudiometerHearingLossToSoundPressureLevelConverter.FromHearingLossToSoundPressureLevelForInsertEarphones(frequency, hearingLoss);
            Curve realEarAndEARTANESPL = GetAudiometerTransformFromRealEarToTwoCC(m_parentInstrument.Definition.AudiologyInstrumentConfig.Style, new[] { frequency });
            return transducerValue - realEarAndEARTANESPL.Values.First();
        }

        /// <summary>
        /// Converts a 2CC-SPL calibrated curve to a Real Ear curve.
        /// </summary>
        public Curve ConvertTwoCCSPLToRealEarSplForAudiometer(Curve inputTwoCcSpl, int[] outputDefinition)
        {
            // Spectrally converts to the outputDefinition frequencies, then adds the transform.
            return
                Curve.SpectralConvert(inputTwoCcSpl, outputDefinition, ExtensionMethod.Model)
                .AddCurve(GetAudiometerTransformFromRealEarToTwoCC(m_parentInstrument.Definition.AudiologyInstrumentConfig.Style, outputDefinition));
        }

        /// <summary>
        /// Gets the transform from RealEar to 2CC for the audiometer.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <param name="outputDefinition">The output definition.</param>
        private Curve GetAudiometerTransformFromRealEarToTwoCC(Definition.Style style, int[] outputDefinition)
        {
            // BTE: the sum of the insert RECD, vent-out, IDC, insert-to-mold and HA1-to-HA2 curves
            // at outputDefinition. Other shells: insert RECD, vent-out and IDC.
            CurveData data = new CurveData();
            AudiologyMetadata metadata = GetAudiologyMetadata();

            if (style.StyleToShellCode() == ShellCode.BTE)
            {
                Curve recd = data.GetRECDInsertCurve(metadata, outputDefinition);
                Curve __3ccTO250ccCorrection = data.GetInsertToMoldConstantCurve(metadata, outputDefinition);
                Curve idcCurve = data.GetIDCCurve(metadata, outputDefinition);
                Curve ventOutData = data.GetVentOutCurve(metadata, outputDefinition);
                Curve __250ccTo2ccTubeCurveCorrection = data.GetTube(metadata, outputDefinition);
                Curve ha1ToHA2 = data.GetHA1ToHA2Correction(metadata, outputDefinition);
                return recd.AddCurve(ventOutData).AddCurve(idcCurve).AddCurve(__3ccTO250ccCorrection).AddCurve(ha1ToHA2);
            }

            Curve realEarBtePrime = data.GetRECDInsertCurve(metadata, outputDefinition);
            Curve ventOutDataPrime = data.GetVentOutCurve(metadata, outputDefinition);
            Curve idcCurvePrime = data.GetIDCCurve(metadata, outputDefinition);
            return realEarBtePrime.AddCurve(ventOutDataPrime).AddCurve(idcCurvePrime);
        }

        #endregion Audiometer related code

        // ReSharper disable once EventNeverSubscribedTo.Global
        public event EventHandler Deserialized;

        #region Dispose
        public void Dispose()
        {
            // Runs once: a nested call during disposal returns, and _disposed is set at the end.
            // Only MDA events recorded as subscribed are unsubscribed, five event delegates are
            // cleared, and the adapter is detached and disposed. The MDA is reached through the
            // parent instrument.
            if(!_disposed)
            {
                if(_disposeInProgress)
                {
                    return;
                }

                _disposeInProgress = true;

                IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                if(mda != null)
                {
                    if (m_subscribedToUseMeasuredRECDChangedEvent)
                    {
                        mda.UseMeasuredRECDChanged -= FittingMda_UseMeasuredRECDChanged;
                    }

                    if (m_subscribedToUseAdvancedRealEarModelErrorChangedEvent)
                    {
                        mda.UseAdvancedRealEarModelErrorChanged -= FittingMda_UseAdvancedRealEarModelErrorChanged;
                    }

                    if (m_subscribedToAcousticPlumbingItemChangedEvent)
                    {
                        mda.AcousticPlumbingItemChanged -= FittingMda_AcousticPlumbingItemChanged;
                    }
                }

                ModelChanged            = null;
                AcousticPlumbingItemChanged = null;
                OpenEarChanged          = null;
                MSGCurvesChanged        = null;
                CouplerChanged          = null;

                if (m_modelAdapter != null)
                {
                    m_modelAdapter.ModelChanged -= m_modelAdapter_ModelChanged;
                    m_modelAdapter.Dispose();
                    m_modelAdapter = null;
                }

                _disposed = true;
            }
        }
        #endregion Dispose

        private IAcousticOption _acousticOption;
        private IList<IAcousticOption> _allAvailableAcousticOptionsWithVent;
        private IList<IAcousticOption> _availableAcousticOptionsWithVent;

        public IAcousticOption AcousticOptionWithVent
        {
            get
            {
                // On first read, devices with vented options initialize the modeling vent unless a
                // firmware upgrade or factory reset is under way; the result may still be null.
                if (_acousticOption == null && m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.DeviceHasAcousticOptionsWithVent))
                {
                    IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
                    if (!mda.HAFirmwareUpgradeInProgress && !m_parentInstrument.NotProcessedDueToFactoryReset)
                    {
                        // Do not want to call this method again unless we know Acoustic Options is the value we need.
                        InitializeModelingVent();
                    }
                }

                return _acousticOption;
            }

            set
            {
                // A different instance is applied first, and the model notification follows.
                if (ReferenceEquals(value, _acousticOption) == false)
                {
                    this.SetAcousticOption(value);
                    GlobalInputHasChanged();
                }
            }
        }

        /// <summary>
        /// Queries whether the AcousticOptionWithVent property has been initialized.
        ///
        /// This is an alternative to examining whether the property is null. Merely examining the acoustic option with vent could have the effect of
        /// initializing said option when you merely wish to determine the validity of the behind-the-scenes values. 
        /// </summary>
        public bool IsAcousticOptionWithVentInitialized
        {
            get { return _acousticOption != null; }
        }

        private void SynchronizeAcousticPlumbingItemWithAcousticOptionWithVent(IAcousticOption ao)
        {
            // An option without a plumbing item leaves the current item in place.
            if (ao.AcousticPlumbingItem != null)
            {

                SetAcousticPlumbingItem(ao.AcousticPlumbingItem);
            }
        }

        private void SetAcousticOption(IAcousticOption value)
        {
            // Applies an option and everything that depends on it, in this order: save the
            // self-diagnostic level, store the option, push receiver, vent, earpiece and earbud to
            // the MDA and config, AdjustLFROForOpenClosedFitting, open/occluded change, fit type,
            // plumbing item sync, recommendation, microphone shaping, restore the level, event.
            // Options outside the current available list are ignored without error.
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            if (!AvailableAcousticOptionsWithVent.Contains(value))
            {
                // Conservative stance here - we are less confident that the acoustic options available per the frequency set cache are correct during ARE.
                bool found = this.AllAvailableAcousticOptionsWithVent.Contains(value);
                return;
            }

            // We should preserve the self-diagnostic level (if supported) across changes to acoustic options, since this is independent of
            // the # of acoustic spheres, and is tested post-fit.
            double? priorSelfDiagNoiseLevel = null;
            // Saved here and restored at the end, since the steps in between can change it.
            if(IAudiologyInstrumentExtensions.HasAny(m_parentInstrument, Definition.AudiologyFeature.ToneGenerationTurned, Definition.AudiologyFeature.SelfDiagnostics))
            {
                priorSelfDiagNoiseLevel = m_modelAdapter.GetAcousticSelfDiagStimuliLevel();
            }
                
            IFittingMdaV1 mda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
            IFittingMdaV6 mdaV6 = m_parentInstrument.FittingMDA as IFittingMdaV6;

            IAcousticOption priorValue = _acousticOption;
            this._acousticOption = value;

            if (priorValue == null || priorValue.RICReceiverTypeEnum != _acousticOption.RICReceiverTypeEnum)
            {
                AudiologyInstrumentConfig config = m_parentInstrument.Definition.AudiologyInstrumentConfig;
                bool isCustomReceiver = _acousticOption.RICReceiverTypeEnum == RICReceiverTypeEnum.CustomHeartRateReceiver;
                // CustomHeartRate is written to the MDA and config as Wired; on V6 MDAs the
                // custom-heart-rate flag records the difference.
                mda.RICReceiverType = isCustomReceiver
                                        ? RICReceiverTypeEnum.Wired
                                        : _acousticOption.RICReceiverTypeEnum;
                config.RICReceiverType = isCustomReceiver
                                             ? RICReceiverTypeEnum.Wired
                                             : _acousticOption.RICReceiverTypeEnum;
                if (mdaV6 != null)
                {
                    mdaV6.IsCustomHeartRateReceiver = isCustomReceiver;
                    config.IsCustomHeartRateReceiver = isCustomReceiver;
                }

                m_parentInstrument.Definition.SetAudiologyInstrumentConfig(config);
            }

            mda.VentID = (int)_acousticOption.Vent;
            if (mdaV6 != null)
            {
                // A CustomHR earpiece is stored as Custom; the receiver flag above keeps the
                // distinction.
                mdaV6.EarpieceType = _acousticOption.EarpieceType == EarpieceType.CustomHR?EarpieceType.Custom : _acousticOption.EarpieceType;
                mdaV6.EarbudType = _acousticOption.EarbudType;
            }

            // While the lack-of-audiogram flag is still set from construction, the MDA vent is not
            // marked as VentSetByInspire.
            if (!PreserveVentFlag && !PreserveVentFlagDueToLackOfAudiogram)
            {
                mda.VentSetByInspire = true;
            }

            m_modelAdapter.AdjustLFROForOpenClosedFitting(VentIsOccluded(_acousticOption));

            // Determine current state of ear.
            AcousticPlumbingItem oldApi = priorValue?.AcousticPlumbingItem;

            bool oldValueIsOccluded = true;
            // With no prior option, the current OpenEar state supplies the old occlusion.
            if (priorValue == null)
            {
                oldValueIsOccluded = !OpenEar;
            }
            else
            {
                oldValueIsOccluded = VentIsOccluded(priorValue);
            }

            // Update open ear direct path correction
            ChangeThingsAffectedByOpenEar(oldApi, oldValueIsOccluded, VentIsOccluded(_acousticOption));

            m_modelAdapter.SetFitTypeParameter(VentIsOccluded(_acousticOption));

            // May change the plumbing item. SetAcousticPlumbingItem returns at once for the same
            // Id.
            SynchronizeAcousticPlumbingItemWithAcousticOptionWithVent(_acousticOption);

            ReevaluateAcousticOptionRecommendation();

            m_parentInstrument.RefreshMicrophoneFrequencyShapingCurve();

            if (priorSelfDiagNoiseLevel.HasValue)
            {
                m_modelAdapter.SetAcousticSelfDiagStimuliLevel(priorSelfDiagNoiseLevel.Value);
            }
            // The event is skipped during the suppressed MDA restore.
            if (!m_suppressLevelUpdatesDuringAcousticPlumbingItemChange)
            {
                this.OnAcousticOptionWithVentItemChanged();
            }
        }

        private void OnAcousticOptionWithVentItemChanged()
        {
            this.AcousticOptionWithVentItemChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ResetBaselineLevelsAndReapplyOpenEar()
        {
            // Forgets OpenEar and all baselines. Then, for devices with an initialized vented
            // option, the open-ear change is reapplied, which captures new baselines from current
            // levels. Other devices only get the reset.
            m_openEar = null;
            _guard_baselineSelfDiagStimuliLevel = double.NaN;
            _guard_baselineAcousticNoiseGeneratorLevel = double.NaN;
            _guard_baselineIsOccluded = null;

            bool deviceHasAcoustics = m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.DeviceHasAcousticOptionsWithVent);
            if (!deviceHasAcoustics)
            {
                return;
            }
            
            if (!this.IsAcousticOptionWithVentInitialized)
            {
                return;
            }

            ChangeThingsAffectedByOpenEar(this.AcousticPlumbingItem, !OpenEar, VentIsOccluded(this.AcousticOptionWithVent));
        }

        public bool VentIsOccluded(IAcousticOption option)
        {
            // Occluded means the option is not open; a null option throws.
            if (option == null)
            {
                throw new ArgumentNullException("option");
            }

            return option.IsOpen == false;
        }

        public bool VentIsOccluded()
        {
            // Reads the property, which can trigger lazy vent initialization and may still throw
            // on null.
            return VentIsOccluded(this.AcousticOptionWithVent);
        }

        public IList<IAcousticOption> AvailableAcousticOptionsWithVent
        {
            get
            {
                // Validates the cache first, then keeps only options whose engineering instrument
                // id matches the cached id.
                EnsureValidCache();
                if (_availableAcousticOptionsWithVent == null)
                {
                    this._availableAcousticOptionsWithVent = (from o in this.AllAvailableAcousticOptionsWithVent
                                                              where o.EngineeringInstrumentId == this._cacheEiId
                                                              select o).ToList();
                }
                return this._availableAcousticOptionsWithVent;
            }
        }

        private void EnsureValidCache()
        {
            // Compares the cached engineering instrument id with the adapter's. On a change it
            // drops the option and item caches and rebuilds the categories, which reloads items
            // and records the new id. The full option list and the selected option are dropped as
            // well when no option in that list belongs to the new id.
            var cachedEiId = _cacheEiId;
            var currentEiId = m_modelAdapter.GetEngineeringInstrumentId();
            if (cachedEiId != currentEiId)
            {
                _availableAcousticOptionsWithVent = null;
                m_acousticPlumbingItems = null;
                m_acousticPlumbingCategories = new AcousticPlumbingCategories(this.AvailableAcousticPlumbingItems.ToArray()); // APCategories cache on API, just load it.

                if (_allAvailableAcousticOptionsWithVent != null)
                {
                    // If this is true, then we are mistakenly using the cache!
                    if (_allAvailableAcousticOptionsWithVent.All(o => o.EngineeringInstrumentId != currentEiId))
                    {
                        _allAvailableAcousticOptionsWithVent = null;
                        this._acousticOption = null;
                    }
                }
            }
        }

        /// <summary>
        /// Loaded from the adapter on first use and kept until EnsureValidCache drops it.
        /// </summary>
        public IList<IAcousticOption> AllAvailableAcousticOptionsWithVent { get { return _allAvailableAcousticOptionsWithVent ?? (_allAvailableAcousticOptionsWithVent = this.m_modelAdapter.GetAvailableAcousticOptions()); } }

        public List<ModelingVent> GetAvailableVentsForOtherReceiver(Matrix matrix)
        {
            // Derives the engineering instrument id for this configuration with the given matrix's
            // output, gain and slope, and asks the adapter for that instrument's vents. Devices
            // without vented options get an empty list.
            List<ModelingVent> vents = new List<ModelingVent>();
            if (m_parentInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.DeviceHasAcousticOptionsWithVent))
            {
                AudiologyInstrumentConfig config = m_parentInstrument.Definition.AudiologyInstrumentConfig;
                var factory = new AudiologyDataFactory();
                var audiologyData = (IAudiologyAdapterData)factory.Create("IAudiologyAdapterData");
                var ei = audiologyData.AudiologyConfigToEngineeringInstrumentID(
                    config.ProductFamilyID,
                    config.StyleID,
                    matrix.Output,
                    matrix.Gain,
                    matrix.Slope,
                    config.DesignGroupID,
                    config.CircuitFeaturePackageID);
                Console.WriteLine("Matrix = {0}, EI = {1}", matrix, ei);
                vents = m_modelAdapter.GetAvailableVentsForARelatedInstrument(ei);
            }

            return vents;
        }

        #region Acoustics Recommendation
        /// <summary>
        /// Set only by the recommendation re-evaluation methods.
        /// </summary>
        public IAcousticOptionRecommendation RecommendedAcousticOption { get; private set; }

        #endregion Acoustics Recommendation

        /// <summary>
        /// Gets or sets PrintMode.
        /// </summary>
        public PrintMode PrintMode { get; set; }
    }
}

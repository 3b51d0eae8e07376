/*
 * Per-side adapter between the fitting model and the graph views. It keeps a controller and a
 * side, and most members resolve through FittingState (Controller.Model), then AssociatedContext
 * (the valid SideContext for Side), then that context's fitting instrument. Subclasses supply the
 * axis labels, the memory index, the directional flag, auto-centering and several
 * visibility-manager factories. Auto-center results land in _centeredYAxisMin and
 * _centeredYAxisMax and are read back through CenteredYAxisMin and CenteredYAxisMax, so a
 * CalculateAutoCenter call must come before those reads. PropertyChanged lets subclasses tell
 * bindings when derived values change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using System.ComponentModel;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Inspire.Main.RealTimeCapture;

namespace Zenrovio.Inspire.Main
{
    public abstract class GraphingDataBase : IGraphingData, INotifyPropertyChanged
    {

        /// <summary>
        /// Set by the constructor and also writable through Side; every context lookup below is
        /// keyed off this value.
        /// </summary>
        private Side _Side;

        private InspireFittingController _controller;

        /// <summary>
        /// Event args of the binaural data change in progress, if any; while it is null, deferred
        /// actions handed to AddDeferredActionToBinauralFittingDataChangedEvent are dropped.
        /// </summary>
        protected FittingDataManager.BinauralFittingDataChangedEventArgs activeBinauralFittingDataChangedEventArgs;

        protected bool _modelCurvesWereNull;

        /// <summary>
        /// See <see cref="CenteredYAxisMax"/>.
        /// </summary>
        protected int _centeredYAxisMin;

        /// <summary>
        /// Written only by the auto-center methods; stays 0, as does _centeredYAxisMin, until one
        /// of them has run.
        /// </summary>
        protected int _centeredYAxisMax;
        
        /// <summary>
        /// Upon completion of a call to <see cref="CalculateAutoCenter"/>, this
        /// property will contain the max value necessary to display the auto-centering
        /// that has just been calculated.
        /// </summary>
        public int CenteredYAxisMax
        {
            get { return _centeredYAxisMax; }
        }

        /// <summary>
        /// Lower Y bound paired with CenteredYAxisMax and filled by the same auto-center calls.
        /// </summary>
        public int CenteredYAxisMin
        {
            get { return _centeredYAxisMin; }
        }


        /// <summary>
        /// Side to manage data for. Passed in as a constructor argument; should NOT
        /// be changed.
        /// </summary>
        public Side Side
        {
            get { return _Side; }
            set { _Side = value; }
        }


        /// <summary>
        /// Queues the function on the captured event args so it runs once all handlers of that
        /// binaural change have finished; with no active event the function is silently not run and
        /// no error is raised.
        /// </summary>
        public void AddDeferredActionToBinauralFittingDataChangedEvent(FittingDataManager.BinauralFittingDataChangedEventArgs.DeferredFunction function)
        {
            if (activeBinauralFittingDataChangedEventArgs != null)
            {
                activeBinauralFittingDataChangedEventArgs.RunAfterAllEventHandlers(function);
            }
        }


        /// <summary>
        /// Reaches the instrument through Controller.Model and Side directly rather than through
        /// AssociatedContext, so it skips the context validity check.
        /// </summary>
        protected MaxStableGainDataProvider MaxStableGainDataProvider
        {
            get
            {
                return Controller.Model.FittingDataManager.GetInstrument(Side).MaxStableGainDataProvider;
            }
        }

        #region Creation methods of sub-decorators

        public abstract ITargetCurvesVisibilityManager
            CreateTargetCurvesVisibilityManager(ITargetCurvesVisibilityUpdatesClient updatesClient, bool onFittingReport);

        public abstract IInputStimulusCurvesVisibilityManager 
            CreateInputStimulusCurvesVisibilityManager(IInputStimulusCurvesVisibilityUpdatesClient updatesClient);

        public abstract IResponseCurvesVisibilityManager
            CreateResponseCurvesVisibilityManager(IResponseCurvesVisibilityUpdatesClient updatesClient, bool onFittingReport);

        /// <summary>
        /// Shared by all subclasses, unlike the abstract factories above; wires the manager to the
        /// display-mode mediator, the real-time mediator and this side's instrument.
        /// </summary>
        public AudiogramCurveVisibilityManager
            CreateAudiogramCurveVisibilityManager(IAudiogramCurvesVisibilityUpdatesClient updatesClient, bool onFittingReport)
        {
            return new AudiogramCurveVisibilityManager(updatesClient, Controller.GraphDisplayModeMediator, RealTimePresentationMediator, FittingState.FittingDataManager.GetInstrument(Side), onFittingReport);
        }

        public VerifyLoudnessCurvesVisibilityManager CreateVerifyLoudnessCurvesVisibilityManager(VerifyLoudnessResponseCurveDecorator decorator)
        {
            return new VerifyLoudnessCurvesVisibilityManager(decorator, Controller.GraphDisplayModeMediator, FittingState.FittingDataManager.GetInstrument(Side));
        }

        #endregion

        #region Enforced properties
        public abstract string XAxisLabelValue { get; }
        public abstract int CurrentMemoryIndex { get; set; }
        public abstract bool IsDirectionalOnly { get; }
        #endregion

        #region Auto-center methods
        public abstract void CalculateAutoCenter();
        
        public abstract void CalculateAutoCenter(bool softVisible, bool averageVisible, bool loudVisible, bool maxOutputVisible);

        #endregion

        protected InspireFittingController Controller
        {
            get { return _controller; }
        }

        /// <summary>
        /// Side should be Left or Right; for any other value AssociatedContext and
        /// OtherSideAssociatedContext both return null.
        /// </summary>
        public GraphingDataBase(InspireFittingController controller, Side side)
        {
            _controller = controller;
            _Side = side;
        }

        private bool GetUseAdvancedRealEarModelError(IAudiologyInstrument ai)
        {
            if (ai == null)
                return false;

            return ai.Model.UseAdvancedRealEarModelError;
        }

        #region Data Members
        //Y Axis Label
        public abstract string YAxisLabelValue { get; }
        public abstract string ConnectionStatusWatermarkText { get; }


        /// <summary>
        /// Base yields null; subclasses override it to build gain or output curves for their
        /// memory.
        /// </summary>
        public virtual MainstayModelCurves ModelCurves
        {
            get
            {
                return null;
            }
        }

        //Multicurve Curves.
        public MulticurveCurves ModelMulticurveCurves
        {
            get
            {
                // The display mode decides between the gain and the output multicurve model;
                // throws if the side has no valid context.
                if (Controller.GraphDisplayModeMediator.ShowingGain)
                {
                    return AssociatedContext.FittingInstrument.GetModelCurves<ModelMulticurveGainCurves>();
                }
                else
                {
                    return AssociatedContext.FittingInstrument.GetModelCurves<ModelMulticurveOutputCurves>();
                }
            }
        }

        /// <summary>
        /// Curve model for VerifyLoudness
        /// </summary>
        public VerifyLoudnessCurves ModelVerifyLoudnessCurves
        {
            get
            {
                return AssociatedContext.FittingInstrument.GetModelCurves<VerifyLoudnessCurves>();
            }
        }

        /// <summary>
        /// Null only when there is no controller; most members below dereference the result without
        /// checking.
        /// </summary>
        protected FittingModel FittingState
        {
            get
            {
                if (Controller == null)
                    return null;
                FittingModel state = Controller.Model;
                return state;
            }
        }

        /// <summary>
        /// Returns this side's context only if it is valid. Example: Side.Left with an invalid
        /// LeftContext gives null even when RightContext is valid.
        /// </summary>
        protected virtual SideContext AssociatedContext
        {
            get
            {
                FittingModel state = FittingState;
                if (state != null)
                {
                    switch (Side)
                    {
                        case Side.Right:
                            if (state.RightContext.IsValidContext)
                                return state.RightContext;
                            break;
                        case Side.Left:
                            if (state.LeftContext.IsValidContext)
                                return state.LeftContext;
                            break;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Mirror of AssociatedContext: Right looks at LeftContext and Left at RightContext, again
        /// only when that context is valid.
        /// </summary>
        protected virtual SideContext OtherSideAssociatedContext
        {
            get
            {
                FittingModel state = FittingState;
                if (state != null)
                {
                    switch (Side)
                    {
                        case Side.Right:
                            if (state.LeftContext.IsValidContext)
                                return state.LeftContext;
                            break;
                        case Side.Left:
                            if (state.RightContext.IsValidContext)
                                return state.RightContext;
                            break;
                    }
                }
                return null;
            }
        }

        public virtual Side CurrentSide
        {
            get
            {
                return FittingState.CurrentSide;
            }
            set
            {
                FittingState.CurrentSide = value;
            }
        }

        /// <summary>
        /// True only when this side resolves to a valid context; check it before using members that
        /// dereference AssociatedContext unguarded.
        /// </summary>
        public bool IsSideSupported
        {
            get { return AssociatedContext != null && AssociatedContext.IsValidContext; }
        }

        public Audiogram Audiogram
        {
            get
            {
                return this.Controller.Model.FittingDataManager.Audiogram;
            }
        }

        public bool IsAudiogramInSitu
        {
            get
            {
                return FittingState.FittingDataManager.GetIsAudiogramInSitu(this.Side);
            }
        }

        public bool IsAudiogramValid
        {
            get
            {
                return FittingState.FittingDataManager.IsAudiogramValid(this.Side);
            }
        }

        public RealTimePresentationMediator RealTimePresentationMediator
        {
            get
            {
                return Controller.RealTimePresentationMediator;
            }
        }

        /// <summary>
        /// Empty unless the side is supported, RMS display is on and the calculator returns
        /// something other than -1. The "##.###" format drops a leading zero and rounds to three
        /// places: 2.5 gives "2.5", 0.1234 gives ".123".
        /// </summary>
        public string RMSLabel
        {
            get
            {
                if (AssociatedContext != null)
                {
                    if (Controller.Model.ShowRMSValue)
                    {
                        double rmsValue = RMSErrorCalculator.CalculateRMSError(AssociatedContext.FittingInstrument);
                        if (rmsValue != -1)
                        {
                            return rmsValue.ToString("##.###", System.Globalization.CultureInfo.CurrentCulture);
                        }
                    }
                }
                return string.Empty;
            }
        }
  
        /// <summary>
        /// Null-safe: null when this side has no valid context.
        /// </summary>
        public virtual IAudiologyInstrument Instrument
        {
            get
            {
                if (AssociatedContext != null)
                {
                    return AssociatedContext.Instrument;
                }
                return null;
            }
        }

        public virtual IAudiologyInstrument OtherSideInstrument
        {
            get
            {
                if (OtherSideAssociatedContext != null)
                {
                    return OtherSideAssociatedContext.Instrument;
                }
                return null;
            }
        }

        /// <summary>
        /// From here on most members read AssociatedContext without a null check and throw for an
        /// unsupported side.
        /// </summary>
        public bool IsOpenEar
        {
            get
            {
                return AssociatedContext.FittingInstrument.AcousticPlumbingSideManager.IsOpenEar;
            }
        }

        #region Mirrored methods and properties from SideContext and FittingModel classes
        public bool IsCurrentMemoryEnabled
        {
            get
            {
                return AssociatedContext.IsValidContext && AssociatedContext.IsCurrentMemoryEnabled;
            }
        }
        
        public bool CanCommunicateWithLiveInstrument
        {
            get
            {
                return AssociatedContext.FittingInstrument.CanCommunicateWithLiveInstrument;
            }
        }

        public bool IsSideFromCloud
        {
            get
            {
                return AssociatedContext.FittingInstrument.Source == FittingInstrumentSource.Cloud;
            }
        }

        public ResponseRegionsVisibilityManager CreateResponseRegionsVisibilityManager(AdjustmentCurveWithRegionDecorator decorator)
        {
            return new ResponseRegionsVisibilityManager(decorator, FittingState, Controller, AssociatedContext);
        }

        public string CurrentSettings
        {
            get
            {
                return AssociatedContext.GetCurrentSettings();
            }
        }

        public IMemory CurrentMemory
        {
            get
            {
                return AssociatedContext.FittingInstrument.CurrentMemory;
            }
        }

        /// <summary>
        /// Returns the input unchanged when there is no audiogram or no ATL curve for this side.
        /// Otherwise the result is a lazy filter that is evaluated on enumeration: {250, 500, 1000}
        /// against ATL keys {500} yields {250, 1000}.
        /// </summary>
        public IEnumerable<int> GetFrequenciesNotContainedInRawATLCurve(IEnumerable<int> frequencies)
        {
            if (AssociatedContext.FittingInstrument.Audiogram == null)
                return frequencies;

            AudiogramCurve curve = AssociatedContext.FittingInstrument.Audiogram.GetATLCurve(Side);
            if (curve == null)
                return frequencies;

            return frequencies.Where(o => !curve.ContainsKey(o));
        }

        public Curve ATLCurve
        {
            get
            {
                return CommonFittingDataFunctions.GetAirThresholdCurveForDisplay(AssociatedContext.FittingInstrument);
            }
        }

        /// <summary>
        /// Under NAL_NL2 with targets present, the MPO target stands in as the UCL; otherwise the
        /// audiogram UCL is translated for display. TargetCurves is evaluated twice on the NAL_NL2
        /// path.
        /// </summary>
        public Curve UCLCurve
        {
            get
            {
                if (AssociatedContext.FittingInstrument.ModelAndTargetParameters.FittingFormula == (FittingFormula.NAL_NL2) && TargetCurves != null)
                {
                    return TargetCurves[InputLevel.MPO];
                }

                return AudiogramManager.Instance.TranslateAudiogramCurveForFittingDisplay(AudiogramManager.AudiogramCurveType.UCL, AssociatedContext.FittingInstrument);

            }
        }

        /// <summary>
        /// Any type other than ATL falls to the UCL curve.
        /// </summary>
        public Curve GetAudiogramCurve(AudiogramManager.AudiogramCurveType audiogramCurveType)
        {
            switch (audiogramCurveType)
            {
                case AudiogramManager.AudiogramCurveType.ATL:
                    return ATLCurve;
                default:
                    return UCLCurve;
            }
        }

        public bool IsUsingCustomRealEar
        {
            get
            {
                return AssociatedContext.FittingInstrument.ModelAndTargetParameters.RealEarMode == RealEarMode.Custom;
            }
        }

        public bool IsUsingAdvancedMeasuredRealEar
        {
            get
            {
                return AssociatedContext.FittingInstrument.ModelAndTargetParameters.RealEarMode == RealEarMode.AdvancedMeasured;
            }
        }

        public RealTimeManager RealTimeManager
        {
            get
            {
                return FittingState.FittingDataManager.RealTimeManager;
            }
        }

        public virtual RealTimeCaptureManager RealTimeCaptureManager
        {
            get
            {
                return FittingState.FittingDataManager.RealTimeCaptureManager;
            }
        }

        public bool BinauralCircuitsIncompatible
        {
            get
            {
                return FittingState.BinauralCircuitsIncompatible;
            }
        }

        public RealEarMeasurementManager RealEarMeasurementManager
        {
            get
            {
                return FittingState.FittingDataManager.RealEarMeasurementManager;
            }
        }

        public AdvancedRealEarMeasurementManager AdvancedRealEarMeasurementManager
        {
            get
            {
                return FittingState.FittingDataManager.AdvancedRealEarMeasurementManager;
            }
        }

        public bool WasSideOriginallyLive
        {
            get
            {
                return AssociatedContext.WasSideOriginallyLive;
            }
        }

        public bool IsFittingInstrumentSourceLive
        {
            get
            {
                return AssociatedContext.ContextInitializeCondition == FittingInstrumentSource.Live;
            }
        }

        /// <summary>
        /// Reads the model's current context, not this side's, and casts it to SideContext; the
        /// cast throws if the current context is another type.
        /// </summary>
        public FittingInstrumentSource ContextInitializeCondition
        {
            get
            {
                var context = (SideContext)FittingState.CurrentContext;
                return context.ContextInitializeCondition;
            }
        }

        /// <summary>
        /// Hands lifetime tracking of the object to the controller under the given disposal rule.
        /// </summary>
        public void AddTrackedObjectToController(Object objectToTrack, DisposalRule disposalRule)
        {
            Controller.AddTrackedObject(objectToTrack, disposalRule);
        }
        #endregion

        #endregion


        /// <summary>
        /// False only while the graph shows the FrequencyGain display type.
        /// </summary>
        public bool CanShowFDAWarning
        {
            get
            {
                return !(Controller.GraphDisplayModeMediator.CurrentGraphDisplayType == GraphDisplayType.FrequencyGain);
            }
        }

        /// <summary>
        /// Null when the side has no valid context; otherwise the target's curves keyed by input
        /// level.
        /// </summary>
        public virtual Dictionary<InputLevel, Curve> TargetCurves
        {
            get
            {
                if (AssociatedContext == null)
                    return null;
                
                Target target = AssociatedContext.FittingInstrument.Target;

                return CommonFittingDataFunctions.GetDisplayCurvesFromTarget(target);
            }
        }

        /// <summary>
        /// Same formula test as UCLCurve, but without the check that TargetCurves is non-null.
        /// </summary>
        public bool ShowUCLFromTarget
        {
            get { return AssociatedContext.FittingInstrument.ModelAndTargetParameters.FittingFormula == (FittingFormula.NAL_NL2); }
        }

        /// <summary>
        /// True when an audiogram exists and its UCL curve for this side has at least one point.
        /// </summary>
        public bool IsUCLMeasured
        {
            get { return this.AssociatedContext.FittingInstrument.Audiogram != null && this.AssociatedContext.FittingInstrument.Audiogram.GetUCLCurve(this.Side).Count > 0; }
        }

        #region Auto-center code for verify loudness


        /// <summary>
        /// This method only applies to the VerifyLoudness manager. This method takes values from the
        /// graph visibility manager to see which curves are enabled.
        /// </summary>
        /// <param name="softVisible"></param>
        /// <param name="averageVisible"></param>
        /// <param name="loudVisible"></param>
        /// <param name="maxOutputVisible"></param>
        public void CalculateAutoCenterVerifyLoudness(bool softVisible, bool averageVisible, bool loudVisible, bool maxOutputVisible)
        {
            // The model builds a strategy for the verify-loudness curves; the visibility flags are
            // applied before the bounds are read so that hidden curves do not widen the range.
            AutoCenterStrategyBase autoCenteredStrategy = FittingState.CalculateAutoCenterStrategy<VerifyLoudnessCurves>();
            AutoCenterResponseVisibilityCriteria visibilityCriteria = new AutoCenterResponseVisibilityCriteria(softVisible, averageVisible, loudVisible, maxOutputVisible);
            autoCenteredStrategy.ApplyCriteriaRules(visibilityCriteria);

            _centeredYAxisMin = autoCenteredStrategy.YAxisMin;
            _centeredYAxisMax = autoCenteredStrategy.YAxisMax;
        }
        #endregion


        #region ModelCurves Methods

        /// <summary>
        /// For speech input this is a third-octave speech spectrum at the level for the fitting
        /// formula; otherwise it is a flat curve, e.g. level 65 sets every third-octave point to
        /// 65.
        /// </summary>
        public Curve GetDataForInputStimulusCurve(int level)
        {
            Curve data = null;
            if (AssociatedContext.FittingInstrument.ModelAndTargetParameters.InputStimulus == InputStimulus.Speech)
            {
                // Takes the formula from the MDA of Instrument, which must implement IFittingMdaV1
                // or the cast throws.
                Zenrovio.Hia.Audiology.FittingFormula fitForm = ( (IFittingMdaV1)(((IAudiologyInstrument)Instrument)).FittingMDA ).FittingFormula;
                data = new TatraTransformations(Instrument.Model.FrequencySetProvider).GetSpeechInput3rdOctave(level, fitForm);
            }
            else
            {
                int[] frequencies = Constants.THIRDOCTAVE_FREQUENCIES_ROXO;
                data = new Curve(frequencies);
                data.SetAllTo(level);
            }
            return data;
        }

        #endregion

        #region Feature Support

        /// <summary>
        /// Determines if a feature is supported. If not, the button/feature
        /// will not be shown in the UI.
        /// </summary>
        /// <param name="feature">The feature to test for support.</param>
        /// <returns>Boolean if the feature is supported or not.</returns>
        public bool SupportsFeature(FittingFeatures feature)
        {
            return FittingState.SupportsFeature(feature);
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies nothing; invokes the handlers only when there is at least one subscriber.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// No-op in the base; subclasses release their own references and then call it.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}

/*
 * Produces the input stimulus curves drawn on one side's fitting graph: soft, average and loud
 * curves, or a single multicurve curve. RefreshPoints rebuilds them using the input levels of the
 * parent FittingGraphViewModel, so the parent must be assigned before the view model is activated
 * or refreshed; assigning it triggers a refresh immediately. SetActive subscribes to the shared
 * show-stimulus and multicurve settings, to the parent's target-curve visibility and input levels,
 * and to fitting data changes, and SetInactive removes the same subscriptions. Each curve is
 * either a speech spectrum from the instrument's fitting formula or a flat line at the input
 * level, depending on the stimulus type. The visibility flags combine the shared show-stimulus
 * setting with the parent's per-curve visibility or the multicurve setting.
 */
using System;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InputStimulusCurvesViewModel : BinauralFittingViewModel
    {
        // Declare the observer
        PropertyObserver<TargetCurveViewModel> targetCurvePropertyObserver;
        /// <summary>
        /// Both observers are created anew on every SetActive and kept in fields so that
        /// SetInactive unregisters from the same instances.
        /// </summary>
        PropertyObserver<InputLevelsViewModel> inputLevelsPropertyObserver;

        /// <summary>
        /// Backing field for FittingGraphViewModel. Its InputLevels and TargetCurves are read by
        /// RefreshPoints and by the wiring in SetActive.
        /// </summary>
        FittingGraphViewModel _parent;

        #region Constructor

        [ImportingConstructor]
        public InputStimulusCurvesViewModel(IShowingInputStimulus showingInputStimulusCurves, IShowingMulticurve showingMulticurve, IFittingViewModelContext vmContext)
            : base(vmContext)
        {
            // All curves start as empty, non-null objects so bindings and ClearAllCurves have
            // something to work on before the first refresh replaces them.
            this.SoftInputStimulusCurve = new Curve();
            this.AverageInputStimulusCurve = new Curve();
            this.LoudInputStimulusCurve = new Curve();
            this.MultiCurveInputStimulusCurve = new Curve();

            this.ShowingInputStimulusCurves = showingInputStimulusCurves;
            this.ShowingMulticurve = showingMulticurve;
        }
	    #endregion

        #region Imported Properties

        [Import]
        public Side Side { get; set; }
      
        public IShowingInputStimulus ShowingInputStimulusCurves
        {
            get;
            private set;
        }

        public IShowingMulticurve ShowingMulticurve { get; private set; }

        /// <summary>
        /// Setting the parent refreshes at once, because the curves depend on the input levels the
        /// parent holds.
        /// </summary>
        public FittingGraphViewModel FittingGraphViewModel
        {
            set
            {
                _parent = value;
                this.RefreshPoints();
            }
            get
            {
                return _parent;
            }   
        }
    
        #endregion

        #region Public Properties

        public Curve SoftInputStimulusCurve { get; private set; }

        public Curve AverageInputStimulusCurve { get; private set; }

        public Curve LoudInputStimulusCurve { get; private set; }

        public Curve MultiCurveInputStimulusCurve { get; private set; }
        

        /// <summary>
        /// A stimulus curve is shown only when the shared show-stimulus setting is on and the
        /// matching target curve on the parent graph is visible.
        /// </summary>
        public bool IsLoudInputStimulusCurveVisible
        {
            get
            {
                return
                    (this.ShowingInputStimulusCurves.ShowingInputStimulus) && 
                    this.FittingGraphViewModel.TargetCurves.IsLoudCurveVisible;
            }
        }

        public bool IsAverageInputStimulusCurveVisible
        {
            get
            {
                return
                    (this.ShowingInputStimulusCurves.ShowingInputStimulus) &&
                    this.FittingGraphViewModel.TargetCurves.IsAverageCurveVisible;
            }
        }

        public bool IsSoftInputStimulusCurveVisible
        {
            get
            {
                return
                    (this.ShowingInputStimulusCurves.ShowingInputStimulus) &&
                    this.FittingGraphViewModel.TargetCurves.IsSoftCurveVisible;
            }
        }

        /// <summary>
        /// The multicurve stimulus depends on the shared multicurve setting rather than on any
        /// target-curve visibility.
        /// </summary>
        public bool IsMultiCurveInputStimulusCurveVisible
        {
            get
            {
                return
                    (this.ShowingInputStimulusCurves.ShowingInputStimulus) &&
                    (this.ShowingMulticurve.ShowingMultiCurve);
            }
        }

        #endregion

        protected override void SetActive()
        {
            base.SetActive();
            // Both settings share one handler, so toggling either one re-evaluates the curves and
            // all four visibility flags.
            this.ShowingInputStimulusCurves.ShowingInputStimulusChanged += InputStimulusCurvesVisibilityChangedOrMulticurveChanged;
            this.ShowingMulticurve.ShowingMultiCurveChanged += InputStimulusCurvesVisibilityChangedOrMulticurveChanged;
            // Forcibly refresh in case the setting you are sharing gets set while this ViewModel is in active state.
            this.InputStimulusCurvesVisibilityChangedOrMulticurveChanged(this.ShowingInputStimulusCurves, new EventArgs());
            // The parent's TargetCurves and InputLevels are read here, so FittingGraphViewModel
            // must already be set when activation happens.
            this.WireUpToTargetCurvesPropertyChanged();
            this.WireUpToInputLevelsPropertyChanged();
            // FittingInstrument is resolved from Side on each access, so Side has to be unchanged
            // at deactivation for the unsubscribe to reach the same instrument.
            this.FittingInstrument.FittingDataChanged += FittingDataChanged;
        }

        protected override void SetInactive()
        {
            base.SetInactive();
            this.ShowingInputStimulusCurves.ShowingInputStimulusChanged -= InputStimulusCurvesVisibilityChangedOrMulticurveChanged;
            this.ShowingMulticurve.ShowingMultiCurveChanged -= InputStimulusCurvesVisibilityChangedOrMulticurveChanged;
            this.UnwireFromTargetCurvesPropertyChanged();
            this.UnwireFromInputLevelsPropertyChanged();
            this.FittingInstrument.FittingDataChanged -= FittingDataChanged;
        }

        private void RaiseVisibilityPropertiesChanged()
        {
            this.RaisePropertyChanged(() => this.IsLoudInputStimulusCurveVisible);
            this.RaisePropertyChanged(() => this.IsAverageInputStimulusCurveVisible);
            this.RaisePropertyChanged(() => this.IsSoftInputStimulusCurveVisible);
            this.RaisePropertyChanged(() => this.IsMultiCurveInputStimulusCurveVisible);
        }

        private void RaiseCurvesPropertiesChanged()
        {
            this.RaisePropertyChanged(() => this.SoftInputStimulusCurve);
            this.RaisePropertyChanged(() => this.AverageInputStimulusCurve);
            this.RaisePropertyChanged(() => this.LoudInputStimulusCurve);
            this.RaisePropertyChanged(() => this.MultiCurveInputStimulusCurve);
        }

        /// <summary>
        /// Clearing first matters because RefreshPoints replaces only the curves of the active
        /// mode. For example, in multicurve mode the soft, average and loud objects are kept but
        /// left empty instead of holding stale points.
        /// </summary>
        private void ClearAllCurves()
        {
            this.SoftInputStimulusCurve.Clear();
            this.AverageInputStimulusCurve.Clear();
            this.LoudInputStimulusCurve.Clear();
            this.MultiCurveInputStimulusCurve.Clear();
        }

        private void RefreshPoints()
        {
            // Without an instrument, nothing is cleared, replaced or notified, and the previous
            // curves remain.
            if(this.FittingInstrument.Instrument != null)
            {
                this.ClearAllCurves();

                // Only one mode's curves are rebuilt: the multicurve curve uses MulticurveLevel,
                // while the other three use their own levels.
                if (this.ShowingMulticurve.ShowingMultiCurve)
                {
                    this.MultiCurveInputStimulusCurve = this.GetDataForCurve(
                        this.FittingGraphViewModel.InputLevels.MulticurveLevel);
                }
                else
                {
                    this.SoftInputStimulusCurve = this.GetDataForCurve(this.FittingGraphViewModel.InputLevels.SoftLevel);
                    this.AverageInputStimulusCurve = this.GetDataForCurve(this.FittingGraphViewModel.InputLevels.AverageLevel);
                    this.LoudInputStimulusCurve = this.GetDataForCurve(this.FittingGraphViewModel.InputLevels.LoudLevel);    
                }

                // The curve properties now hold new objects, so bindings must be told to pick up
                // the new references.
                this.RaiseCurvesPropertiesChanged();
            }
        }

        private Curve GetDataForCurve(int level)
        {
            Curve dataPoints = null;
            // For a speech stimulus, the third-octave speech spectrum at the given level comes
            // from the fitting formula in the instrument's fitting data and from the model's
            // frequency set.
            if (this.FittingInstrument.ModelAndTargetParameters.InputStimulus == InputStimulus.Speech)
            {
                FittingFormula tatraFormula = ((IFittingMdaV1)this.FittingInstrument.Instrument.FittingMDA).FittingFormula;
                dataPoints = new TatraTransformations(this.FittingInstrument.Instrument.Model.FrequencySetProvider).
                    GetSpeechInput3rdOctave(level, tatraFormula);
            }
            else
            {
                // For any other stimulus the curve is flat. For example, a level of 65 gives a
                // value of 65 at every frequency in the third-octave constant set.
                dataPoints = new Curve(Constants.THIRDOCTAVE_FREQUENCIES_ROXO);
                dataPoints.SetAllTo(level);
            }
            
            return dataPoints;
        }

        private FittingInstrument FittingInstrument
        {
            get
            {
                // Looked up through Side on every access instead of being cached, so it always
                // follows what GetInstrument returns for the imported side.
                return this.GetInstrument(this.Side);
            }
        }

        private void WireUpToInputLevelsPropertyChanged()
        {
            this.inputLevelsPropertyObserver = new PropertyObserver<InputLevelsViewModel>(this.FittingGraphViewModel.InputLevels);
           // A change to any of the four levels rebuilds all curves for the current mode, not only
           // the curve whose level changed.
           this.inputLevelsPropertyObserver.RegisterHandler(il => il.SoftLevel, a => this.RefreshPoints());
            this.inputLevelsPropertyObserver.RegisterHandler(il => il.AverageLevel, a => this.RefreshPoints());
            this.inputLevelsPropertyObserver.RegisterHandler(il => il.LoudLevel, a => this.RefreshPoints());
            this.inputLevelsPropertyObserver.RegisterHandler(il => il.MulticurveLevel, a => this.RefreshPoints());
        }

        private void WireUpToTargetCurvesPropertyChanged()
        {
            this.targetCurvePropertyObserver = new PropertyObserver<TargetCurveViewModel>(this.FittingGraphViewModel.TargetCurves);
            // Target-curve visibility changes only re-raise the visibility flags; the curve data
            // itself is not rebuilt.
            this.targetCurvePropertyObserver.RegisterHandler(tc => tc.IsLoudCurveVisible, a => this.RaiseVisibilityPropertiesChanged());
            this.targetCurvePropertyObserver.RegisterHandler(tc => tc.IsAverageCurveVisible, a => this.RaiseVisibilityPropertiesChanged());
            this.targetCurvePropertyObserver.RegisterHandler(tc => tc.IsSoftCurveVisible, a => this.RaiseVisibilityPropertiesChanged());
        }

        /// <summary>
        /// Removes the handlers by the same property expressions they were registered with in
        /// WireUpToInputLevelsPropertyChanged.
        /// </summary>
        void UnwireFromInputLevelsPropertyChanged()
        {
            this.inputLevelsPropertyObserver.UnregisterHandler(il => il.SoftLevel);
            this.inputLevelsPropertyObserver.UnregisterHandler(il => il.AverageLevel);
            this.inputLevelsPropertyObserver.UnregisterHandler(il => il.LoudLevel);
            this.inputLevelsPropertyObserver.UnregisterHandler(il => il.MulticurveLevel);
        }
        
        void UnwireFromTargetCurvesPropertyChanged()
        {
            this.targetCurvePropertyObserver.UnregisterHandler(tc => tc.IsLoudCurveVisible);
            this.targetCurvePropertyObserver.UnregisterHandler(tc => tc.IsAverageCurveVisible);
            this.targetCurvePropertyObserver.UnregisterHandler(tc => tc.IsSoftCurveVisible);
        }
        
        private void FittingDataChanged(object sender, Inspire.Framework.FittingLogicCore.FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Points are rebuilt only when the model changed and stimulus curves are showing.
            // While they are hidden the data can go stale, but turning the setting back on runs
            // the handler below, which refreshes first.
            if (e.modelChanged && this.ShowingInputStimulusCurves.ShowingInputStimulus)
                RefreshPoints();
        }

        private void InputStimulusCurvesVisibilityChangedOrMulticurveChanged(object sender, EventArgs e)
        {
            // Points are rebuilt only while stimulus curves are shown, but the visibility flags
            // are raised in every case so a hidden state reaches the view too.
            if (this.ShowingInputStimulusCurves.ShowingInputStimulus)
            {
                this.RefreshPoints();
            }
            this.RaiseVisibilityPropertiesChanged();
        }
    }
}

/*
 * Supplies one ear's audiogram threshold curve and UCL curve to a fitting graph, along with
 * whether each should be shown. SetActive creates a visibility manager, loads the curves and
 * subscribes to fitting formula, fitting data and user preference events, and SetInactive undoes
 * each of these, so the two calls must come in pairs. RefreshCurves rebuilds the curves and raises
 * a change for every property. Both visibility getters weigh the instrument's view mode, whether a
 * real-time view is presented and the fitting formula, and otherwise fall back to one of two
 * private flags: one follows the user preference, the other is set through
 * SetThresholdCurveVisible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so every graph gets its own flags
    /// and event subscriptions.
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public class AudiogramCurveViewModel : BinauralFittingViewModel, IAudiogramCurvesVisibilityUpdatesClient
    {
        [ImportingConstructor]
        public AudiogramCurveViewModel(IFittingViewModelContext vmContext) : base(vmContext)
        {
        }

        /// <summary>
        /// MEF sets property imports after the importing constructor runs, so Side and the other
        /// imported services cannot be used inside the constructor.
        /// </summary>
        [Import]
        public Side Side { get; set; }

        [Import]
        public IVisibilityManagerFactory VisibilityManagerFactory { get; set; }

        [Import]
        public IIsAudiogramInSituProvider IsAudiogramInSituProvider { get; set; }

        [Import]
        public IRealTimeProvider RealTimeProvider { get; set; }

        /// <summary>
        /// Holds a value only between SetActive and SetInactive.
        /// </summary>
        private IDisposable _VisibilityManager;

        /// <summary>
        /// Looked up again from Side on every access rather than cached.
        /// </summary>
        private FittingInstrument FittingInstrument
        {
            get { return GetInstrument(Side); }
        }

        protected override void SetActive()
        {
            base.SetActive();

            // The factory is given this instance, which lets the manager call
            // SetThresholdCurveVisible.
            _VisibilityManager = VisibilityManagerFactory.CreateAudiogramCurveVisibilityManager(this, Side);
            RefreshCurves();
            // SetInactive unsubscribes from whichever instrument Side resolves to at that time, so
            // Side must not change while the view model is active.
            FittingInstrument.ModelAndTargetParameters.FittingFormulaChanged += ModelAndTargetParameters_FittingFormulaChanged;
            FittingInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;
            GeneralTabUserPrefs.DisplayThresholdsOnSplGraphChanged += OnUpdate_GeneralTabUserPrefs_DisplayThresholdsOnSplGraph;
            // Called once here so the preference flag holds its current value at once instead of
            // waiting for the first change event.
            OnUpdate_GeneralTabUserPrefs_DisplayThresholdsOnSplGraph();
        }

        protected override void SetInactive()
        {
            // Throws a NullReferenceException if SetActive has not run first.
            _VisibilityManager.Dispose();
            _VisibilityManager = null;
            FittingInstrument.ModelAndTargetParameters.FittingFormulaChanged -= ModelAndTargetParameters_FittingFormulaChanged;
            FittingInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;
            GeneralTabUserPrefs.DisplayThresholdsOnSplGraphChanged -= OnUpdate_GeneralTabUserPrefs_DisplayThresholdsOnSplGraph;

            base.SetInactive();
        }
		
        /// <summary>
        /// A separate facade for each instance; its change event is hooked in SetActive and
        /// unhooked in SetInactive.
        /// </summary>
        public GeneralTabUserPreferencesFacade GeneralTabUserPrefs = new GeneralTabUserPreferencesFacade();

        private void OnUpdate_GeneralTabUserPrefs_DisplayThresholdsOnSplGraph()
        {
            SetThresholdVisibilityPerUserPreferences(GeneralTabUserPrefs.DisplayThresholdsOnSplGraph);
        }

        /// <summary>
        /// Both getters have a branch that depends on the fitting formula, so a formula change must
        /// re-evaluate them.
        /// </summary>
        private void ModelAndTargetParameters_FittingFormulaChanged(object sender, FittingFormulaChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsThresholdCurveVisible);
            RaisePropertyChanged(() => AreUCLMarkersVisible);
        }

        private void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Only target changes rebuild the curves; any other fitting data change is ignored
            // here.
            if (e.targetsChanged)
            {
                RefreshCurves();
                RaisePropertyChanged(() => IsThresholdCurveVisible);
                RaisePropertyChanged(() => AreUCLMarkersVisible);
            }
        }

        /// <summary>
        /// With no target, both curves are cleared. Otherwise, under DSLv5Adult the UCL comes from
        /// the target's MaxTargetCurve, filtered for display; under any other rule it is the
        /// audiogram UCL translated by AudiogramManager.
        /// </summary>
        public void RefreshCurves()
        {
            var target = FittingInstrument.Target;
            if (target == null)
            {
                ClearCurves();
                return;
            }

            this.ThresholdCurve = CommonFittingDataFunctions.GetAirThresholdCurveForDisplay(FittingInstrument);
            this.UCLCurve = target.FittingRule == FittingFormula.DSLv5Adult
                ? CommonFittingDataFunctions.FilterTargetFrequenciesForDisplay(target, target.MaxTargetCurve)
                : AudiogramManager.Instance.TranslateAudiogramCurveForFittingDisplay(AudiogramManager.AudiogramCurveType.UCL, FittingInstrument);


            // Treats an empty UCL list the same as a missing one, so consumers only need to check
            // for null.
            if (null != UCLCurve && UCLCurve.Count == 0)
            {
                UCLCurve = null;
            }
            // True when the audiogram holds no measured UCL points for this side. For example, a
            // Count of 0 sets it to true and a Count of 5 sets it to false.
            IsUCLCurvePredicted = (0 == FittingInstrument.Audiogram.GetUCLCurve(Side).Count);
            IsDsliov5 = (target.FittingRule == FittingFormula.DSLv5Adult);
            IsAudiogramInSitu = IsAudiogramInSituProvider.IsAudiogramInSitu(Side);

            // Make sure that the display is updated in response to the new data.
            this.OnPropertyChanged(null);
        }

        /// <summary>
        /// Leaves IsUCLCurvePredicted and IsDsliov5 at the values they held before.
        /// </summary>
        private void ClearCurves()
        {
            IsAudiogramInSitu = false;
            ThresholdCurve = null;
            UCLCurve = null;

            // Make sure that the display is updated in response to the new data.
            this.OnPropertyChanged(null);
        }

        public bool IsAudiogramInSitu { get; set; }

        public SortedList<int, double> ThresholdCurve { get; set; }

        public SortedList<int, double> UCLCurve { get; set; }

        public bool IsUCLCurvePredicted { get; set; }

        public bool IsDsliov5 { get; set; }

        /// <summary>
        /// Checks in this order: Dispensed view mode gives false, then a presented real-time view
        /// gives the manager flag, then DSLv5Adult gives true, and otherwise the preference flag.
        /// For example, a real-time view under DSLv5Adult returns the manager flag, because that
        /// check comes first.
        /// </summary>
        public bool AreUCLMarkersVisible
        { 
            get
            {
                if(ViewMode.Dispensed == FittingInstrument.ModelAndTargetParameters.ViewMode)
                {
                    return false;
                }
                else if (RealTimeProvider.Mediator_IsRealTimeViewPresented)
                {
                    return _areThresholdsVisiblePerCurveVisibilityManager;
                }
                else if (FittingInstrument.ModelAndTargetParameters.FittingFormula == FittingFormula.DSLv5Adult)
                {
                    // Always show UCL markers to user if fitting with Dsl_io_v5
                    return true;
                }
                else
                {
                    return _areThresholdsVisiblePerUserPreferences;
                }
            }
        }

        /// <summary>
        /// Runs exactly the same branches as AreUCLMarkersVisible, so the two properties always
        /// agree; change both together.
        /// </summary>
        public bool IsThresholdCurveVisible
        {
            get
            {
                if (ViewMode.Dispensed == FittingInstrument.ModelAndTargetParameters.ViewMode)
                {
                    return false;
                }
                else if (RealTimeProvider.Mediator_IsRealTimeViewPresented)
                {
                    return _areThresholdsVisiblePerCurveVisibilityManager;
                }
                else if (FittingInstrument.ModelAndTargetParameters.FittingFormula == FittingFormula.DSLv5Adult)
                {
                    // Always show threshold to user if fitting with Dsl_io_v5
                    return true;
                }
                else
                {
                    return _areThresholdsVisiblePerUserPreferences;
                }
            }
        }

        /// <summary>
        /// Both flags start false. This one is set from the preference during SetActive.
        /// </summary>
        private bool _areThresholdsVisiblePerUserPreferences;
        private bool _areThresholdsVisiblePerCurveVisibilityManager;
        
        /// <summary>
        /// Both notifications are raised because both getters can read this flag.
        /// </summary>
        private void SetThresholdVisibilityPerUserPreferences(bool visible)
        {
            _areThresholdsVisiblePerUserPreferences = visible;

            RaisePropertyChanged(() => IsThresholdCurveVisible);
            RaisePropertyChanged(() => AreUCLMarkersVisible);
        }

        /// <summary>
        /// Writes the flag that the getters use only while a real-time view is presented.
        /// </summary>
        public void SetThresholdCurveVisible(bool value)
        {
            _areThresholdsVisiblePerCurveVisibilityManager = value;

            RaisePropertyChanged(() => IsThresholdCurveVisible);
            RaisePropertyChanged(() => AreUCLMarkersVisible);
        }
    }
}

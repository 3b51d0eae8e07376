using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// ViewModel that consolidates all the curve viewmodels (objects that represent an InputLevel/curve) for a single fitting
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ResponseCurveViewModel : BinauralFittingViewModel, IResponseCurvesVisibilityUpdatesClient, IPartImportsSatisfiedNotification, ISupportMemorySpecificReports
    {
        #region Ctor
        /// <summary>
        /// Owner graph; null until a caller assigns FittingGraphViewModel, so the event handler and
        /// RefreshPoints check it before use.
        /// </summary>
        private FittingGraphViewModel _fittingGraphViewModel;
        /// <summary>
        /// Holds the response-curve visibility manager only while active; created in SetActive and
        /// disposed and cleared in SetInactive.
        /// </summary>
        private IDisposable _VisibilityManager;
        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public ResponseCurveViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        {}

        /// <summary>
        /// The side of the patient we are servicing
        /// </summary>
        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// Provides the index of the memory being fit
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        /// <summary>
        /// service that determines if we're viewing multiple memories at the same time
        /// </summary>
        [Import]
        public IShowingMulticurve ShowingMulticurveService { get; set; }

        /// <summary>
        /// Provides factory for visibility manager classes 
        /// </summary>
        [Import]
        public IVisibilityManagerFactory VisibilityManagerFactory { get; set; }

        /// <summary>
        /// Soft curve
        /// </summary>
        [Import]
        public CurveViewModel Soft { get; set; }

        /// <summary>
        /// Average curve
        /// </summary>
        [Import]
        public CurveViewModel Average { get; set; }

        /// <summary>
        /// Loud curve
        /// </summary>
        [Import]
        public CurveViewModel Loud { get; set; }

        /// <summary>
        /// Max output curve
        /// </summary>
        [Import]
        public CurveViewModel MaxOutput { get; set; }

        /// <summary>
        /// The owning fitting graph view model
        /// </summary>
        public FittingGraphViewModel FittingGraphViewModel 
        { 
            get { return _fittingGraphViewModel; }
            // The setter pushes the owner into all four curves, so it must not run before MEF has
            // imported Soft, Average, Loud and MaxOutput.
            set
            {
                _fittingGraphViewModel = value;

                // set owner on all the curves
                Soft.FittingGraphViewModel = value;
                Average.FittingGraphViewModel = value;
                Loud.FittingGraphViewModel = value;
                MaxOutput.FittingGraphViewModel = value;
            }
        }

        /// <summary>
        /// Called when imports satisfied
        /// </summary>
        public virtual void OnImportsSatisfied()
        {
            // Bootstrap curves with default values
            Soft.Initialize(CurveInputLevel.Soft, false);
            Average.Initialize(CurveInputLevel.Medium, false);
            Loud.Initialize(CurveInputLevel.Loud, false);
            MaxOutput.Initialize(CurveInputLevel.MaxOutput, false);

            // The instrument may not be loaded yet; with no memory, AdjustableFrequencies stays
            // unset on every curve, while the remaining setup still runs.
            IMemory memory = FittingInstrument.Instrument?.GetMemory(CurrentMemoryIndexProvider.CurrentMemoryIndex);
            if (memory != null)
            {
                // Get adjustable frequencies
                List<int> adjustableFrequencies = new List<int>();
                // One entry per band, in band order, so duplicate display frequencies are kept as
                // duplicates.
                foreach (Band band in memory.Bands)
                {
                    adjustableFrequencies.Add(band.DisplayFrequency);
                }

                // Attach adjustable frequencies to curve viewmodels
                ForEachCurveViewModel(curve =>
                {
                    // All four curves share the same list instance, so a change made through one
                    // curve is seen by the others.
                    curve.AdjustableFrequencies = adjustableFrequencies;
                });
            }

            // These delegates are bound to this instance, so each curve asks its parent for
            // adjustment limits on the current memory.
            ForEachCurveViewModel(curve =>
            {
                curve.GetMinMaxAdjustmentOnCurrentMemory = GetMinMaxAdjustmentOnCurrentMemory;
                curve.GetUpDownAdjustmentsOnCurrentMemory = GetUpDownAdjustmentsOnCurrentMemory;
            });

            // Runs after Initialize so the model input levels are not overwritten by the default
            // bootstrap values.
            SetModelInputLevelsForAllCurves();
        }

        #endregion Ctor

        #region Properties

        /// <summary>
        /// Convenience method to fetch the FittingInstrument for this view model's side
        /// </summary>
        public FittingInstrument FittingInstrument
        {
            // Resolved on every access rather than cached, so it always reflects the instrument
            // currently held for this side.
            get { return GetInstrument(Side); }
        }

        /// <summary>
        /// Gets a curve viewmodel based on the input level
        /// </summary>
        /// <param name="lvl"></param>
        /// <returns></returns>
        public CurveViewModel GetCurveViewModel(CurveInputLevel lvl)
        {
            // Maps the four known levels to their curves; any other value returns null, and
            // callers must handle that.
            switch (lvl)
            {
                case CurveInputLevel.Soft:
                    return Soft;
                case CurveInputLevel.Medium:
                    return Average;
                case CurveInputLevel.Loud:
                    return Loud;
                case CurveInputLevel.MaxOutput:
                    return MaxOutput;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Performs the passed-in action on all the curve viewmodels
        /// </summary>
        /// <param name="action"></param>
        public void ForEachCurveViewModel(Action<CurveViewModel> action)
        {
            // A null action is ignored instead of throwing.
            if (action == null)
            {
                return;
            }

            // Curves are always visited in the order Soft, Average, Loud, MaxOutput.
            action(Soft);
            action(Average);
            action(Loud);
            action(MaxOutput);
        }

        /// <summary>
        /// Sets the mode's input level for all the curves
        /// </summary>
        private void SetModelInputLevelsForAllCurves()
        {
            // sanity check - sometimes this isn't hydrated fully because it was triggered on a property notification thread where the instrument is still gone.
            if (FittingInstrument.Instrument != null)
            {
                // MaxOutput is driven by the model's headroom input level, not by a fourth
                // listening level.
                Soft.ModelInputLevel = FittingInstrument.Instrument.Model.SoftInputLevel;
                Average.ModelInputLevel = FittingInstrument.Instrument.Model.AverageInputLevel;
                Loud.ModelInputLevel = FittingInstrument.Instrument.Model.LoudInputLevel;
                MaxOutput.ModelInputLevel = FittingInstrument.Instrument.Model.HeadRoomInputLevel;
            }
        }

        /// <summary>
        /// Sets the class as active. This will call the DataBinding callbacks but will NOT be tied to the IsActive property
        /// </summary>
        protected override void SetActive()
        {
            // Base activation runs first, and the subscriptions below are removed in reverse order
            // in SetInactive.
            base.SetActive();

            this.FittingInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;

            // This is to make sure we know when graph visibilities change.  
            this.ShowingMulticurveService.ShowingMultiCurveChanged += ShowingMulticurve_ShowingMultiCurveChanged;
            // Copies the current value at activation, because the change event reports only later
            // changes.
            this.ShowingMultiCurve = this.ShowingMulticurveService.ShowingMultiCurve;

            // Register for visibility update
            _VisibilityManager = VisibilityManagerFactory.CreateResponseCurveVisibilityManager(this, Side);

            // Does a full refresh of all four curves on activation, whichever graph type is
            // displayed.
            RefreshPoints(false);
        }

        /// <summary>
        /// Sets the class as inactive. This will unregister from callbacks
        /// </summary>
        protected override void SetInactive()
        {
            // Assumes SetActive ran before this; if it did not, _VisibilityManager is null and
            // this call throws.
            _VisibilityManager.Dispose();
            _VisibilityManager = null;

            // Unsubscribes the same handlers SetActive added, so an inactive view model receives
            // no fitting or multicurve updates.
            this.FittingInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;
            this.ShowingMulticurveService.ShowingMultiCurveChanged -= ShowingMulticurve_ShowingMultiCurveChanged;
            base.SetInactive();
        }

        /// <summary>
        /// Goods bad or otherwise, something changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Refresh the points if needed
            if (e.modelChanged && FittingGraphViewModel != null)
            {
                // Any other graph type leaves the points unchanged, even when the model has
                // changed.
                switch (FittingGraphViewModel.CurrentGraphTypeProvider.GetCurrentlyDisplayedGraphType())
                {
                    case FittingGraphType.Graph:
                        RefreshPoints(false);
                        break;
                    case FittingGraphType.SspLevels:
                        // If we are currently viewing the sspLevel view, only update the max output curve
                        RefreshPoints(true);
                        break;
                }
            }

            // Update Min/Max regions if targets updated
            if (e.targetsChanged)
            {
                // Target changes can alter the model input levels, so these are refreshed before
                // the min/max regions are recalculated.
                SetModelInputLevelsForAllCurves();
                ForEachCurveViewModel(curveVM => curveVM.SetMinMaxRegion());
            }
        }

        /// <summary>
        /// Triggered when the multicurve mode changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ShowingMulticurve_ShowingMultiCurveChanged(object sender, EventArgs e)
        {
            this.ShowingMultiCurve = this.ShowingMulticurveService.ShowingMultiCurve;
        }

        /// <summary>
        /// Determines if we are viewing multiple memories at the same time
        /// </summary>
        public bool ShowingMultiCurve
        {
            get { return _showingMultiCurve; }
            set
            {
                _showingMultiCurve = value;
                // Raised on every assignment, even when the value is unchanged.
                RaisePropertyChanged(() => ShowingMultiCurve);
            }
        }
        private bool _showingMultiCurve;

        /// <summary>
        /// gets the display text for the max output legend text
        /// </summary>
        public string MaxOutputLegendText
        {
            get
            {
                // Looked up on each read, so it follows the current UI language.
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Fitting_FLO_MaxOutput_Default);
            }
        }
        #endregion Properties

        #region Events and Handlers
        /// <summary>
        /// Callback on graph visibility changed
        /// </summary>
        public void GraphVisibilityChanged()
        {
            // A visibility change always triggers a full refresh, including the max output curve.
            RefreshPoints(false);
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Context aware update for graph points
        /// </summary>
        protected void RefreshPoints(bool maxOutputOnly)
        {
            IResponseCurves curves;

            // Get the curves
            if (CurrentMemoryIndexProvider.IsForReports)
            {
                // A report renders a specific memory, so it builds fresh curves for that memory
                // index instead of using the instrument's cached curves.
                curves = GetCurvesForReport();
            }
            else
            {
                curves = GetCurves();
            }

            if (!maxOutputOnly)
            {
                // When no curves are available, each curve is set to null so that stale data is
                // cleared from the graph.
                Soft.Curve = curves != null ? curves.SoftCurve : null;
                Average.Curve = curves != null ? curves.MediumCurve : null;
                Loud.Curve = curves != null ? curves.LoudCurve : null;
                Soft.SetMinMaxRegion();
                Average.SetMinMaxRegion();
                Loud.SetMinMaxRegion();

                if (curves != null)
                {
                    // These are left untouched when curves is null, so the previous values remain.
                    Soft.Curve_AutoAccOffsetsExcluded = curves.SoftCurve_IgnoreAutoAccOffsets;
                    Average.Curve_AutoAccOffsetsExcluded = curves.MediumCurve_IgnoreAutoAccOffsets;
                    Loud.Curve_AutoAccOffsetsExcluded = curves.LoudCurve_IgnoreAutoAccOffsets;
                }
            }

            // Max output is always refreshed; maxOutputOnly only skips Soft, Average and Loud.
            MaxOutput.Curve = curves != null ? curves.MaxCurve : null;
            MaxOutput.SetMinMaxRegion();

            // With no curves there is nothing to test, so the automated-testing data is not
            // recalculated.
            if (curves == null)
            {
                return;
            }

            // Update Automated Testing
            if (FittingGraphViewModel != null && FittingGraphViewModel.AutomatedTesting != null)
            {
                FittingGraphViewModel.AutomatedTesting.CalculateAutoTestingData();
            }

        }

        /// <summary>
        /// calls the instrument get curves from the contained model
        /// </summary>
        /// <returns></returns>
        protected virtual IResponseCurves GetCurves()
        {
            // SspGain view mode requests gain curves; every other view mode requests output
            // curves.
            if (FittingInstrument.ModelAndTargetParameters.ViewMode == ViewMode.SspGain)
            {
                return FittingInstrument.GetModelCurves<ModelGainCurves>();
            }
            else
            {
                return FittingInstrument.GetModelCurves<ModelOutputCurves>();
            }
        }

        /// <summary>
        /// calls the instrument get curves from the contained model for the report
        /// </summary>
        /// <returns></returns>
        private IResponseCurves GetCurvesForReport()
        {
            if (FittingInstrument.ModelAndTargetParameters.ViewMode == ViewMode.SspGain)
            {
                // A new curve set is built for each call, for the memory selected for the report.
                return new ModelGainCurves(FittingInstrument.Instrument, CurrentMemoryIndexProvider.CurrentMemoryIndex);
            }
            else
            {
                return new ModelOutputCurves(FittingInstrument.Instrument, CurrentMemoryIndexProvider.CurrentMemoryIndex);
            }
        }


        #endregion Helper Functions

        #region Implementation of IResponseCurvesVisibilityUpdatesClient
        /// <summary>
        /// Set visibility of Loud response curve
        /// </summary>
        /// <param name="visible">true: to be visible; false: not visible</param>
        public void SetLoudVisibility(bool visible)
        {
            Loud.SetVisibilityPerVisibilityManager(visible);
        }

        /// <summary>
        /// Set visibility of Soft response curve
        /// </summary>
        /// <param name="visible">true: to be visible; false: not visible</param>
        public void SetSoftVisibility(bool visible)
        {
            Soft.SetVisibilityPerVisibilityManager(visible);
        }

        /// <summary>
        /// Set visibility of Average response curve
        /// </summary>
        /// <param name="visible">true: to be visible; false: not visible</param>
        public void SetAverageVisibility(bool visible)
        {
            Average.SetVisibilityPerVisibilityManager(visible);
        }

        /// <summary>
        /// Set visibility of MaxOutput response curve
        /// </summary>
        /// <param name="visible">true: to be visible; false: not visible</param>
        public void SetMaxOutputVisibility(bool visible)
        {
            MaxOutput.SetVisibilityPerVisibilityManager(visible);
        }

        /// <summary>
        /// Set visibility of Soft response curve symbols
        /// </summary>
        /// <param name="visible">true: to be visible; false: not visible</param>
        public void SetSoftCurveSymbolsVisibility(bool visible)
        {
        }

        /// <summary>
        /// Set visibility of Average response curve symbols
        /// </summary>
        /// <param name="visible">true: to be visible; false: not visible</param>
        public void SetAverageCurveSymbolsVisibility(bool visible)
        {
        }

        /// <summary>
        /// Set visibility of Loud response curve symbols
        /// </summary>
        /// <param name="visible">true: to be visible; false: not visible</param>
        public void SetLoudCurveSymbolsVisibility(bool visible)
        {
        }

        /// <summary>
        /// Set visibility of MaxOutput response curve symbols
        /// </summary>
        /// <param name="visible">true: to be visible; false: not visible</param>
        public void SetMaxOutputCurveSymbolsVisibility(bool visible)
        {
        }
        #endregion

        #region Graphical Adjustments
        /// <summary>
        /// Clears the graphical adjustments service
        /// </summary>
        public void ClearGraphicalAdjustments()
        {
            // Clearing simply resets every curve and detaches the adjustments service.
            Cleanup();
        }

        /// <summary>
        /// Sets up the graphical adjustments
        /// </summary>
        /// <param name="service"></param>
        public void SetupGraphicalAdjustments(IWpfGraphicalAdjustmentsMediatorService service)
        {
            // Resets and detaches any earlier service before attaching the new one, so no curve
            // keeps a stale selection.
            Cleanup();
            ForEachCurveViewModel(curve => curve.WpfGraphicalAdjustmentsService = service);
        }

        /// <summary>
        /// Cleans up the graphical adjustments service
        /// </summary>
        private void Cleanup()
        {
            ForEachCurveViewModel(curve =>
            {
                // Resets each curve's selected-adjustment state before its service reference is
                // removed.
                curve.OnSelectedAdjustmentsChanged(true, null, null, null, null, false, false, true);
                curve.WpfGraphicalAdjustmentsService = null;
            });
        }
        #endregion

    }
}

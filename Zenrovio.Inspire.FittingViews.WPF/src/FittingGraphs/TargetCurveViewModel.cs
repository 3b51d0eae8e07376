using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using System.Linq.Expressions;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// ViewModel for the soft, average and loud target curves. RESPONSIBLE FOR: Showing and hiding
    /// each curve as requested by its visibility manager, and allowing callers to override
    /// the curves coming from the instrument.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TargetCurveViewModel : BinauralFittingViewModel, ITargetCurvesVisibilityUpdatesClient, ISupportMemorySpecificReports
    {
        #region Private Members
        // Manages hide/display feature for curves per memory
        private IDisposable _VisibilityManager;

        #endregion

        #region Ctor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vmContext"></param>
        [ImportingConstructor]
        public TargetCurveViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        { }


        /// <summary>
        /// The side of the patient we are servicing
        /// </summary>
        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// Service that determines if we're viewing multiple memories at the same time
        /// </summary>
        [Import]
        public IShowingMulticurve ShowingMulticurve { get; set; }

        /// <summary>
        /// Provides factory for visibility manager classes 
        /// </summary>
        [Import]
        public IVisibilityManagerFactory VisibilityManagerFactory { get; set; }

        /// <summary>
        /// Provides the index of the memory being fit
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }
        #endregion

        #region Public Properties

        /// <summary>
        /// Convenience method to fetch the FittingInstrument for this view model's side
        /// </summary>
        public FittingInstrument FittingInstrument
        {
            // Resolved on every access rather than held, so it follows the instrument currently
            // held for this side.
            get { return GetInstrument(Side); }
        }
        #endregion

        #region Events and Handlers
        /// <summary>
        /// Sets the class as active. This will call the DataBinding callbacks but will NOT be tied to the IsActive property
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            
            // Subscriptions made here are removed in SetInactive, and the visibility manager is
            // disposed there.
            this.FittingInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;

            // This is to make sure we know when graph visibilities change.  
            this.ShowingMulticurve.ShowingMultiCurveChanged += ShowingMulticurve_ShowingMultiCurveChanged;

            // Register for Visibility Updates
            _VisibilityManager = VisibilityManagerFactory.CreateTargetCurveVisibilityManager(this, Side);

            // Populates the curves on activation instead of waiting for the first target change.
            RefreshPoints();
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

            this.FittingInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;
            this.ShowingMulticurve.ShowingMultiCurveChanged -= ShowingMulticurve_ShowingMultiCurveChanged;
            base.SetInactive();
        }

        /// <summary>
        /// Goods bad or otherwise, something changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Refresh the points if the target has changed
            if (e.targetsChanged)
            {
                // Model-only changes are ignored, because the target curves depend only on the
                // target.
                RefreshPoints();
            }
        }

        /// <summary>
        /// Triggered when the multicurve mode changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ShowingMulticurve_ShowingMultiCurveChanged(object sender, EventArgs e)
        {
            // Switching multicurve mode on clears the curves, and switching it off reloads them.
            RefreshPoints();
        }
        #endregion


        #region Helper Functions

        /// <summary>
        /// Gets the target
        /// </summary>
        private Target GetTarget()
        {
            // Returns the instrument's current target; the report path requests the target for a
            // given memory index instead.
            return FittingInstrument.Target;
        }

        /// <summary>
        /// Gets the target based on current report memory index
        /// </summary>
        private Target GetTargetForReport()
        {
            // Uses the memory index provided for the report, not the memory currently being fit.
            return this.FittingInstrument.GetTarget(CurrentMemoryIndexProvider.CurrentMemoryIndex);
        }

        /// <summary>
        /// performs a refresh of the points
        /// </summary>
        private void RefreshPoints()
        {
            // If in multicurve mode, dont show the target curve, clear any 
            // references and return early.
            if (this.ShowingMulticurve.ShowingMultiCurve)
            {
                // Multicurve mode shows no target curves at all.
                ClearCurves();
                return;
            }

            // get the target
            Target target = this.GetData<Target>(GetTarget, GetTargetForReport);

            // make sure target isn't null
            if (target == null)
            {
                // A missing target clears every curve, so no stale target stays on screen.
                ClearCurves();
                return;
            }


            // The indexers below throw if the dictionary is missing Soft, Medium or Loud.
            var curvesDictionary = CommonFittingDataFunctions.GetDisplayCurvesFromTarget(target);
            SoftCurve = curvesDictionary[InputLevel.Soft];
            // The Medium input level feeds the curve named Average.
            AverageCurve = curvesDictionary[InputLevel.Average];
            LoudCurve = curvesDictionary[InputLevel.Loud];
        }

        /// <summary>
        /// Clears the target view
        /// </summary>
        private void ClearCurves()
        {
            // clear curves
            SoftCurve = null;
            AverageCurve = null;
            LoudCurve = null;
        }

        #endregion Helper Functions

        #region Properties

        /// <summary>
        /// gets or sets the soft curve
        /// </summary>
        public SortedList<int, double> SoftCurve
        {
            // An override, once set, takes priority over instrument data until it is replaced with
            // null.
            get { return this._softCurveOverride ?? this._softCurve; }
            private set
            {
                // Notifies even when an override hides this value, so the getter may return the
                // same list as before.
                this._softCurve = value;
                this.OnPropertyChanged(@"SoftCurve");
            }
        }
        private SortedList<int, double> _softCurve;

        /// <summary>
        /// gets or sets the average curve
        /// </summary>
        public SortedList<int, double> AverageCurve
        {
            get { return this._averageCurveOverride ?? this._averageCurve; }
            private set
            {
                this._averageCurve = value;
                this.OnPropertyChanged(@"AverageCurve");
            }
        }
        private SortedList<int, double> _averageCurve;

        /// <summary>
        /// gets or sets the loud curve
        /// </summary>
        public SortedList<int, double> LoudCurve
        {
            get { return this._loudCurveOverride ?? this._loudCurve; }
            private set
            {
                this._loudCurve = value;
                this.OnPropertyChanged(@"LoudCurve");
            }
        }
        private SortedList<int, double> _loudCurve;

        /// <summary>
        /// Allows a caller to override the incoming curve from the instrument to allow for constrained targets
        /// </summary>
        /// <param name="level">The level of the curve</param>
        /// <param name="curve">the override curve</param>
        public void OverrideCurve(InputLevel level, SortedList<int, double> curve)
        {
            // Passing null removes an override and restores the instrument curve; any input level
            // other than these three is ignored.
            switch (level)
            {
                case InputLevel.Soft:
                    this._softCurveOverride = curve;
                    this.OnPropertyChanged(@"SoftCurve");
                    break;
                case InputLevel.Average:
                    this._averageCurveOverride = curve;
                    this.OnPropertyChanged(@"AverageCurve");
                    break;
                case InputLevel.Loud:
                    this._loudCurveOverride = curve;
                    this.OnPropertyChanged(@"LoudCurve");
                    break;
            }
        }

        /// <summary>
        /// Whether the loud curve is to be displayed.
        /// </summary>
        public bool IsLoudCurveVisible
        {
            get { return _isLoudCurveVisible; }
            private set
            {
                _isLoudCurveVisible = value;
                this.RaisePropertyChanged(() => this.IsLoudCurveVisible);
            }
        }
        private bool _isLoudCurveVisible;


        /// <summary>
        /// Whether the average curve is to be displayed.
        /// </summary>
        public bool IsAverageCurveVisible
        {
            get { return _isAverageCurveVisible; }
            private set
            {
                _isAverageCurveVisible = value;
                this.RaisePropertyChanged(() => this.IsAverageCurveVisible);
            }
        }
        private bool _isAverageCurveVisible;


        /// <summary>
        /// Whether the soft curve is to be displayed.
        /// </summary>
        public bool IsSoftCurveVisible
        {
            get { return _isSoftCurveVisible; }
            private set
            {
                _isSoftCurveVisible = value;
                this.RaisePropertyChanged(() => this.IsSoftCurveVisible);
            }
        }
        private bool _isSoftCurveVisible;

        /// <summary>
        /// These overrides are never changed by RefreshPoints or ClearCurves, so they survive
        /// target changes and multicurve mode.
        /// </summary>
        private SortedList<int, double> _softCurveOverride;
        private SortedList<int, double> _averageCurveOverride;
        private SortedList<int, double> _loudCurveOverride;
        #endregion

        #region Implementation of ITargetCurvesVisibilityUpdatesClient

        /// <summary>
        /// Set visibility of Loud target curve
        /// </summary>
        /// <param name="visible">true: to be visible; false: not visible</param>
        public void SetLoudVisibility(bool visible)
        {
            // These only set flags; the curve data itself is left unchanged.
            IsLoudCurveVisible = visible;
        }

        /// <summary>
        /// Set visibility of Soft target curve
        /// </summary>
        /// <param name="visible">true: to be visible; false: not visible</param>
        public void SetSoftVisibility(bool visible)
        {
            IsSoftCurveVisible = visible;
        }

        /// <summary>
        /// Set visibility of Average target curve
        /// </summary>
        /// <param name="visible">true: to be visible; false: not visible</param>
        public void SetAverageVisibility(bool visible)
        {
            IsAverageCurveVisible = visible;
        }
        #endregion
    }
}

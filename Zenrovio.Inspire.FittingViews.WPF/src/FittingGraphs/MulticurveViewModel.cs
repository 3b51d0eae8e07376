/*
 * Exposes one multicurve model curve per hearing-instrument memory for one side, together with a
 * visibility flag per memory and highlight state set from outside. RefreshPoints rebuilds two
 * parallel lists indexed by memory slot and then notifies all properties; the fixed MemoryN
 * properties read from these lists. A refresh happens on activation, whenever the shared
 * multicurve setting toggles, and when fitting data reports a model change. Gain or output curves
 * are chosen by the instrument's current view mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MulticurveViewModel : BinauralFittingViewModel
    {
        public bool OverrideShowingMulticurve;

        #region Constructor

        [ImportingConstructor]
        public MulticurveViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        {}

        #endregion   
        
        #region Imported Properties

        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// The imported setting is held privately, and consumers see it only through the read-only
        /// ShowingMulticurve property below.
        /// </summary>
        [Import]
        private IShowingMulticurve _ShowingMulticurve { get; set; }
        public IShowingMulticurve ShowingMulticurve
        {
            get { return _ShowingMulticurve; }
        }
        #endregion

        /// <summary>
        /// Read straight from the instrument's cloud information on every access. Bindings learn of
        /// a change only through the all-properties notification in RefreshPoints.
        /// </summary>
        public bool IsCustomMemoryLoaded
        {
            get { return FittingInstrument.CloudInformation.IsCustomMemoryLoaded; }
        }

        private FittingInstrument FittingInstrument
        {
            get
            {
                return this.GetInstrument(this.Side);
            }
        }

        protected override void SetActive()
        {
            base.SetActive();
            this.FittingInstrument.FittingDataChanged += this.FittingInstrument_FittingDataChanged;
            this.ShowingMulticurve.ShowingMultiCurveChanged += this.ShowingMulticurve_ShowingMultiCurveChanged;

            // Fills the lists right after subscribing, so the view has data without waiting for an
            // event.
            this.RefreshPoints();
        }

        protected override void SetInactive()
        {
            // Unsubscribes before calling the base, which is the reverse of the order used in
            // SetActive.
            this.FittingInstrument.FittingDataChanged -= this.FittingInstrument_FittingDataChanged;
            this.ShowingMulticurve.ShowingMultiCurveChanged -= this.ShowingMulticurve_ShowingMultiCurveChanged;

            base.SetInactive();
        }

        private void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            if (e.modelChanged)
            {
                RefreshPoints();
            }
        }

        private void ShowingMulticurve_ShowingMultiCurveChanged(object sender, EventArgs e)
        {
            this.RefreshPoints();
        }

        private void RefreshPoints()
        {
            var showingMulticurve = this.ShowingMulticurve.ShowingMultiCurve;

            // Both lists are emptied and rebuilt together, so each index in one always matches the
            // same memory slot in the other.
            _curves.Clear();
            _isCurveVisible.Clear();
            // Captured only here, so it reflects the memory index as of the last refresh.
            this.CurrentMemoryIndex = this.FittingInstrument.CurrentMemoryIndex;

            MulticurveCurves curves = null;
            // Gain view mode takes gain curves; every other view mode takes output curves.
            if (this.FittingInstrument.ModelAndTargetParameters.ViewMode == ViewMode.Gain)
            {
                curves = this.FittingInstrument.GetModelCurves<ModelMulticurveGainCurves>();
            }
            else
            {
                curves = this.FittingInstrument.GetModelCurves<ModelMulticurveOutputCurves>();
            }

            var instrument = this.FittingInstrument.Instrument;
            var memories = instrument.Memories;

            // If the curves or memories are missing, or multicurve is off, every slot still gets a
            // null curve and a false flag. This keeps the list length at NUMBER_OF_MEMORIES so the
            // indexed getters stay in range.
            if(curves == null ||  memories == null || showingMulticurve == false)
            {
                for (int i = 0; i < Constants.NUMBER_OF_MEMORIES; ++i)
                {
                    _curves.Add(null);
                    _isCurveVisible.Add(false);
                }

                this.OnPropertyChanged(null);
                return;
            }

            for (int i = 0; i < Constants.NUMBER_OF_MEMORIES; ++i)
            {
                // A slot gets a curve only when the model curves have an entry keyed by that index
                // and the instrument has a memory there.
                if (curves.Keys.Contains(i) && instrument.GetMemory(i) != null)
                {
                    _curves.Add(curves[i]);
                    // A memory is visible when it is enabled and is not a ClassroomAmplification
                    // environment on a definition that supports environment detection. For
                    // example, an enabled classroom memory is hidden on a supporting device but
                    // visible on one without that feature.
                    _isCurveVisible.Add(instrument.GetMemory(i).Enabled &&
                        (!this.FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SoundPointInitiatedEnvironmentDetection) ||
                        instrument.GetMemory(i).MemoryEnvironment != MemoryEnvironment.ClassroomAmplification));
                }
                else
                {
                    _curves.Add(null);
                    _isCurveVisible.Add(false);
                }
            }

            // A single notification for all properties updates every MemoryN curve and flag, as
            // well as CurrentMemoryIndex and IsCustomMemoryLoaded.
            this.OnPropertyChanged(null);
        }

        public int CurrentMemoryIndex { private set; get; }

        #region Public Properties

        public SortedList<int, double> Memory1Curve
        {
            get
            {
                // Before the first refresh the list is empty, and null is returned. After a
                // refresh the list holds NUMBER_OF_MEMORIES entries, which the fixed indexes in
                // these getters rely on.
                if (_curves.Count <= 0) return null;
                return _curves[0];
            }
        }

        public SortedList<int, double> Memory2Curve
        {
            get
            {
                if (_curves.Count <= 0) return null;
                return _curves[1];
            }
        }

        public SortedList<int, double> Memory3Curve
        {
            get
            {
                if (_curves.Count <= 0) return null;
                return _curves[2];
            }
        }

        public SortedList<int, double> Memory4Curve
        {
            get
            {
                if (_curves.Count <= 0) return null;
                return _curves[3];
            }
        }

        public SortedList<int, double> Memory5Curve
        {
            get
            {
                if (_curves.Count <= 0) return null;
                return _curves[4];
            }
        }

        public SortedList<int, double> Memory6Curve
        {
            get
            {
                if (_curves.Count <= 0) return null;
                return _curves[5];
            }
        }

        public bool Memory1CurveVisible
        {
            get
            {
                // Returns false before the first refresh, when the list is still empty. Afterwards
                // the flag for slot 0 comes from the last RefreshPoints.
                return _isCurveVisible.Count > 0 && _isCurveVisible[0];
            }
        }

        public bool Memory2CurveVisible
        {
            get
            {
                return _isCurveVisible.Count > 0 && _isCurveVisible[1];
            }
        }

        public bool Memory3CurveVisible
        {
            get
            {
                return _isCurveVisible.Count > 0 && _isCurveVisible[2];
            }
        }

        public bool Memory4CurveVisible
        {
            get
            {
                return _isCurveVisible.Count > 0 && _isCurveVisible[3];
            }
        }

        public bool Memory5CurveVisible
        {
            get
            {
                return _isCurveVisible.Count > 0 && _isCurveVisible[4];
            }
        }

        public bool Memory6CurveVisible
        {
            get
            {
                return _isCurveVisible.Count > 0 && _isCurveVisible[5];
            }
        }

        /// <summary>
        /// The highlight state is set by outside code and raises its own notification.
        /// RefreshPoints never changes it.
        /// </summary>
        public bool IsWholeCurveHighlighted
        {
            get
            {
                return _isWholeCurveHighlighted;
            }
            set
            {
                _isWholeCurveHighlighted = value;
                this.RaisePropertyChanged(() => IsWholeCurveHighlighted);
            }
        }

        public List<FrequencyHighlightRange> MultiCurveHighlightRanges
        {
            get
            {
                return _multiCurveHighlightRanges;
            }
            set
            {
                _multiCurveHighlightRanges = value;
                this.RaisePropertyChanged(() => MultiCurveHighlightRanges);
            }
        }

        #endregion

        public const int _maxQtyCurves = Constants.NUMBER_OF_MEMORIES; // 6

        bool _isWholeCurveHighlighted;
        List<FrequencyHighlightRange> _multiCurveHighlightRanges;

        /// <summary>
        /// Index i holds the curve for memory slot i, or null when that slot has no curve or no
        /// memory.
        /// </summary>
        List<SortedList<int, double>> _curves = new List<SortedList<int, double>>();

        List<bool> _isCurveVisible = new List<bool>();
    }
}

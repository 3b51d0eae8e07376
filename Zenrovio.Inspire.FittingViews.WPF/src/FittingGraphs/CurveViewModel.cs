using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using static Zenrovio.Inspire.FittingViews.WPF.Graphing.GraphCurveControl;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.DataTracking;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// ViewModel holds data and sends it to the view for
    /// curves like mPower, MPO, and NHS
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CurveViewModel : BinauralFittingViewModel, ICurveAdjustmentCallback
    {
        #region private members
        /// <summary>
        /// Mediator that owns selection requests for this curve. While it is null,
        /// IsCurveAdjustable is false and every handler that needs it returns early or does
        /// nothing.
        /// </summary>
        private IWpfGraphicalAdjustmentsMediatorService _wpfGraphicalAdjustmentsService;
        private List<int> _adjustableFrequencies; // When adjustments are disabled, this will be set to null
        /// <summary>
        /// Plotted points keyed by frequency in Hz. Handlers read it with Curve[frequency], and the
        /// SortedList indexer throws KeyNotFoundException when that frequency is not a key.
        /// </summary>
        private SortedList<int, double> _curve;
        private SortedList<int, double> _curveAutoAccOffsetsExcluded;
        private GeneralTabUserPreferencesFacade _userPrefs;
        /// <summary>
        /// Mirrors ShowingMulticurveService.ShowingMultiCurve. While true, IsVisible is false and
        /// SetMinMaxRegion produces no limits.
        /// </summary>
        private bool _showingMultiCurve;
        private bool _alwaysShowHandles;
        private bool _showHandles;
        private bool _showHandlesIfSelected;
        private bool _isWholeCurveHighlighted;
        /// <summary>
        /// Written both by OnSelectedAdjustmentsChanged and by the SelectedIndices setter. The
        /// setter runs later in that method, so the last value assigned follows whether the
        /// selection is non-empty.
        /// </summary>
        private bool _isWholeCurveHighlightedTemp;

        private System.Windows.Input.Cursor _hoverCursor = System.Windows.Input.Cursors.Arrow;
        private SortedList<int, double> _lowerLimit;
        private SortedList<int, double> _upperLimit;
        /// <summary>
        /// Starts true so the curve is shown until SetVisibilityPerVisibilityManager says
        /// otherwise.
        /// </summary>
        private bool _isVisiblePerVisibilityManager = true;
        private Color _highlightColor = Colors.Transparent;
        /// <summary>
        /// Initialize replaces this with one range that covers the whole product bandwidth.
        /// OnSelectedAdjustmentsChanged can later replace it with any list, null included.
        /// </summary>
        private List<FrequencyHighlightRange> _highlightRanges;
        /// <summary>
        /// Indices into AdjustableFrequencies, not frequencies. Null and empty are both treated as
        /// "nothing selected" by the readers in this class.
        /// </summary>
        private List<int> _selectedIndices;
        private List<int> _hoveredIndices;
        private List<int> _weakSelectedIndices;
        /// <summary>
        /// Set while a drag moves positions and cleared in OnAdjustmentSequenceBegin.
        /// OnAdjustmentSequenceEnd reads this flag and the next one to choose direction text for
        /// the undo entry.
        /// </summary>
        private bool _downwardAdjustmentOccurred;
        private bool _upwardAdjustmentOccurred;
        /// <summary>
        /// -1 means no handle of this curve is marked as playing.
        /// </summary>
        private int _isPlayingIndex = -1;
        /// <summary>
        /// Anchor handle for shift-click range selection and for keyboard stepping, where -1 means
        /// no anchor. A plain click, a double-click tone or a keyboard step sets it, and an empty
        /// selection resets it to -1.
        /// </summary>
        private int _lastIdxClickedForCalculatingShiftRange = -1;
        #endregion
        /// <summary>
        /// MEF passes only the context here; the [Import] properties are filled after construction,
        /// so the constructor cannot use Side or the services.
        /// </summary>
        [ImportingConstructor]
        public CurveViewModel(IFittingViewModelContext vmContext) : base(vmContext)
        {
        }

        #region MEF imports and exports
        [Import]
        public Side Side { get; set; }

        [Import]
        public IShowingMulticurve ShowingMulticurveService { get; set; }

        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        #endregion

        /// <summary>
        /// Returns <see cref="FittingInstrument"/> associated with this model.
        /// </summary>
        public FittingInstrument FittingInstrument
        {
            // Looked up from Side on every read, so it follows whatever instrument the base class
            // returns for that side at the time.
            get { return this.GetInstrument(this.Side); }
        }

        /// <summary>
        /// Assigned by the owning graph view model. The drag and key handlers use it to reach the
        /// other side's instrument, and the double-click handler uses its VerifyComfort state.
        /// </summary>
        public FittingGraphViewModel FittingGraphViewModel { get; internal set; }

        /// <summary>
        /// Initialize curve viewmodel
        /// </summary>
        internal void Initialize(CurveInputLevel cil, bool isVerifyComfortCurve)
        {
            // Initialize must run before the curve is used, because FittingInstrument must already
            // resolve here and later code reads CurveInputLevel and IsVerifyComfortCurve.
            this.CurveInputLevel = cil;
            this.IsVerifyComfortCurve = isVerifyComfortCurve;

            // The default highlight runs from 1 to the bandwidth. For example, a bandwidth of 20
            // gives a single range 1..20.
            int bandwidth = this.FittingInstrument.ProductBandwidth;
            //default range is the full adjustable region
            this._highlightRanges = new List<FrequencyHighlightRange>() { 
                new FrequencyHighlightRange(1, bandwidth) };
        }


        #region properties
        public CurveInputLevel CurveInputLevel { get; private set; }

        public IWpfGraphicalAdjustmentsMediatorService WpfGraphicalAdjustmentsService
        {
            get
            {
                return this._wpfGraphicalAdjustmentsService;
            }
            internal set
            {
                // Acts only when the reference changes, so reassigning the same service raises no
                // notifications.
                if (this._wpfGraphicalAdjustmentsService != value)
                {
                    this._wpfGraphicalAdjustmentsService = value;
                    if (value == null)
                    {
                        // Removing the mediator resets the state to no selection: all lists null,
                        // no increase or decrease, and both handle flags false. SetMinMaxRegion
                        // then clears the limits, except while Curve is null.
                        this.OnSelectedAdjustmentsChanged(true, null, null, null, null, false, false);
                    }
                    this.RaisePropertyChanged(() => this.WpfGraphicalAdjustmentsService);
                    // IsCurveAdjustable is derived from this field and AdjustableFrequencies, so
                    // it must be re-notified whenever either one changes.
                    this.RaisePropertyChanged(() => this.IsCurveAdjustable);
                }
            }
        }

        public System.Windows.Input.Cursor HoverCursor
        {
            get { return this._hoverCursor; }
            set
            {
                this._hoverCursor = value;
                this.RaisePropertyChanged(() => this.HoverCursor);
            }
        }

        /// <summary>
        /// When this is null, it means that clicking on the curve does nothing.
        /// </summary>
        public List<int> AdjustableFrequencies
        {
            get
            {
                return this._adjustableFrequencies;
            }
            internal set
            {
                this._adjustableFrequencies = value;
                this.RaisePropertyChanged(() => this.AdjustableFrequencies);
                // Raised here for the same reason the mediator setter raises it: IsCurveAdjustable
                // needs both values to be non-null.
                this.RaisePropertyChanged(() => this.IsCurveAdjustable);
            }
        }

        public bool IsCurveAdjustable
        {
            get
            {
                // Both values are required. Frequencies alone are not enough, because every
                // selection change goes through the mediator.
                return this._adjustableFrequencies != null && this._wpfGraphicalAdjustmentsService != null;
            }
        }

        public SortedList<int, double> Curve
        {
            get { return this._curve; }
            set
            {
                this._curve = value;
                this.RaisePropertyChanged(() => this.Curve);
            }
        }

        /// <summary>
        /// Curve that has Hearing Boost offsets removed.
        /// </summary>
        public SortedList<int, double> Curve_AutoAccOffsetsExcluded
        {
            get { return this._curveAutoAccOffsetsExcluded; }
            set
            {
                this._curveAutoAccOffsetsExcluded = value;
                this.RaisePropertyChanged(() => this.Curve_AutoAccOffsetsExcluded);
            }
        }

        /// <summary>
        /// Set the state of this graph to that of being shown in the current view.
        /// </summary>
        protected override void SetActive()
        {
            // Runs the base activation first, then subscribes. SetInactive undoes these steps in
            // reverse order.
            base.SetActive();
            this.ShowingMulticurveService.ShowingMultiCurveChanged += this.ShowingMulticurve_ShowingMultiCurveChanged;
            // The multi-curve state may have changed while the curve was inactive and
            // unsubscribed, so it is re-read here instead of waiting for the next event.
            this.ShowingMultiCurve = this.ShowingMulticurveService.ShowingMultiCurve;
            // Raised even when ShowingMultiCurve did not change, because the visibility manager
            // may also have changed while the curve was inactive.
            this.RaisePropertyChanged(() => this.IsVisible);
            if (this.WpfGraphicalAdjustmentsService != null)
            {
                // Restores the temporary whole-curve highlight from the mediator's current state
                // for this input level.
                this.IsWholeCurveHighlightedTemp = this.WpfGraphicalAdjustmentsService.IsCurveFullyHighlighted(this.CurveInputLevel);
            }
            // The preferences facade lives only while the curve is active. SetInactive drops it,
            // so HideAdjustableRegion reports false until the next activation.
            if (this._userPrefs == null)
            {
                this._userPrefs = new GeneralTabUserPreferencesFacade();
                this._userPrefs.DisplayShadingOnSplGraphChanged += this.OnDisplayShadingOnSplGraphChanged;
            }
        }

        /// <summary>
        /// Clean up when swapping graphs in and out of view.
        /// </summary>
        protected override void SetInactive()
        {
            // Matches the += in SetActive. Each SetActive adds the handler again, so activations
            // and deactivations must come in pairs to keep exactly one subscription.
            this.ShowingMulticurveService.ShowingMultiCurveChanged -= this.ShowingMulticurve_ShowingMultiCurveChanged;
            if (this._userPrefs != null)
            {
                this._userPrefs.DisplayShadingOnSplGraphChanged -= this.OnDisplayShadingOnSplGraphChanged;
                this._userPrefs = null;
            }
            base.SetInactive();
        }

        private void OnDisplayShadingOnSplGraphChanged()
        {
            // HideAdjustableRegion has no field of its own; it reads the preference on every get,
            // so a notification is all the view needs.
            this.RaisePropertyChanged(() => this.HideAdjustableRegion);
        }

        private void ShowingMulticurve_ShowingMultiCurveChanged(object sender, EventArgs e)
        {
            this.ShowingMultiCurve = this.ShowingMulticurveService.ShowingMultiCurve;
        }

        public bool ShowingMultiCurve
        {
            get
            {
                return this._showingMultiCurve;
            }
            set
            {
                // No equality check is made, so every assignment, including the one made on each
                // activation, raises both notifications.
                this._showingMultiCurve = value; 
                this.RaisePropertyChanged(() => this.ShowingMultiCurve);
                this.RaisePropertyChanged(() => this.IsVisible);
            }
        }

        internal void SetVisibilityPerVisibilityManager(bool isVisible)
        {
            // IsVisible combines this flag with ShowingMultiCurve, so only IsVisible needs to be
            // notified.
            this._isVisiblePerVisibilityManager = isVisible;
            this.RaisePropertyChanged(() => this.IsVisible);
        }

        public bool IsVisible
        {
            get
            {
                // Both conditions must hold. For example, if the manager allows the curve but
                // multi-curve mode is on, the curve is hidden.
                return this._isVisiblePerVisibilityManager && !(this.ShowingMultiCurve);
            }
        }

        /// <summary>
        /// When true, the handles will be rendered like normal.
        /// When false, the handles depend on the value of <see cref="ShowHandles"/> and <see cref="ShowHandlesIfSelected"/>.
        /// </summary>
        public bool AlwaysShowHandles
        {
            get
            {
                return this._alwaysShowHandles;
            }
            set
            {
                this._alwaysShowHandles = value;
                this.RaisePropertyChanged(() => this.AlwaysShowHandles);
            }
        }


        public bool ShowHandles
        {
            get
            {
                return this._showHandles;
            }
            set
            {
                // OnSelectedAdjustmentsChanged sets this and ShowHandlesIfSelected as a pair: at
                // most one of the two is true, and both are false when nothing is selected.
                this._showHandles = value;
                this.RaisePropertyChanged(() => this.ShowHandles);
            }
        }


        public bool ShowHandlesIfSelected
        {
            get
            {
                return this._showHandlesIfSelected;
            }
            set
            {
                this._showHandlesIfSelected = value;
                this.RaisePropertyChanged(() => this.ShowHandlesIfSelected);
            }
        }


        public bool IsWholeCurveHighlighted
        {
            get { return this._isWholeCurveHighlighted; }
            set
            {
                this._isWholeCurveHighlighted = value;
                this.RaisePropertyChanged(() => this.IsWholeCurveHighlighted);
            }
        }

        public Color HighlightColor
        {
            get { return this._highlightColor; }
            set
            {
                this._highlightColor = value;
                this.RaisePropertyChanged(() => this.HighlightColor);
            }
        }

        public bool IsWholeCurveHighlightedTemp
        {
            get { return this._isWholeCurveHighlightedTemp; }
            set
            {
                this._isWholeCurveHighlightedTemp = value;
                this.RaisePropertyChanged(() => this.IsWholeCurveHighlightedTemp);
            }
        }

        public IAudiometerManager AudiometerManager { get; set; }

        /// <summary>
        /// Double click on a curve handle plays a tone at its frequency if rules allow.
        /// </summary>
        public void OnMouseDoubleClickOverHandle(int idx)
        {
            // A tone plays only on a verify-comfort curve that has an audiometer, a mediator and
            // adjustable frequencies, and only while no curve is recorded in
            // VerifyComfort.CurvePlayingTones. FittingGraphViewModel must be assigned before this
            // is called.
            if (IsVerifyComfortCurve && this.AudiometerManager != null && this.WpfGraphicalAdjustmentsService != null
                && this.AdjustableFrequencies != null && this.FittingGraphViewModel.VerifyComfort.CurvePlayingTones == null)
            {
                var newIdxs = new List<int>() { idx };
                this.WpfGraphicalAdjustmentsService.SetSelectedIndices(this.CurveInputLevel, newIdxs, this.Side); //by mouse on handle
                // Makes the double-clicked handle the anchor, so shift-click and keyboard stepping
                // continue from here.
                this._lastIdxClickedForCalculatingShiftRange = idx;
                // Converts the handle index to its frequency. The curve value at that frequency
                // becomes the tone level.
                int freq = AdjustableFrequencies[idx];
                // Records this curve as the one playing tones. While this stays set, further
                // double-clicks on curves that share this VerifyComfort do nothing.
                this.FittingGraphViewModel.VerifyComfort.CurvePlayingTones = this;
                this.AudiometerManager.PlayTone(freq, this.Curve[freq]);                
            }
        }

        /// <summary>
        /// State variable for use by our Curve when an IN-2620 is playing tones.
        /// </summary>
        public int IsPlayingIndex
        {
            get { return this._isPlayingIndex; }
            internal set
            {
                this._isPlayingIndex = value;
                this.RaisePropertyChanged(() => this.IsPlayingIndex);
            }
        }

        public SortedList<int, double> LowerLimit
        {
            get { return this._lowerLimit; }
            set
            {
                this._lowerLimit = value;
                this.RaisePropertyChanged(() => this.LowerLimit);
            }
        }

        public SortedList<int, double> UpperLimit
        {
            get { return this._upperLimit; }
            set
            {
                this._upperLimit = value;
                this.RaisePropertyChanged(() => this.UpperLimit);
            }
        }

        /// <summary>
        /// These are the frequencies when highlighted.
        /// </summary>
        public List<FrequencyHighlightRange> HighlightRanges
        {
            get { return this._highlightRanges; }
            set
            {
                this._highlightRanges = value;
                this.RaisePropertyChanged(() => this.HighlightRanges);
            }
        }

        /// <summary>
        /// These are the indices of the currently selected handles.
        /// </summary>
        public List<int> SelectedIndices
        {
            get
            {
                return this._selectedIndices;
            }
            private set
            {
                this._selectedIndices = value;
                // The selection alone decides the temporary highlight: a null or empty list clears
                // it, and any selected index turns it on.
                bool isCurveHighlighted = this._selectedIndices != null && this._selectedIndices.Count > 0;
                this.IsWholeCurveHighlightedTemp = isCurveHighlighted;

                this.RaisePropertyChanged(() => this.SelectedIndices);
            }
        }

        /// <summary>
        /// These are the indices of the currently hovered over handles.
        /// </summary>
        public List<int> HoveredIndices
        {
            get
            {
                return this._hoveredIndices;
            }
            private set
            {
                // Compares references only. Passing the same list instance again, even after it
                // was modified, raises no notification.
                if (this._hoveredIndices != value)
                {
                    this._hoveredIndices = value;
                    this.RaisePropertyChanged(() => this.HoveredIndices);
                }
            }
        }

        /// <summary>
        /// These are the indices of the currently weakly selected handles.
        /// </summary>
        public List<int> WeakSelectedIndices
        {
            get
            {
                return this._weakSelectedIndices;
            }
            private set
            {
                this._weakSelectedIndices = value;
                this.RaisePropertyChanged(() => this.WeakSelectedIndices);
            }
        }

        /// <summary>
        /// Callback with state information about our curve adjustment ranges and indices.
        /// This callback is used from both MPO and the normal curves.
        /// </summary>
        /// <param name="selectedIndices">New state of selected indices</param>
        /// <param name="hoveredIndices">New state of hovered-over indices</param>
        public void OnSelectedAdjustmentsChanged(bool isFullyHighlightedCurve, List<FrequencyHighlightRange> highlightedFreqs,
            List<int> selectedIndices, List<int> hoveredIndices, List<int> weakSelectedIndices,
            bool showDecrease, bool showIncrease, bool onlyShowSelectedHandles = true)
        {
            // Raises a notification for the value passed in. The SelectedIndices assignment two
            // lines below then replaces it with true or false depending on whether the selection
            // is empty.
            this.IsWholeCurveHighlightedTemp = isFullyHighlightedCurve;
            this.HighlightRanges = highlightedFreqs;
            // Assigned before the handle flags and the limit region, because both read
            // _selectedIndices.
            this.SelectedIndices = selectedIndices;
            this.HoveredIndices = hoveredIndices;
            this.WeakSelectedIndices = weakSelectedIndices;

            // With a non-empty selection, onlyShowSelectedHandles true gives ShowHandlesIfSelected
            // true and ShowHandles false; false gives the reverse. With no selection, both are
            // false.
            if (this._selectedIndices != null && this._selectedIndices.Count > 0)
            {
                this.ShowHandlesIfSelected = onlyShowSelectedHandles;
                this.ShowHandles = !onlyShowSelectedHandles;
            }
            else
            {
                this.ShowHandles = this.ShowHandlesIfSelected = false;
            }
            

            // Must be set before SetMinMaxRegion, because the standard region computes limits only
            // when at least one direction is allowed and copies the curve for a disallowed
            // direction.
            this.ShowDecrease = showDecrease;
            this.ShowIncrease = showIncrease;

            // The limits depend on the new selection and directions, so they are recomputed on
            // every callback.
            this.SetMinMaxRegion();

            // Dropping the anchor makes shift-click and keyboard stepping do nothing until a plain
            // click, a double-click or a curve click followed by a handle click sets a new anchor.
            if (selectedIndices == null || selectedIndices.Count == 0)
            {
                this._lastIdxClickedForCalculatingShiftRange = -1;
            }
        }

        /// <summary>
        /// True when we're allowing users to increase the gain over the current selected region.
        /// </summary>
        public bool ShowIncrease { get; private set; }

        /// <summary>
        /// True when we're allowing users to decrease the gain over the current selected region.
        /// </summary>
        public bool ShowDecrease { get; private set; }

        /// <summary>
        /// Will be set based on which control we're highlighting, MPO, NHS, etc.
        /// </summary>
        public bool IsVerifyComfortCurve { get; set; }

        /// <summary>
        /// True iff our model's instrument has dual knee points/compression
        /// </summary>
        public bool InstrumentSupportsDualCompression()
        {
            // Without an audiology instrument, dual compression is reported as unsupported instead
            // of throwing.
            if (this.FittingInstrument.Instrument == null)
            {
                return false;
            }

            return this.FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IsDualCompressionSupported);
        }

        /// <summary>
        /// CurveInputLevel associated with model.
        /// </summary>
        public CurveInputLevel GetCurveInputLevel()
        {
            return this.CurveInputLevel;
        }

        /// <summary>
        /// Callback to select the next adjustment from our keyboard.
        /// </summary>
        public void OnKeyboardSelectNextAdjustment(bool rightward)
        {
            // Both are needed: the mediator to apply the selection and the frequency list to clamp
            // the new index.
            if (this.WpfGraphicalAdjustmentsService == null || this.AdjustableFrequencies == null)
            {
                return;
            }

            // Keyboard stepping needs an existing anchor; otherwise nothing happens.
            if (this._lastIdxClickedForCalculatingShiftRange != -1)
            {
                int newIdx = this._lastIdxClickedForCalculatingShiftRange;
                newIdx += rightward ? 1 : -1;
                newIdx = Math.Max(0, newIdx);
                // The anchor moves by one and is clamped to the handle range. For example, with 6
                // handles, anchor 5 moving right stays 5 and anchor 0 moving left stays 0. The
                // selection becomes that single handle.
                newIdx = Math.Min(this.AdjustableFrequencies.Count - 1, newIdx);
                var newIdxs = new List<int>() { newIdx };
                this._lastIdxClickedForCalculatingShiftRange = newIdx;
                this.WpfGraphicalAdjustmentsService.SetSelectedIndices(this.CurveInputLevel, newIdxs, this.Side);
            }
        }

        /// <summary>
        /// Called when user clicks on a handle, or when attempting to click + drag a handle.
        /// </summary>
        public bool OnMouseDownOverHandle(int index, bool shift, bool ctrl,
            out int curPos, out int maxPos, out int minPos)
        {
            // The owner must assign this delegate before any mouse-down, even though it is used
            // only at the end.
            if (this.GetMinMaxAdjustmentOnCurrentMemory == null)
            {
                throw new InvalidOperationException();
            }

            // Shift and ctrl together are ignored: all outputs are 0 and the result is false.
            if (shift && ctrl)
            {
                minPos = maxPos = curPos = 0;
                return false;
            }

            if (this.WpfGraphicalAdjustmentsService != null)
            {
                bool mouseDownSuccessful = false;
                // A null selection is treated as empty, so the mask below starts all false.
                var selectedFreqs = this.SelectedIndices == null ? new List<int>() : this.SelectedIndices;
                // The mask has one entry per handle. AdjustableFrequencies must be non-null here,
                // and index must be below its count.
                bool[] curIndicesBeforeChanges = new bool[this.AdjustableFrequencies.Count];
                for (int i = 0; i < curIndicesBeforeChanges.Length; i++)
                {
                    curIndicesBeforeChanges[i] = selectedFreqs.Contains(i);
                }

                // A plain click on a handle that is already selected keeps the whole selection, so
                // a drag that follows moves every selected handle together.
                if (!shift && !ctrl && curIndicesBeforeChanges[index])
                {
                    mouseDownSuccessful = true; /* consider clicking on already selected to be a success */
                }
                else
                {
                    // Plain click: only the clicked handle stays selected. Shift: the selection is
                    // replaced by the inclusive range between anchor and click, for example anchor
                    // 2 and click 5 give 2..5, and with no anchor the mask stays as it was. Ctrl
                    // toggles only the clicked handle.
                    for (int i = 0; i < curIndicesBeforeChanges.Length; i++)
                    {
                        if (!shift && !ctrl)
                        {
                            curIndicesBeforeChanges[i] = (i == index);
                            this._lastIdxClickedForCalculatingShiftRange = index; //SHIFT + ctrl doesn't change this value
                            mouseDownSuccessful = true;
                        }
                        else if (shift)
                        {
                            if (this._lastIdxClickedForCalculatingShiftRange != -1)
                            {
                                // The range is inclusive at both ends and independent of
                                // direction, so clicking left of the anchor works the same way as
                                // clicking right of it.
                                curIndicesBeforeChanges[i] = i >= Math.Min(this._lastIdxClickedForCalculatingShiftRange, index) &&
                                                             i <= Math.Max(this._lastIdxClickedForCalculatingShiftRange, index);
                            }
                        }
                        else if (ctrl && i == index)
                        {
                            curIndicesBeforeChanges[i] = !curIndicesBeforeChanges[i];
                        }
                    }

                    // Now convert our intermediate bool[] to a List<int>
                    var lstSelectIdxs = new List<int>();
                    // Rebuilds the selection as ascending handle indices from the mask.
                    int curIdx = 0;
                    foreach (bool isSelected in curIndicesBeforeChanges)
                    {
                        if (isSelected)
                        {
                            lstSelectIdxs.Add(curIdx);
                        }
                        curIdx++;
                    }

                    // The mediator can refuse the new selection. A refused plain click then
                    // reports failure; shift and ctrl clicks already report failure because they
                    // never set mouseDownSuccessful.
                    bool success = this.WpfGraphicalAdjustmentsService.SetSelectedIndices(this.CurveInputLevel, lstSelectIdxs, this.Side);
                    if (!success)
                    {
                        mouseDownSuccessful = false;
                    }
                }

                if (mouseDownSuccessful)
                {
                    // Drag positions are computed only for the clicked handle, even when several
                    // handles are selected.
                    var idxs = new List<int>() { index };
                    var selectionAdjs = this.GetMinMaxAdjustmentOnCurrentMemory(this.CurveInputLevel, idxs);
                    int posCurSum = 0;
                    int posMaxSum = 0;
                    int totalCnt = 0;
                    // Only IPositionAdjustment entries count; any other adjustment type is
                    // skipped.
                    foreach (var adj in selectionAdjs)
                    {
                        if (adj is IPositionAdjustment)
                        {
                            IPositionAdjustment pos = (IPositionAdjustment)adj;
                            posCurSum += pos.Position;
                            posMaxSum += pos.MaxPosition;

                            totalCnt++;
                        }
                    }

                    if (totalCnt > 0)
                    {
                        // Integer averages that truncate. For example, positions 3 and 4 with
                        // maxima 10 and 11 give curPos 3 and maxPos 10. The minimum is always 0.
                        curPos = (posCurSum / totalCnt);
                        maxPos = (posMaxSum / totalCnt);
                        minPos = 0;

                        return true;
                    }
                }
            }

            // Reached when there is no mediator, the click failed, or none of the handle's
            // adjustments are position adjustments.
            minPos = maxPos = curPos = 0;
            return false;
        }

        /// <summary>
        /// Called when the 'mouse down' event occurs on curve or handle, and one or more adjustments
        /// may be modified during the operation. So, call this function before modifying the
        /// adjustments and curves so that the model object can save the current state of the
        /// adjustments, which will be used during the undo process. Then call OnAdjustmentSequenceEnd
        /// to inform model that the adjustment sequence is ended, so it can let the undo
        /// manager know that a new undo entry should be added to the list.
        /// </summary>
        public void OnAdjustmentSequenceBegin()
        {
            // Opens an undo transaction for the current side or sides and clears the direction
            // flags, so End describes only this sequence.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin("", this.CurrentSide);
            this._downwardAdjustmentOccurred = false;
            this._upwardAdjustmentOccurred = false;
        }

        /// <summary>
        /// Called when the sequence of adjustments is complete, so that the model object
        /// can update information for use by the underlying undo manager and inform that
        /// manager to create a new undo entry.
        /// </summary>
        public void OnAdjustmentSequenceEnd()
        {
            // A non-empty UndoText set by the caller takes precedence over any generated text.
            string undoText = this.UndoText;
            if (undoText == null || undoText == "")
            {
                undoText = this.GetGenericUndoText();
                // The direction is named only when exactly one direction occurred. For example, a
                // drag that only went down yields the level label followed by the translated down
                // text; mixed directions or no change keep the generic text.
                if (this._upwardAdjustmentOccurred != this._downwardAdjustmentOccurred) // (upward xor downward)
                {
                    string upOrDown = this._downwardAdjustmentOccurred ? UITranslator.GetString(InspireStringKeys.Ref1639149) : UITranslator.GetString(InspireStringKeys.Ref1639148);
                    undoText = String.Format(CultureInfo.InvariantCulture, "{0} {1}", this.ConvertCILToTooltipText(this.CurveInputLevel), upOrDown);
                }
            }
            // Closes the transaction opened by OnAdjustmentSequenceBegin with the chosen text, so
            // each Begin needs exactly one End.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(this.CurrentSide, undoText);
            // Records the number of selected handles against the total number of handles.
            // SelectedIndices and AdjustableFrequencies must be non-null for non-verify-comfort
            // curves.
            if (!IsVerifyComfortCurve)
            {
                TrackData.TrackGraphicalAdjustments(this.CurveInputLevel.ToString(), this.SelectedIndices.Count, this.AdjustableFrequencies.Count);
            }
        }

        private string ConvertCILToTooltipText(CurveInputLevel cil)
        {
            // Maps the curve level to its translated label for undo text.
            switch (cil)
            {
                case CurveInputLevel.Soft:
                    return UITranslator.GetString(InspireStringKeys.Ref1641547);
                case CurveInputLevel.Medium:
                    // Medium uses a different label when the instrument supports dual compression.
                    if (this.FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IsDualCompressionSupported))
                    {
                        return UITranslator.GetString(InspireStringKeys.Ref1641596);
                    }
                    return UITranslator.GetString(InspireStringKeys.Ref1641545);
                case CurveInputLevel.Loud:
                    return UITranslator.GetString(InspireStringKeys.Ref1641546);
                case CurveInputLevel.MaxOutput:
                    return UITranslator.GetString(InspireStringKeys.Ref1641548);
                default:
                    // Any level other than these four throws, so OnAdjustmentSequenceEnd must not
                    // reach this with another level.
                    throw new Exception();
            }
        }

        /// <summary>
        /// Process state information for changing adjustments base on drag events on the curve, not handles
        /// </summary>
        public void OnAdjustmentChange_MouseOnCurve(int positionDelta, out bool atLeastOneAdjustmentChanged)
        {
            // The out value starts false, so the caller gets false even when the selection yields
            // no adjustments.
            atLeastOneAdjustmentChanged = false;
            if (this.GetUpDownAdjustmentsOnCurrentMemory == null)
            {
                throw new InvalidOperationException();
            }
            // Iterates the sides that CurrentSide covers. The other side is edited only through
            // its own graph view model's instrument.
            foreach (Side side in this.CurrentSide.GetSingleSideIterator())
            {
                var instrument = this.FittingInstrument;
                if (side != this.Side)
                {
                    // The other side is skipped when the sides are binaurally incompatible or
                    // there is no graph view model to reach it through.
                    if (this.ViewModelContext.BinauralCompatibilityProvider.IsBinaurallyIncompatible || this.FittingGraphViewModel == null)
                    {
                        continue;
                    }
                    instrument = this.FittingGraphViewModel.OtherGraphViewModel.ResponseCurves.FittingInstrument;
                }
                // All changes to one instrument happen inside a single change transaction, which
                // the using block closes even if an exception is thrown.
                using (instrument.Instrument.BeginAdjustmentChangeTransaction())
                {
                    // The same handle indices are resolved on each side's instrument, so both
                    // sides move the same handles.
                    var selectedGrabHandleAdjs = this.GetUpDownAdjustmentsOnCurrentMemory(this.CurveInputLevel,
                        instrument, this.SelectedIndices);
                    foreach (var adj in selectedGrabHandleAdjs)
                    {
                        int oldPos = 0;
                        IPositionAdjustment pos = null;
                        MaxOutputLoudSoftPushableCombinedAdjustment outputAdj = null;
                        // Position adjustments move Position; the combined max-output adjustment
                        // moves LoudPosition; any other type is left untouched.
                        if (adj is IPositionAdjustment)
                        {
                            pos = (IPositionAdjustment)adj;
                            oldPos = pos.Position;
                        }
                        else if (adj is MaxOutputLoudSoftPushableCombinedAdjustment)
                        {
                            outputAdj = (MaxOutputLoudSoftPushableCombinedAdjustment)adj;
                            oldPos = outputAdj.LoudPosition;
                        }

                        if (pos != null)
                            pos.Position += positionDelta;
                        else if (outputAdj != null)
                            outputAdj.LoudPosition += positionDelta;

                        // Comparing the position before and after counts only real changes, so an
                        // assignment that leaves the position as it was does not report a change
                        // or a direction.
                        if ((pos != null && oldPos != pos.Position) ||
                            (outputAdj != null && oldPos != outputAdj.LoudPosition))
                        {
                            atLeastOneAdjustmentChanged = true;

                            // A positive delta is counted as downward and a negative one as
                            // upward; a zero delta counts as neither.
                            if (positionDelta > 0)
                            {
                                this._downwardAdjustmentOccurred = true;
                            }
                            if (positionDelta < 0)
                            {
                                this._upwardAdjustmentOccurred = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Process state information for changing adjustments base on drag events on the handles.
        /// </summary>
        /// <param name="positionDelta">Number of arbitrary units to change adjustment</param>
        public void OnAdjustmentChange_MouseOnHandle(int idxPrimaryHandle, int positionDelta,
            out int actualNewPrimaryPos,
            out bool atLeastOneAdjustmentChanged)
        {
            // Both outputs start at 0, which is what callers receive when nothing on this side is
            // a position adjustment.
            actualNewPrimaryPos = 0;
            atLeastOneAdjustmentChanged = false;
            if (this.GetUpDownAdjustmentsOnCurrentMemory == null)
            {
                throw new InvalidOperationException();
            }
            foreach (Side side in this.CurrentSide.GetSingleSideIterator())
            {
                var instrument = this.FittingInstrument;
                if (side != this.Side)
                {
                    if (this.ViewModelContext.BinauralCompatibilityProvider.IsBinaurallyIncompatible || this.FittingGraphViewModel == null)
                    {
                        continue;
                    }
                    instrument = this.FittingGraphViewModel.OtherGraphViewModel.ResponseCurves.FittingInstrument;
                }
                using (instrument.Instrument.BeginAdjustmentChangeTransaction())
            {
                // The loop below indexes SelectedIndices with the running count, so the delegate
                // must return one adjustment per selected index in the same order.
                var selectedGrabHandleAdjs = this.GetUpDownAdjustmentsOnCurrentMemory(this.CurveInputLevel,
                    instrument, this.SelectedIndices);
                int idx = 0;
                foreach (var adj in selectedGrabHandleAdjs)
                {
                    int oldPos = 0;
                    IPositionAdjustment pos = null;
                    MaxOutputLoudSoftPushableCombinedAdjustment outputAdj = null;
                    if (adj is IPositionAdjustment)
                    {
                        pos = (IPositionAdjustment)adj;
                        oldPos = pos.Position;
                    }
                    else if (adj is MaxOutputLoudSoftPushableCombinedAdjustment)
                    {
                        outputAdj = (MaxOutputLoudSoftPushableCombinedAdjustment)adj;
                        oldPos = outputAdj.LoudPosition;
                    }

                    if (pos != null)
                        pos.Position += positionDelta;
                    else if (outputAdj != null)
                        outputAdj.LoudPosition += positionDelta;

                    if ((pos != null && oldPos != pos.Position) ||
                        (outputAdj != null && oldPos != outputAdj.LoudPosition))
                    {
                        atLeastOneAdjustmentChanged = true;

                        if (positionDelta > 0)
                        {
                            this._downwardAdjustmentOccurred = true;
                        }
                        if (positionDelta < 0)
                        {
                            this._upwardAdjustmentOccurred = true;
                        }
                    }

                        // Only this curve's own side feeds actualNewPrimaryPos; the other side's
                        // adjustments are moved but not reported.
                        if (this.Side == side)
                        {
                            // For a normal curve, the reported value is the new Position of the
                            // adjustment that belongs to the dragged handle. A combined max-output
                            // adjustment there leaves the output at 0.
                            if (!IsVerifyComfortCurve && this.SelectedIndices[idx] == idxPrimaryHandle)
                            {
                                // this is our primary handle:
                                if (pos != null)
                                    actualNewPrimaryPos = pos.Position;
                            }
                            else if (IsVerifyComfortCurve)
                            {
                                // Verify comfort - take the average of our gain position for all selected channels.
                                if (adj is IPositionAdjustment)
                                    actualNewPrimaryPos += ((IPositionAdjustment)adj).Position;
                                else if (adj is MaxOutputLoudSoftPushableCombinedAdjustment)
                                    actualNewPrimaryPos += ((MaxOutputLoudSoftPushableCombinedAdjustment)adj).LoudPosition;
                            }
                            /* else do nothing, default to value as for non-primary handle adjustments. */
                        }
                        ++idx;
                    }
                    // Verify-comfort curves report an integer average over every adjustment on
                    // this side. For example, positions 10, 11 and 13 give 34 / 3 = 11.
                    if (IsVerifyComfortCurve && this.Side == side && idx > 0)
                    {
                        // VC loses 'primary handle' aspect, so we modify our actual final computed position to be the average of all our loud controls.
                        actualNewPrimaryPos /= idx;
                    }
                }
            }
        }


        /// <summary>
        /// We pressed a key on our keyboard that modifies our currently selected adjustment.
        /// </summary>
        public void OnAdjustmentChange_Keypress(int positionDelta)
        {
            // Key presses move positions on the same sides as a drag but report nothing back and
            // set no direction flags, so the undo text for key changes falls back to the generic
            // text unless UndoText is set.
            if (this.GetUpDownAdjustmentsOnCurrentMemory == null)
            {
                throw new InvalidOperationException();
            }
            foreach (Side side in this.CurrentSide.GetSingleSideIterator())
            {
                var instrument = this.FittingInstrument;
                if (side != this.Side)
                {
                    if (this.ViewModelContext.BinauralCompatibilityProvider.IsBinaurallyIncompatible || this.FittingGraphViewModel == null)
                    {
                        continue;
                    }
                    instrument = this.FittingGraphViewModel.OtherGraphViewModel.ResponseCurves.FittingInstrument;
                }
                using (instrument.Instrument.BeginAdjustmentChangeTransaction())
                {
                    var selectedGrabHandleAdjs = this.GetUpDownAdjustmentsOnCurrentMemory(this.CurveInputLevel,
                        instrument, this.SelectedIndices);
                    foreach (var adj in selectedGrabHandleAdjs)
                    {
                        IPositionAdjustment pos = null;
                        MaxOutputLoudSoftPushableCombinedAdjustment outputAdj = null;
                        if (adj is IPositionAdjustment)
                        {
                            pos = (IPositionAdjustment)adj;
                            int oldPos = pos.Position;
                        }
                        else if (adj is MaxOutputLoudSoftPushableCombinedAdjustment)
                        {
                            outputAdj = (MaxOutputLoudSoftPushableCombinedAdjustment)adj;
                            int oldPos = outputAdj.LoudPosition;
                        }
                        // The same delta goes to every selected adjustment, with the same split
                        // between Position and LoudPosition as in the drag handlers.
                        if (pos != null)
                            pos.Position += positionDelta;
                        else if (outputAdj != null)
                            outputAdj.LoudPosition += positionDelta;
                    }
                }
            }
        }

        /// <summary>
        /// Inform that the mouse has hovered over our displayed curve.
        /// </summary>
        public void MouseEnterCurve()
        {
            // Hover is forwarded with side and level so the mediator can tell which curve is
            // hovered.
            if (this.WpfGraphicalAdjustmentsService != null)
            {
                this.WpfGraphicalAdjustmentsService.OnMouseEnterCurve(this.Side, this.CurveInputLevel);
            }
        }

        /// <summary>
        /// Informs that the user has stopped hovering the mouse over the displayed curve.
        /// </summary>
        public void MouseLeaveCurve()
        {
            // Pairs with MouseEnterCurve; without a mediator, neither call does anything.
            if (this.WpfGraphicalAdjustmentsService != null)
            {
                this.WpfGraphicalAdjustmentsService.OnMouseLeaveCurve(this.Side, this.CurveInputLevel);
            }
        }

        /// <summary>
        /// Callback to process state information about when a mouse down occurs over this curve.
        /// </summary>
        /// <param name="leftIdx">Channel to the left of mouse. </param>
        /// <param name="rightIndex">Channel to the right of mouse.</param>
        /// <returns>True when the curve's handles are selected after the mouse down.</returns>
        public bool OnMouseDownOverCurve(int leftIdx, int rightIndex)
        {
            // Verify-comfort curves return false here before any other check.
            if (this.IsVerifyComfortCurve)
            {
                return false; //avoid unnecessary comparison. this disables all left click curve behavior for the verify comfort loud curve.
            }

            if (this.WpfGraphicalAdjustmentsService != null && this.AdjustableFrequencies != null)
            {
                // When we click over the curve, we always take the action to adjust all handles instead of individual ones.
                // Microsoft-only behavior is to take ctrl pressed into account. But nobody has requested that functionality
                // so we're going to continue to leave it disabled - we may potentially decide to select only the closest handle
                // to the mouseclick with ctrl pressed. We leave this out for now as it could conflict with OS-gui expectations.
                if (this.SelectedIndices == null || (!this.SelectedIndices.Contains(leftIdx) && !this.SelectedIndices.Contains(rightIndex)))
                {
                    // When neither neighbouring handle is selected, every handle is selected. For
                    // example, 5 handles give 0..4. A click next to selected handles keeps the
                    // current selection.
                    var idxs = new List<int>();
                    for (int i = 0; i < this.AdjustableFrequencies.Count; i++)
                    {
                        idxs.Add(i);
                    }
                    // A refused selection reports false, so the caller does not treat the handles
                    // as selected.
                    if (!this.WpfGraphicalAdjustmentsService.SetSelectedIndices(this.CurveInputLevel, idxs, this.Side))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public string GetTooltipText(int index)
        {
            string toolTip = "";
            if (this.AdjustableFrequencies != null)
            {
                // An index at or beyond the handle count gives an empty tooltip rather than
                // throwing.
                if (index < this.AdjustableFrequencies.Count)
                    toolTip = this.GetSymbolToolTipText(this.AdjustableFrequencies[index]);
            }
            return toolTip;
        }


        /// <summary>
        /// Called when the curve loses focus.
        /// </summary>
        public void OnCurveLostFocus(bool otherCurveGainedFocus)
        {
            // The selection is cleared only when the mediator asks for that on this level and
            // focus did not move to another curve.
            if (this.WpfGraphicalAdjustmentsService != null && 
                this.WpfGraphicalAdjustmentsService.DoesCurveClearSelectionWhenFocusLost(this.CurveInputLevel) &&
                !otherCurveGainedFocus)
            {
                this.ClearAllSelectedIndices();
            }
        }

        /// <summary>
        /// Used when user modifies their undo history.
        /// </summary>
        public string UndoText { get; set; }

        private string GetGenericUndoText()
        {
            return UITranslator.GetString(InspireStringKeys.Ref1640545);
        }
        #endregion



        #region methods
        /// <summary>
        /// Goes through the mediator like every other selection change, so the cleared state also
        /// passes through OnSelectedAdjustmentsChanged.
        /// </summary>
        internal void ClearAllSelectedIndices()
        {
            if (this.WpfGraphicalAdjustmentsService != null)
            {
                var newIdxs = new List<int>();
                this.WpfGraphicalAdjustmentsService.SetSelectedIndices(this.CurveInputLevel, newIdxs, this.Side);
            }
        }

        internal void SetMinMaxRegion()
        {
            // Without curve points there is nothing to bound, and the existing limits are left as
            // they are.
            if (this.Curve == null)
            {
                return;
            }
            // Only the loud curve of a verify-comfort view uses the combined GLoud and MaxOutput
            // range; every other curve uses the standard range.
            if (this.IsVerifyComfortCurve && this.CurveInputLevel == CurveInputLevel.Loud)
            {
                this.SetMinMaxRegionForVerifyComfortLoudCurve();
                return;
            }
            this.SetMinMaxRegionForStandardCurve();
        }

        /// <summary>
        /// MRS #3886 - Provide method for showing / hiding the shading on loud, soft, and comfort curves.
        /// </summary>
        public bool HideAdjustableRegion
        {
            get
            {
                // While inactive, the preferences facade is null and the shading is reported as
                // not hidden.
                if (this._userPrefs == null)
                {
                    return false;
                }
                return !this._userPrefs.DisplayShadingOnSplGraph;
            }
        }


        internal void SetMinMaxRegionForStandardCurve()
        {
            // Thrown even when no limits would be computed, so the delegate must be assigned
            // before any selection callback that arrives while Curve is set.
            if (this.GetMinMaxAdjustmentOnCurrentMemory == null)
            {
                throw new InvalidOperationException();
            }
            // Both limits start null and are assigned at the end, so any failed condition below
            // clears a previously shown region.
            SortedList<int, double> lowerLimit = null;
            SortedList<int, double> upperLimit = null;
            /* set min max deltas based on selected handle index */
            if (this.FittingInstrument.CurrentMemory.Enabled && this.SelectedIndices != null
                && this.SelectedIndices.Count > 0 && !this.ShowingMultiCurve)
            {
                // Limits are computed only for an enabled memory with a non-empty selection
                // outside multi-curve mode, and only when at least one direction is allowed.
                if (this.ShowDecrease || this.ShowIncrease)
                {
                    IAudiologyInstrument instr = this.FittingInstrument.Instrument;
                    // Two separate input-resolution curves receive the range from the instrument:
                    // min for the upper edge and max for the lower edge.
                    Curve max = instr.Model.GetInputResolutionCurve();
                    Curve min = instr.Model.GetInputResolutionCurve();

                    var selectedAdj = new List<IMinMaxMeasurableAdjustment>();
                    foreach (IMinMaxMeasurableAdjustment adj in this.GetMinMaxAdjustmentOnCurrentMemory(this
                        .CurveInputLevel, this.SelectedIndices))
                    {
                        selectedAdj.Add(adj);
                    }

                    // Every selected adjustment is flagged true in both arrays; the verify-comfort
                    // path is the one that uses mixed flags.
                    bool[] originalIndicate = selectedAdj.Select(adj => true).ToArray();
                    bool[] reset = selectedAdj.Select(adj => true).ToArray();

                    // The view mode chooses whether the range is expressed as gain or as output.
                    if (this.FittingInstrument.ModelAndTargetParameters.ViewMode == ViewMode.ChangeInGain)
                    {
                        instr.GetAdjustmentMinMaxRangeGain(this.FittingInstrument.CurrentMemoryIndex,
                            selectedAdj.ToArray(), originalIndicate, reset, this.ModelInputLevel, min, max);
                    }
                    else
                    {
                        instr.GetAdjustmentMinMaxRangeOutput(this.FittingInstrument.CurrentMemoryIndex,
                            selectedAdj.ToArray(), originalIndicate, reset, this.ModelInputLevel, min, max);
                    }

                    // The edges are crossed: the lower limit comes from max and the upper from
                    // min. When a direction is not allowed, that edge becomes a copy of the
                    // current curve, so the shaded area collapses to the curve on that side.
                    lowerLimit = (this.ShowDecrease == false) ? this.GetCopyOfExistingCurve() : max;
                    upperLimit = (this.ShowIncrease == false) ? this.GetCopyOfExistingCurve() : min;
                }
            }
            // Assigned unconditionally so a stale region disappears when the conditions no longer
            // hold.
            this.UpperLimit = upperLimit;
            this.LowerLimit = lowerLimit;
        }

        internal void SetMinMaxRegionForVerifyComfortLoudCurve()
        {
            // The channel mapping delegate must be assigned before this path runs.
            if (this.GetChannelIndicesFromGrabHandleIndices == null)
            {
                throw new InvalidOperationException();
            }
            // Cleared first so every early return leaves no region shown.
            this.UpperLimit = null;
            this.LowerLimit = null;
            if (this.FittingInstrument.Instrument == null)
            {
                return;
            }
            // The memory comes from the memory index provider, not from
            // FittingInstrument.CurrentMemoryIndex as in the standard path.
            IMemory idxMemory = this.FittingInstrument.Instrument.GetMemory(this.CurrentMemoryIndexProvider.CurrentMemoryIndex);

            /* set min max deltas based on selected handle index */
            if (this.SelectedIndices != null &&
                this.SelectedIndices.Count > 0 &&
                !this.ShowingMultiCurve &&
                idxMemory.Enabled == true)
            {
                IAudiologyInstrument instr = this.FittingInstrument.Instrument;
                // Uses display-resolution curves, whereas the standard path uses input-resolution
                // curves.
                Curve max = instr.Model.GetDisplayResolutionCurve();
                Curve min = instr.Model.GetDisplayResolutionCurve();

                var channelIndices = this.GetChannelIndicesFromGrabHandleIndices(this.SelectedIndices);
                // Twice the channel count: the first half holds GLoud and the second half
                // MaxOutput, in the same channel order. For example, channels [4, 7] give [GLoud
                // 4, GLoud 7, MaxOutput 4, MaxOutput 7].
                IAdjustment[] selectedAdj = new IAdjustment[channelIndices.Count * 2];
                int j = 0;
                // i walks the second half while j walks the first half and the channel list, so
                // each iteration fills one GLoud slot and its matching MaxOutput slot.
                for (int i = channelIndices.Count; i < selectedAdj.Length; i++)
                {
                    selectedAdj[j] = idxMemory.Channels[channelIndices[j]].Adjustments["GLoud"];
                    selectedAdj[i] = idxMemory.Channels[channelIndices[j]].Adjustments["MaxOutput"];
                    ++j;
                }

                // Preallocation to avoid .net array indexing brief exceptions upon expand / shrink.
                bool[] originalIndicate = new bool[selectedAdj.Length];
                bool[] reset = new bool[selectedAdj.Length];

                // defaults for GLoud adjustments to true.
                int adjIndex = 0;
                // adjIndex is declared outside the loop so the second loop continues where this one
                // stops. The first half (GLoud) gets true for both flags, and the second half
                // (MaxOutput) gets false for originalIndicate and true for reset.
                for (; adjIndex < channelIndices.Count; adjIndex++)
                {
                    originalIndicate[adjIndex] = reset[adjIndex] = true;
                }
                // default for MaxOuput adjustments to true / false.
                for (; adjIndex < selectedAdj.Length; adjIndex++)
                {
                    originalIndicate[adjIndex] = false;
                    reset[adjIndex] = true;
                }

                // The range is always computed as output here, whatever the view mode.
                instr.GetAdjustmentMinMaxRangeOutput(this.CurrentMemoryIndexProvider.CurrentMemoryIndex,
                    selectedAdj, originalIndicate, reset, this.ModelInputLevel, min, max);
                // Same crossing as the standard path: max is the lower edge and min is the upper
                // edge.
                this.LowerLimit = max;
                this.UpperLimit = min;
            }
        }

        /// <summary>
        /// Supplied by the owner. It returns the adjustments behind the given handle indices on the
        /// current memory and is used for drag positions and standard limits.
        /// </summary>
        public Func<CurveInputLevel, List<int>, List<IMinMaxMeasurableAdjustment>> GetMinMaxAdjustmentOnCurrentMemory { get; internal set; }

        /// <summary>
        /// Supplied by the owner. It returns the adjustments to move for the given handles on the
        /// given instrument, so one delegate serves both sides.
        /// </summary>
        public Func<CurveInputLevel, FittingInstrument, List<int>, List<IUpDownAdjustment>> GetUpDownAdjustmentsOnCurrentMemory { get; internal set; }

        /// <summary>
        /// Supplied by the owner. It maps handle indices to channel indices for the verify-comfort
        /// loud range.
        /// </summary>
        public Func<List<int>, List<int>> GetChannelIndicesFromGrabHandleIndices { get; internal set; }

        /// <summary>
        /// Input level passed to the instrument's min/max range calls.
        /// </summary>
        public int ModelInputLevel { get; internal set; }

        /// <summary>
        /// Builds a separate list so a limit edge drawn from it stays fixed even if Curve is later
        /// replaced. A null Curve yields an empty list.
        /// </summary>
        private SortedList<int, double> GetCopyOfExistingCurve()
        {
            SortedList<int, double> sl = new SortedList<int, double>();
            if (this.Curve != null)
            {
                foreach (KeyValuePair<int, double> kvp in this.Curve)
                {
                    sl.Add(kvp.Key, kvp.Value);
                }
            }
            return sl;
        }

        private string GetSymbolToolTipText(int frequency)
        {
            if (this.FittingInstrument.Instrument == null)
            {
                return "";
            }

            string freq;
            string hzKhz = string.Empty;
            string loudness = string.Empty;
            // Below 1000 the frequency is shown as Hz. Above that it is shown as kHz: whole values
            // without decimals and others with one decimal, for example 500 gives 500, 2000 gives
            // 2 and 1500 gives 1.5 in the current culture.
            if (frequency < 1000.0m)
            {
                freq = frequency.ToString(CultureInfo.CurrentCulture);
                hzKhz = UITranslator.GetString(InspireStringKeys.Ref1638513);
            }
            else
            {
                hzKhz = UITranslator.GetString(InspireStringKeys.Ref1638514);
                if (Decimal.Remainder(frequency, 1000.0M) == Decimal.Zero)
                {
                    freq = String.Format(CultureInfo.CurrentCulture, "{0}", frequency / 1000.0m);
                }
                else
                {
                    freq = String.Format(CultureInfo.CurrentCulture, "{0:N1}", frequency / 1000.0m);
                }
            }
            // Maximum-output curves use their own label format; every other level shares one.
            loudness = (this.CurveInputLevel == CurveInputLevel.MaxOutput) ?
                UITranslator.GetString(InspireStringKeys.Ref1638517) : UITranslator.GetString(InspireStringKeys.Ref1638516);

            // Builds a model with fixed settings (stimulus off, 2cc coupler, change in gain) for
            // just this one frequency.
            var modelCurve = new Sinusoid2CCModelGainCurves(this.FittingInstrument.Instrument,
                this.FittingInstrument.CurrentMemoryIndex,
                InputStimulus.Off,
                Coupler.TwoCC,
                ViewMode.ChangeInGain,
                new int[] { frequency });
            // Stays 0 for any level not listed in the switch below.
            double modelOutputValue = 0.0;

            switch (this.CurveInputLevel)
            {
                case CurveInputLevel.Soft: modelOutputValue = modelCurve.SoftCurve[frequency]; break;
                case CurveInputLevel.Medium: modelOutputValue = modelCurve.MediumCurve[frequency]; break;
                case CurveInputLevel.Loud: modelOutputValue = modelCurve.LoudCurve[frequency]; break;
                case CurveInputLevel.MaxOutput: modelOutputValue = modelCurve.MaxCurve[frequency]; break;
            }
            string ttp = string.Empty;
            // The translated Hz or kHz string is used as the format itself, with the rounded curve
            // value as argument 0 and the frequency text as argument 1. The frequency must be a
            // key in Curve.
            ttp += string.Format(CultureInfo.CurrentCulture, hzKhz,
                Math.Round(this.Curve[frequency], 0, MidpointRounding.AwayFromZero), freq);
            /* if debug mode then show deeper data*/

            if (Boolean.Parse(StringThemeManager.GetString(ThemeString.ShowDebugInformation)) == true)
            {
                // The extra model line appears only when debug information is on and the
                // instrument's own coupler, stimulus or view mode differs from the fixed ones used
                // for the model above.
                if ((this.FittingInstrument.Instrument.Model.Coupler != Coupler.TwoCC) ||
                        (this.FittingInstrument.Instrument.Model.InputStimulus != InputStimulus.Off) ||
                        (this.FittingInstrument.Instrument.Model.ViewMode != ViewMode.ChangeInGain))
                {
                    ttp += "\n" + string.Format(CultureInfo.CurrentCulture, loudness, Math.Round(modelOutputValue, 0, MidpointRounding.AwayFromZero));
                }
            }
            return ttp;
        }
        #endregion
    }
}

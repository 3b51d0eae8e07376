using System;
using System.Collections.Generic;

using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;

using Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection;
using System.Linq;

namespace Zenrovio.Inspire.Main.Patterns
{
    /// <summary>
    /// Brokers visual cues from different FittingViews': OUT at 60 pointers, REC Slopes mousedown, 
    /// REC Slopes slider text box focus, REC Slopes selected line and others in the future.
    /// </summary>
    public class VisualCuesMediator : IDisposable
    {
        private string _AdjustmentName;

        private FittingModel _State;

        /// <summary>
        /// Subscribes to State.SideChanged, so Dispose must be called to detach this mediator from
        /// the model. Selection starts empty, so IsAdjustmentSelected starts true only when
        /// AllowInactiveAdjustments is false.
        /// </summary>
        public VisualCuesMediator(string adjustmentName, CurveInputLevel curveInputLevel, FittingModel state)
        {
            AdjustmentName = adjustmentName;
            State = state;
            ClearSelectionWhenGraphLosesFocus = true;
            CurveInputLevel = curveInputLevel;
            // Must run after State is assigned, because it reads the selected index lists to
            // decide the initial selected state.
            RefreshIsAdjustmentSelected();

            State.SideChanged += State_SideChanged;
            SetFromSide = Side.None;
            // The setter is skipped unless the value changes, so this builds the full-bandwidth
            // segment and fires once during construction. Any handler attached later misses that
            // first event.
            FullyHighlightedCurve = true;
            DoesFireSelectedAdjustmentsChangedEventOnSideChanged = true;
        }

        public string AdjustmentName
        {
            get { return _AdjustmentName; }
            private set { _AdjustmentName = value; }
        }

        public FittingModel State
        {
            get { return _State; }
            private set { _State = value; }
        }

        private bool _doesFireSelectedAdjustmentsChangedEventOnSideChanged = true;
        private Side _SideToShowSymbols;
        private Side _SetFromSide;

        public Side SideToShowSymbols
        {
            get { return _SideToShowSymbols; }
            private set { _SideToShowSymbols = value; }
        }


        public Side SetFromSide
        {
            get { return _SetFromSide; }
            private set { _SetFromSide = value; }
        }

        /// <summary>
        /// If true, graph's Leave event will cause the FittingView to deselect the mediator.  If false, the graph leaving will
        /// have no impact on the FittingView's selection state.
        /// </summary>
        public bool ClearSelectionWhenGraphLosesFocus
        {
            get;
            set;
        }

       

        #region FullyHighlightedCurve

        private bool _FullyHighlightedCurve;

        /// <summary>
        /// All graph portions involved should all be left highlighted
        /// </summary>
        public void SetFullyHighlightedCurve(Side setFromSide, bool hilite)
        {
            SetFromSide = setFromSide;
            FullyHighlightedCurve = hilite;
        }


        /// <summary>
        /// All graph portions involved should all be left highlighted
        /// </summary>
        public bool FullyHighlightedCurve
        {
            get { return _FullyHighlightedCurve; }
            private set
            {
                // Only a real change rebuilds the segments and notifies graphs, so setting the
                // same value twice fires nothing.
                if (_FullyHighlightedCurve != value)
                {
                    if (value)
                    {
                        // A single range from 1 to the product's maximum bandwidth covers the
                        // whole curve; for a bandwidth of 20 the list holds one range, 1 to 20.
                        int bandwidth = State.GetMaxProductBandwidth();
                        _HighlightedCurveSegments = new List<FrequencyHighlightRange>() { new FrequencyHighlightRange(1, bandwidth) };
                    }
                    else
                    {
                        // Null here, rather than an empty list, lets the HighlightedCurveSegments
                        // setter treat the next assignment as a change.
                        _HighlightedCurveSegments = null;
                    }

                    _FullyHighlightedCurve = value;

                    // Sent as Binaural so both ears' graphs update their highlight together.
                    FireSelectedAdjustmentsChanged(Side.Binaural, SetFromSide, SelectedIndices, HoveredIndices, WeakSelectedIndices, HighlightedCurveSegments);
                }
            }
        }

        #endregion FullyHighlightedCurve

        void State_SideChanged(object sender, EventArgs e)
        {
            // The model event is re-queued through the application controller so the work runs
            // later and not inside the model's notification.
            AppController.Instance.BeginInvoke.BeginInvoke<object, EventArgs>(Invoked_State_SideChanged, sender, e);
        }

        public bool DoesFireSelectedAdjustmentsChangedEventOnSideChanged
        {
            get { return _doesFireSelectedAdjustmentsChangedEventOnSideChanged; }
            set { _doesFireSelectedAdjustmentsChangedEventOnSideChanged = value; }
        }

        void Invoked_State_SideChanged(object sender, EventArgs e)
        {
            // A queued call can arrive after Dispose; it is dropped so a disposed mediator never
            // notifies graphs.
            if (_IsDisposed)
            {
                return;
            }

            Side sideChangedTo = State.CurrentSide;            
            if (sideChangedTo == Side.Left || sideChangedTo == Side.Right)
            {
                // Compatible circuits keep the current selection and just re-announce it for the
                // new side. Incompatible circuits get their selection cleared, since indices from
                // one ear cannot be shown on the other.
                if (!State.BinauralCircuitsIncompatible)
                {
                    if (DoesFireSelectedAdjustmentsChangedEventOnSideChanged)
                    {
                        FireSelectedAdjustmentsChanged(State.CurrentSide, Side.None, SelectedIndices, HoveredIndices, WeakSelectedIndices, HighlightedCurveSegments);
                    }
                }
                else
                {
                    SetSelectedAdjustmentIndices(Side.None, new List<int>(1));
                }
            }
            else if (sideChangedTo == Side.Binaural)
            {
                if (State.BinauralCircuitsIncompatible)
                {
                    // Switching to both ears with incompatible circuits empties the selection
                    // rather than showing it on two curves that do not match.
                    SetSelectedAdjustmentIndices(Side.None, new List<int>(1));             
                }
                else if (DoesFireSelectedAdjustmentsChangedEventOnSideChanged)
                {
                    FireSelectedAdjustmentsChanged(State.CurrentSide, Side.None, SelectedIndices, HoveredIndices, WeakSelectedIndices, HighlightedCurveSegments);
                }
            }
        }

        private bool _AllowInactiveAdjustments;
        public bool AllowInactiveAdjustments
        {
            get { return _AllowInactiveAdjustments; }
            set
            {
                _AllowInactiveAdjustments = value;
                RefreshIsAdjustmentSelected();
            }
        }

        public bool IsAdjustmentSelected
        {
            get;
            private set;
        }

        private bool _IsAdjustmentMousedOver;

        public bool IsAdjustmentMousedOver
        {
            get { return _IsAdjustmentMousedOver; }
        }

        public void SetAdjustmentMousedOver(bool mousedOver)
        {
            _IsAdjustmentMousedOver = mousedOver;
            RefreshIsAdjustmentSelected();
        }

        private void RefreshIsAdjustmentSelected()
        {
            bool wasSelected = IsAdjustmentSelected;

            // The adjustment counts as selected whenever inactive adjustments are not allowed.
            // Otherwise it needs the mouse over it or at least one selected index on either ear.
            IsAdjustmentSelected = !AllowInactiveAdjustments || _IsAdjustmentMousedOver || LeftSelectedIndices.Count > 0 || RightSelectedIndices.Count > 0;

            // Listeners hear only real transitions, not every refresh.
            if (wasSelected != IsAdjustmentSelected && IsAdjustmentSelectedChanged != null)
            {
                IsAdjustmentSelectedChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler IsAdjustmentSelectedChanged;

        private List<FittingViews.WPF.FrequencyRangeSelection.FrequencyRange> _FrequenciesSelectedInBasic = new List<FittingViews.WPF.FrequencyRangeSelection.FrequencyRange>();

        public List<FittingViews.WPF.FrequencyRangeSelection.FrequencyRange> FrequenciesSelectedInBasic
        {
            get { return _FrequenciesSelectedInBasic; }
        }

        #region ShowIncrease
        public bool ShowIncrease
        {
            get;
            private set;
        }
        #endregion ShowIncrease

        #region ShowDecrease
        public bool ShowDecrease
        {
            get;
            private set;
        }
        #endregion ShowDecrease

        /// <summary>
        /// Used to request set from side when gains for both sides moved when binaurally curves are linked
        /// </summary>
        public CurveInputLevel CurveInputLevel
        {
            get;
            private set;
        }

        #region Adjustments
        /// <summary>
        /// Dictionary of SelectedIndices.  The SelectedIndices show which graph pointers' ears should get symbols.
        /// For instance, in RE:M/RE:S, you might hover over the Advanced Options expander for the ORE sensitivity control while on
        /// the left side.  This should show a right side selection pointer while editing the left.  Therefore, for SelectedSide == Right, the
        /// SelectedIndices = { STE } (Short Term Expansion ORE).  When the user plays a sound, the graph pointers that change should get symbols.
        /// In this case for SelectedSide == Left, the SelectedIndices = { Output at 60dB SPL, Output at Peak }.
        /// Since the SelectedIndices are different for Left and Right, if the numbers of indices are not the same, the two sides get added to the
        /// same list for Binaural.
        /// </summary>
        private Dictionary<Side, List<int>> _SelectedIndices = new Dictionary<Side, List<int>>
        {
            {Side.Left, new List<int>()},
            {Side.Right, new List<int>()},
            {Side.Binaural, new List<int>()}
        };

        public List<int> LeftSelectedIndices
        {
            get { return _SelectedIndices[Side.Left]; }
            set { _SelectedIndices[Side.Left] = value; }
        }

        public List<int> RightSelectedIndices
        {
            get { return _SelectedIndices[Side.Right]; }
            set { _SelectedIndices[Side.Right] = value; }
        }

        public Dictionary<Side, List<int>> SelectedIndices
        {
            get { return _SelectedIndices; }
        }
        #endregion

        #region Hovered
        public List<int> LeftHoveredIndices
        {
            get { return _HoveredIndices[Side.Left]; }
            set { _HoveredIndices[Side.Left] = value; }
        }

        public List<int> RightHoveredIndices
        {
            get { return _HoveredIndices[Side.Right]; }
            set { _HoveredIndices[Side.Right] = value; }
        }

        private Dictionary<Side, List<int>> _HoveredIndices = new Dictionary<Side, List<int>>
        {
            {Side.Left, new List<int>()},
            {Side.Right, new List<int>()},
            {Side.Binaural, new List<int>()}
        };

        public Dictionary<Side, List<int>> HoveredIndices
        {
            get { return _HoveredIndices; }
        }
        #endregion

        #region WeakSelected
        public List<int> LeftWeakSelectedIndices
        {
            get { return _WeakSelectedIndices[Side.Left]; }
            set { _WeakSelectedIndices[Side.Left] = value; }
        }

        public List<int> RightWeakSelectedIndices
        {
            get { return _WeakSelectedIndices[Side.Right]; }
            set { _WeakSelectedIndices[Side.Right] = value; }
        }

        private Dictionary<Side, List<int>> _WeakSelectedIndices = new Dictionary<Side, List<int>>
        {
            {Side.Left, new List<int>()},
            {Side.Right, new List<int>()},
            {Side.Binaural, new List<int>()}
        };

        public Dictionary<Side, List<int>> WeakSelectedIndices
        {
            get { return _WeakSelectedIndices; }
        }
        #endregion

        #region HighlightedCurveSegments
        /// <summary>
        /// Highlight the graph portion of the graph, where the frequency is equal to or greater than the highlightThreshold
        /// </summary>
        public void SetHighlightedCurveSegments(Side setFromSide, List<FrequencyHighlightRange> segs)
        {
            SetFromSide = setFromSide;
            HighlightedCurveSegments = segs;
        }

        /// <summary>
        /// Highlight the graph portion of the graph, where the frequency is equal to or greater than the highlightThreshold
        /// </summary>
        public List<FrequencyHighlightRange> HighlightedCurveSegments
        {
            get { return _HighlightedCurveSegments; }
            private set
            {
                if (_HighlightedCurveSegments != value)
                {
                    // An empty list is never replaced by another empty list, which avoids a
                    // redundant event. Null to empty, or empty to null, still counts as a change.
                    if (_HighlightedCurveSegments == null || _HighlightedCurveSegments.Count != 0 || value == null || value.Count != 0)
                    { 
                        _HighlightedCurveSegments = value;
                        FireSelectedAdjustmentsChanged(State.CurrentSide, SetFromSide, SelectedIndices, HoveredIndices, WeakSelectedIndices, HighlightedCurveSegments);
                    }
                }
            }
        }

        private List<FrequencyHighlightRange> _HighlightedCurveSegments = new List<FrequencyHighlightRange>();

        #endregion


        #region Set Adjustment Indices methods

        public void SetHoveredAdjustmentIndices(Side setFromSide, List<int> indices)
        {
            SetHoveredAdjustmentIndices(State.CurrentSide, setFromSide, indices);
        }

        public void SetHoveredAdjustmentIndices(Side sideToShowSymbols, Side setFromSide, List<int> indices)
        {
            bool wasSelectedChanged = false;
            
            SetFromSide = setFromSide;
            SideToShowSymbols = sideToShowSymbols;

            // Symbols aimed at the side not being fitted always force a notification, even when
            // the indices are unchanged.
            if (sideToShowSymbols != State.CurrentSide)
            {
                // If the side we are fitting is not the current side, force RefreshGraph in
                // FireSelectedAdjustmentsChanged
                wasSelectedChanged = true;
            }

            if (sideToShowSymbols == Side.Left)
            {
                LeftHoveredIndices = indices;
                wasSelectedChanged = true;
            }
            else if (sideToShowSymbols == Side.Right)
            {
                RightHoveredIndices = indices;
                wasSelectedChanged = true;
            }
            else if (sideToShowSymbols == Side.Binaural)
            {
                // For both ears, the left and right entries share the caller's list instance.
                LeftHoveredIndices = RightHoveredIndices = indices;
                wasSelectedChanged = true;
            }

            if (wasSelectedChanged)
            {
                // The chosen side's entry gets a copy of the indices, so later edits to the
                // caller's list do not reach it. GetRange throws if indices is null.
                _HoveredIndices[sideToShowSymbols] = indices.GetRange(0, indices.Count);

                // For both ears, all three entries are then pointed at the caller's list itself,
                // replacing the copy just stored.
                if (sideToShowSymbols == Side.Binaural)
                {
                    _HoveredIndices[Side.Left] = _HoveredIndices[Side.Right] = 
                    _HoveredIndices[Side.Binaural] = indices;
                }

                // Refreshing before and after the event picks up any selection change made by
                // handlers during the notification.
                RefreshIsAdjustmentSelected();

                // If the adjustment pointers are being set for X side only, 
                // you do not want to update the values for the side that's not being touched as that changes the adjusting state.
                FireSelectedAdjustmentsChanged(State.SupportedSide, SetFromSide, SelectedIndices, HoveredIndices, WeakSelectedIndices, null);

                RefreshIsAdjustmentSelected();
            }
        }

        public void SetWeakSelectedAdjustmentIndices(Side setFromSide, List<int> indices)
        {
            SetWeakSelectedAdjustmentIndices(State.CurrentSide, setFromSide, indices);
        }

        public void SetWeakSelectedAdjustmentIndices(Side sideToShowSymbols, Side setFromSide, List<int> indices)
        {
            bool wasSelectedChanged = false;
            
            SetFromSide = setFromSide;
            SideToShowSymbols = sideToShowSymbols;

            // Weak selection follows the same side rules as hover and strong selection.
            if (sideToShowSymbols != State.CurrentSide)
            {
                // If the side we are fitting is not the current side, force RefreshGraph in
                // FireSelectedAdjustmentsChanged
                wasSelectedChanged = true;
            }

            if (sideToShowSymbols == Side.Left)
            {
                LeftWeakSelectedIndices = indices;
                wasSelectedChanged = true;
            }
            else if (sideToShowSymbols == Side.Right)
            {
                RightWeakSelectedIndices = indices;
                wasSelectedChanged = true;
            }
            else if (sideToShowSymbols == Side.Binaural)
            {
                LeftWeakSelectedIndices = RightWeakSelectedIndices = indices;
                wasSelectedChanged = true;
            }

            if (wasSelectedChanged)
            {
                // This copy is replaced by the shared caller list when the side is Binaural.
                _WeakSelectedIndices[sideToShowSymbols] = indices.GetRange(0, indices.Count);

                if (sideToShowSymbols == Side.Binaural)
                {
                    _WeakSelectedIndices[Side.Left] = _WeakSelectedIndices[Side.Right] =
                    _WeakSelectedIndices[Side.Binaural] = indices;
                }

                RefreshIsAdjustmentSelected();

                // If the adjustment pointers are being set for X side only, 
                // you do not want to update the values for the side that's not being touched as that changes the adjusting state.
                FireSelectedAdjustmentsChanged(State.SupportedSide, SetFromSide, SelectedIndices, HoveredIndices, WeakSelectedIndices, null);

                RefreshIsAdjustmentSelected();
            }
        }


        public void SetSelectedAdjustmentIndices(Side setFromSide, List<int> indices)
        {
            SetSelectedAdjustmentIndices(State.CurrentSide, setFromSide, indices, true, true);
        }

        public void SetSelectedAdjustmentIndices(Side sideToShowSymbols, Side setFromSide, List<int> indices, bool showIncrease, bool showDecrease)
        {
            bool wasSelectedChanged = false;
            SetFromSide = setFromSide;
            SideToShowSymbols = sideToShowSymbols;
            if (sideToShowSymbols != State.CurrentSide)
            {
                // If the side we are fitting is not the current side, force RefreshGraph in
                // FireSelectedAdjustmentsChanged
                wasSelectedChanged = true;
            }

            // A change to the increase or decrease symbol flags alone is enough to notify, even
            // for the same indices.
            if (ShowIncrease != showIncrease)
            {
                ShowIncrease = showIncrease;
                wasSelectedChanged = true;
            }

            if (ShowDecrease != showDecrease)
            {
                ShowDecrease = showDecrease;
                wasSelectedChanged = true;
            }

            if (sideToShowSymbols == Side.Left)
            {
                LeftSelectedIndices = indices;
                wasSelectedChanged = true;
            }
            else if (sideToShowSymbols == Side.Right)
            {
                RightSelectedIndices = indices;
                wasSelectedChanged = true;
            }
            else if (sideToShowSymbols == Side.Binaural)
            {
                LeftSelectedIndices = RightSelectedIndices = indices;
                wasSelectedChanged = true;
            }

            if (wasSelectedChanged)
            {
                // The copy isolates a single-side entry from the caller's list. For Binaural, all
                // entries share the caller's list, so the caller must not mutate it afterwards.
                _SelectedIndices[sideToShowSymbols] = indices.GetRange(0, indices.Count);

                if (sideToShowSymbols == Side.Binaural)
                {
                    _SelectedIndices[Side.Left] = _SelectedIndices[Side.Right] = 
                    _SelectedIndices[Side.Binaural] = indices;
                }

                // IsAdjustmentSelected reads the left and right lists, so it must run after they
                // are assigned.
                RefreshIsAdjustmentSelected();

                // If the adjustment pointers are being set for X side only, 
                // you do not want to update the values for the side that's not being touched as that changes the adjusting state.
                FireSelectedAdjustmentsChanged(State.SupportedSide, SetFromSide, SelectedIndices, HoveredIndices, WeakSelectedIndices, null);

                RefreshIsAdjustmentSelected();
            }
        }

        public event EventHandler<VisualCuesUpdatedEventArgs> SelectedAdjustmentsChanged
        {
            // Handlers are held through a weak multicast delegate, so a subscriber that is never
            // removed does not keep graphs alive through this mediator.
            add { WeakMulticastDelegate<EventHandler<VisualCuesUpdatedEventArgs>>.Add(ref _SelectedAdjustmentsChanged, value); }
            remove { WeakMulticastDelegate<EventHandler<VisualCuesUpdatedEventArgs>>.Remove(ref _SelectedAdjustmentsChanged, value); }
        }

        private WeakMulticastDelegate<EventHandler<VisualCuesUpdatedEventArgs>> _SelectedAdjustmentsChanged;

        private void FireSelectedAdjustmentsChanged(Side side, Side setFromSide, Dictionary<Side, List<int>> selectedIndices,
                                                        Dictionary<Side, List<int>> hoveredIndices,
                                                        Dictionary<Side, List<int>> weakSelectedIndices,
                                                        List<FrequencyHighlightRange> highlightedCurveSegments)
        {
            // Nothing is sent when there are no subscribers.
            if (_SelectedAdjustmentsChanged != null && 
                selectedIndices != null)
            {
                // The overload without segments is used for null, so graphs can tell "no highlight
                // information" apart from a given list of ranges.
                if (highlightedCurveSegments != null)
                {
                    _SelectedAdjustmentsChanged.Invoke(this, new VisualCuesUpdatedEventArgs(side,
                        setFromSide, this.CurveInputLevel, selectedIndices, hoveredIndices, weakSelectedIndices, highlightedCurveSegments));
                }
                else
                {
                    _SelectedAdjustmentsChanged.Invoke(this, new VisualCuesUpdatedEventArgs(side,
                        setFromSide, this.CurveInputLevel, selectedIndices, hoveredIndices, weakSelectedIndices));
                }
            }
        }
        #endregion


        private bool _IsDisposed;
        public void Dispose()
        {
            // The flag is set before unsubscribing so that side-change callbacks already queued
            // still see the mediator as disposed.
            _IsDisposed = true;
            State.SideChanged -= State_SideChanged;
        }


    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection
{
    /// <summary>
    /// Provides frequency selection from a group of frequency selection units consisting of individual frequency ranges and their corresponding frequency range
    /// groups. Provides synchronization between the ranges and range groups for the purposes of having a single source of selection that can be used to ensure all 'views'
    /// (such as diagrams and modeling grids) are kept in sync.
    /// </summary>
    public class FrequencyRangeMapping : INotifyPropertyChanged
    {
        #region private constants

        private const string IsSelectedPropertyName = "IsSelected";
        private const string IsSelectionPreviewedPropertyName = "IsSelectionPreviewed";

        #endregion

        #region private fields

        private bool _AlreadyHandlingSelectionChange;
        private bool _HandlingMultipleGroupChanges;
        private bool _HandlingMultipleRangeChanges;
        private bool _HandlingSelectionPreviewChanged;
        private readonly List<FrequencyRange> _FrequencyRanges = new List<FrequencyRange>();
        private readonly List<FrequencyRangeGroup> _FrequencyRangeGroups = new List<FrequencyRangeGroup>();
        private readonly AllFrequencyRangesViewModel _AllFrequencyRanges = new AllFrequencyRangesViewModel();
        private string _fullyHighlightedCurve = string.Empty;

        #endregion

        #region construction and event handling

        /// <summary>
        /// Creates a new instance of the object. Accepts the <see cref="FrequencyRangeGroup">FrequencyRangeGroups</see> for which a frequency range mapping should be
        /// created to keep their selection in sync between grids and any other views.
        /// </summary>
        /// <param name="frequencyRangeGroups">The frequency groups for which the mapping is being created.</param>
        public FrequencyRangeMapping(params FrequencyRangeGroup[] frequencyRangeGroups)
        {
            // Groups are wired before their ranges, and each range is added in the order its group
            // returns it, so _FrequencyRanges follows group order. An empty array leaves both
            // lists empty.
            foreach(FrequencyRangeGroup group in frequencyRangeGroups)
            {
                group.PropertyChanged += group_PropertyChanged;
                _FrequencyRangeGroups.Add(group);

                foreach(FrequencyRange range in group.GetFrequencyRanges())
                {
                    range.PropertyChanged += range_PropertyChanged;
                    _FrequencyRanges.Add(range);
                }
            }

            // The "all" item is hooked up last; until a refresh runs it keeps its default
            // IsSelected of false, even when every range starts out selected.
            _AllFrequencyRanges.PropertyChanged += AllFrequencyRanges_PropertyChanged;
        }

        private void range_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FrequencyRange range = (FrequencyRange)sender;
            if(e.PropertyName == IsSelectedPropertyName)
            {
                HandleRangeSelectedChanged(range);
            }
            if(e.PropertyName == IsSelectionPreviewedPropertyName)
            {
                HandleRangeSelectionPreviewChanged();
            }
        }

        private void group_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FrequencyRangeGroup group = (FrequencyRangeGroup)sender;
            if(e.PropertyName == IsSelectedPropertyName)
            {
                HandleGroupSelectedChanged(group);
            }
            if(e.PropertyName == IsSelectionPreviewedPropertyName)
            {
                HandleGroupSelectionPreviewChanged(group);
            }
        }

        private void AllFrequencyRanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == IsSelectedPropertyName)
            {
                HandleAllFrequenciesSelectedChanged();
            }
            else if(e.PropertyName == IsSelectionPreviewedPropertyName)
            {
                HandleAllFrequenciesSelectionPreviewChanged();
            }
        }

        /// <summary>
        /// Selects the frequency ranges that are contained in the provided collection.
        /// </summary>
        /// <param name="rangesToSelect">The collection of ranges to select</param>
        public void SelectFrequencyRanges(IEnumerable<FrequencyRange> rangesToSelect)
        {
            bool selectionChanged = false;

            try
            {
                // The flag stops range and group handlers from re-entering while the whole
                // selection is rewritten, so each setter below only stores its value.
                _AlreadyHandlingSelectionChange = true;

                foreach(FrequencyRange range in _FrequencyRanges)
                {
                    // Ranges are matched by Index rather than by reference, so a caller may pass
                    // different instances that carry the same indexes. Duplicate indexes in
                    // rangesToSelect have no extra effect.
                    bool shouldBeSelected = rangesToSelect.Any(r => r.Index == range.Index);
                    if(range.IsSelected != shouldBeSelected)
                    {
                        range.IsSelected = shouldBeSelected;
                        selectionChanged = true;
                    }
                }

                foreach(FrequencyRangeGroup group in _FrequencyRangeGroups)
                {
                    //Select the group if all its ranges are selected.
                    group.IsSelected = group.GetFrequencyRanges().All(r => r.IsSelected);
                }

                RefreshAllFrequenciesSelected();
            }
            finally
            {
                _AlreadyHandlingSelectionChange = false;
            }

            //Fire the event if necessary
            if(selectionChanged)
            {
                OnSelectedFrequencyRangesChanged();
            }
        }

        //Handle when a range is selected or unselected as a result of another range or range group coming[out/back] into sync
        private void HandleRangeSelectedChanged(FrequencyRange range)
        {
            // Setting the parent group below raises its PropertyChanged, which comes back into
            // HandleGroupSelectedChanged; the flag makes that call return at once.
            if(!_AlreadyHandlingSelectionChange)
            {
                try
                {
                    _AlreadyHandlingSelectionChange = true;

                    //When a range is selected or unselected, check if its group needs to be updated
                    FrequencyRangeGroup group = range.ParentFrequencyRangeGroup;
                    // A range with no parent group only refreshes the "all" state.
                    if(group != null)
                        group.IsSelected = group.GetFrequencyRanges().All(r => r.IsSelected);
                    RefreshAllFrequenciesSelected();
                }
                finally
                {
                    _AlreadyHandlingSelectionChange = false;
                }

                // don't raise event when handling multiple range changes because at end of multiple changes, the parent method will do so
                if(!_HandlingMultipleRangeChanges)
                {
                    OnSelectedFrequencyRangesChanged();
                }
            }
        }

        //Handle when a group is selected or unselected as the result of a group, range or the all item coming [out/back] of sync
        private void HandleGroupSelectedChanged(FrequencyRangeGroup group)
        {
            // Skipped while another handler is running, so a group changed by range or "all"
            // handling never pushes its value back onto its ranges.
            if(!_AlreadyHandlingSelectionChange)
            {
                try
                {
                    _AlreadyHandlingSelectionChange = true;

                    // Sets the group on/off state on all group members & lets the FrequencyRange _IsSelected property handle all the others
                    foreach(FrequencyRange range in group.GetFrequencyRanges())
                    {
                        range.IsSelected = group.IsSelected;
                    }
                    RefreshAllFrequenciesSelected();
                }
                finally
                {
                    _AlreadyHandlingSelectionChange = false;
                }

                // don't raise event when handling multiple group changes because at end of multiple changes, the parent method will do so
                if(!_HandlingMultipleGroupChanges & !_AlreadyHandlingSelectionChange)
                {
                    OnSelectedFrequencyRangesChanged();
                }
            }
        }
        //Handle when all frequencies are selected or unselected as the result of any group or range coming out of sync
        private void HandleAllFrequenciesSelectedChanged()
        {
            if(!_AlreadyHandlingSelectionChange)
            {
                try
                {
                    _AlreadyHandlingSelectionChange = true;
                    // Suppresses the per-range event so that one SelectedFrequencyRangesChanged is
                    // raised after the loops.
                    _HandlingMultipleRangeChanges = true;

                    // Ranges are set before groups; with the flag set, neither loop re-enters the
                    // group or range handlers.
                    foreach(FrequencyRange range in _FrequencyRanges)
                    {
                        range.IsSelected = _AllFrequencyRanges.IsSelected;
                    }
                    foreach(FrequencyRangeGroup group in _FrequencyRangeGroups)
                    {
                        group.IsSelected = _AllFrequencyRanges.IsSelected;
                    }
                }
                finally
                {
                    // Cleared in reverse order of setting, so later changes start from a clean
                    // state even if a setter throws.
                    _HandlingMultipleRangeChanges = false;
                    _AlreadyHandlingSelectionChange = false;
                }
                OnSelectedFrequencyRangesChanged();
            }
        }

        private void RefreshAllFrequenciesSelected()
        {
            // Becomes true only when every range is selected. With no ranges, All returns true.
            _AllFrequencyRanges.IsSelected = _FrequencyRanges.All(r => r.IsSelected);
        }

        //handling selection previews of individual ranges
        private void HandleRangeSelectionPreviewChanged()
        {
            // Skipped while a group is pushing its preview state onto its ranges, so that pass
            // raises one preview event instead of one per range.
            if(!_HandlingSelectionPreviewChanged)
            {
                OnSelectionPreviewedFrequencyRangesChanged();
            }
        }

        //handling selection previews of groups
        private void HandleGroupSelectionPreviewChanged(FrequencyRangeGroup group)
        {
            try
            {
                _HandlingSelectionPreviewChanged = true;

                //set the 'previewed' state of all the ranges of the group
                foreach(FrequencyRange range in group.GetFrequencyRanges())
                {
                    range.IsSelectionPreviewed = group.IsSelectionPreviewed;
                }
            }
            finally
            {
                _HandlingSelectionPreviewChanged = false;
            }

            // don't raise event when handling selection preview of all frequencies (may or may not result in multiple preview changes) because at end of multiple changes, the parent method will do so
            if(!_HandlingSelectionPreviewChanged & !_HandlingMultipleGroupChanges)
            {
                OnSelectionPreviewedFrequencyRangesChanged();
            }
        }

        //handling selection preview of all the frequencies
        private void HandleAllFrequenciesSelectionPreviewChanged()
        {
            try
            {
                _HandlingMultipleGroupChanges = true;

                foreach(FrequencyRangeGroup group in _FrequencyRangeGroups)
                {
                    // The flag is cleared before the last group is set, so that group's handler
                    // raises the preview event for the whole pass. Last() compares by reference.
                    if(_FrequencyRangeGroups.Last() == group)
                        _HandlingMultipleGroupChanges = false;
                    group.IsSelectionPreviewed = _AllFrequencyRanges.IsSelectionPreviewed;
                }
            }
            finally
            {
                _HandlingSelectionPreviewChanged = false;
                _HandlingMultipleGroupChanges = false;
            }

            // don't raise event when handling selection preview when other properties change multiple values at once because at end of multiple changes, the parent method will do so
            if(!_HandlingSelectionPreviewChanged)
            {
                // Always true after the finally block, so a second preview event follows the one
                // raised by the last group.
                OnSelectionPreviewedFrequencyRangesChanged();
            }
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets an Enumerable collection of all of the FrequencyRange objects known to this instance of the mapping.
        /// </summary>
        public IEnumerable<FrequencyRange> FrequencyRanges
        {
            // Returns a copy, so callers cannot add or remove entries in the mapping's own list.
            get { return new List<FrequencyRange>(_FrequencyRanges); }
        }

        /// <summary>
        /// Gets an Enumerable collection of all of the FrequencyRangeGroup objects known to this instance of the mapping. 
        /// </summary>
        public IEnumerable<FrequencyRangeGroup> FrequencyRangeGroups
        {
            // Returns a copy, for the same reason as FrequencyRanges.
            get { return new List<FrequencyRangeGroup>(_FrequencyRangeGroups); }
        }

        /// <summary>
        /// Gets the ViewModel that represents all of the Frequencies contained in the mapping.
        /// </summary>
        public AllFrequencyRangesViewModel AllFrequencyRanges
        {
            get { return _AllFrequencyRanges; }
        }

        #endregion

        #region public events

        /// <summary>
        /// Fires when the set of <see cref="FrequencyRange">FrequencyRanges</see> that are selected changes as a result of the user's actions.
        /// </summary>
        public event EventHandler SelectedFrequencyRangesChanged;
        private void OnSelectedFrequencyRangesChanged()
        {
            // Standard null check; the event is null when no handler is attached.
            if(SelectedFrequencyRangesChanged != null)
            {
                SelectedFrequencyRangesChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fires when the set of <see cref="FrequencyRange">FrequencyRanges</see> that are previewed as selected changes.
        /// </summary>
        public event EventHandler SelectionPreviewedFrequencyRangesChanged;
        private void OnSelectionPreviewedFrequencyRangesChanged()
        {
            if(SelectionPreviewedFrequencyRangesChanged != null)
            {
                SelectionPreviewedFrequencyRangesChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Fires when a property of the object changes value
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }

    /// <summary>
    /// Used with <see cref="FrequencyRangeMapping"/>.  Provides selection for all frequency ranges.
    /// </summary>
    public class AllFrequencyRangesViewModel : SelectableBase
    {
        #region IsAvailable

        /// <summary>
        /// Flag controls visibility of this range in the FrequencyRangeSelectionGrid
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return _isAvailable;
            }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                _isAvailable = value;
                OnPropertyChanged("IsAvailable");
            }
        }
        /// <summary>
        /// Visible by default.
        /// </summary>
        private bool _isAvailable = true;
        #endregion

    }
}

/*
 * View model for a table cell that summarizes several single cells. Value is the rounded average
 * of the children's values, and selection state comes from a shared CellGroupSelectionInfo. The
 * constructor subscribes to each child's PropertyChanged and to the group info's SelectedChanged.
 * A child Value change re-raises Value here, and a selection change re-raises Selected and
 * HoverSelectedOnly. Dispose detaches both kinds of handler.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Shared.Controls.WPF;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    public class GroupCellViewModel : PropertyChangedViewModel, IDisposable
    {
        private List<SingleCellViewModel> _childVMs;

        public GroupCellViewModel(int groupIndex, Side side, IEnumerable<SingleCellViewModel> childVMs, CellGroupSelectionInfo cellGroupSelectionInfo)
        {
            // The children are copied into a private list. The incoming sequence is therefore
            // enumerated once, and Dispose unsubscribes exactly the instances that were
            // subscribed.
            _childVMs = new List<SingleCellViewModel>();
            foreach (var vm in childVMs)
            {                
                _childVMs.Add(vm);
                vm.PropertyChanged += OnPropertyChanged;
            }
            _cellGroupSelectionInfo = cellGroupSelectionInfo;
            _cellGroupSelectionInfo.SelectedChanged += OnSelectedChanged;
            this.AutomationId = string.Format(CultureInfo.InvariantCulture, "TinnitusGroupCell_{0}_GroupIndex={1}", side, groupIndex);
        }

        public string AutomationId { get; private set; }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes are forwarded. Selection changes reach this view model through
            // the group info instead.
            if (e.PropertyName == "Value")
            {
                RaisePropertyChanged(() => Value);
            }
        }

        public double Value
        {
            get
            {
                // The average is taken over the children's already rounded values, then rounded
                // again with Math.Round's default to-even rule. Example: 3 and 4 average 3.5 and
                // give 4, while 2 and 3 average 2.5 and give 2. With no children, Average throws
                // InvalidOperationException.
                var result = _childVMs.Average(vm => vm.Value);
                return Math.Round(result, 0);
            }
        }

        private readonly CellGroupSelectionInfo _cellGroupSelectionInfo;

        public CellGroupSelectionInfo CellGroupSelectionInfo
        {
            get
            {
                return _cellGroupSelectionInfo;
            }
        }
        public bool HoverSelectedOnly
        {
            // True when the group info reports Selected but not every child is hard-selected. That
            // happens when at least one child counts only through hover.
            get { return _cellGroupSelectionInfo.Selected && !_cellGroupSelectionInfo.IsHardSelected(); }
        }
        public bool Selected
        {
            get { return _cellGroupSelectionInfo.Selected; }
        }
        /// <summary>
        /// The argument is ignored, and both properties are raised for re-reading.
        /// </summary>
        public void OnSelectedChanged(bool newValue)
        {
            RaisePropertyChanged(() => Selected);
            RaisePropertyChanged(() => HoverSelectedOnly);
        }

        public IEnumerable<SingleCellViewModel> ChildCells
        {
            get { return _childVMs; }
        }

        public void Dispose()
        {
            // Mirrors the constructor, removing the group-info handler and each child's
            // PropertyChanged handler.
            _cellGroupSelectionInfo.SelectedChanged -= OnSelectedChanged;
            foreach (var vm in _childVMs)
            {
                vm.PropertyChanged -= OnPropertyChanged;
            }
        }
    }
}

/*
 * View model for a table cell that stands for a group of single cells at one input level. It
 * listens to each child's PropertyChanged and re-raises Value, InOclPlusRange and ToolTip as its
 * own. It also mirrors its CellGroupSelectionInfo's SelectedChanged as Selected and
 * HoverSelectedOnly. Dispose detaches every handler but leaves the child view models themselves
 * undisposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Properties;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class GroupCellViewModel : PropertyChangedViewModel, IGroupCellViewModel, IDisposable
    {
        private List<SingleCellViewModel> _childVMs;
        private readonly CellGroupSelectionInfo _cellGroupSelectionInfo;

        public GroupCellViewModel(int groupIndex, Side side, CurveInputLevel cil, IEnumerable<SingleCellViewModel> childVMs, CellGroupSelectionInfo cellGroupSelectionInfo)
        {
            // The children are copied into a private list, so the passed enumerable is walked once
            // and later reads use that fixed set.
            _childVMs = new List<SingleCellViewModel>();
            foreach (var vm in childVMs)
            {
                _childVMs.Add(vm);
                vm.PropertyChanged += OnPropertyChanged;
            }
            _cellGroupSelectionInfo = cellGroupSelectionInfo;
            _cellGroupSelectionInfo.SelectedChanged += OnSelectedChanged;
            AutomationId = string.Format(CultureInfo.InvariantCulture, "FineTuningGroupCell_{0}_{1}_GroupIndex={2}", side, cil, groupIndex);
        }

        public string AutomationId { get; private set; }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as string literals, so renaming a child property silently
            // stops this forwarding.
            if (e.PropertyName == "Value")
            {
                RaisePropertyChanged(() => this.Value);
            }

            if(e.PropertyName == "InOclPlusRange")
            {
                RaisePropertyChanged(() => this.InOclPlusRange);
                // ToolTip is derived from InOclPlusRange, so the two are raised together.
                RaisePropertyChanged(() => this.ToolTip);
            }
        }

        public double Value
        {
            // This is the mean of the children rounded to a whole number with Math.Round's default
            // to-even rule. Children 2 and 3 give 2.5, which becomes 2; children 3 and 4 give 3.5,
            // which becomes 4. Average throws on an empty child list.
            get { return Math.Round(_childVMs.Average(vm => vm.Value), 0); }
        }

        // for machinery
        public CellGroupSelectionInfo CellGroupSelectionInfo
        {
            get { return _cellGroupSelectionInfo; }
        }

        // For "dimming" when partially selected
        public bool HoverSelectedOnly
        {
            get { return _cellGroupSelectionInfo.Selected && !_cellGroupSelectionInfo.IsHardSelected(); }
        }

        public bool Selected
        {
            get
            {
                return _cellGroupSelectionInfo.Selected;
            }
        }
        public void OnSelectedChanged(bool newValue)
        {
            RaisePropertyChanged(() => this.Selected);
            RaisePropertyChanged(() => this.HoverSelectedOnly);
        }

        public CurveInputLevel CurveInputLevel
        {
            get { return _cellGroupSelectionInfo.CurveInputLevel; }
        }

        public IEnumerable<SingleCellViewModel> ChildCells
        {
            get { return _childVMs; }
        }

        public bool InOclPlusRange
        {
            get
            {
                // One child inside the OCL+ range is enough to flag the whole group.
                return _childVMs.Any(cell => cell.InOclPlusRange);
            }
        }

        public string ToolTip
        {
            get
            {
                // A null tooltip means no text is supplied outside the OCL+ range.
                if (!InOclPlusRange)
                {
                    return null;
                }
                return UITranslator.GetString(InspireStringKeys.LimitTableOClPlusWarningDescription);
            }
        }

        /// <summary>
        /// Only the handlers are removed here. The child cells were handed in and are not disposed.
        /// </summary>
        public void Dispose()
        {
            _cellGroupSelectionInfo.SelectedChanged -= OnSelectedChanged;

            foreach (var vm in _childVMs)
            {
                vm.PropertyChanged -= OnPropertyChanged;
            }
        }
    }
}

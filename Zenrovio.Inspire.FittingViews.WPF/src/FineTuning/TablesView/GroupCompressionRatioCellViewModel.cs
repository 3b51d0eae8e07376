/*
 * Group cell for compression-ratio rows. It averages its child cells' values to one decimal and
 * mirrors the group's selection. Unlike the level group cell, it forwards only child Value changes
 * and has no hover flag.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Shared.Controls.WPF;
using System.Linq;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class GroupCompressionRatioCellViewModel : PropertyChangedViewModel, IGroupCellViewModel, IDisposable
    {
        private List<SingleCompressionRatioCellViewModel> _childVMs;
        private readonly GroupSelectionInfo _channelGroupSelectionInfo;

        public GroupCompressionRatioCellViewModel(IEnumerable<SingleCompressionRatioCellViewModel> childVMs, GroupSelectionInfo chanGroupSI)
        {
            _childVMs = new List<SingleCompressionRatioCellViewModel>();
            foreach (SingleCompressionRatioCellViewModel vm in childVMs)
            {
                _childVMs.Add(vm);
                vm.PropertyChanged += OnPropertyChanged;
            }
            _channelGroupSelectionInfo = chanGroupSI;
            _channelGroupSelectionInfo.SelectedChanged += OnSelectedChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                RaisePropertyChanged(() => this.Value);
            }
        }

        public double Value
        {
            // The mean is rounded to one decimal. Children 1.0, 1.2 and 1.5 average 1.2333 and
            // show as 1.2. An empty child list makes Average throw.
            get { return Math.Round(_childVMs.Average(vm => vm.Value), 1); }
        }

        public bool Selected
        {
            get
            {
                return _channelGroupSelectionInfo.Selected;
            }
        }
        /// <summary>
        /// Only Selected is raised, because this cell exposes no hover state.
        /// </summary>
        public void OnSelectedChanged(bool newValue)
        {
            RaisePropertyChanged(() => this.Selected);
        }
        /// <summary>
        /// Detaches from the group selection and from every child cell, which stays undisposed.
        /// </summary>
        public void Dispose()
        {
            _channelGroupSelectionInfo.SelectedChanged -= OnSelectedChanged;
            foreach (SingleCompressionRatioCellViewModel vm in _childVMs)
            {
                vm.PropertyChanged -= OnPropertyChanged;
            }
        }
    }
}

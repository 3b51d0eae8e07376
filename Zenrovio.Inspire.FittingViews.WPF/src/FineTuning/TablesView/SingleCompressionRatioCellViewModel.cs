/*
 * View model for one compression-ratio cell. Value reads and writes through the SingleCellModel,
 * and the model's ValueChanged raises Value. Selection follows a channel-level
 * ChannelSelectionInfo, which may be absent; without it, no selection subscription is made.
 */
using System;
using System.Linq.Expressions;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class SingleCompressionRatioCellViewModel : PropertyChangedViewModel, IFrequencyAndValue, IDisposable
    {
        private readonly SingleCellModel model;
        private readonly ChannelSelectionInfo _channelSelectionInfo;

        public double Value
        {
            get { return model.Value; }
            set { model.Value = value; }
        }

        public bool Selected
        {
            get
            {
                // Reading this requires a channel selection info from the constructor, since the
                // field stays null otherwise.
                return _channelSelectionInfo.Selected;
            }
        }
        public void OnSelectedChanged(bool newValue)
        {
            RaisePropertyChanged(() => this.Selected);
        }

        public int Frequency
        {
            get { return model.Frequency; }
        }

        public SingleCompressionRatioCellViewModel(SingleCellModel model, ChannelSelectionInfo chanSI)
        {
            this.model = model;
            this.model.ValueChanged += ModelOnValueChanged;
            // A null chanSI is accepted, and the cell then gets no Selected notifications.
            if (chanSI != null)
            {
                _channelSelectionInfo = chanSI;
                _channelSelectionInfo.SelectedChanged += OnSelectedChanged;
            }
        }

        private void ModelOnValueChanged(object sender, EventArgs eventArgs)
        {
            RaisePropertyChanged(() => Value);
        }

        public void Dispose()
        {
            if (model != null)
            {
                model.ValueChanged -= ModelOnValueChanged;
            }
            // The null check matches the optional subscription in the constructor.
            if(_channelSelectionInfo != null)
            {
                _channelSelectionInfo.SelectedChanged -= OnSelectedChanged;
            }
        }
    }
}

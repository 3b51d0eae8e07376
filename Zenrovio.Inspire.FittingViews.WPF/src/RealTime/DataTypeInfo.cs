/*
 * Menu item for one real-time data type. Clicking it makes that type the capture manager's capture
 * mode. IsChecked reports whether the manager's current mode equals this type. IsChecked is
 * computed, not stored, so the owner must call UpdateCheckedState after the mode changes for
 * bindings to refresh.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    public class DataTypeInfo : INotifyPropertyChanged
    {
        private string _name;
        private readonly ViewsMenuViewModel _viewmodel;

        public DataTypeInfo(string name, RealTimeDataType dataType, ViewsMenuViewModel vm)
        {
            this.Name = name;
            this.DataType = dataType;
            _viewmodel = vm;         
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public RealTimeDataType DataType { get; private set; }

        public ICommand ClickCommand
        {
            get
            {
                // A new command is built on every read of ClickCommand. It looks up the capture
                // manager through the view model's provider at click time, not when the item is
                // created.
                return new DelegateCommand(param =>
                {
                    // With no capture manager there is no mode to set.
                    var captureModel = _viewmodel.RealTimeProvider.CaptureManager_GetCaptureManager();
                    if (captureModel != null)
                    {
                        captureModel.DataCaptureMode = DataType;
                    }
                },
                   param => true);
            }
        }

        public bool IsChecked       
        {
            get 
            {
                var captureModel = _viewmodel.RealTimeProvider.CaptureManager_GetCaptureManager();
                // False when there is no capture manager, so no item shows as checked in that
                // case.
                return captureModel != null && captureModel.DataCaptureMode == this.DataType; 
            }
        }

        public void UpdateCheckedState()
        {
            // Bindings re-read IsChecked only when this notification fires.
            this.OnPropertyChanged("IsChecked");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}

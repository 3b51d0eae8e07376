/*
 * Edits the saved list of remote programmer locations in memory and writes it back only on OK. The
 * list is loaded from the RemoteProgrammersConfig singleton, and each entry is wrapped in a view
 * model whose delete command removes it from the list. Add only raises AddCommandExecuted; hosting
 * code supplies new entries through AddAvailableLocation. OK replaces the configured locations,
 * stores the last added location if it still exists, saves, and then closes through
 * CancelCommandExecuted. Cancel leaves the configuration untouched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Linq.Expressions;
using Zenrovio.RemoteProgrammerClient;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;


namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    public class ManageRemoteProgrammerLocationsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The most recently passed location, including those loaded by refresh. It is cleared when
        /// that location is deleted, and OK stores it as the configured last location only when it
        /// is not null.
        /// </summary>
        RemoteProgrammerLocation _lastLocation;

        public ManageRemoteProgrammerLocationsViewModel()
        {
            this.AddCommand = new DelegateCommand((obj)=>{this.Add();});
            this.OKCommand = new DelegateCommand((obj) => { this.OK(); });
            this.CancelCommand = new DelegateCommand((obj) => { this.Cancel(); });
            this.RefreshAvailableLocations();
        }

        public void RefreshAvailableLocations()
        {
            // Replaces the whole collection and notifies, so bindings switch to the new instance.
            // Earlier wrappers and their pending edits are discarded.
            this.AvailableLocations = new ObservableCollection<RemoteProgrammerLocationViewModel>();
            foreach (RemoteProgrammerLocation location in RemoteProgrammersConfig.Instance.Locations)
            {
                AddAvailableLocation(location);
            }
        }

        public void AddAvailableLocation(RemoteProgrammerLocation location)
        {
            _lastLocation = location;

            var locationVM = new RemoteProgrammerLocationViewModel(location);

            // The lambda captures this wrapper, so each delete command removes only its own entry.
            locationVM.DeleteCommand = new DelegateCommand((obj)=>{this.OnDeleteCommandExecuted(locationVM);});
            AvailableLocations.Add(locationVM);
        }

        void OnDeleteCommandExecuted(RemoteProgrammerLocationViewModel viewModel)
        {
                // The match is by Code. For example, adding "AB12" and then deleting it clears the
                // field, so OK leaves the previously configured last location unchanged.
                if (_lastLocation != null && _lastLocation.Code == viewModel.Code )
                    _lastLocation = null;

          // Removes the first entry equal to this wrapper; the configuration is not touched until
          // OK.
          AvailableLocations.Remove(viewModel);
        }

        #region AvailableLocations
        private ObservableCollection<RemoteProgrammerLocationViewModel> _availableLocations;

        public ObservableCollection<RemoteProgrammerLocationViewModel> AvailableLocations
        {
            get { return _availableLocations; }
            private set
            {
                _availableLocations = value;
                this.OnPropertyChanged("AvailableLocations");
            }
        }
        #endregion
        #region AddCommand
        private ICommand _AddCommand;

        public ICommand AddCommand
        {
            get { return _AddCommand; }
            set
            {
                if (_AddCommand != value)
                {
                    _AddCommand = value;
                    this.OnPropertyChanged("AddCommand");
                }
            }
        }


        /// <summary>
        /// Creates nothing itself; the event's subscribers decide how a new location is added.
        /// </summary>
        private void Add()
        {
            this.RaiseAddCommandExecuted();
        }

        public event EventHandler AddCommandExecuted;

        private void RaiseAddCommandExecuted()
        {
            if (AddCommandExecuted != null)
                AddCommandExecuted(this, EventArgs.Empty);
        }
        #endregion




        #region OkCommand
        private ICommand _OKCommand;
        public ICommand OKCommand
        {
            get { return _OKCommand; }
            set
            {
                if (_OKCommand != value)
                {
                    _OKCommand = value;
                    this.OnPropertyChanged("OKCommand");
                }
            }
        }

        private void OK()
        {
            // Unwraps the locations in display order and replaces the configured list entirely, so
            // deleted entries disappear from the configuration.
            RemoteProgrammersConfig.Instance.Locations = this.AvailableLocations.ToList().ConvertAll<RemoteProgrammerLocation>((l) =>{return l.Location;});

            if (_lastLocation != null)
                RemoteProgrammersConfig.Instance.LastLocation = _lastLocation;

            // Called after both assignments, so the list and the last location are persisted
            // together.
            RemoteProgrammersConfig.Instance.Save();

            // Closes through the cancel path, so subscribers handle OK and Cancel the same way.
            this.CancelCommand.Execute(null);  //close the panel
        }
        #endregion

        #region CancelCommand
        private ICommand _CancelCommand;

        public ICommand CancelCommand
        {
            get { return _CancelCommand; }
            private set
            {
                if (_CancelCommand != value)
                {
                    _CancelCommand = value;
                    this.OnPropertyChanged("CancelCommand");
                }
            }
        }

        private void Cancel()
        {
            this.RaiseCancelCommandExecuted();
        }

        public event EventHandler CancelCommandExecuted;

        private void RaiseCancelCommandExecuted()
        {
            if (CancelCommandExecuted != null)
                CancelCommandExecuted(this, EventArgs.Empty);
        }
        #endregion


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion



    }
}

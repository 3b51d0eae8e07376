/*
 * Adds one remote programmer location from a typed location code. The code is upper-cased as it is
 * stored. OK hands it to the RemoteProgrammerManager singleton and takes the first entry of the
 * manager's Locations as the result. It then raises RemoteProgrammerLocationAdded with that
 * location and closes the panel through the cancel path. The view model never closes anything
 * itself: hosting code listens for CancelCommandExecuted, so both OK and Cancel end at that event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Globalization;
using System.Windows;
using Zenrovio.Framework;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.RemoteProgrammerClient;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    public class AddRemoteProgrammerLocationViewModel : INotifyPropertyChanged
    {
        private string _locationCode;
        

        public AddRemoteProgrammerLocationViewModel()
        {
            this.OKCommand = new DelegateCommand((obj) => { this.OK(); });
            this.CancelCommand = new DelegateCommand((obj) => { this.Cancel(); });
        }

        public string LocationCode
        {
            get { return _locationCode; }
            set
            {
                // Casing follows the current culture, so "ab12" is stored and shown as "AB12". A
                // null value throws NullReferenceException before anything is stored or announced.
                _locationCode = value.ToUpper(CultureInfo.CurrentCulture);
                this.OnPropertyChanged("LocationCode");
            }
        }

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
        #endregion
        /// <summary>
        /// The singleton is captured once, when the view model is created.
        /// </summary>
        private RemoteProgrammerManager _manager = RemoteProgrammerManager.Instance;
        private void OK()
        {
            // The manager's location codes are replaced by a one-element list holding only this
            // code. The next line then relies on the first entry of Locations being the location
            // for that code.
            this._manager.SetLocationCodes(new List<string>(new[] { this.LocationCode }));
              
            var role = this._manager.Locations[0];
            OnRemoteProgrammerLocationAdded(role);

            // Runs only after the added event, so listeners receive the new location before the
            // panel is told to close. CancelCommand is always set by the constructor, so it is
            // never null here.
            this.CancelCommand.Execute(null);  //close the panel
        }

        #region RemoteProgrammerLocationAdded event
        public event EventHandler<RemoteProgrammerLocationEventArgs> RemoteProgrammerLocationAdded;
        /// <summary>
        /// The location is wrapped in event args and sent to every subscriber. With no subscribers,
        /// the location is quietly dropped.
        /// </summary>
        private void OnRemoteProgrammerLocationAdded(RemoteProgrammerLocation location)
        {
            if (RemoteProgrammerLocationAdded != null)
                RemoteProgrammerLocationAdded(this, new RemoteProgrammerLocationEventArgs(location));
        }
        #endregion

        #region CancelCommand
        private ICommand _CancelCommand;

        public ICommand CancelCommand
        {
            get { return _CancelCommand; }
            // The setter is private, so only the constructor assigns the command.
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

        /// <summary>
        /// Raised both by Cancel and at the end of OK; subscribers treat it as "close the panel".
        /// </summary>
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

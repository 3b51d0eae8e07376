/*
 * Backs a device-name editing dialog with a prompt formatted from the serial number, a
 * change-notifying name, and a close command that raises an event for the host to handle.
 */
using System;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using System.Windows.Input;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    using ICommand = System.Windows.Input.ICommand;
    public class EditDeviceNameViewModel : PropertyChangedViewModel
    {
        public event EventHandler CloseCommandExecuted;

        private DelegateCommand _closeCommand;
        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public ICommand CloseCommand { get { return _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteClose)); } }

        private void ExecuteClose(object obj)
        {
            FireCloseCommandExecuted();
        }

        void FireCloseCommandExecuted()
        {
            // Does nothing when no handler is attached.
            if (CloseCommandExecuted != null) CloseCommandExecuted(this, new EventArgs());
        }

        public string SerialNumber { get; set; }

        public string Prompt
        {
            // Rebuilt on every read; SerialNumber raises no change notification, so the prompt
            // uses whatever serial number was set at the time it was read.
            get { return string.Format(CultureInfo.InvariantCulture, UITranslator.GetString((InspireStringKeys)1644799), SerialNumber); }
        }

        private string _deviceName;
        public string DeviceName
        {
            get { return _deviceName; }
            set { SetProperty(ref _deviceName, value, () => DeviceName); }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels
{
    /// <summary>
    /// Backs the Bluetooth wireless diagnostics dialog: runs the wireless programmer's environment
    /// scan and lists the signal level (RSSI, dBm) it measured on each channel.
    /// </summary>
    public class BluetoothWirelessDiagnosticsViewModel : PropertyChangedViewModel
    {
        private readonly IWirelessProgrammerServices _wirelessProgrammerServices;
        private readonly IWPFDialog _dialog;
        private IList<KeyValuePair<int, int>> _channelLevels = new List<KeyValuePair<int, int>>();

        public BluetoothWirelessDiagnosticsViewModel(IWirelessProgrammerServices wirelessProgrammerServices, Func<string, bool, object, IWPFDialog> createDialog, IWPFDialog dialog)
        {
            _wirelessProgrammerServices = wirelessProgrammerServices;
            _dialog = dialog;
            RunCommand = new DelegateCommand(ExecuteRun);
            CloseCommand = new DelegateCommand(ExecuteClose);
        }

        public ICommand RunCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        /// <summary>
        /// Channel number (from 0) and its measured level, from the last scan.
        /// </summary>
        public IList<KeyValuePair<int, int>> ChannelLevels
        {
            get { return _channelLevels; }
        }

        private void ExecuteRun(object parameter)
        {
            int[] levels = _wirelessProgrammerServices.PerformWirelessEnvironmentDiagnostics() ?? new int[0];
            _channelLevels = levels.Select((level, channel) => new KeyValuePair<int, int>(channel, level)).ToList();
            RaisePropertyChanged(() => ChannelLevels);
        }

        private void ExecuteClose(object parameter)
        {
            if (_dialog != null)
            {
                _dialog.PerformClose();
            }
        }
    }
}

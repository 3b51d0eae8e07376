/*
 * Code-behind for the wireless accessories view. It limits multicast address typing to hexadecimal
 * characters and enables the pair button only for exactly four hex characters. Clicks on the
 * accessory images are forwarded to toggle commands on the accessories view model, which it
 * reaches by casting DataContext to WirelessConfigurationViewModel.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    /// <summary>
    /// Interaction logic for WirelessConfigurationAccessoriesView.xaml
    /// </summary>
    public partial class WirelessConfigurationAccessoriesView : UserControl
    {
        public WirelessConfigurationAccessoriesView()
        {
            InitializeComponent();
        }

        private void UserEnteredMulticastAddress_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true discards the typed text, so for example "G" is rejected
            // while "a" or "7" goes through.
            e.Handled = !IsValidHexadecimal(e.Text);
        }

        private bool IsValidHexadecimal(string hexChars)
        {
            int result;
            // HexNumber parsing accepts hex digits in either case without a "0x" prefix. An empty
            // string fails, so it counts as invalid.
            return int.TryParse(hexChars, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result);
        }

        private void UserEnteredMulticastAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            string textBoxContent = UserEnteredMulticastAddress.Text;
            // Exactly four valid hex characters are required, so "1A2F" enables pairing while
            // "1A2" or an empty box disables it.
            PairButton.IsEnabled = textBoxContent.Length == 4 && IsValidHexadecimal(textBoxContent);
        }

        private void _remoteControlImage_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The direct cast requires DataContext to be a WirelessConfigurationViewModel; any
            // other type throws InvalidCastException.
            WirelessConfigurationViewModel viewModel = (WirelessConfigurationViewModel)DataContext;

            viewModel.WirelessConfigurationAccessoriesViewModel.ToggleRemoteControlEnabledCommand.Execute(null);
        }

        private void _mobileImage_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WirelessConfigurationViewModel viewModel = (WirelessConfigurationViewModel)DataContext;

            viewModel.WirelessConfigurationAccessoriesViewModel.ToggleCPEDEnabledEnabledCommand.Execute(null);
        }

        private void _mediaImage_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WirelessConfigurationViewModel viewModel = (WirelessConfigurationViewModel)DataContext;

            viewModel.WirelessConfigurationAccessoriesViewModel.ToggleAudioStreamingCommand.Execute(null);
        }

        private void _micImage_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WirelessConfigurationViewModel viewModel = (WirelessConfigurationViewModel)DataContext;

            viewModel.WirelessConfigurationAccessoriesViewModel.ToggleRemoteMicEnabledCommand.Execute(null);
        }

        private void _miniMobileImage_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WirelessConfigurationViewModel viewModel = (WirelessConfigurationViewModel)DataContext;

            var cmd = viewModel.WirelessConfigurationAccessoriesViewModel.ToggleMiniMobileEnabledCommand;
            // Checking CanExecute first makes a click do nothing while the command is disabled.
            if (cmd.CanExecute(null))
                cmd.Execute(null);
        }

        private void _adapterImage_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WirelessConfigurationViewModel viewModel = (WirelessConfigurationViewModel)DataContext;

            var cmd = viewModel.WirelessConfigurationAccessoriesViewModel.ToggleLightningAdapterEnabledCommand;
            // As with the mini mobile image, the command runs only when CanExecute allows it.
            if (cmd.CanExecute(null))
                cmd.Execute(null);
        }
    }
}

/*
 * Code-behind for a Bluetooth warning toast whose dismiss handler sets the dismissed flag on its
 * DataContext, which must be a DetectedDevicesViewModelBase.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
	public partial class ProgrammerStatusBluetoothWarningControl : UserControl
	{
		public ProgrammerStatusBluetoothWarningControl()
		{
			this.InitializeComponent();
		}

		private void OnDismiss(object sender, RoutedEventArgs e)
		{
			(this.DataContext as DetectedDevicesViewModelBase).BluetoothWarningHasBeenDismissed = true;
		}
	}
}

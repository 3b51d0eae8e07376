using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    /// <summary>
    /// The Bluetooth wireless diagnostics dialog's view; BluetoothWirelessDiagnosticsViewModel is its
    /// data context.
    /// </summary>
    public partial class BluetoothWirelessDiagnosticsView : UserControl
    {
        public BluetoothWirelessDiagnosticsView()
        {
            InitializeComponent();
        }
    }
}

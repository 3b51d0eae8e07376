// ParisBluetoothPairingInstructionsView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration.SlotBasedAccessoryViews
{
	/// <summary>
	/// The pairing instructions of a Bluetooth accessory (ParisBluetoothPairingInstructionsViewModel is its data context).
	/// </summary>
	public partial class ParisBluetoothPairingInstructionsView : UserControl
	{
		public ParisBluetoothPairingInstructionsView()
		{
			InitializeComponent();
		}
	}
}

// CrosDisconnectedModeView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
	/// <summary>
	/// The CROS disconnected-mode notice with its reconnect and exit-session buttons (CrosDisconnectedModeViewModel).
	/// </summary>
	public partial class CrosDisconnectedModeView : UserControl
	{
		public CrosDisconnectedModeView()
		{
			InitializeComponent();
		}
	}
}

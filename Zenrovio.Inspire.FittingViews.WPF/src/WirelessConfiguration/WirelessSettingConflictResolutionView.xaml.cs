// WirelessSettingConflictResolutionView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
	/// <summary>
	/// The wireless setting conflict dialog (WirelessSettingConflictResolutionViewModel is its data context).
	/// </summary>
	public partial class WirelessSettingConflictResolutionView : UserControl
	{
		public WirelessSettingConflictResolutionView()
		{
			InitializeComponent();
		}
	}
}

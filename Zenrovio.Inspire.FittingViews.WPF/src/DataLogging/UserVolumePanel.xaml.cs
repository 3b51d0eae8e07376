using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
	/// <summary>
	/// Interaction logic for UserVolumePanel.xaml
	/// </summary>
	public partial class UserVolumePanel : UserControl
	{
			/// <summary>
			/// Hosts the analog and digital volume panels for one ear.
			/// </summary>
			public UserVolumePanel()
		{
			InitializeComponent();
		}
	}
}

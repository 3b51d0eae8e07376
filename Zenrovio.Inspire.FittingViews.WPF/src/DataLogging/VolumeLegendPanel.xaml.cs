using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
	/// <summary>
	/// Interaction logic for VolumeLegendPanel.xaml
	/// </summary>
	public partial class VolumeLegendPanel : UserControl
	{
		/// <summary>
		/// Legend showing the outer, right and left volume indicators.
		/// </summary>
		public VolumeLegendPanel()
		{
			InitializeComponent();
		}
	}
}

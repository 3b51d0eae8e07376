using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.Header
{
	/// <summary>
	/// Interaction logic for ReportHeaderView.xaml
	/// </summary>
	public partial class ReportHeaderView : UserControl
	{
		/// <summary>
		/// Layout only; content comes from the header logo view model.
		/// </summary>
		public ReportHeaderView()
		{
			InitializeComponent();
		}
	}
}

using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
	/// <summary>
	/// Interaction logic for FittingSummaryView.xaml
	/// </summary>
	public partial class FittingSummaryView : UserControl
	{
		/// <summary>
		/// Code-behind that only loads the XAML.
		/// </summary>
		public FittingSummaryView()
		{
			InitializeComponent();
		}
	}
}

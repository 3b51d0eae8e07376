using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
	/// <summary>
	/// Page Code for DataLoggingRecommendationsView.xaml
	/// </summary>
	public partial class DataLoggingRecommendationsView : UserControl
	{
		/// <summary>
		/// Creates the view defined in the matching XAML file.
		/// </summary>
		public DataLoggingRecommendationsView()
		{
			InitializeComponent();
		}
	}
}

/*
 * Code-behind for the verification report view, which only loads the layout defined in its XAML.
 */
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport
{
	/// <summary>
	/// Interaction logic for VerificationReportView.xaml
	/// </summary>
	public partial class VerificationReportView : UserControl
	{
		public VerificationReportView()
		{
			InitializeComponent();
		}
	}
}

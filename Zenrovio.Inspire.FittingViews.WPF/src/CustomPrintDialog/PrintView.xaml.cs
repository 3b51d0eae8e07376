// PrintView: a plain view of its view model, shown by Zenrovio.Inspire.Main's print menu item.
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog
{
	/// <summary>
	/// The print dialog's content: the reports of its PrintViewModel to choose from, and print and cancel.
	/// </summary>
	public partial class PrintView : UserControl
	{
		public PrintView()
		{
			InitializeComponent();
		}
	}
}

// PrintView, which no file held: a plain view of its view model, written from its caller in 063 (the print menu item).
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

// The print dialog behind SafePrintDialog: it shows the framework's print dialog
// (System.Windows.Controls.PrintDialog) with the given queue, ticket and page range and reports the native dialog's result codes.
using System.Printing;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// The printer, ticket and page range to offer; ShowDialog returns 1 when the user prints (the chosen settings are
	/// then in the properties) and 0 when the dialog is cancelled.
	/// </summary>
	internal class NativePrintDialog
	{
		private const uint ResultCancel = 0;
		private const uint ResultPrint = 1;

		public PrintTicket PrintTicket { get; set; }

		public PrintQueue PrintQueue { get; set; }

		public uint MinPage { get; set; }

		public uint MaxPage { get; set; }

		public bool PageRangeEnabled { get; set; }

		public PageRange PageRange { get; set; }

		public PageRangeSelection PageRangeSelection { get; set; }

		public uint ShowDialog(Window owner)
		{
			PrintDialog dialog = new PrintDialog
			{
				MinPage = MinPage,
				MaxPage = MaxPage,
				UserPageRangeEnabled = PageRangeEnabled,
				PageRange = PageRange,
				PageRangeSelection = PageRangeSelection
			};
			if (PrintQueue != null)
			{
				dialog.PrintQueue = PrintQueue;
			}
			if (PrintTicket != null)
			{
				dialog.PrintTicket = PrintTicket;
			}
			if (dialog.ShowDialog() != true)
			{
				return ResultCancel;
			}
			PrintQueue = dialog.PrintQueue;
			PrintTicket = dialog.PrintTicket;
			PageRange = dialog.PageRange;
			PageRangeSelection = dialog.PageRangeSelection;
			return ResultPrint;
		}
	}
}

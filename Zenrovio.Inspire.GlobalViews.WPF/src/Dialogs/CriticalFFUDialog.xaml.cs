// CriticalFFUDialog: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
	/// <summary>
	/// The critical firmware update notice: the message and buttons of its WPFMessageBoxViewModel.
	/// </summary>
	public partial class CriticalFFUDialog : UserControl
	{
		public CriticalFFUDialog()
		{
			InitializeComponent();
		}
	}
}

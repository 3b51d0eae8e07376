// WPFMessageBoxView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.WPFMessageBox
{
	/// <summary>
	/// The message, icon and buttons of a WPFMessageBoxViewModel; a button sets the view model's Result and asks to close.
	/// </summary>
	public partial class WPFMessageBoxView : UserControl
	{
		public WPFMessageBoxView()
		{
			InitializeComponent();
		}
	}
}

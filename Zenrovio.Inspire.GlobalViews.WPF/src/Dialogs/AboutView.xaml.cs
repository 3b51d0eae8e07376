// AboutView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
	/// <summary>
	/// The About box: the versions, target audience, locale, addresses and copyright of its AboutViewModel, and its close button.
	/// </summary>
	public partial class AboutView : UserControl
	{
		public AboutView()
		{
			InitializeComponent();
		}
	}
}

// EndUserLicenseAgreementView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
	/// <summary>
	/// The licence agreement's text with its print and close buttons (EndUserLicenseAgreementViewModel).
	/// </summary>
	public partial class EndUserLicenseAgreementView : UserControl
	{
		public EndUserLicenseAgreementView()
		{
			InitializeComponent();
		}
	}
}

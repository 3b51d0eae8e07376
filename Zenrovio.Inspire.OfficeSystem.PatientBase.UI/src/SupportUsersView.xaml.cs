using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
	/// <summary>
	/// Interaction logic for SupportUsersView.xaml
	/// </summary>
	public partial class SupportUsersView : UserControl
	{
		/// <summary>
		/// Code-behind only; the view is driven by its bound view model.
		/// </summary>
		public SupportUsersView()
		{
			this.InitializeComponent();
		}
	}
}

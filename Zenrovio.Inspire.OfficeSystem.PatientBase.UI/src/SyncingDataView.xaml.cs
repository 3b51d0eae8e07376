using System.Windows.Controls;
using System.Windows.Markup;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
	/// <summary>
	/// Interaction logic for SyncingDataView.xaml
	/// </summary>
	public partial class SyncingDataView : UserControl
	{
		#region Public Methods

		/// <summary>
		/// Constructor for this class.
		/// </summary>
		public SyncingDataView()
		{
			// Loads the XAML-defined content and must run before the view is used.
			InitializeComponent();
		}

		#endregion
	}
}

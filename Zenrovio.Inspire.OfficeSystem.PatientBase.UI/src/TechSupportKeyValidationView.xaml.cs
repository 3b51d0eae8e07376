using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
	/// <summary>
	/// Public class that represents the TechSupportKeyValidation view.
	/// </summary>
	public partial class TechSupportKeyValidationView : UserControl
	{
		#region Public Member

		/// <summary>
		/// Member constructor
		/// </summary>
		public TechSupportKeyValidationView()
		{
			InitializeComponent();
		}

		#endregion
	}
}

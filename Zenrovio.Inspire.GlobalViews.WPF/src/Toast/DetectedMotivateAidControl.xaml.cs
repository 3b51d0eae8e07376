using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
	/// <summary>
	/// Interaction logic for DetectedMotivateAidControl.xaml
	/// </summary>
	public partial class DetectedMotivateAidControl : UserControl
	{
		/// <summary>
		/// This control has no logic of its own. It only loads its XAML content.
		/// </summary>
		public DetectedMotivateAidControl()
		{
			this.InitializeComponent();
		}
	}
}

using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
	/// <summary>
	/// Interaction logic for WiredProgrammerStatusControl.xaml
	/// </summary>
	public partial class WiredProgrammerStatusControl : UserControl
	{
		/// <summary>
		/// This control has no logic of its own. It only loads its XAML content.
		/// </summary>
		public WiredProgrammerStatusControl()
		{
			this.InitializeComponent();
		}
	}
}

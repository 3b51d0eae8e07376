using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.InspireOnline
{
	/// <summary>
	/// Interaction logic for InspireOnlineView.xaml
	/// </summary>
	public partial class InspireOnlineView : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InspireOnlineView"/> class.
		/// </summary>
		public InspireOnlineView()
		{
			InitializeComponent();
		}
	}
}

using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.LatestNews
{
	/// <summary>
	/// Interaction logic for LatestNewsView.xaml
	/// </summary>
	public partial class LatestNewsView : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LatestNewsView"/> class.
		/// </summary>
		public LatestNewsView()
		{
			// The constructor only loads the XAML; the data context is set by the owning view when
			// it is shown.
			InitializeComponent();
		}
	}
}

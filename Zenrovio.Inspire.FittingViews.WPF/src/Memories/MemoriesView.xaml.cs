// MemoriesView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
	/// <summary>
	/// The memories screen (MemoriesViewModel is its data context).
	/// </summary>
	public partial class MemoriesView : UserControl
	{
		public MemoriesView()
		{
			InitializeComponent();
		}
	}
}

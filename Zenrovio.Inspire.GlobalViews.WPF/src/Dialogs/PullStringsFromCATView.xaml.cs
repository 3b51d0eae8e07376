// PullStringsFromCATView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
	/// <summary>
	/// The strings pulled from the translation system, filtered by the search text (PullStringsFromCATViewModel).
	/// </summary>
	public partial class PullStringsFromCATView : UserControl
	{
		public PullStringsFromCATView()
		{
			InitializeComponent();
		}
	}
}

// CloudGenerateTokenView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Cloud
{
	/// <summary>
	/// The remote programming code: its client option, the generated code and errors, and the generate and close buttons (CloudGenerateTokenViewModel).
	/// </summary>
	public partial class CloudGenerateTokenView : UserControl
	{
		public CloudGenerateTokenView()
		{
			InitializeComponent();
		}
	}
}

// AcousticAnalyzerComfortDetailsView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
	/// <summary>
	/// The acoustic analyzer's comfort details (AcousticAnalyzerComfortDetailsViewModel is its data context).
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class AcousticAnalyzerComfortDetailsView : UserControl
	{
		public AcousticAnalyzerComfortDetailsView()
		{
			InitializeComponent();
		}
	}
}

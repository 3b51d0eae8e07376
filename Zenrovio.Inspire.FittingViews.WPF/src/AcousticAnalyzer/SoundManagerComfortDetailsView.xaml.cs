// SoundManagerComfortDetailsView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
	/// <summary>
	/// The sound manager's comfort details (SoundManagerComfortDetailsViewModel is its data context).
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class SoundManagerComfortDetailsView : UserControl
	{
		public SoundManagerComfortDetailsView()
		{
			InitializeComponent();
		}
	}
}

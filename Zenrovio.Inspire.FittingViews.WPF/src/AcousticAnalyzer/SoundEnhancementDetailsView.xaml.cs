// SoundEnhancementDetailsView: a plain view of its view model, shown by Zenrovio.Inspire.Main.
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
	/// <summary>
	/// The sound enhancement details (SoundEnhancementDetailsViewModel is its data context).
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class SoundEnhancementDetailsView : UserControl
	{
		public SoundEnhancementDetailsView()
		{
			InitializeComponent();
		}
	}
}

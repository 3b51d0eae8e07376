// SoundEnhancementDetailsView, which no file held: a plain view of its view model, written from its caller in 063.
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

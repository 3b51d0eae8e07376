/*
 * An observable list of sound enhancement class view models for binding; it adds no behavior.
 */
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
	public class SoundEnhancementClassesViewModel : ObservableCollection<SoundEnhancementClassViewModel>
	{
		public SoundEnhancementClassesViewModel()
			: base()
		{ }
	}
}

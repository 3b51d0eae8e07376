/*
 * A single shared MEF host that passes its context, memory index provider, memory selector factory
 * and sound manager to the base host. It also exposes that sound manager, so detail view models
 * created per use all reach the same instance.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.Memories;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
	[Export]
	[PartCreationPolicy( CreationPolicy.Shared )]
	public class SoundEnhancementDetailsHostViewModel : AcousticAnalyzerDetailsHostViewModel
	{

		[ImportingConstructor]
		public SoundEnhancementDetailsHostViewModel( IFittingViewModelContext context,
			ICurrentMemoryIndexProvider currentMemoryIndexProvider, IMemorySelectorViewModelFactory memorySelectorViewModelFactory, SoundManagerViewModel soundManagerViewModel )
			: base( context, currentMemoryIndexProvider, memorySelectorViewModelFactory, soundManagerViewModel )
		{
			SoundManagerViewModel = soundManagerViewModel;
		}

		public SoundManagerViewModel SoundManagerViewModel { get; private set; }
	}
}

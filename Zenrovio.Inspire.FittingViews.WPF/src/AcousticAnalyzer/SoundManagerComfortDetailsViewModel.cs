/*
 * Backs the sound quality detail panel. It reports whether either current memory is a music
 * memory, and whether cloud fitting or a custom memory applies. Both flags are computed on each
 * read from the instruments of the supported sides. They are re-announced whenever the current
 * memory index changes, so bindings read them again.
 */
#region Directives

using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Hia.Audiology;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;

#endregion

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
	[Export]
	[PartCreationPolicy( CreationPolicy.NonShared )]
	public class SoundManagerComfortDetailsViewModel : SoundManagerDetailsViewModelBase
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// 
		[ImportingConstructor]
		public SoundManagerComfortDetailsViewModel( IFittingViewModelContext context, RealTimeManager rtm, IWinningTranslatedSynonymProvider wtsp,
			ICurrentMemoryIndexProvider currentMemoryIndexProvider )
			: base( context, rtm, wtsp )
		{
			// Without a provider, the two flags are never re-announced after a memory switch.
			if( currentMemoryIndexProvider != null )
			{
				currentMemoryIndexProvider.CurrentMemoryIndexChanged += HandleCurrentMemoryIndexChanged;
			}
		}

		#endregion

		#region Public Properties

		public override string DetailTitle
		{
			get { return UITranslator.GetString( InspireStringEnums.InspireStringKeys.AdjustYourSoundQualityTitle ); }
		}

		public override bool IsGoLiveVisible
		{
			get { return true; }
		}

		public bool IsEitherSideAMusicMemory
		{
			get
			{
				return new SideHelper( this.SupportedSide ).SingleSideIterator.Select( GetInstrument ).Any( fi => fi.CurrentMemory.IsMusicMECOMemory() );
			}
		}

		public bool IsCloudFittingOrCustomMemory
		{
			get 
			{
				// A null current memory counts as not custom, and cloud fitting alone is enough to
				// make the result true.
				var hasCustomMemory = new SideHelper( this.SupportedSide ).SingleSideIterator.Select( GetInstrument ).Any( fi => fi.CurrentMemory?.IsCustomMemory ?? false);
				return IsCloudFitting | hasCustomMemory;
			}
		}

		private void HandleCurrentMemoryIndexChanged(object sender, EventArgs e) 
		{
			RaisePropertyChanged(() => IsEitherSideAMusicMemory);
			RaisePropertyChanged(() => IsCloudFittingOrCustomMemory);
		}

		#endregion
	}
}

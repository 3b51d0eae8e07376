/*
 * Drives the background noise detail panel. After each base refresh it picks the binaural noise
 * reduction class out of the shared sound manager. It also rebuilds a filtered list of quiet and
 * sound relax classes from the base's SoundClasses. The sound manager comes from the shared host
 * at construction, so every instance of this non-shared view model reads the same class
 * collection.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
	[Export]
	[PartCreationPolicy( CreationPolicy.NonShared )]
	public class SoundEnhancementDetailsViewModel : SoundManagerDetailsViewModelBase, IAcousticAnalyzerDetailsViewModel, INotifyPropertyChanged
	{
		private readonly SoundManagerViewModel _soundManagerViewModel;
		private BinauralNoiseReductionClassViewModel _binauralNoiseReductionComfortClassViewModel;
		private SoundClassList _soundEnhancementClasses;
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[ImportingConstructor]
		public SoundEnhancementDetailsViewModel( IFittingViewModelContext context, RealTimeManager rtm, IWinningTranslatedSynonymProvider wtsp, SoundEnhancementDetailsHostViewModel hostViewModel )
			: base( context, rtm, wtsp )
		{
			// Read once from the host; the host is shared, so this is the same sound manager other
			// users of the host see.
			_soundManagerViewModel = hostViewModel.SoundManagerViewModel;
		}

		#endregion

		#region Public Properties

		public override string DetailTitle
		{
			get { return UITranslator.GetString( InspireStringEnums.InspireStringKeys.TuneYourBackgroundNoiseTitle ); }
		}

		public override bool IsGoLiveVisible
		{
			get { return true; }
		}

		/// <summary>
		/// False until RefreshAdjustmentViewModels finds a binaural noise reduction class; the
		/// setter below also raises the change for this property.
		/// </summary>
		public bool IsBinauralNoiseReductionAvailable
		{
			get { return BinauralNoiseReductionComfortClassViewModel != null; }
		}

		public BinauralNoiseReductionClassViewModel BinauralNoiseReductionComfortClassViewModel
		{
			get { return _binauralNoiseReductionComfortClassViewModel; }
			private set
			{
				if( _binauralNoiseReductionComfortClassViewModel != value )
				{
					_binauralNoiseReductionComfortClassViewModel = value;
					OnPropertyChanged( "BinauralNoiseReductionComfortClassViewModel" );
					OnPropertyChanged( "IsBinauralNoiseReductionAvailable" );
				}
			}
		}

		#endregion

		protected override void RefreshAdjustmentViewModels()
		{
			base.RefreshAdjustmentViewModels();

			// Make sure the current viewmodel contains the current BinauralNoiseReductionClassViewModel               
			if( _soundManagerViewModel.SoundEnhancementClasses.Any( sc => sc.ClassType == AdjustmentClassType.BinauralNoiseReduction ) )
			{
				// If several classes have this type, only the first is kept, and it must be a
				// BinauralNoiseReductionClassViewModel for the cast to succeed.
				BinauralNoiseReductionComfortClassViewModel = (BinauralNoiseReductionClassViewModel)_soundManagerViewModel.SoundEnhancementClasses.FirstOrDefault( sc => sc.ClassType == AdjustmentClassType.BinauralNoiseReduction );
			}
			else
			{
				BinauralNoiseReductionComfortClassViewModel = null;
			}
		}

		public SoundClassList SoundEnhancementSoundClasses
		{
			get { return _soundEnhancementClasses; }
			set
			{
				if( _soundEnhancementClasses == value )
				{
					return;
				}

				_soundEnhancementClasses = value;
				OnPropertyChanged( "SoundEnhancementSoundClasses" );
			}
		}

		protected override void RefreshSubSoundClasses()
		{
			RefreshSoundEnhancementSoundClasses();

			base.RefreshSubSoundClasses();
		}

		private void RefreshSoundEnhancementSoundClasses()
		{
			if( _soundEnhancementClasses != null )
			{
				// The old list is emptied in place before it is replaced, so anything still
				// holding it sees it become empty rather than keep stale classes.
				_soundEnhancementClasses.Clear();
			}

			var newSoundEnhancementClasses = new SoundClassList();

			if( SoundClasses != null )
			{
				foreach( SoundClassViewModel item in SoundClasses )
				{
					// Only Quiet, SoundRelaxU and SoundRelaxO classes are kept, in SoundClasses
					// order; a null SoundClasses yields an empty list.
					switch( item.ClassType )
					{
						case AdjustmentClassType.Quiet:
						case AdjustmentClassType.SoundRelaxU:
						case AdjustmentClassType.SoundRelaxO:
							newSoundEnhancementClasses.Add( item );
							break;
					}
				}
			}

			// A new instance is assigned every time, so the setter's equality check never
			// suppresses this notification.
			SoundEnhancementSoundClasses = newSoundEnhancementClasses;
		}

		/// <summary>
		/// Explicit interface implementation that forwards to the base IsActive.
		/// </summary>
		bool IAcousticAnalyzerDetailsViewModel.IsActive
		{
			get { return IsActive; }
			set { IsActive = value; }
		}
	}
}

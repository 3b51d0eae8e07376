/*
 * Keeps one TinnitusBar per tinnitus band of the instrument on the imported side, holding that
 * band's frequency span, its minimum detection level and its enabled state in the current memory.
 * The bars are built after the MEF imports are satisfied and then refreshed in place: all of them
 * on activation, side change or fitting-data change, and a single one when the feature reports a
 * changed level for a band. While active, it copies hover and selection state from the tinnitus
 * cues mediator onto the bars. SetActive subscribes and SetInactive unsubscribes, so the two must
 * stay paired.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Framework.FittingLogicCore;

using Zenrovio.Inspire.FittingViews.WPF.Tinnitus;



namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
	/// <summary>
	/// NonShared creation gives each importer its own instance, so bars and subscriptions are never
	/// shared between views.
	/// </summary>
	[Export]
	[PartCreationPolicy( CreationPolicy.NonShared )]
	public class TinnitusWizardMDLBarsViewModel : BinauralFittingViewModel, IPartImportsSatisfiedNotification
	{
		public FittingGraphViewModel FittingGraphViewModel
		{
			get;
			set;
		}


		[ImportingConstructor]
		public TinnitusWizardMDLBarsViewModel( IFittingViewModelContext vmContext, ICurrentMemoryIndexProvider currentMemoryIndexProvider, IMemoryEnvironmentProvider memoryEnvironmentChangedProvider ) : base( vmContext )
		{
			_currentMemoryIndexProvider = currentMemoryIndexProvider;
			_memoryEnvironmentChangedProvider = memoryEnvironmentChangedProvider;
		}


		[Import]
		public Side Side { get; set; }


		/// <summary>
		/// The instrument behind FittingInstrument has just changed, so level events are
		/// re-subscribed and the existing bars are refilled from the new side.
		/// </summary>
		protected override void OnSideChanged( EventArgs e ) {
			base.OnSideChanged( e );

			AttachToWizardLevelUpdatedEvents();
			UpdateAllBars();
		}


		/// <summary>
		/// Swallows any failure from the feature or band lookup and returns null, so callers can
		/// skip a band instead of failing.
		/// </summary>
		private ITinnitusBandController GetBandController( int idxMemory, int idxBand ) {
			try {
				return FittingInstrument.Instrument.GetFeature<ITinnitusFeature>().GetBandController( idxMemory, idxBand );
			}
			catch {
				return null;
			}
		}


		/// <summary>
		/// Builds one bar per band, pairing band i with entry i of the detection-level list; for
		/// example a band spanning 1000 to 1500 with level -3 becomes FreqMin 1000, Width 500,
		/// StimulusLevel 0. The list must hold at least BandCount entries.
		/// </summary>
		private void CreateBars() {
			if ( IsTinnitusWizardUnsupported() ) return;

			ITinnitusFeature featureTinnitus = FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();

			var mdlArray = featureTinnitus.GetMinimumDetectionLevels().ToList();

			ObservableCollection<TinnitusBar> bars = new ObservableCollection<TinnitusBar>();

			for( int i = 0; i < featureTinnitus.BandCount; i++ ) {
				ITinnitusBandController tbc = featureTinnitus.GetBandController( _currentMemoryIndexProvider.CurrentMemoryIndex, i );

				double freqMin = tbc.StimulusLowFrequency;
				double width = tbc.StimulusHighFrequency - tbc.StimulusLowFrequency;
				double stimulusLevel = Math.Max( 0.0, mdlArray[i] );

				bars.Add( new TinnitusBar( freqMin, width, stimulusLevel, tbc.Enabled ) );
			}

			// Assigning the whole collection raises the change notification once; later updates
			// change the existing bars rather than replacing the collection.
			Bars = bars;
		}


		private ICurrentMemoryIndexProvider _currentMemoryIndexProvider {
			get;
			set;
		}


		private IMemoryEnvironmentProvider _memoryEnvironmentChangedProvider {
			get;
			set;
		}


		public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider {
			get { return _currentMemoryIndexProvider; }
			set { _currentMemoryIndexProvider = value; }
		}


		public FittingInstrument FittingInstrument {
			// Resolved from Side on every access, so after a side change every member reads the
			// other instrument.
			get { return GetInstrument( Side ); }
		}


		private ObservableCollection<TinnitusBar> _bars;

		public ObservableCollection<TinnitusBar> Bars {
			get { return _bars; }
			set {
				_bars = value;
				RaisePropertyChanged( () => Bars );
			}
		}


		private void AttachToWizardLevelUpdatedEvents() {
			// Detaching first keeps repeated attaches, from SetActive and side changes, from
			// registering the handler twice.
			DetachFromWizardLevelUpdatedEvents( );

			var feature = FittingInstrument.Instrument?.GetFeature<ITinnitusFeature>();
			if( feature == null ) return;

			feature.MinimumDetectionLevelChanged += TinnitusFeature_MinimumDetectionLevelChanged;
		}


		private void TinnitusFeature_MinimumDetectionLevelChanged( object sender, TinnitusWizardLevelChangedArgs e ) {
			UpdateSingleBar( e.BandIndex );
		}


		private void DetachFromWizardLevelUpdatedEvents() {
			var feature = FittingInstrument.Instrument?.GetFeature<ITinnitusFeature>();
			if( feature == null ) return;

			feature.MinimumDetectionLevelChanged -= TinnitusFeature_MinimumDetectionLevelChanged;
		}


		public bool IsLegendVisible {
			get {
				// The legend follows the first bar only; with no bars it is hidden.
				if( _bars == null || _bars.Count == 0 ) return false;
				return _bars[0].IsVisible;
			}
		}


		/// <summary>
		/// True as soon as any memory's controller has its stimulus enabled; false when no memory
		/// does or the feature is missing.
		/// </summary>
		public bool IsLegendVisibleInAnyMemory {
			get {
				foreach( IMemory m in FittingInstrument.Instrument.Memories ) {
					var feature = FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
					if( feature != null ) {
						var memController = feature.GetMemoryController(m.MemoryIndex);
						if( memController != null && memController.StimulusEnabled) return true;
					}
				}
				return false;
			}
		}


		private void TinnitusBandController_PropertyChanged( object sender, PropertyChangedEventArgs e ) {
			UpdateSingleBar( (ITinnitusBandController) sender );
		}


		public void BindToTinnitusCuesMediator() {
			if ( IsTinnitusWizardUnsupported() ) return;

			UnbindFromTinnitusCuesMediator( );

			// Handlers are attached to the shared mediator instance, while the guard and the
			// handlers read the graph view model's mediator. Unbinding first keeps a single
			// subscription per handler.
			if ( FittingGraphViewModel != null && FittingGraphViewModel.TinnitusCuesMediator != null ) {
				TinnitusCuesMediator.Instance.HoveredIndexesChanged += TinnitusCuesMediator_HoveredIndexesChanged;
				TinnitusCuesMediator.Instance.SelectedIndexesChanged += TinnitusCuesMediator_SelectedIndexesChanged;
				TinnitusCuesMediator.Instance.SelectionCleared += TinnitusCuesMediator_SelectionCleared;
			}
		}



		public void UnbindFromTinnitusCuesMediator() {
			if ( IsTinnitusWizardUnsupported() ) return;

			if ( FittingGraphViewModel != null && FittingGraphViewModel.TinnitusCuesMediator != null ) {
				TinnitusCuesMediator.Instance.HoveredIndexesChanged -= TinnitusCuesMediator_HoveredIndexesChanged;
				TinnitusCuesMediator.Instance.SelectedIndexesChanged -= TinnitusCuesMediator_SelectedIndexesChanged;
				TinnitusCuesMediator.Instance.SelectionCleared -= TinnitusCuesMediator_SelectionCleared;
			}
		}


		/// <summary>
		/// Finds the band whose controller in the current memory is the same object as the given
		/// one and refreshes that bar; with no match nothing changes.
		/// </summary>
		private void UpdateSingleBar( ITinnitusBandController bandController ) {
			if ( IsTinnitusWizardUnsupported() ) return;

			if ( Bars == null ) return;

			for( int i = 0; i < Bars.Count; i++ ) {
				if ( GetBandController( _currentMemoryIndexProvider.CurrentMemoryIndex, i ) == bandController ) {
					UpdateSingleBar( i );
					return;
				}
			}
		}


		/// <summary>
		/// Re-reads the level list and the controller for the current memory and overwrites the
		/// existing bar's fields; idx must be valid for both Bars and the level list. A band with
		/// no controller is left as it was.
		/// </summary>
		private void UpdateSingleBar( int idx ) {
			if ( IsTinnitusWizardUnsupported() ) return;

			if( Bars == null ) return;

			var mdlArray = FittingInstrument.Instrument.GetFeature<ITinnitusFeature>().GetMinimumDetectionLevels().ToList();

			ITinnitusBandController tbc = GetBandController( _currentMemoryIndexProvider.CurrentMemoryIndex, idx );

			if( tbc != null ) {
				Bars[idx].FreqMin = tbc.StimulusLowFrequency;
				Bars[idx].Width = tbc.StimulusHighFrequency - tbc.StimulusLowFrequency;
				Bars[idx].StimulusLevel = Math.Max( 0.0, mdlArray[idx] );
				Bars[idx].IsVisible = tbc.Enabled;
			}
		}


		private void UpdateAllBars() {
			if ( Bars == null ) return;

			for( int i = 0; i < Bars.Count; i++ ) {
				UpdateSingleBar( i );
			}

			// Raised after the loop because the legend depends on the refreshed first bar.
			RaisePropertyChanged( () => IsLegendVisible );
		}


		protected override void SetActive() {
			base.SetActive();

			// Inactive instruments get no subscriptions, and SetInactive returns on the same
			// check, so the two stay in step.
			if ( IsTinnitusWizardUnsupported() ) return;

			BindToTinnitusCuesMediator();
			AttachToWizardLevelUpdatedEvents();
			UpdateAllBars();

			if ( _LeftFI != null ) {
				_LeftFI.FittingDataChanged += OnFittingDataChanged;
			}
			if ( _RightFI != null ) {
				_RightFI.FittingDataChanged += OnFittingDataChanged;
			}
		}


		protected override void SetInactive() {
			base.SetInactive();

			if ( IsTinnitusWizardUnsupported() ) return;

			UnbindFromTinnitusCuesMediator();
			DetachFromWizardLevelUpdatedEvents();

			if ( _LeftFI != null ) {
				_LeftFI.FittingDataChanged -= OnFittingDataChanged;
			}
			if ( _RightFI != null ) {
				_RightFI.FittingDataChanged -= OnFittingDataChanged;
			}
		}


		private void OnFittingDataChanged( object sender, FittingInstrument.FittingDataChangedEventArgs e ) {
			UpdateAllBars();
		}


		#region Tinnitus Cues Mediator events

		private void TinnitusCuesMediator_SelectedIndexesChanged( object sender, TinnitusSelectionChangedEventArgs e ) {
			// Selection changes whose source is the graph are ignored here. A null selection array
			// deselects every bar; otherwise the array needs at least as many entries as there are
			// bars.
			if( e.Source == TinnitusSelectionChangedSource.Graph ) return;

			if ( Bars == null ) return;
			for( int i = 0; i < Bars.Count; i++ ) {
				Bars[i].Selected = FittingGraphViewModel.TinnitusCuesMediator.SelectedIndexes != null && FittingGraphViewModel.TinnitusCuesMediator.SelectedIndexes[i] == true;
			}
		}


		private void TinnitusCuesMediator_HoveredIndexesChanged( object sender, EventArgs e ) {
			if ( Bars == null ) return;
			for( int i = 0; i < Bars.Count; i++ ) {
				// A null hover array clears hover on every bar.
				Bars[i].Hovered = FittingGraphViewModel.TinnitusCuesMediator.HoveredIndexes != null && FittingGraphViewModel.TinnitusCuesMediator.HoveredIndexes[i] == true;
			}
		}


		private void TinnitusCuesMediator_SelectionCleared( object sender, EventArgs e ) {
			// Clears selection on every bar whatever the source of the clear.
			for( int i = 0; i < Bars.Count; i++ ) {
				Bars[i].Selected = false;
			}
		}


		#endregion


		/// <summary>
		/// Bars are created only here, once the imported Side is set, because it decides which
		/// instrument is read.
		/// </summary>
		public void OnImportsSatisfied() {
			if ( IsTinnitusWizardUnsupported() ) return;

			CreateBars();
		}

		/// <summary>
		/// Unsupported when the instrument lacks either tinnitus support or the Title_Sound
		/// feature.
		/// </summary>
		private bool IsTinnitusWizardUnsupported() {
			return !FittingInstrument.Instrument.SupportsTinnitusFeature()
					|| !FittingInstrument.Instrument.Has( AudiologyFeature.Title_Sound );
		}
	}
}

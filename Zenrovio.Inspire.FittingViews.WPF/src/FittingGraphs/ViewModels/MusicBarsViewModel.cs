/*
 * View model that exposes music-cue gain bars for the current memory of one side's instrument and
 * keeps them in step with hover and selection state from the shared MusicCuesMediator.
 * Memory-index, memory-environment and side changes all lead to RefreshMusicBarCollections, which
 * rebuilds the bars when the memory is a music memory and tears them down otherwise. Each
 * MusicBarViewModel subscribes to its instrument's ModelChanged event, so every rebuild disposes
 * the old bars first. Mediator handlers are attached in SetActive and detached in SetInactive.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.ViewModels
{
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class MusicBarsViewModel : BinauralFittingViewModel
	{
		#region Fields

		public FittingGraphViewModel FittingGraphViewModel { get; set; }

		#endregion

		[ImportingConstructor]
		public MusicBarsViewModel(IFittingViewModelContext vmContext, ICurrentMemoryIndexProvider currentMemoryIndexProvider,
		                          IMemoryEnvironmentProvider memoryEnvironmentChangedProvider)
			: base(vmContext)
		{
			// Uses the left instrument when it exists and has an instrument, otherwise the right
			// one; if that one lacks music-cue support the constructor returns before
			// CurrentMemoryIndexProvider is set, which makes RefreshMusicBarCollections a no-op
			// for the life of this object.
			var fittingInstrument = _LeftFI != null && _LeftFI.Instrument != null ? _LeftFI : _RightFI;
			if (fittingInstrument.Instrument == null ||
			    !fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicCues))
				return;
			CurrentMemoryIndexProvider = currentMemoryIndexProvider;
			CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
			memoryEnvironmentChangedProvider.CurrentMemoryEnvironmentChanged += memoryEnvironmentChangedProvider_CurrentMemoryEnvironmentChanged;
			// Builds the initial bars at once rather than waiting for the first memory or
			// environment change.
			RefreshMusicBarCollections();
		}

		protected override void SetActive()
		{
			base.SetActive();
			BindToMusicCuesMediator();
		}

		protected override void SetInactive()
		{
			base.SetInactive();
			UnbindFromMusicCuesMediator();
		}

		void memoryEnvironmentChangedProvider_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
		{
			RefreshMusicBarCollections();
		}

		void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
		{
			RefreshMusicBarCollections();
		}

		protected override void OnSideChanged(EventArgs e)
		{
			RefreshMusicBarCollections();
		}

		public void RefreshMusicBarCollections()
		{
			if (CurrentMemoryIndexProvider == null)
				return;

			var memIndex = CurrentMemoryIndexProvider.CurrentMemoryIndex;
			// The left instrument is used only if it has a memory at the current index, otherwise
			// the right; for example, left with 2 memories and index 3 falls through to right.
			var instrument = _LeftFI != null &&
			                 _LeftFI.Instrument != null &&
			                 _LeftFI.Instrument.Memories.Count > memIndex
				                 ? _LeftFI.Instrument
				                 : _RightFI.Instrument;

			// Bars exist only while the current memory's environment is Music; any other
			// environment, or no instrument, clears them.
			if (instrument != null && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicCues) &&
			    instrument.GetMemory(memIndex).MemoryEnvironment == MemoryEnvironment.Music)
				CreateMusicBarCollections();
			else
				DisposeMusicBarCollections();
		}

		/// <summary>
		/// Disposing detaches each bar's ModelChanged handler; the properties are then nulled and
		/// announced so bound views drop the old bars.
		/// </summary>
		private void DisposeMusicBarCollections()
		{
			DisposeCollection(this.SoftSoundsQuickFitMusicBars);
			DisposeCollection(this.SoftSoundsMusicBars);
			DisposeCollection(this.LoudSoundsMusicBars);
			if (LoudSoundsQuickFitMusicBar != null)
				LoudSoundsQuickFitMusicBar.Dispose();

			SoftSoundsQuickFitMusicBars = null;
			SoftSoundsMusicBars = null;
			LoudSoundsMusicBars = null;
			LoudSoundsQuickFitMusicBar = null;
			RaisePropertyChanged(() => SoftSoundsQuickFitMusicBars);
			RaisePropertyChanged(() => SoftSoundsMusicBars);
			RaisePropertyChanged(() => LoudSoundsMusicBars);
			RaisePropertyChanged(() => LoudSoundsQuickFitMusicBar);
		}

		private void DisposeCollection(ObservableCollection<MusicBarViewModel> collection)
		{
			if (collection != null)
				foreach (var item in collection)
					item.Dispose();
		}

		private void CreateMusicBarCollections()
		{
			// These guards use the instrument resolved from Side, not the one chosen in the
			// refresh, and any failing guard leaves the existing bars in place.
			if (FittingInstrument.Instrument == null )
				return;

			if (!FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicCues))
				return;

			if (FittingInstrument.Instrument.Memories.Count <= CurrentMemoryIndexProvider.CurrentMemoryIndex)
				return;

			var memory = FittingInstrument.Instrument.Memories[CurrentMemoryIndexProvider.CurrentMemoryIndex];

			// The three EQ bands feed the soft quick-fit bars, loud gain feeds both the single
			// loud quick-fit bar and the per-channel loud bars, and soft gain feeds only the
			// per-channel soft bars.
			var bass = memory.MultiAdjustments["BassMusicEq"];
			var mid = memory.MultiAdjustments["MidMusicEq"];
			var treble = memory.MultiAdjustments["TrebleMusicEq"];
			var softGain = memory.MultiAdjustments["GainForSoftMusic"];
			var loudGain = memory.MultiAdjustments["GainForLoudMusic"];

			// Old bars are disposed only after all lookups succeed, just before their replacements
			// are built, releasing their ModelChanged subscriptions.
			DisposeMusicBarCollections();

			// Each quick-fit bar averages across all channels of its band instead of showing one
			// channel.
			SoftSoundsQuickFitMusicBars = new ObservableCollection<MusicBarViewModel>()
			{
				new MusicBarViewModel(bass,FittingInstrument.Instrument),
				new MusicBarViewModel(mid,FittingInstrument.Instrument),
				new MusicBarViewModel(treble,FittingInstrument.Instrument),
			};
			RaisePropertyChanged(() => SoftSoundsQuickFitMusicBars);

			LoudSoundsQuickFitMusicBar = new MusicBarViewModel(loudGain, FittingInstrument.Instrument);
			RaisePropertyChanged(() => LoudSoundsQuickFitMusicBar);

			SoftSoundsMusicBars = new ObservableCollection<MusicBarViewModel>();
			foreach (var adj in softGain.Adjustments)
				CreateMusicBar(SoftSoundsMusicBars, adj);
			RaisePropertyChanged(() => SoftSoundsMusicBars);

			LoudSoundsMusicBars = new ObservableCollection<MusicBarViewModel>();
			foreach (var adj in loudGain.Adjustments)
				CreateMusicBar(LoudSoundsMusicBars, adj);
			RaisePropertyChanged(() => LoudSoundsMusicBars);
		}

		/// <summary>
		/// Only channel adjustments become bars; other position adjustments are skipped, so bar
		/// order follows channel order within the multi-adjustment.
		/// </summary>
		private static void CreateMusicBar(ObservableCollection<MusicBarViewModel> musicBarCollection, IPositionAdjustment adj)
		{
			var channelAdjustment = adj as IChannelAdjustment;
			if (channelAdjustment != null)
				musicBarCollection.Add(new MusicBarViewModel(channelAdjustment));
		}

		#region Public Properties

		public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; private set; }

		public MusicBarViewModel LoudSoundsQuickFitMusicBar { get; private set; }

		public ObservableCollection<MusicBarViewModel> SoftSoundsQuickFitMusicBars { get; private set; }

		public ObservableCollection<MusicBarViewModel> LoudSoundsMusicBars { get; private set; }

		public ObservableCollection<MusicBarViewModel> SoftSoundsMusicBars { get; private set; }

		[Import]
		public Side Side { get; set; }

		public FittingInstrument FittingInstrument
		{
			get { return GetInstrument(Side); }
		}

		/// <summary>
		/// Fires with source Graph, which this class's own selection handlers ignore, so it does
		/// not change these bars' Selected flags directly.
		/// </summary>
		public void ClearAllSelections()
		{
			MusicCuesMediator.Instance.FireSelectedIndexesChanged(MusicSelectionChangedSource.Graph);
		}

		/// <summary>
		/// Bind this viewmodel to the <see cref="MusicCuesMediator"/>.  This encompasses setting up any event handlers
		/// that the mediator will fire and responding to those events.
		/// </summary>
		/// <remarks>From a design perspective, the mediator is binding to this viewmodel.  However, this read more like "bind this
		/// viewmodel to the mediator".</remarks>
		public void BindToMusicCuesMediator()
		{
			if (!FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicCues))
				return;

			// Detaching first keeps repeated activation from subscribing the same handlers twice.
			UnbindFromMusicCuesMediator();
			// Handlers go on the singleton MusicCuesMediator.Instance, but only when the graph
			// view model has a mediator, since every handler reads its index arrays from
			// FittingGraphViewModel.MusicCuesMediator.
			if (this.FittingGraphViewModel != null &&
				this.FittingGraphViewModel.MusicCuesMediator != null)
			{
				MusicCuesMediator.Instance.HoveredSoftIndexesChanged += MusicCuesMediator_HoveredSoftIndexesChanged;
				MusicCuesMediator.Instance.SelectedSoftIndexesChanged += MusicCuesMediator_SelectedSoftIndexesChanged;

				MusicCuesMediator.Instance.HoveredLoudIndexesChanged += MusicCuesMediator_HoveredLoudIndexesChanged;
				MusicCuesMediator.Instance.SelectedLoudIndexesChanged += MusicCuesMediator_SelectedLoudIndexesChanged;

				MusicCuesMediator.Instance.SelectionCleared += MusicCuesMediator_SelectionCleared;
			}
		}

		/// <summary>
		/// Unbind this viewmodel from the <see cref="MusicCuesMediator"/>.  This encompasses tearing down any event handlers
		/// that the mediator will fire.
		/// </summary>
		public void UnbindFromMusicCuesMediator()
		{
			// Uses the same support and mediator checks as binding, so handlers are removed under
			// the conditions they were added; removing a handler that was never added leaves the
			// event unchanged.
			if (!FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicCues))
				return;

			if (this.FittingGraphViewModel != null &&
				this.FittingGraphViewModel.MusicCuesMediator != null)
			{
				MusicCuesMediator.Instance.HoveredSoftIndexesChanged -= MusicCuesMediator_HoveredSoftIndexesChanged;
				MusicCuesMediator.Instance.SelectedSoftIndexesChanged -= MusicCuesMediator_SelectedSoftIndexesChanged;

				MusicCuesMediator.Instance.HoveredLoudIndexesChanged -= MusicCuesMediator_HoveredLoudIndexesChanged;
				MusicCuesMediator.Instance.SelectedLoudIndexesChanged -= MusicCuesMediator_SelectedLoudIndexesChanged;

				MusicCuesMediator.Instance.SelectionCleared -= MusicCuesMediator_SelectionCleared;
			}
		}

		private void MusicCuesMediator_SelectedSoftIndexesChanged(object sender, MusicSelectionChangedEventArgs e)
		{
			// Changes raised by the graph are skipped; bar i takes element i of the mediator's
			// array, which must be at least as long as the collection, and a null array deselects
			// every bar.
			if (e.Source == MusicSelectionChangedSource.Graph)
				return;
			if (SoftSoundsMusicBars == null)
				return;
			for (int i = 0; i < SoftSoundsMusicBars.Count; i++)
				SoftSoundsMusicBars[i].Selected = FittingGraphViewModel.MusicCuesMediator.SelectedSoftIndexes != null &&
												  FittingGraphViewModel.MusicCuesMediator.SelectedSoftIndexes[i];
		}

		private void MusicCuesMediator_SelectedLoudIndexesChanged(object sender, MusicSelectionChangedEventArgs e)
		{
			if (e.Source == MusicSelectionChangedSource.Graph)
				return;
			if (LoudSoundsMusicBars == null)
				return;
			for (int i = 0; i < LoudSoundsMusicBars.Count; i++)
				LoudSoundsMusicBars[i].Selected = FittingGraphViewModel.MusicCuesMediator.SelectedLoudIndexes != null &&
												  FittingGraphViewModel.MusicCuesMediator.SelectedLoudIndexes[i];
		}

		/// <summary>
		/// Hover changes apply whatever their source; a null array clears hover on every soft bar.
		/// </summary>
		private void MusicCuesMediator_HoveredSoftIndexesChanged(object sender, EventArgs e)
		{
			if (SoftSoundsMusicBars == null)
				return;
			for (int i = 0; i < SoftSoundsMusicBars.Count; i++)
				SoftSoundsMusicBars[i].Hovered = FittingGraphViewModel.MusicCuesMediator.HoveredSoftIndexes != null &&
												 FittingGraphViewModel.MusicCuesMediator.HoveredSoftIndexes[i];
		}

		private void MusicCuesMediator_HoveredLoudIndexesChanged(object sender, EventArgs e)
		{
			if (LoudSoundsMusicBars == null)
				return;
			for (int i = 0; i < LoudSoundsMusicBars.Count; i++)
				LoudSoundsMusicBars[i].Hovered = FittingGraphViewModel.MusicCuesMediator.HoveredLoudIndexes != null &&
												 FittingGraphViewModel.MusicCuesMediator.HoveredLoudIndexes[i];
		}

		/// <summary>
		/// Only the soft per-channel bars are deselected here.
		/// </summary>
		private void MusicCuesMediator_SelectionCleared(object sender, EventArgs e)
		{
			if (SoftSoundsMusicBars == null)
				return;
			for (int i = 0; i < SoftSoundsMusicBars.Count; ++i)
				SoftSoundsMusicBars[i].Selected = false;
		}

		#endregion
	}

	/// <summary>
	/// One music gain bar, built either from a multi-adjustment (QuickFit, averaged over its
	/// channels) or from a single channel adjustment (FineTuning), that re-announces Level when its
	/// memory changes.
	/// </summary>
	public class MusicBarViewModel : PropertyChangedViewModel, IDisposable
	{
		public enum MusicBarType
		{
			QuickFit,
			FineTuning
		}

		/// <summary>
		/// Bounds for each channel's gain deviation from its target before it is averaged or shown.
		/// </summary>
		private static readonly double _floor = -10;
		private static readonly double _ceiling = 10;

		private readonly IMultiAdjustment _multiAdjustment;
		private readonly IMusicChannelAdjustment _singleAdjustment;
		private readonly MusicBarType _musicBarType;

		private IAudiologyInstrument _audiologyInstrument;
		/// <summary>
		/// Memory this bar belongs to; model changes for other memories are ignored.
		/// </summary>
		private int _memoryIndex;
		private bool _selected;
		private bool _hovered;

		public MusicBarViewModel(IMultiAdjustment multiAdjustment, IAudiologyInstrument audiologyInstrument)
		{
			_musicBarType = MusicBarType.QuickFit;
			_multiAdjustment = multiAdjustment;
			_audiologyInstrument = audiologyInstrument;
			_audiologyInstrument.Model.ModelChanged += Model_ModelChanged;
			// Takes the memory index from the first channel only; the foreach casts each item, and
			// with no channels _memoryIndex stays 0.
			foreach (IMusicChannelAdjustment adj in _multiAdjustment.Adjustments)
			{
				_memoryIndex = adj.ParentChannel.ParentMemory.MemoryIndex;
				break;
			}
		}

		public MusicBarViewModel(IAdjustment singleAdjustment)
		{
			_musicBarType = MusicBarType.FineTuning;
			// The cast result is dereferenced on the next line, so the argument must implement
			// IMusicChannelAdjustment.
			_singleAdjustment = singleAdjustment as IMusicChannelAdjustment;
			_audiologyInstrument = _singleAdjustment.ParentChannel.ParentMemory.ParentInstrument;
			_audiologyInstrument.Model.ModelChanged += Model_ModelChanged;
			_memoryIndex = _singleAdjustment.ParentChannel.ParentMemory.MemoryIndex;
		}

		private void Model_ModelChanged(object sender, Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs e)
		{
			// Only Level is re-raised; the frequency properties are not refreshed by model
			// changes.
			if (e.MemoryIndexAffected == _memoryIndex)
			{
				RaisePropertyChanged(() => Level);
			}
		}

		public double LowFrequency
		{
			get
			{
				if (_musicBarType == MusicBarType.QuickFit)
				{
					// Minimum low frequency over all channels; with no channels the result is
					// double.MaxValue.
					double lowFreq = double.MaxValue;
					foreach (IMusicChannelAdjustment adj in _multiAdjustment.Adjustments)
						if (adj.ParentChannel.LowFrequency < lowFreq)
							lowFreq = adj.ParentChannel.LowFrequency;
					return lowFreq;
				}
				return _singleAdjustment.ParentChannel.LowFrequency;
			}
		}

		public double FrequencyRange 
		{ 
			get
			{
				if (_musicBarType == MusicBarType.QuickFit)
				{
					// Spans from the lowest low edge to the highest high edge, e.g. channels
					// 250–500 and 500–1000 give 1000 − 250 = 750.
					double lowFreq = double.MaxValue;
					double highFreq = double.MinValue;
					foreach (IMusicChannelAdjustment adj in _multiAdjustment.Adjustments)
					{
						if (adj.ParentChannel.HighFrequency > highFreq)
							highFreq = adj.ParentChannel.HighFrequency;
						if (adj.ParentChannel.LowFrequency < lowFreq)
							lowFreq = adj.ParentChannel.LowFrequency;
					}
					return highFreq - lowFreq;
				}
				return _singleAdjustment.ParentChannel.HighFrequency - _singleAdjustment.ParentChannel.LowFrequency;
			}
		}

		public double Level
		{
			get
			{
				// Mean of the clamped per-channel deviations: deviations 4, −14 and 12 clamp to 4,
				// −10 and 10, giving 4 / 3 ≈ 1.33; channels that are not music-channel adjustments
				// are skipped, and none at all yields 0.
				if (_multiAdjustment != null)
				{
                    double accumulator = 0;
                    double total = 0;
                    foreach (var positionAdjustment in _multiAdjustment.Adjustments)
                    {
                        var musicChannelAdjustment = positionAdjustment as IMusicChannelAdjustment;
                        if (musicChannelAdjustment != null)
                        {
                            total++;
                            accumulator += EnforceMinMaxRules(musicChannelAdjustment.AverageGain - musicChannelAdjustment.GainTarget);
                        }
                    }
                    if (total == 0) return 0;
                    var result = accumulator / total;
                    return result;
                }
		        // A single-channel bar shows its own clamped deviation.
		        return EnforceMinMaxRules(_singleAdjustment.AverageGain - _singleAdjustment.GainTarget);
			}
		}

		public bool Selected
		{
			get { return _selected; }
			// The change is raised on every set, even when the value is unchanged.
			set
			{
				_selected = value;
				RaisePropertyChanged(() => Selected);
			}
		}

		public bool Hovered
		{
			get { return _hovered; }
			set
			{
				_hovered = value;
				RaisePropertyChanged(() => Hovered);
			}
		}

		private static double EnforceMinMaxRules(double value)
		{
			if (value < _floor)
				return _floor;
			if (value > _ceiling)
				return _ceiling;
			return value;
		}

		/// <summary>
		/// Detaches from the instrument model so the model's event no longer references this bar
		/// through its handler.
		/// </summary>
		public void Dispose()
		{
			if (_audiologyInstrument != null)
				_audiologyInstrument.Model.ModelChanged -= Model_ModelChanged;
		}
	}
}

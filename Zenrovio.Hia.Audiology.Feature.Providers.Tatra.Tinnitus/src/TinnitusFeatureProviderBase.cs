using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.Diagnostics;
using Zenrovio.Hia.Audiology.Feature.EventBus;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Model;
using Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces;
using System.Collections.Generic;
using System;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.TaperLookup;
using System.Linq;
using Corrections = Zenrovio.Hia.Audiology.Corrections;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus
{
	/// <summary>
	/// Provides tinnitus functions.  
	/// </summary>
	public abstract class TinnitusFeatureProviderBase<I> : IInstrumentTinnitusProvider, ITinnitusBandReserveOutputFunctions where I : TatraInstrument
	{
		private readonly TinnitusEnabledAdjustmentTaperLookup<I> _enabledAdjustmentTaperLookup;
		private readonly TinnitusMuteMicEnabledAdjustmentTaperLookup<I> _muteMicEnabledAdjustmentTaperLookup;
		private readonly TinnitusModulationRateAdjustmentTaperLookup<I> _modulationRateTaperLookup;
		private readonly TinnitusBandAdjustmentTaperLookup<I> _bandTaperLookup;
		private readonly TinnitusStimulusShapeAdjustmentTaperLookup<I> _stimulusShapeAdjustmentTaperLookup;
		private readonly IFeatureEventBusBroadcaster<TinnitusMuteMicEnabledStateChanged> _muteMicEnabledStateChangeBroadcaster;
		private readonly IFeatureEventBusBroadcaster<TinnitusStateChange> _tinnitusStateChangeBroadcaster;
		private readonly IFeatureEventBusBroadcaster<FluctuationStateChange> _fluctuationStateChangeBroadcaster;
		private readonly IFeatureEventBusBroadcaster<TinnitusStimulusShapeStateChange> _stimulusShapeChangeBroadcaster;
		private readonly IDictionary<int, TinnitusProviderMemoryHelper<I>> _backingTinnitusMemories;
		private List<int> _currentRoundedVentCompensationBandOffsets;

		// the minimum amount that we can reasonably push down bands to accommodate a given amount of reserve output
		public int AvailableBandReserveGain { get; private set; }

		// the maximum amount of reserve gain that we can reasonably pull out of the bands
		public int MaxReserveGain { get; private set; }

		private const int dBPerAdjPosition = 1;

		/// <summary>
		/// base tinnitus feature provider.
		/// </summary>
		/// <param name="instrument">current instrument reference.</param>
		/// <param name="muteMicEnabledStateChangeBroadcaster">broadcaster to use for the mute mic enabled changed.</param>
		/// <param name="tinnitusStateChangeBroadcaster">broadcaster to use for the tinnitus stimulus state change.</param>
		/// <param name="fluctuationStateChangeBroadcaster">broadcaster to use for the fluctuation state change.</param>
		/// <param name="stimulusShapeChangeBroadcaster">broadcaster to use for the tinnitus stimulus shape state changed.</param>
		protected TinnitusFeatureProviderBase(I instrument, IFeatureEventBusBroadcaster<TinnitusMuteMicEnabledStateChanged> muteMicEnabledStateChangeBroadcaster, IFeatureEventBusBroadcaster<TinnitusStateChange> tinnitusStateChangeBroadcaster, IFeatureEventBusBroadcaster<FluctuationStateChange> fluctuationStateChangeBroadcaster, IFeatureEventBusBroadcaster<TinnitusStimulusShapeStateChange> stimulusShapeChangeBroadcaster)
		{
			Instrument = instrument;

			_enabledAdjustmentTaperLookup = new TinnitusEnabledAdjustmentTaperLookup<I>(Instrument);

			if (IsTinnitusMicMuteSupported)
			{
				_muteMicEnabledAdjustmentTaperLookup = new TinnitusMuteMicEnabledAdjustmentTaperLookup<I>(Instrument);
			}

			if (instrument.Has(AudiologyFeature.AudiogramShapedTinnitusStimulus))
			{
				_stimulusShapeAdjustmentTaperLookup = new TinnitusStimulusShapeAdjustmentTaperLookup<I>(Instrument);
			}

			_modulationRateTaperLookup = new TinnitusModulationRateAdjustmentTaperLookup<I>(Instrument);
			_bandTaperLookup = new TinnitusBandAdjustmentTaperLookup<I>(Instrument);
			_muteMicEnabledStateChangeBroadcaster = muteMicEnabledStateChangeBroadcaster;
			_tinnitusStateChangeBroadcaster = tinnitusStateChangeBroadcaster;
			_fluctuationStateChangeBroadcaster = fluctuationStateChangeBroadcaster;
			_stimulusShapeChangeBroadcaster = stimulusShapeChangeBroadcaster;
			_backingTinnitusMemories = new Dictionary<int, TinnitusProviderMemoryHelper<I>>();

			// The adapter is created on first use, and its ModelChangedEvent is subscribed exactly
			// once at that point.
			_lazyModelAdapter = new Lazy<TinnitusModelEngineeringInstrumentAdapter>(() =>
			{
				var modelAdapter = CreateTinnitusModelEngineeringInstrumentAdapter(Instrument, Instrument.Model.FrequencySetProvider);
				modelAdapter.ModelChangedEvent += _modelAdapter_ModelChangedEvent;
				return modelAdapter;
			});

			TinnitusStateChangeBroadcaster = tinnitusStateChangeBroadcaster;
			Instrument.Model.AcousticPlumbingItemChanged += ModelOnAcousticPlumbingItemChanged;
			Instrument.Model.AcousticOptionWithVentItemChanged += Model_AcousticOptionWithVentItemChanged;
		}

		private void Model_AcousticOptionWithVentItemChanged(object sender, EventArgs e)
		{
			ApplyVentCompensationForMemoriesWithAudiogramShapedStimulus();
		}

		private void InitializeTinnitusMemories()
		{
			var backupBandMaxValues = TinnitusProviderMemoryHelper<I>.GetTinnitusBandMaxValues(Instrument);

			foreach (var memory in Instrument.GetAllMemories())
			{
				if (!_backingTinnitusMemories.ContainsKey(memory.MemoryIndex))
				{
					var helper = new TinnitusProviderMemoryHelper<I>(Instrument, 
						_muteMicEnabledAdjustmentTaperLookup, 
						_enabledAdjustmentTaperLookup, 
						_modulationRateTaperLookup, 
						_stimulusShapeAdjustmentTaperLookup, 
						_bandTaperLookup, 
						memory, 
						_muteMicEnabledStateChangeBroadcaster, 
						_tinnitusStateChangeBroadcaster, 
						_fluctuationStateChangeBroadcaster,
						_stimulusShapeChangeBroadcaster, 
						backupBandMaxValues, 
						OnFireTinnitusBandEnabledChanged);

					_backingTinnitusMemories.Add(memory.MemoryIndex, helper);
				}
			}
		}

		private void ModelOnAcousticPlumbingItemChanged(object sender, EventArgs eventArgs)
		{
			Dictionary<int, double[]> currentBandLevelsPerMemory = null;

			if (_tinnitusMemories != null)
			{
				// Only HockeyPuck shells capture band levels before the bands are updated. Vent
				// compensation then starts from those pre-change 2cc levels.
				if (Instrument.Definition.AudiologyInstrumentConfig.ShellCode.Equals(ShellCode.HockeyPuck))
				{
					currentBandLevelsPerMemory = new Dictionary<int, double[]>();

					var tinnitusFeature = Instrument.GetFeature<ITinnitusFeature>();

					foreach (var mem in _tinnitusMemories)
					{
						if (IsTinnitusStimulusShapeSupported)
						{
							currentBandLevelsPerMemory[mem.Key] = Enumerable.Range(0, tinnitusFeature.BandCount).Select(bandIndex => tinnitusFeature.GetBandController(mem.Key, bandIndex).StimulusLevelAs2cc).ToArray();
						}
						mem.Value.UpdateTinnitusBandsForMemory();
					}
				}
			}
			// The plumbing offsets are updated before vent compensation, so the new offsets use
			// the new plumbing.
			_modelAdapter?.UpdateAcousticPlumbingItemOffsets();

			ApplyVentCompensationForMemoriesWithAudiogramShapedStimulus(currentBandLevelsPerMemory);
		}

		private void ApplyVentCompensationForMemoriesWithAudiogramShapedStimulus(Dictionary<int, double[]> currentBandLevelsPerMemory = null)
		{
			if (IsTinnitusStimulusShapeSupported)
			{
				foreach (var tinnitusMemory in _tinnitusMemories)
				{
					int memoryIndex = tinnitusMemory.Key;

					// Only audiogram-shaped memories are compensated. Flat and custom shapes keep
					// their levels when the vent changes.
					if (GetSelectedStimulusShapeOption(memoryIndex).Position == (int)TinnitusStimulusShape.AudiogramShaped)
					{
						SetBandLevelsWithVentCompensation(memoryIndex, currentBandLevelsPerMemory);
					}
				}
			}
		}

		protected virtual TinnitusModelEngineeringInstrumentAdapter CreateTinnitusModelEngineeringInstrumentAdapter(I instrument, IFrequencySetProvider frequencySetProvider)
		{
			return new TinnitusModelEngineeringInstrumentAdapter(instrument, frequencySetProvider);
		}

		private void OnFireTinnitusBandEnabledChanged(TinnitusBandEventArgs bandArgs)
		{
			TinnitusBandEnabledChanged?.Invoke(this, bandArgs);
		}

		/// <summary>
		/// This method will sync tinnitus adjustment postions based on whether adjustment was modified.
		/// </summary>
		/// <param name="memoryIndex">current memory.</param>
		/// <param name="isTrusted">is the source a trusted source.</param>
		public void SyncMemoryAdjustments(int memoryIndex, bool isTrusted)
		{
			_tinnitusMemories[memoryIndex].SyncMemoryAdjustments(isTrusted);
		}

		/// <summary>
		/// Synchronize paired instrument's tinnitus bands.
		/// </summary>
		/// <param name="memoryIndex">Index into array memories</param>
		public void SyncMemories(int memoryIndex)
		{
			var otherInstrumentProvider = Instrument.ExternalServices.GetService<IOtherInstrumentProvider>();
			if (otherInstrumentProvider == null)
			{
				return;
			}
			var otherInstrument = otherInstrumentProvider.GetOtherInstrument(Instrument);

			//Tinnitus master
			int masterLocation = ((IPositionAdjustment)Instrument.Adjustments[AdjustmentNames.TinnitusLevelControlReserveOutput]).Position;
			int masterMapOffset = ((IPositionAdjustment)otherInstrument.Adjustments[AdjustmentNames.TinnitusLevelControlReserveOutput]).Position;

			// Equal reserve-output positions on both sides mean nothing is toggled.
			if (masterLocation == masterMapOffset)
			{
				return;
			}

			// The other instrument is toggled first, then this one.
			ToggleAllTinnitusBands(memoryIndex, otherInstrument);
			ToggleAllTinnitusBands(memoryIndex, Instrument);
		}

		public void RespondToInstrumentMatrixChange()
		{
			_modelAdapter?.UpdateModelForMatrixChange();
			foreach (var tinnitusMemory in _tinnitusMemories)
			{
				tinnitusMemory.Value.UpdateTinnitusBandsForMemory();
			}
		}

		/// <summary>
		/// Moves an adjustment up and down and then down and back up to force an adjustment change.
		/// </summary>
		/// <param name="memoryIndex">index into array of memories</param>
		/// <param name="audiologyInstrument">instrument which contains adjustment</param>
		private static void ToggleAllTinnitusBands(int memoryIndex, IAudiologyInstrument audiologyInstrument)
		{
			foreach (var adjustment in audiologyInstrument
				.GetMemory(memoryIndex)
				.Adjustments.Values
				.Where(possibleTinnitusAdjustment => possibleTinnitusAdjustment.Name.StartsWith("TinnitusBand", StringComparison.Ordinal))
				.Select(possibleTinnitusAdjustment => possibleTinnitusAdjustment as HIATinnitusBandAdjustment))
			{
				// toggling the position will ensure we go through the audiology instrument and ensure a notification is fired
				// other tinnitus bands are notified of their other tinnitus bands and do tinnitus band feature based resetting
				if (adjustment.IsMin)
				{
					// Incrementing and then decrementing from the minimum leaves the position
					// unchanged but still fires a set. The other branch does the same from above
					// the minimum.
					adjustment.Increment();

					// be sure to decrement back just in case, as we do not want a situation where we get the value back, but not the equivalent of a set call
					adjustment.Decrement();
				}
				else
				{
					adjustment.Decrement();

					// be sure to increment back just in case, as we do not want a situation where we get the value back, but not the equivalent of a set call
					adjustment.Increment();
				}
			}
		}

		private void _modelAdapter_ModelChangedEvent(object sender, EventArgs e)
		{
			OnTinnitusModelChanged();
		}

		private void OnTinnitusModelChanged()
		{
			ModelChangedEvent?.Invoke(this, new EventArgs());
		}

		public event EventHandler ModelChangedEvent;

		private IFeatureEventBusBroadcaster<TinnitusStateChange> TinnitusStateChangeBroadcaster { get; }

		private IDictionary<int, TinnitusProviderMemoryHelper<I>> _tinnitusMemories
		{
			get
			{
				// The helper set is rebuilt lazily whenever the memory count differs. Existing
				// entries are kept, and only missing indexes are added.
				if (_backingTinnitusMemories.Count != Instrument.GetAllMemories().Count())
				{
					InitializeTinnitusMemories();
				}
				return _backingTinnitusMemories;
			}
		}

		private readonly Lazy<TinnitusModelEngineeringInstrumentAdapter> _lazyModelAdapter;
		private TinnitusModelEngineeringInstrumentAdapter _modelAdapter => _lazyModelAdapter.Value;

		private I Instrument { get; }

		#region Tinnitus

		/// <summary>
		/// Sets tinnitus default back to a two state.
		/// </summary>
		/// <param name="memoryIndex">current memory index</param>
		public void SetTinnitusToDefaultSettings(int memoryIndex)
		{
		}

		/// <summary>
		/// Method to perform muting tinnitus stimulus level.
		/// </summary>
		public void MuteTinnitusStimulus()
		{
		}

		/// <summary>
		/// Method to perform muting tinnitus stimulus level.
		/// </summary>
		public void UnmuteTinnitusStimulus()
		{
		}

		/// <summary>
		/// Method to indicate whether tinnitus is muted.
		/// </summary>
		public bool IsTinnitusMuted
		{
			get { return false; }
		}

		#endregion Tinnitus

		#region TinnitusMuteMic

		/// <summary>
		/// Enables the tinnitus mute mic adjustment.
		/// </summary>
		/// <param name="memoryIndex">index into memory that adjustment is to be found</param>
		public void EnableTinnitusMuteMicAdjustment(int memoryIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusMuteMicEnabledAdjustment?.RawAdjustment.EnableFromFeatureProvider();
		}

		/// <summary>
		/// Disable the tinnitus mute mic adjustment.
		/// </summary>
		/// <param name="memoryIndex">index into memory that adjustment is to be found</param>
		public void DisableTinnitusMuteMicAdjustment(int memoryIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusMuteMicEnabledAdjustment?.RawAdjustment.DisableFromFeatureProvider();
		}

		/// <summary>
		/// To be called when the patient uses the tinnitus headphones or clips.
		/// </summary>
		/// <param name="memoryIndex">current memory</param>
		public void MuteTinnitusMic(int memoryIndex)
		{
			var tinnitusMuteMicAdjustment = _tinnitusMemories[memoryIndex].TinnitusMuteMicEnabledAdjustment?.RawAdjustment;
			if (tinnitusMuteMicAdjustment?.Enabled == true)
			{
				tinnitusMuteMicAdjustment.Position = 1;
			}
		}

		/// <summary>
		/// To be called when the patient stops using the tinnitus headphones or clips.
		/// </summary>
		/// <param name="memoryIndex">current memory</param>
		public void UnmuteTinnitusMic(int memoryIndex)
		{
			if (IsTinnitusMicMuted(memoryIndex))
			{
				var tinnitusMuteMicAdjustment = _tinnitusMemories[memoryIndex].TinnitusMuteMicEnabledAdjustment?.RawAdjustment;
				if (tinnitusMuteMicAdjustment?.Enabled == true)
				{
					tinnitusMuteMicAdjustment.Position = 0;
				}
				else
				{
					// A disabled adjustment is reset internally and then reconciled, because the
					// normal Position setter is used only when the adjustment is enabled.
					tinnitusMuteMicAdjustment?.SetPositionInternally(0);

					tinnitusMuteMicAdjustment?.ReconcileStateWithOtherAdjustments(false);
				}
			}
		}

		public bool IsTinnitusMicMuted(int memoryIndex)
		{
			var tinnitusMuteMicAdjustment = _tinnitusMemories[memoryIndex].TinnitusMuteMicEnabledAdjustment?.RawAdjustment;
			if (tinnitusMuteMicAdjustment == null)
			{
				return false;
			}
			return tinnitusMuteMicAdjustment.Position == 1;
		}

		/// <summary>
		/// Determines if instrument supports mic mute based on feature definition.
		/// </summary>
		public bool IsTinnitusMicMuteSupported => Instrument.IsTeslaOrNewer();

		/// <summary>
		/// Determines if instrument supports audiogram stimulus shape based on feature definition.
		/// </summary>
		public bool IsTinnitusStimulusShapeSupported => Instrument.Has(AudiologyFeature.AudiogramShapedTinnitusStimulus);

		#endregion TinnitusMuteMic

		#region TinnitusBand

		/// <summary>
		/// Returns the current value of the reserve output.
		/// </summary>
		public int GetCurrentReserveOutputLevel()
		{
			return (int)Instrument.Adjustments[AdjustmentNames.TinnitusLevelControlReserveOutput].Value;
		}

		/// <summary>
		/// Gets tinnitus stimulus response.
		/// </summary>
		/// <param name="memoryIndex">memory index for which we will obtain the response.</param>
		/// <returns>The audiology graph data type for tinnitus stimulus response graph.</returns>
		public CurveCalculation GetStimulusResponse(int memoryIndex)
		{
			return _modelAdapter.GetStimulusResponse(memoryIndex);
		}

		/// <summary>
		/// Sets the stimulus shape adjustment to enabled
		/// </summary>
		/// <param name="memoryIndex">memory to enable</param>
		public void EnableStimulusShapeAdjustment(int memoryIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusStimulusShapeAdjustment?.RawAdjustment?.EnableFromFeatureProvider();
		}

		/// <summary>
		/// Sets the stimulus shape adjustment to disabled
		/// </summary>
		/// <param name="memoryIndex">memory to disable</param>
		public void DisableStimulusShapeAdjustment(int memoryIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusStimulusShapeAdjustment?.RawAdjustment?.DisableFromFeatureProvider();
		}

		/// <summary>
		/// Indicates the state of a stimulus shape is enabled.
		/// </summary>
		/// <param name="memoryIndex">memory index for the tinnitus stimulus shape.</param>
		/// <returns>true if enabled false if not.</returns>
		public bool IsStimulusShapeEnabled(int memoryIndex)
		{
			return _tinnitusMemories[memoryIndex].TinnitusStimulusShapeAdjustment?.Enabled ?? false;
		}

		/// <summary>
		/// Gets an enumerable object of existing tinnitus stimulus shape options sorted by position.
		/// </summary>
		/// <returns>an enumerable of tinnitus stimulus shape options.</returns>
		public IEnumerable<AudiologyAdjustmentOption> GetStimulusShapeOptions(int memoryIndex)
		{
			if (_tinnitusMemories[memoryIndex].TinnitusStimulusShapeAdjustment == null)
			{
				yield break;
			}

			int count = 0;
			var tinnitusStimulusShapeAdjustment = _tinnitusMemories[memoryIndex].TinnitusStimulusShapeAdjustment;
			foreach (var perfString in tinnitusStimulusShapeAdjustment.PerformanceStringList)
			{
				yield return new AudiologyAdjustmentOption
				{
					DisplayString = perfString,
					Position = count,
					Enabled = tinnitusStimulusShapeAdjustment.RawAdjustment.Taper.EnabledStates[count],
					ToolTip = tinnitusStimulusShapeAdjustment.RawAdjustment.ToolTipList[count]
				};

				count++;
			}
		}

		/// <summary>
		/// Gets the existing tinnitus stimulus shape option that has been set.
		/// </summary>
		/// <param name="memoryIndex">memory index into the tinnitus stimulus shape.</param>
		/// <returns>the selected tinnitus stimulus shape option.</returns>
		public AudiologyAdjustmentOption GetSelectedStimulusShapeOption(int memoryIndex)
		{
			// This throws when the memory has no stimulus shape adjustment.
			int tinnitusStimulusShapePosition = _tinnitusMemories[memoryIndex].TinnitusStimulusShapeAdjustment.Position;
			string performanceString = _tinnitusMemories[memoryIndex].TinnitusStimulusShapeAdjustment.PerformanceStringList[tinnitusStimulusShapePosition];

			return new AudiologyAdjustmentOption
			{
				DisplayString = performanceString,
				Position = tinnitusStimulusShapePosition
			};
		}

		/// <summary>
		/// Sets the existing tinnitus stimulus shape option.
		/// </summary>
		/// <param name="memoryIndex">memory index for the stimulus shape adjustment.</param>
		/// <param name="option">the option to set as current.</param>
		public void SetSelectedStimulusShapeOption(int memoryIndex, AudiologyAdjustmentOption option)
		{
			_tinnitusMemories[memoryIndex].TinnitusStimulusShapeAdjustment.SetPositionWithLock(option.Position);
			_stimulusShapeChangeBroadcaster.SendFeatureEvent(new TinnitusStimulusShapeStateChange { MemoryIndex = memoryIndex });
		}

		/// <summary>
		/// Force UI update for stimulus shape adjustment.
		/// </summary>
		/// <param name="memoryIndex">memory index we need to update</param>
		public void UpdateStimulusShapeOptions(int memoryIndex)
		{
			// Inside the GetTaperAndPerformanceStringList we use GetSimulusResponse and this method in turn is causing problems
			// see WFF-7616 for details. Change this method while also making changes in Tablet.
			var adjustment = _tinnitusMemories[memoryIndex].TinnitusStimulusShapeAdjustment?.RawAdjustment;

			adjustment?.UpdateTaperAndPerformanceString(null);

			// The options are not enumerated here, so this call does no work.
			var options = GetStimulusShapeOptions(memoryIndex);
		}

		/// <summary>
		/// Enables the fluctuation adjustment.
		/// </summary>
		/// <param name="memoryIndex">index into memory that the adjustment is to be found.</param>
		public void EnableFluctuationAdjustment(int memoryIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusModulationRateAdjustment.RawAdjustment.EnableFromFeatureProvider();
		}

		/// <summary>
		/// Disables the fluctuation adjustment.
		/// </summary>
		/// <param name="memoryIndex">index into memory that the adjustment is to be found.</param>
		public void DisableFluctuationAdjustment(int memoryIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusModulationRateAdjustment.RawAdjustment.DisableFromFeatureProvider();
		}

		/// <summary>
		/// Indicates if fluctuation feature is enabled on the fitting software.
		/// </summary>
		/// <param name="memoryIndex">index into memory that the adjustment is to be found.</param>
		/// <returns>true if the adjustment is enabled false other wise.</returns>
		public bool IsFluctuationEnabled(int memoryIndex)
		{
			return _tinnitusMemories[memoryIndex].TinnitusModulationRateAdjustment.Enabled;
		}

		/// <summary>
		/// Gets a list of fluctuation adjustment options ordered by position.
		/// </summary>
		/// <param name="memoryIndex">index into memory that the adjustment is to be found.</param>
		/// <returns>enumerable list of fluctuation adjustment options.</returns>
		public IEnumerable<AudiologyAdjustmentOption> GetFluctuationOptions(int memoryIndex)
		{
			int count = 0;
			foreach (var perfString in _tinnitusMemories[memoryIndex].TinnitusModulationRateAdjustment.PerformanceStringList)
			{
				yield return new AudiologyAdjustmentOption
				{
					DisplayString = perfString,
					Position = count
				};

				count++;
			}
		}

		/// <summary>
		/// Gets the currently set fluctuation adjustment option.
		/// </summary>
		/// <param name="memoryIndex">index into memory that the adjustment is to be found.</param>
		/// <returns>The fluctuation option that is selected, where we could be in the off position this is position 0.</returns>
		public AudiologyAdjustmentOption GetSelectedFluctuationOption(int memoryIndex)
		{
			int selectedPosition = _tinnitusMemories[memoryIndex].TinnitusModulationRateAdjustment.Position;
			string performanceString = _tinnitusMemories[memoryIndex].TinnitusModulationRateAdjustment.PerformanceStringList[selectedPosition];

			return new AudiologyAdjustmentOption
			{
				DisplayString = performanceString,
				Position = selectedPosition
			};
		}

		/// <summary>
		/// Sets the fluctuation option.
		/// </summary>
		/// <param name="memoryIndex">index into memory that the adjustment is to be found.</param>
		/// <param name="option">options to be set.</param>
		public void SetSelectedFluctuationOption(int memoryIndex, AudiologyAdjustmentOption option)
		{
			_tinnitusMemories[memoryIndex].TinnitusModulationRateAdjustment.SetPositionWithLock(option.Position);
		}

		/// <summary>
		/// Turns off fluctuation
		/// </summary>
		public void TurnOffFluctuation(int memoryIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusModulationRateAdjustment.SetPositionWithLock(0);
		}

		/// <summary>
		/// This method would be returning the prescription for the reserve output we can use at this band level
		/// For a classic style stimulus we have some extra range at the higher outputs that we can return.
		/// </summary>
		public int GetTinnitusBandMinHeadroom()
		{
			int minHeadroom = Int32.MaxValue;

			foreach (var memory in Instrument.GetAllMemories().Where(m => IsMemoryValidForTinnitus(m)))
			{
				foreach (var tinnitusBandContainer in _tinnitusMemories[memory.MemoryIndex].TinnitusBands.Values)
				{
					var band = tinnitusBandContainer.TinnitusBand;
					var bandAdjustment = tinnitusBandContainer.TinnitusBandAdjustment;

					// Only bands from index 2 up, with a low edge below 4750 Hz, count toward
					// headroom. With no valid memories or bands, the result stays int.MaxValue.
					if (band.BandIndex >= 2 && band.LowFrequency < 4750 && minHeadroom > bandAdjustment.Position)
					{
						minHeadroom = bandAdjustment.Position;
					}
				}
			}

			return minHeadroom;
		}

		public IDictionary<int, int> GetTinnitusBandMinHeadroomPerMemory()
		{
			var minHeadroom = Int32.MaxValue;

			IDictionary<int, int> headRoomPerMemory = new Dictionary<int, int>();

			foreach (var memory in Instrument.GetAllMemories().Where(m => IsMemoryValidForTinnitus(m)))
			{
				// The minimum is reset for each memory, so values do not carry across memories.
				minHeadroom = Int32.MaxValue;

				foreach (var tinnitusBandContainer in _tinnitusMemories[memory.MemoryIndex].TinnitusBands.Values)
				{
					var band = tinnitusBandContainer.TinnitusBand;
					var bandAdjustment = tinnitusBandContainer.TinnitusBandAdjustment;

					if (band.BandIndex >= 2 && band.LowFrequency < 4750 && minHeadroom > bandAdjustment.Position)
					{
						minHeadroom = bandAdjustment.Position;
					}
				}

				headRoomPerMemory.Add(memory.MemoryIndex, minHeadroom);
			}

			return headRoomPerMemory;
		}

		/// <summary>
		/// This routine gets the max possible reserve and the active reserve.
		/// </summary>
		private void DetermineCurrentAvailableBandAndReserveGain()
		{
			int currentReserveOutput = GetCurrentReserveOutputLevel();
			AvailableBandReserveGain = GetTinnitusBandMinHeadroom();
			// MaxReserveGain is the available band headroom plus the reserve output already in
			// use.
			MaxReserveGain = AvailableBandReserveGain + currentReserveOutput;
		}

		/// <summary>
		/// Moves the tinnitus band positions of all valid memories to make room for the requested minimum reserve output.
		/// </summary>
		/// <param name="currentReserveOutput">Current Reserve Output</param>
		/// <param name="requestedMinReserveOutput">the value that the caller wants us to return to</param>
		public void AdjustBandsToAllowTinnitusReserveOutput(double currentReserveOutput, double requestedMinReserveOutput)
		{
			int levelDiff = (int)(currentReserveOutput - requestedMinReserveOutput);
			// This value is computed but not used below.
			int positionMultiplier = System.Convert.ToInt32(requestedMinReserveOutput) / dBPerAdjPosition;

			var recCurve = Instrument.Model.GetCurrentlyUsedRecdCurve;

			using (Instrument.BeginAdjustmentChangeTransaction())
			{
				foreach (var memory in Instrument.GetAllMemories().Where(m => IsMemoryValidForTinnitus(m)))
				{
					foreach (var tinnitusBandContainer in _tinnitusMemories[memory.MemoryIndex].TinnitusBands.Values)
					{
						double oldBandValue = GetStimulusLevel(memory.MemoryIndex, tinnitusBandContainer.TinnitusBand.BandIndex, recCurve);

						int oldPosition = tinnitusBandContainer.TinnitusBandAdjustment.Position;

						var adjustment = tinnitusBandContainer.TinnitusBandAdjustment;

						//check headroom.
						double currentStimulusLevel = adjustment.RawAdjustment.Taper[adjustment.Position];
						// When the band sits above the headroom line relative to taper[0], it is
						// moved to position 1 and then to 0 so that the change always fires.
						// Otherwise it is shifted down by the level difference.
						if ((currentStimulusLevel - currentReserveOutput) > (adjustment.RawAdjustment.Taper[0] - requestedMinReserveOutput))
						{
							PerformAdjustment(adjustment, dBPerAdjPosition);

							PerformAdjustment(adjustment, 0);
						}
						else
						{
							// Math.Abs keeps the position non-negative, but a negative sum would
							// be mirrored rather than clamped.
							var newValue = (int)(Math.Abs(levelDiff / dBPerAdjPosition + adjustment.RawAdjustment.Position));
							
							adjustment.RawAdjustment.SetPositionInternallyWithoutParameterChanges(newValue);
						}

						if (StimulusLevelChangedDueToReserveOutputPush != null)
						{
							StimulusLevelChangedDueToReserveOutputPush(this, new StimulusLevelDeltaEventArgs
							{
								MemoryIndex = memory.MemoryIndex,
								BandIndex = tinnitusBandContainer.TinnitusBand.BandIndex,
								ValueAfterChange = GetStimulusLevel(memory.MemoryIndex, tinnitusBandContainer.TinnitusBand.BandIndex, recCurve),
								ValueBeforeChange = oldBandValue,
								BandAdjustmentPositionBeforeChange = oldPosition,
								BandAdjustmentPositionAfterChange = adjustment.Position
							});
						}
					}
				}
			}
		}

		private bool IsMemoryValidForTinnitus(IMemory memory)
		{
			return memory.Enabled && !memory.MemoryEnvironment.IsTelephoneRelatedEnvironment();
		}

		/// <summary>
		/// This method is used to force an adjustment position change for situations
		/// where we know the value of the stimulus level directly, #4423
		/// </summary>
		/// <param name="adjustment">The adjustment to perform stimulus level change on.</param>
		/// <param name="position">The position to perform the adjustment to.</param>
		private void PerformAdjustment(LockedAdjustment<HIATinnitusBandAdjustment> adjustment, int position)
		{
			if (adjustment != null)
			{
				adjustment.SetPositionWithLock(position);
			}
		}

		public event EventHandler<StimulusLevelDeltaEventArgs> StimulusLevelChangedDueToReserveOutputPush;

		#endregion TinnitusBand

		#region Technical

		private int[] _tinnitusBandMaxLevels;

		private int[] TinnitusBandMaxLevels
		{
			get
			{
				// This is computed once and cached. Later reserve-output or model changes are not
				// reflected here.
				if (_tinnitusBandMaxLevels == null)
				{
					_tinnitusBandMaxLevels = GetTinnitusBandMaxValues(Instrument, _modelAdapter);
				}

				return _tinnitusBandMaxLevels;
			}
		}

		/// <summary>
		/// Get the maximum values of each noise band at the reference plane, less the reserve output.
		/// </summary>
		public static int[] GetTinnitusBandMaxValues(IAudiologyInstrument ai, TinnitusModelEngineeringInstrumentAdapter modelAdapter)
		{
			var tinnitusFeature = ai.GetFeature<ITinnitusFeature>();

			var bandValues = Enumerable.Range(0, tinnitusFeature.BandCount)
					.Select(index => ai.GetMemory(0).Adjustments["TinnitusBand" + index].Taper[0])
					.ToArray();

			var levelAsTargetDbSpl = new int[bandValues.Length];

			for (int x = 0; x < bandValues.Length; x++)
			{
				// The digital taper[0] of memory 0 is converted to acoustic dB and rounded, then
				// the reserve output is subtracted.
				levelAsTargetDbSpl[x] = (int)Math.Round(modelAdapter.DigitalToAcousticTranslation(bandValues[x], x), 0);
			}

			var tinnitusUserControlFeature = ai.GetFeature<ITinnitusUserControlFeature>();
			int reserveOutput = (int)tinnitusUserControlFeature.GetLevelController().LevelControlReserveOutputIndB;

			return levelAsTargetDbSpl
				.Select(x => x - reserveOutput)
				.ToArray();
		}

		#endregion Technical

		#region ITinnitusStimulusLevelFeatureProvider

		public void EnableStimulusLevelAdjustment(int _memoryIndex)
		{
		}

		public void DisableStimulusLevelAdjustment(int _memoryIndex)
		{
		}

		/// <summary>
		/// Gets the count of bands.
		/// </summary>
		public int BandCount => Instrument.Model.FrequencySetProvider.TinnitusBands.Count();

		/// <summary>
		/// Gets the number of channels in each frequency group.
		/// </summary>
		public virtual List<int> ChannelsPerGroup
		{
			get
			{
				// Band counts other than 4, 6, 8, 12 and 16 throw. Each list sums to the band
				// count, for example 4 + 2 + 2 = 8.
				switch (BandCount)
				{
					case 4: return new List<int> { 2, 2 };
					case 6: return new List<int> { 3, 3 };
					case 8: return new List<int> { 4, 2, 2 };
					case 12: return new List<int> { 4, 4, 4 };
					case 16: return new List<int> { 4, 4, 8 };
					default: throw new ArgumentException("The channel group is unknown for a band count of " + BandCount);
				}
			}
		}

		public int GetStimulusDisplayFrequency(int memoryIndex, int bandIndex)
		{
			return _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBand.DisplayFrequency;
		}

		public double GetStimulusHighFrequency(int memoryIndex, int bandIndex)
		{
			return _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBand.HighFrequency;
		}

		public double GetStimulusLowFrequency(int memoryIndex, int bandIndex)
		{
			return _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBand.LowFrequency;
		}

		public void IncrementStimulusLevel(int memoryIndex, int bandIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment.Increment();
		}

		public void DecrementStimulusLevel(int memoryIndex, int bandIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment.Decrement();
		}

		public bool IsStimulusLevelMax(int memoryIndex, int bandIndex)
		{
			return _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment.IsMax;
		}

		public bool IsStimulusLevelMin(int memoryIndex, int bandIndex)
		{
			return _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment.IsMin;
		}

		/// <summary>
		/// Gets the actual stimulus level of a band.
		/// </summary>
		public double GetStimulusLevel(int memoryIndex, int bandIndex, Curve recdCurve = null)
		{
			return _modelAdapter.GetActualStimulusLevel(memoryIndex, _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBand, recdCurve);
		}

		public double GetStimulusLevelFromAdjustment(int memoryIndex, int bandIndex, Curve recdCurve = null)
		{
			var tinAdjustment = _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment;

			var reserveOuputIndB = tinAdjustment.ParentMemory.ParentInstrument.Adjustments[AdjustmentNames.TinnitusLevelControlReserveOutput].Value;

			var stimulusLevelIndB = tinAdjustment.Taper[tinAdjustment.Position] - reserveOuputIndB;

			return _modelAdapter.GetActualStimulusLevelFromAdjustment(memoryIndex, _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBand, stimulusLevelIndB, recdCurve);
		}

		public double GetStimulusLevelAs2cc(int memoryIndex, int bandIndex)
		{
			return _modelAdapter.GetActualStimulusLevelAs2cc(memoryIndex, _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBand);
		}

		public double GetStimulusLevelAsDigitalValue(int memoryIndex, int bandIndex)
		{
			return _modelAdapter.GetStimulusLevelAsDigitalValue(memoryIndex, _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBand);
		}

		/// <summary>
		/// Gets the stimulus levels.
		/// </summary>
		public SortedList<int, double> GetStimulusLevels(int memoryIndex)
		{
			return _modelAdapter.GetStimulusLevels(memoryIndex);
		}

		public int GetStimulusLevelPosition(int memoryIndex, int bandIndex)
		{
			return _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment.Position;
		}

		public void SetStimulusLevelPosition(int memoryIndex, int bandIndex, int value)
		{
			_tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment.Position = value;
		}

		public double GetOverallNoiseLevel(int memoryIndex)
		{
			return _modelAdapter.GetOverallNoiseLevel(memoryIndex);
		}

		public void OffsetTinnitusLevelForSpecificBandInInstrument(int bandFrequency, double dBOffset, int memoryIndex, object instrumentToModify)
		{
			var targetBand = ((IAudiologyInstrument)instrumentToModify).GetMemory(memoryIndex).Adjustments.Values.Where(possibleTinnitusAdjustment => possibleTinnitusAdjustment.Name.StartsWith("TinnitusBand") && possibleTinnitusAdjustment.Enabled)
				.Select(possibleTinnitusAdjustment => possibleTinnitusAdjustment as HIATinnitusBandAdjustment)
				.Where(adjustment => adjustment.Band.DisplayFrequency == bandFrequency).FirstOrDefault();

			if (targetBand != null)
			{
				// The offset is negated and rounded, so a positive dB offset lowers the position.
				var currentPosition = dBOffset * -1;
				var newPosition = Convert.ToInt32(currentPosition) + targetBand.Position;
				targetBand.Position = newPosition;
			}
		}

		#endregion ITinnitusStimulusLevelFeatureProvider

		#region Stimulus Shape Related Methods

		public void SetDefaultBandLevels(int memoryIndex, TinnitusStimulusShape tinnitusStimulusShape, bool forceAdjustmentPositionRefresh = false, bool applyCorrectionToAudiogramShaped = true)
		{
			if (tinnitusStimulusShape == TinnitusStimulusShape.AudiogramShaped)
			{
				SetDefaultBandLevelsBasedOnAudiogram(memoryIndex, forceAdjustmentPositionRefresh, applyCorrectionToAudiogramShaped);
			}
			else if (tinnitusStimulusShape == TinnitusStimulusShape.Custom)
			{
				SetCustomBandLevels(memoryIndex, true);
			}
			else
			{
				SetFlatDefaultBandLevels(memoryIndex);
			}
		}

		private void SetCustomBandLevels(int memoryIndex, bool forceAdjustmentPositionRefresh)
		{
			int channelsPerGroupCount = ChannelsPerGroup.Count;
			var acceptableCustomMeasurements = GetFrequencyGroupsWithAcceptableCustomMeasurements();
			var bandIndexesPerGroup = GetBandIndexesPerGroup();

			var customLevels = GetMinimumMaskingLevels(true).ToArray();

			for (int freqGroupIndex = 0; freqGroupIndex < channelsPerGroupCount; freqGroupIndex++)
			{
				foreach (int bandIndex in bandIndexesPerGroup[freqGroupIndex])
				{
					if (acceptableCustomMeasurements.Contains(freqGroupIndex))
					{
						double bandLevelTargetdBSPL = customLevels[bandIndex];

						SetTinnitusBandToLevelTarget(memoryIndex, bandLevelTargetdBSPL, bandIndex, forceAdjustmentPositionRefresh);
					}
					else
					{
						SetNoiseBandToLowestPossibleLevel(memoryIndex, forceAdjustmentPositionRefresh, bandIndex);
					}
				}
			}
		}

		private void SetNoiseBandToLowestPossibleLevel(int memoryIndex, bool forceAdjustmentPositionRefresh, int bandIndex)
		{
			var bandAdjustment = _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment;
			if (forceAdjustmentPositionRefresh)
			{
				// The last taper position is treated as the lowest level. A refresh sets it
				// internally, without going through the normal Position setter.
				bandAdjustment.SetPositionInternally(bandAdjustment.Taper.Count - 1);
			}
			else
			{
				bandAdjustment.Position = bandAdjustment.Taper.Count - 1;
			}
		}

		public void MuteSelectedBandAdjustments(int memoryIndex, IEnumerable<int> selectedBandIndexes)
		{
			foreach (int selectedBandIndex in selectedBandIndexes)
			{
				SetNoiseBandToLowestPossibleLevel(memoryIndex, false, selectedBandIndex);
			}
		}

		public Dictionary<int, List<int>> GetBandIndexesPerGroup()
		{
			var channelsPerGroupCount = ChannelsPerGroup.Count;
			Dictionary<int, List<int>> bandIndexesPerGroup = new Dictionary<int, List<int>>(channelsPerGroupCount);
			int startChannelIndex = 0;

			for (int freqGroupIndex = 0; freqGroupIndex < channelsPerGroupCount; freqGroupIndex++)
			{
				int channelCount = ChannelsPerGroup[freqGroupIndex];
				bandIndexesPerGroup.Add(freqGroupIndex, Enumerable.Range(startChannelIndex, channelCount).ToList());
				// Groups take consecutive band indexes. Example: with 8 bands, 4/2/2 gives 0-3,
				// 4-5 and 6-7.
				startChannelIndex += channelCount;
			}

			return bandIndexesPerGroup;
		}

		private void SetFlatDefaultBandLevels(int memoryIndex)
		{
			var pureToneAverage = double.NaN;
			var compensatedUnaidedAudiogram = ((IFittingMdaV1)Instrument.FittingMDA).GetAudiogramCopy(true).GetATLCurve(Instrument.Side);
			var isValidAudiogram = Audiogram.HasPointsAt500_1k_2k_4k(compensatedUnaidedAudiogram);

			if (isValidAudiogram)
			{
				var relevantAudiogram = new Curve(compensatedUnaidedAudiogram.Count);
				relevantAudiogram.TransferValuesIn(compensatedUnaidedAudiogram.Keys.ToArray(), compensatedUnaidedAudiogram.Values.Select(point => point.Value).ToArray());

				var equivalentSplAudiogram = Corrections.ConvertHLToSPL(new Curve(Curve.SpectralConvert(relevantAudiogram, Corrections.RetsplData.Value.Keys.ToArray())));
				// The PTA is taken on the SPL-converted audiogram. A NaN result falls back to the
				// 25 percent default.
				pureToneAverage = new AudiogramCurve(equivalentSplAudiogram).CalculatePureToneAverage(3);

				if (double.IsNaN(pureToneAverage))
				{
					isValidAudiogram = false;
				}
			}

			if (isValidAudiogram)
			{
				SetStimulusLevelsForValidAudiogram(pureToneAverage, memoryIndex);
			}
			else
			{
				SetStimulusLevelsToTwentyFivePercentOfTheFullRange(memoryIndex);
			}
		}

		private void SetDefaultBandLevelsBasedOnAudiogram(int memoryIndex, bool forceAdjustmentPositionRefresh, bool applyCorrectionToAudiogramShaped)
		{
			var bandLevelTargetsdBSPL = GetLevelTargetdBSPLPerBand(memoryIndex, applyCorrectionToAudiogramShaped).ToArray();

			for (int bandIndex = 0; bandIndex < BandCount; bandIndex++)
			{
				SetTinnitusBandToLevelTarget(memoryIndex, bandLevelTargetsdBSPL[bandIndex], bandIndex, forceAdjustmentPositionRefresh);
			}
		}

		/// <summary>
		/// Get the level target (dB SPL) of each tinnitus band used to create the default audiogram shaped stimulus. 
		/// </summary>
		private IEnumerable<double> GetLevelTargetdBSPLPerBand(int memoryIndex, bool applyCorrectionToAudiogramShaped)
		{
			var tinnitusFeature = Instrument.GetFeature<ITinnitusFeature>();

			var noiseBandCenterFrequencies = GetNoiseBandCenterFrequencies(tinnitusFeature);

			var bandWidth = new double[tinnitusFeature.BandCount];
			for (int i = 0; i < tinnitusFeature.BandCount; i++)
			{
				var bandAdjustment = tinnitusFeature.GetBandController(memoryIndex, i);
				// The width is truncated to whole hertz before its log is taken. A zero-width band
				// would give a log of negative infinity.
				bandWidth[i] = (int)(bandAdjustment.StimulusHighFrequency - bandAdjustment.StimulusLowFrequency);
			}

			var interpolatedMappedTimesCurve = Curve.SpectralConvert(GetAudiogramCurveIndBHL(Instrument), noiseBandCenterFrequencies);

			// The ratio is clamped to the range 0 to 1. Thresholds at or above the equal-loudness
			// level add nothing, and thresholds at or below zero add the full target level.
			var difference = interpolatedMappedTimesCurve.Values.Select(x => (Constants.EQUAL_LOUDNESS_LEVEL_dBSPL - x) / Constants.EQUAL_LOUDNESS_LEVEL_dBSPL).Select(x => Math.Max(0, Math.Min(x, 1))).ToArray();
			var fixedLevelAt1k = new Curve(noiseBandCenterFrequencies, difference.Select(x => x * Constants.TARGET_TINNITUS_LEVEL_RELATIVE_TO_1KHZTONE_dBSPL).ToArray());
			// This is the ERB bandwidth in dB, 10*log10(24.7*(4.37*f/1000+1)). Example: at 1000 Hz
			// this is 24.7*5.37 = 132.6 Hz, or about 21.2 dB.
			var camBandwidthAtNoiseBandFrequenciesIndB = new Curve(noiseBandCenterFrequencies, noiseBandCenterFrequencies.Select(freq => 10 * Math.Log10(24.7 * (4.37 * freq / 1000 + 1))).ToArray());
			var noiseBandwidthIndB = new Curve(noiseBandCenterFrequencies, bandWidth.Select(x => 10 * Math.Log10(x)).ToArray());
			// Compensation applies only where the noise band is narrower than the ERB, because it
			// is clamped at zero. Wider bands get no correction.
			var bandwithCompensation = new Curve(noiseBandCenterFrequencies, camBandwidthAtNoiseBandFrequenciesIndB.Keys.Select(key => Math.Max(0, camBandwidthAtNoiseBandFrequenciesIndB[key] - noiseBandwidthIndB[key])).ToArray());

			var interpolatedHearingThresholds = Curve.SpectralConvert(Corrections.RetsplData.Value, noiseBandCenterFrequencies, ExtensionMethod.Linear);

			var audiogramShape = interpolatedMappedTimesCurve.AddCurve(interpolatedHearingThresholds).AddCurve(fixedLevelAt1k).SubtractCurve(bandwithCompensation);

			if (applyCorrectionToAudiogramShaped)
			{
				audiogramShape = audiogramShape.SubtractCurve(new Curve(noiseBandCenterFrequencies, Enumerable.Repeat<double>(6, noiseBandCenterFrequencies.Length).ToArray()));  //This -6 was inherited in Pecos code for M6
			}

			var intendedOffset = GetOffsetsForVentCompensation();

			// Vent offsets are subtracted per band and indexed by position, so intendedOffset must
			// have one entry per band.
			var finalBandLevels = audiogramShape.Values.Select((v, i) => v - intendedOffset[i]);
			SaveUpdatedVentOffsets(finalBandLevels, intendedOffset);

			return finalBandLevels;
		}

		private void SaveUpdatedVentOffsets(IEnumerable<double> finalBandLevels, List<int> intendedOffset)
		{
			// A band whose level stays within its maximum keeps the intended offset. A band over
			// its maximum records level + offset - max instead. Example: max 90, level 93, offset
			// 5 gives 93 + 5 - 90 = 8.
			var actualOffset = finalBandLevels.Select((bandLevel, index) =>
							bandLevel <= TinnitusBandMaxLevels[index]
							? intendedOffset[index]
							: bandLevel + intendedOffset[index] - TinnitusBandMaxLevels[index]);

			// This field is the "old offset" that the next vent compensation undoes, so it has to
			// be rewritten every time levels are computed.
			_currentRoundedVentCompensationBandOffsets = GetRelevantOffsetValues(finalBandLevels.Count(), actualOffset);
		}

		private static int[] GetNoiseBandCenterFrequencies(ITinnitusFeature tinnitusFeature)
		{
			var noiseBandCenterFrequencies = new int[tinnitusFeature.BandCount];
			for (int i = 0; i < tinnitusFeature.BandCount; i++)
			{
				var bandAdjustment = tinnitusFeature.GetBandController(0, i);
				noiseBandCenterFrequencies[i] = (int)((bandAdjustment.StimulusHighFrequency + bandAdjustment.StimulusLowFrequency) / 2);
			}

			return noiseBandCenterFrequencies;
		}

		private void SetBandLevelsWithVentCompensation(int memoryIndex, Dictionary<int, double[]> currentBandLevelsPerMemory = null)
		{
			double[] currentLevels;

			if (currentBandLevelsPerMemory == null || !currentBandLevelsPerMemory.TryGetValue(memoryIndex, out currentLevels))
			{
				currentLevels = GetCurrentStimulusLevels(memoryIndex);
			}

			var levelsWithVentCompensation = GetCurrentLevelsPlusVentCompensation(memoryIndex, currentLevels).ToArray();

			for (int bandIndex = 0; bandIndex < BandCount; bandIndex++)
			{
				SetTinnitusBandToLevelTarget(memoryIndex, levelsWithVentCompensation[bandIndex], bandIndex);
			}
		}

		private IEnumerable<double> GetCurrentLevelsPlusVentCompensation(int memoryIndex, double[] currentLevels)
		{
			var newOffset = GetOffsetsForVentCompensation();
			var oldOffset = _currentRoundedVentCompensationBandOffsets;

			// Each level is rounded to a whole dB, the previously applied offset is put back and
			// the new one taken off. Example: 71.4 dB with old offset 4 and new offset 7 gives 71
			// + 4 - 7 = 68.
			var finalLevels = currentLevels.Select((v, i) => Math.Round(v, 0) + oldOffset[i] - newOffset[i]);
			SaveUpdatedVentOffsets(finalLevels, newOffset);
			return finalLevels;
		}

		private double[] GetCurrentStimulusLevels(int memoryIndex)
		{
			var tinnitusFeature = Instrument.GetFeature<ITinnitusFeature>();
			var currentLevels = new double[tinnitusFeature.BandCount];
			for (int bandIndex = 0; bandIndex < tinnitusFeature.BandCount; bandIndex++)
			{
				var bandAdjustment = tinnitusFeature.GetBandController(memoryIndex, bandIndex);
				currentLevels[bandIndex] = bandAdjustment.StimulusLevelAs2cc;
			}

			return currentLevels;
		}

		private List<int> GetOffsetsForVentCompensation()
		{
			var tinnitusFeature = Instrument.GetFeature<ITinnitusFeature>();
			var noiseBandCenterFrequencies = GetNoiseBandCenterFrequencies(tinnitusFeature);
			var vent = new CurveData().GetVentOutCurve(Instrument.Model.GetAudiologyMetadata(), noiseBandCenterFrequencies);
			var intendedOffset = GetRelevantOffsetValues(noiseBandCenterFrequencies.Length, vent.Values);

			// The first call seeds the stored offsets with the intended ones. The first
			// compensation then adds and subtracts the same values and leaves levels unchanged.
			if (_currentRoundedVentCompensationBandOffsets == null)
			{
				_currentRoundedVentCompensationBandOffsets = intendedOffset;
			}

			return intendedOffset;
		}

		private static List<int> GetRelevantOffsetValues(int noiseBandCount, IEnumerable<double> ventOutValues)
		{
			// Only the first three bands carry a vent offset; the rest are zero. This needs at
			// least three bands, because a negative count makes Enumerable.Repeat throw.
			var additionalZeroValues = Enumerable.Repeat<double>(0, noiseBandCount - 3).ToList();
			return ventOutValues.Take(3).Concat(additionalZeroValues).Select(x => (int)Math.Round(x, 0)).ToList();
		}

		private static Curve GetAudiogramCurveIndBHL(IAudiologyInstrument ai)
		{
			var audiogram = ((IFittingMdaV1)ai.FittingMDA).GetAudiogramCopy(true).GetATLCurve(ai.Side);

			var mappedTimes = new Curve(audiogram.Count);
			mappedTimes.TransferValuesIn(audiogram.Keys.ToArray(), audiogram.Values.Select(point => point.Value).ToArray());

			return mappedTimes;
		}

		private void SetStimulusLevelsForValidAudiogram(double pureToneAverage, int memoryIndex)
		{
			// An open vent adds 20 dB and a closed one adds 10 dB. The 10*log10(BandCount) term
			// splits the total energy across the bands, so 8 bands take off about 9 dB.
			int openOffset = Instrument.Model.AcousticOptionWithVent.IsOpen ? 20 : 10;
			var bandBased = 10d * Math.Log10(BandCount);
			var bandLevelTargetdBSPL = pureToneAverage + openOffset - bandBased;
			for (int bandIndex = 0; bandIndex < BandCount; bandIndex++)
			{
				SetTinnitusBandToLevelTarget(memoryIndex, bandLevelTargetdBSPL, bandIndex);
			}
		}

		private void SetTinnitusBandToLevelTarget(int memoryIndex, double bandLevelTargetdBSPL, int bandIndex, bool forceAdjustmentPositionRefresh = false)
		{
			// Rounding happens before the digital translation, so a half-dB target such as 62.5
			// rounds to 63 and -0.5 rounds to -1.
			bandLevelTargetdBSPL = Math.Round(bandLevelTargetdBSPL, MidpointRounding.AwayFromZero);
			var stimulusLevelInDigitalUnits = _modelAdapter.AcousticToDigitalTranslation(bandLevelTargetdBSPL, bandIndex);

			var adjustment = _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment;
			var positionToSet = adjustment.Taper.FindNearestPositionForValue(stimulusLevelInDigitalUnits);

			// Each reserve-output position moves the band down by the current step size in taper
			// positions. Example: step 2 with reserve position 3 takes 6 positions off the nearest
			// position.
			var positionDelta = (int)Instrument.Adjustments[AdjustmentNames.TinnitusLevelControlStepSize].Taper[Instrument.Adjustments[AdjustmentNames.TinnitusLevelControlStepSize].Position];
			positionToSet -= Instrument.Adjustments[AdjustmentNames.TinnitusLevelControlReserveOutput].Position * positionDelta;

			if (forceAdjustmentPositionRefresh)
			{
				adjustment.SetPositionInternally(positionToSet);
			}
			else
			{
				adjustment.Position = positionToSet;
			}
		}

		private void SetStimulusLevelsToTwentyFivePercentOfTheFullRange(int memoryIndex)
		{
			for (int bandIndex = 0; bandIndex < BandCount; bandIndex++)
			{
				var adjustment = _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment;
				var stimMax = adjustment.Taper.Max();
				var stimMin = adjustment.Taper.Min();
				var stimRange = stimMax - stimMin;
				// This is a value a quarter of the way up from the taper's minimum value. Example:
				// a range of 0 to 80 gives 20, and the nearest position to that is used.
				var newBandPosition = stimMin + 0.25 * stimRange;
				int positionToSet = adjustment.Taper.FindNearestPositionForValue(newBandPosition);
				adjustment.Position = positionToSet;
			}
		}

		#endregion Stimulus Shape Related Methods

		#region IInstrumentTinnitusProvider

		public bool IsBandEnabled(int memoryIndex, int bandIndex)
		{
			return _tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment.Enabled;
		}

		public void EnableBandAdjustments(int memoryIndex)
		{
			//need to enable all of the tinnitus adjustments.
			for (var bandIndex = 0; bandIndex < BandCount; bandIndex++)
			{
				_tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment.EnableFromFeatureProvider();
			}
		}

		public void DisableBandAdjustments(int memoryIndex)
		{
			//need to disable all of the tinnitus adjustments.
			for (var bandIndex = 0; bandIndex < BandCount; bandIndex++)
			{
				_tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBandAdjustment.RawAdjustment.DisableFromFeatureProvider();
			}
		}

		/// <summary>
		/// Event broadcast when a band adjustment is modified for a memory.
		/// </summary>
		public event EventHandler<TinnitusBandEventArgs> TinnitusBandEnabledChanged;

		public IEnumerable<double> GetMinimumDetectionLevels(bool force2cc = false)
		{
			// use the first memory which should be the "parent" memory in the multi-memory world and the only memory in the other worlds
			var memoryIndex = 0;

			return _modelAdapter.GetMinimumDetectionLevels(_tinnitusMemories[memoryIndex].TinnitusBands.Select(x => x.Value.TinnitusBand), force2cc);
		}

		public void SetMinimumDetectionLevel(int bandIndex, double acousticLevelAs2cc)
		{
			_modelAdapter.SetMinimumDetectionLevel(bandIndex, acousticLevelAs2cc);
		}

		public void SetActualMinimumDetectionLevel(int bandIndex, double acousticLevel)
		{
			// use the first memory which should be the "parent" memory in the multi-memory world and the only memory in the other worlds
			var memoryIndex = 0;

			_modelAdapter.SetActualMinimumDetectionLevel(_tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBand, acousticLevel);
		}

		public void SetDefaultMinimumDetectionLevel(int bandIndex)
		{
			_modelAdapter.SetDefaultMinimumDetectionLevel(bandIndex);
		}

		public IEnumerable<double> GetMinimumMaskingLevels(bool force2cc = false)
		{
			// use the first memory which should be the "parent" memory in the multi-memory world and the only memory in the other worlds
			var memoryIndex = 0;

			return _modelAdapter.GetMinimumMaskingLevels(_tinnitusMemories[memoryIndex].TinnitusBands.Select(x => x.Value.TinnitusBand), force2cc);
		}

		public void SetMinimumMaskingLevel(int bandIndex, double acousticLevelAs2cc)
		{
			_modelAdapter.SetMinimumMaskingLevel(bandIndex, acousticLevelAs2cc);
		}

		public void SetActualMinimumMaskingLevel(int bandIndex, double acousticLevel)
		{
			// use the first memory which should be the "parent" memory in the multi-memory world and the only memory in the other worlds
			var memoryIndex = 0;

			_modelAdapter.SetActualMinimumMaskingLevel(_tinnitusMemories[memoryIndex].TinnitusBands[bandIndex].TinnitusBand, acousticLevel);
		}

		public void SetDefaultMinimumMaskingLevel(int bandIndex)
		{
			_modelAdapter.SetDefaultMinimumMaskingLevel(bandIndex);
		}

		/// <summary>
		/// Did the user successfully complete one of the tinnitus measurement wizards.
		/// </summary>
		public bool HasTinnitusWizardBeenRun => _modelAdapter.HasTinnitusWizardBeenRun(Enumerable.Range(0, BandCount));

		public bool CanSetCustomShapedStimulus
		{
			get
			{
				var acceptableMeasurements = GetFrequencyGroupsWithAcceptableCustomMeasurements();
				return acceptableMeasurements.Any();
			}
		}

		public IEnumerable<int> GetFrequencyGroupsWithAcceptableCustomMeasurements()
		{
			int channelPerGroupCount = ChannelsPerGroup.Count;
			var freqGroupsWithAnyMeasurements = new List<int>(channelPerGroupCount);
			var bandIndexesPerGroup = new Dictionary<int, List<int>>(channelPerGroupCount);
			int startChannelIndex = 0;

			//first pass - figure out which freq groups have any data and also keep track of band indexes per group for easier processing later in this function
			for (int freqGroupIndex = 0; freqGroupIndex < channelPerGroupCount; freqGroupIndex++)
			{
				int channelCount = ChannelsPerGroup[freqGroupIndex];
				bandIndexesPerGroup.Add(freqGroupIndex, Enumerable.Range(startChannelIndex, channelCount).ToList());
				startChannelIndex += channelCount;

				if (_modelAdapter.HasTinnitusWizardBeenRun(bandIndexesPerGroup[freqGroupIndex]))
				{
					// A group counts only if the wizard ran for it and no band in it is marked as
					// not tested.
					if (!_modelAdapter.GetCouldNotTestMaskingLevelPerBand(bandIndexesPerGroup[freqGroupIndex]).Any(x => x == true))
					{
						freqGroupsWithAnyMeasurements.Add(freqGroupIndex);
					}
				}
			}

			//return an empty collection if we got nothing from the first pass
			if (!freqGroupsWithAnyMeasurements.Any())
			{
				return Enumerable.Empty<int>();
			}

			var frequencyGroupLowestDetection = new List<double>(GetMinimumDetectionLevels());
			var frequencyGroupLowestMasking = new List<double>(GetMinimumMaskingLevels());

			//if this step turns quirky.. another option is compare the biggest noise band offset instead if the sum
			//but fyi - the along the lines of the min(det_1k, det_2k) was noisy in initial tests of 1.2 Simu data so I went with the sum
			var freqGroupOffsetFromDetectionToMasking = new Dictionary<int, double>();
			foreach (int freqGroupIndex in freqGroupsWithAnyMeasurements)
			{
				List<int> bandIndexes = bandIndexesPerGroup[freqGroupIndex];
				int bandCount = bandIndexesPerGroup[freqGroupIndex].Count;

				double minDetectionLevel = 0;
				double minMaskingLevel = 0;
				foreach (int bandIndex in bandIndexes)
				{
					minDetectionLevel += frequencyGroupLowestDetection[bandIndex];
					minMaskingLevel += frequencyGroupLowestMasking[bandIndex];
				}

				var avgMinDetection = minDetectionLevel / bandCount;
				var avgMinMasking = minMaskingLevel / bandCount;
				// A masking average below the detection average counts as an offset of 0.
				freqGroupOffsetFromDetectionToMasking[freqGroupIndex] = avgMinMasking < avgMinDetection ? 0 : avgMinMasking - avgMinDetection;
			}

			var tempMinOffset = freqGroupOffsetFromDetectionToMasking.Values.Min();
			// A group is kept if its offset is at most 20 dB and within 6 dB of the smallest group
			// offset.
			var maximumOffsetFromMinimumDifference = tempMinOffset + 6;

			return freqGroupOffsetFromDetectionToMasking
				.Where(x => x.Value <= 20 && x.Value <= maximumOffsetFromMinimumDifference)
				.Select(x => x.Key);
		}

		public IEnumerable<bool> GetCouldNotTestMaskingLevelPerBand()
		{
			//this uses the bands from the first memory only -- this is okay because this method is more of a getter for that particular memory only and its UI session
			var bandIndexes = _tinnitusMemories[0].TinnitusBands.Select(x => x.Value.TinnitusBand.BandIndex);
			return _modelAdapter.GetCouldNotTestMaskingLevelPerBand(bandIndexes);
		}

		public void SetCouldNotTestMaskingLevelForBand(int bandIndex)
		{
			_modelAdapter.SetCouldNotTestMaskingLevel(bandIndex);
		}

		public void ForceBandAdjustmentsToMinimumDetectionLevels(int memoryIndex)
		{
			var minimumDetectionLevels = GetMinimumDetectionLevels(true).ToArray();

			for (int bandIndex = 0; bandIndex < BandCount; bandIndex++)
			{
				SetTinnitusBandToLevelTarget(memoryIndex, minimumDetectionLevels[bandIndex], bandIndex, true);
			}
		}

		#endregion

		#region ITinnitusIndicatorFeatureProvider

		/// <summary>
		/// Called when a tinnitus stimulus enabled state changes. 
		/// </summary>
		public event EventHandler<HearingAidMemoryEventArgs> StimulusEnabledChanged;

		/// <summary>
		/// Disables tinnitus stimulus.
		/// </summary>
		public void DisableTinnitusStimulus(int memoryIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusEnabledAdjustment.SetPositionWithLock((int)OnOff.Off);
			OnFireStimulusEnabledChanged(memoryIndex);
		}

		private void OnFireStimulusEnabledChanged(int memoryIndex)
		{
			if (StimulusEnabledChanged != null)
			{
				var memEventArgs = new HearingAidMemoryEventArgs(memoryIndex);
				StimulusEnabledChanged(this, memEventArgs);
			}

			TinnitusStateChangeBroadcaster.SendFeatureEvent(new TinnitusStateChange { MemoryIndex = memoryIndex });
		}

		/// <summary>
		/// Enables tinnitus stimulus.
		/// </summary>
		/// <param name="memoryIndex">memory index to be changed</param>
		public void EnableTinnitusStimulus(int memoryIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusEnabledAdjustment.SetPositionWithLock((int)OnOff.On);
			OnFireStimulusEnabledChanged(memoryIndex);
		}

		/// <summary>
		/// Determines if any of the memories are such that the hearing aid is in the on state, meaning the
		/// stimulus status indicator should be displayed.
		/// </summary>
		public bool IsAnyMemorySetToTinnitus => _tinnitusMemories.Any(m => m.Value.IsTinnitusStimulusEnabled);

		public void UpdateTinnitusIndicators(bool isChangingInstrumentStimulusState)
		{
			CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForTinnitusIndicators(Instrument, isChangingInstrumentStimulusState);
		}

		/// <summary>
		/// Determines if tinnitus is enabled.
		/// </summary>
		/// <param name="memoryIndex">Tinnitus is enabled in memory indicated</param>
		public bool IsTinnitusStimulusEnabled(int memoryIndex)
		{
			return _tinnitusMemories[memoryIndex].IsTinnitusStimulusEnabled;
		}

		/// <summary>
		/// Determines if tinnitus is available in the memory slot.
		/// </summary>
		/// <param name="memoryIndex">memory slot</param>
		/// <returns>true if slot is available for tinnitus, false if not available.</returns>
		public bool IsTinnitusStimulusAvailable(int memoryIndex)
		{
			return _tinnitusMemories[memoryIndex].TinnitusEnabledAdjustment.Enabled;
		}

		/// <summary>
		/// Method to make a given slot available for tinnitus masking.
		/// </summary>
		public void MakeTinnitusStimulusAvailable(int memoryIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusEnabledAdjustment.RawAdjustment.EnableFromFeatureProvider();
			OnFireStimulusEnabledChanged(memoryIndex);
		}

		/// <summary>
		/// Method to make a given slot unavailable for tinnitus masking.
		/// </summary>
		public void MakeTinnitusStimulusUnavailable(int memoryIndex)
		{
			_tinnitusMemories[memoryIndex].TinnitusEnabledAdjustment.RawAdjustment.DisableFromFeatureProvider();
			OnFireStimulusEnabledChanged(memoryIndex);
		}

		#endregion ITinnitusIndicatorFeatureProvider
	}
}

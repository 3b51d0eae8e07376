/*
 * Builds the data-log recommendations of the Tatra families for each memory and defines the rule
 * types behind them. The overall-gain rules compare the logged volume-control position with the
 * fitted volume value and move the "OverallGain" multi-adjustment by half the difference, as long
 * as some band can still move. The wind-noise and machine-noise rules form chains: each step only
 * holds while its adjustment sits at the position the step before it moves to. Every type sets its
 * own priority as a fixed number plus the memory factor, and passes any other type to the base.
 */
using System;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog
{
	/// <summary>
	/// Builds the recommendation set of the Tatra families for each memory.
	/// </summary>
	public class TatraRecommendationsManager : RecommendationsManager
	{
		public TatraRecommendationsManager(IAudiologyInstrument audiologyInstrument, IDataLog dataLog)
			: base(audiologyInstrument, dataLog)
		{
		}

		public TatraRecommendationsManager(IAudiologyInstrument audiologyInstrument, IDataLog dataLog, MemoryType memoryType)
			: base(audiologyInstrument, dataLog, memoryType)
		{
		}

		/// <summary>
		/// Adds the rules for one memory in a fixed order: the two overall-gain rules, the
		/// disable-memory rule, then the four wind-noise steps and the four machine-noise steps.
		/// The disable-memory rule is kept both in disableMemoryRecommendations and in the general
		/// list.
		/// </summary>
		protected override void AddMemoryRecommendations(IAudiologyInstrument audiologyInstrument, int memoryIndex)
		{
			_recommendationsArray.Add(new TatraIncreaseOverallGainRecommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TatraDecreaseOverallGainRecommendation(audiologyInstrument, _dataLog, memoryIndex));
			DisableMemoryRecommendation disableMemoryRecommendation = new DisableMemoryRecommendation(audiologyInstrument, _dataLog, memoryIndex);
			disableMemoryRecommendations.Add(disableMemoryRecommendation);
			_recommendationsArray.Add(disableMemoryRecommendation);
			// The four wind-noise steps start at positions 0, 1, 2 and 3. Each step needs a
			// different current position, so at most one of them meets its position condition at a
			// time.
			_recommendationsArray.Add(new TatraWindNoiseActivationRecommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TatraWindNoiseToLevel2Recommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TatraWindNoiseToLevel3Recommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TatraWindNoiseToLevel4Recommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TatraMachineNoiseActivationRecommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TatraMachineNoiseToLevel2Recommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TatraMachineNoiseToLevel3Recommendation(audiologyInstrument, _dataLog, memoryIndex));
			_recommendationsArray.Add(new TatraMachineNoiseToLevel4Recommendation(audiologyInstrument, _dataLog, memoryIndex));
		}
	}

	/// <summary>
	/// Raises the overall gain of a memory when the wearer kept the volume control more than 2 dB
	/// above the fitted gain and some band can still go up.
	/// </summary>
	public class TatraIncreaseOverallGainRecommendation : IncreaseBandGainRecommendation
	{
		public TatraIncreaseOverallGainRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex)
		{
			// The shown memory number is one-based: memory index 0 is formatted as 1.
			_displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationTypeIncreaseOverallGainMemory), memoryIndex + 1);
		}

		public override void ApplyRecommendation()
		{
			if (_volumeControlAdjustment != null)
			{
				// The cast applies to the difference before the division, so both the fraction and
				// the odd remainder are dropped. For example, taper 7.5 and value 3 give (int)4.5
				// = 4, then 4 / 2 = 2 steps.
				int overallGain = (int)(_volumeControlAdjustment.Taper[_dataLogMemory.VolumeControlPosition] - _volumeControlAdjustment.Value) / 2;
				IMultiAdjustment multiAdjustment = AudiologyInstrument.Memories[MemoryIndex].MultiAdjustments["OverallGain"];
				// The data-log memory is flagged as applied before the gain is moved.
				_dataLogMemory.IncreaseGainRecommendationHasBeenApplied = true;
				// When the volume-control condition holds, the difference is above 2. The cast
				// then gives at least 2, so the increment is at least 1.
				multiAdjustment.Increment(overallGain);
				_undoText = multiAdjustment.UndoText;
			}
		}

		protected override bool VolumeControlConditionMet()
		{
			// The null check and the position-validity check come before the taper lookup, so an
			// invalid logged position is never used as an index. The comparison is strict: a taper
			// value exactly 2 dB above the fitted value does not qualify.
			return _volumeControlAdjustment != null && _dataLogMemory.IsVolumeControlPositionValid &&
				_volumeControlAdjustment.Taper[_dataLogMemory.VolumeControlPosition] > _volumeControlAdjustment.Value + 2;
		}

		protected override bool CanIncrementGain()
		{
			// A raise is allowed while any band is below its maximum. A memory with no matching
			// band adjustment gives false.
			return TatraBandGain.AnyBand(AudiologyInstrument, MemoryIndex, band => !band.IsMax);
		}

		protected override int GetPriority(object recommendationObject, Type type)
		{
			if (type == typeof(TatraIncreaseOverallGainRecommendation))
			{
				// 240 plus the memory factor; the decrease rule uses 245, so the two rules get
				// different priorities for the same memory.
				return 240 + GetMemoryFactor(recommendationObject, type);
			}
			return base.GetPriority(recommendationObject, type);
		}
	}

	/// <summary>
	/// Lowers the overall gain of a memory when the wearer kept the volume control more than 2 dB
	/// below the fitted gain and some band can still go down.
	/// </summary>
	public class TatraDecreaseOverallGainRecommendation : DecreaseBandGainRecommendation
	{
		public TatraDecreaseOverallGainRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex)
		{
			_displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationTypeDecreaseOverallGainMemory), memoryIndex + 1);
		}

		public override void ApplyRecommendation()
		{
			if (_volumeControlAdjustment != null)
			{
				// This mirrors the increase: the fitted value minus the taper value, truncated,
				// then halved. For example, value 6 and taper 1.5 give (int)4.5 = 4, then 2 steps
				// down.
				int overallGain = (int)(_volumeControlAdjustment.Value - _volumeControlAdjustment.Taper[_dataLogMemory.VolumeControlPosition]) / 2;
				IMultiAdjustment multiAdjustment = AudiologyInstrument.Memories[MemoryIndex].MultiAdjustments["OverallGain"];
				_dataLogMemory.DecreaseGainRecommendationHasBeenApplied = true;
				multiAdjustment.Decrement(overallGain);
				_undoText = multiAdjustment.UndoText;
			}
		}

		protected override bool VolumeControlConditionMet()
		{
			// Also strict: the taper value has to lie more than 2 dB below the fitted value.
			return _volumeControlAdjustment != null && _dataLogMemory.IsVolumeControlPositionValid &&
				_volumeControlAdjustment.Taper[_dataLogMemory.VolumeControlPosition] + 2 < _volumeControlAdjustment.Value;
		}

		protected override bool CanDecrementGain()
		{
			// A cut is allowed while any band is above its minimum.
			return TatraBandGain.AnyBand(AudiologyInstrument, MemoryIndex, band => !band.IsMin);
		}

		protected override int GetPriority(object recommendationObject, Type type)
		{
			if (type == typeof(TatraDecreaseOverallGainRecommendation))
			{
				return 245 + GetMemoryFactor(recommendationObject, type);
			}
			return base.GetPriority(recommendationObject, type);
		}
	}

	internal static class TatraBandGain
	{
		/// <summary>True when a "BandN" adjustment of the memory meets the test; false when it has none.</summary>
		internal static bool AnyBand(IAudiologyInstrument audiologyInstrument, int memoryIndex, Func<IUpDownAdjustment, bool> test)
		{
			IMemory memory = audiologyInstrument.Memories[memoryIndex];
			// Band adjustments are looked up by the names "Band0", "Band1" and so on, up to the
			// number of bands of the memory minus one.
			for (int channel = 0; channel < memory.Bands.Count; ++channel)
			{
				// A lookup that gives no IUpDownAdjustment is skipped rather than failing the
				// test.
				IUpDownAdjustment adjustment = memory.Adjustments["Band" + channel] as IUpDownAdjustment;
				if (adjustment != null && test(adjustment))
				{
					// The loop stops at the first band that passes the test.
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Steps the wind-noise gain reduction of a memory from one level to the next when the
	/// memory logged wind.
	/// </summary>
	public abstract class TatraWindNoiseRecommendation : EnvironmentDetectionMemoryRecommendation
	{
		/// <summary>
		/// The adjustment position this step starts from; the target position is one above it.
		/// </summary>
		private readonly int _fromPosition;

		protected TatraWindNoiseRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex, int fromPosition, AudiologyStringKeys displayKey)
			: base(audiologyInstrument, dataLog, memoryIndex)
		{
			_fromPosition = fromPosition;
			_newPositionForTheApply = fromPosition + 1;
			// The category combines the memory's own category with the DataLog and WindNoise
			// flags.
			_Category = RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.DataLog | RecommendationCategory.WindNoise;
			// The adjustment is looked up once, here, and then used by the position check and the
			// undo text.
			_adjustment = AudiologyInstrument.GetMemory(MemoryIndex).Adjustments["WindNoiseGainReduction"];
			_displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(displayKey), memoryIndex + 1);
			// When the memory has a wind-noise adjustment, the undo text comes from it; otherwise
			// a generic undone-recommendation text is used.
			_undoText = _adjustment != null ? ((IUpDownAdjustment)_adjustment).UndoText : AudiologyTranslator.GetString(AudiologyStringKeys.dataLogUndoneRecommendation);
		}

		protected override bool EnvPercentageConditionMet()
		{
			// The logged total wind-noise share has to exceed 0.01; a value of exactly 0.01 does
			// not qualify.
			return _dataLogMemory.EnvironmentPercentage[EnvironmentType.TotalWindNoise] > 0.01;
		}

		/// <summary>The rule holds while the adjustment sits at the level below its target and the taper reaches the target.</summary>
		protected override bool AdjPositionConditionMet()
		{
			// Taper.Count above the target means the target index exists. For example, the step
			// from 3 to 4 needs at least five taper entries, so a shorter taper ends the chain
			// early.
			return ((IPositionAdjustment)_adjustment).Position == _fromPosition && _adjustment.Taper.Count > _newPositionForTheApply;
		}
	}

	public class TatraWindNoiseActivationRecommendation : TatraWindNoiseRecommendation
	{
		public TatraWindNoiseActivationRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex, 0, AudiologyStringKeys.WindNoiseActivate)
		{
		}

		protected override int GetPriority(object recommendationObject, Type type)
		{
			// The wind-noise priorities rise with the level: 370, 375, 380 and 385.
			return type == typeof(TatraWindNoiseActivationRecommendation) ? 370 + GetMemoryFactor(recommendationObject, type) : base.GetPriority(recommendationObject, type);
		}
	}

	public class TatraWindNoiseToLevel2Recommendation : TatraWindNoiseRecommendation
	{
		public TatraWindNoiseToLevel2Recommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex, 1, AudiologyStringKeys.WindNoiseModerate)
		{
		}

		protected override int GetPriority(object recommendationObject, Type type)
		{
			return type == typeof(TatraWindNoiseToLevel2Recommendation) ? 375 + GetMemoryFactor(recommendationObject, type) : base.GetPriority(recommendationObject, type);
		}
	}

	public class TatraWindNoiseToLevel3Recommendation : TatraWindNoiseRecommendation
	{
		public TatraWindNoiseToLevel3Recommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex, 2, AudiologyStringKeys.WindNoiseIncrease)
		{
		}

		protected override int GetPriority(object recommendationObject, Type type)
		{
			return type == typeof(TatraWindNoiseToLevel3Recommendation) ? 380 + GetMemoryFactor(recommendationObject, type) : base.GetPriority(recommendationObject, type);
		}
	}

	public class TatraWindNoiseToLevel4Recommendation : TatraWindNoiseRecommendation
	{
		/// <summary>
		/// Start position 3; this shares its display text with the step from 2, so the two steps
		/// show the same text.
		/// </summary>
		public TatraWindNoiseToLevel4Recommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex, 3, AudiologyStringKeys.WindNoiseIncrease)
		{
		}

		protected override int GetPriority(object recommendationObject, Type type)
		{
			return type == typeof(TatraWindNoiseToLevel4Recommendation) ? 385 + GetMemoryFactor(recommendationObject, type) : base.GetPriority(recommendationObject, type);
		}
	}

	/// <summary>
	/// Steps the machine-noise gain reduction of a memory from one level to the next when the
	/// memory logged machine noise.
	/// </summary>
	public abstract class TatraMachineNoiseLevelRecommendation : MachineNoiseRecommendation
	{
		private readonly int _fromPosition;

		protected TatraMachineNoiseLevelRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex, int fromPosition, AudiologyStringKeys displayKey)
			: base(audiologyInstrument, dataLog, memoryIndex)
		{
			_fromPosition = fromPosition;
			_newPositionForTheApply = fromPosition + 1;
			// Only the start position, the target position and the display text are set here. The
			// adjustment that the position check reads has to be set by the base constructor.
			_displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(displayKey), memoryIndex + 1);
		}

		/// <summary>The rule holds while the adjustment sits at the level below its target and the taper reaches the target.</summary>
		protected override bool AdjPositionConditionMet()
		{
			// The same check as the wind-noise chain. For example, the activation step only holds
			// at position 0, with a taper of at least two entries.
			return ((IPositionAdjustment)_adjustment).Position == _fromPosition && _adjustment.Taper.Count > _newPositionForTheApply;
		}
	}

	public class TatraMachineNoiseActivationRecommendation : TatraMachineNoiseLevelRecommendation
	{
		public TatraMachineNoiseActivationRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex, 0, AudiologyStringKeys.AidFittingReportcbxMachineNoiseActivationMemory)
		{
		}

		protected override int GetPriority(object recommendationObject, Type type)
		{
			// The machine-noise priorities run 315, 320, 325 and 330, below all of the wind-noise
			// steps.
			return type == typeof(TatraMachineNoiseActivationRecommendation) ? 315 + GetMemoryFactor(recommendationObject, type) : base.GetPriority(recommendationObject, type);
		}
	}

	public class TatraMachineNoiseToLevel2Recommendation : TatraMachineNoiseLevelRecommendation
	{
		/// <summary>
		/// Steps 2, 3 and 4 share one display text and differ only in their start position and
		/// priority.
		/// </summary>
		public TatraMachineNoiseToLevel2Recommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex, 1, AudiologyStringKeys.AidFittingReportcbxMachineNoiseToMaxMemory)
		{
		}

		protected override int GetPriority(object recommendationObject, Type type)
		{
			return type == typeof(TatraMachineNoiseToLevel2Recommendation) ? 320 + GetMemoryFactor(recommendationObject, type) : base.GetPriority(recommendationObject, type);
		}
	}

	public class TatraMachineNoiseToLevel3Recommendation : TatraMachineNoiseLevelRecommendation
	{
		public TatraMachineNoiseToLevel3Recommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex, 2, AudiologyStringKeys.AidFittingReportcbxMachineNoiseToMaxMemory)
		{
		}

		protected override int GetPriority(object recommendationObject, Type type)
		{
			return type == typeof(TatraMachineNoiseToLevel3Recommendation) ? 325 + GetMemoryFactor(recommendationObject, type) : base.GetPriority(recommendationObject, type);
		}
	}

	public class TatraMachineNoiseToLevel4Recommendation : TatraMachineNoiseLevelRecommendation
	{
		public TatraMachineNoiseToLevel4Recommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex, 3, AudiologyStringKeys.AidFittingReportcbxMachineNoiseToMaxMemory)
		{
		}

		protected override int GetPriority(object recommendationObject, Type type)
		{
			return type == typeof(TatraMachineNoiseToLevel4Recommendation) ? 330 + GetMemoryFactor(recommendationObject, type) : base.GetPriority(recommendationObject, type);
		}
	}

	/// <summary>
	/// Switches on the quiet gain reduction of a memory that logged quiet, unless the wearer
	/// turned the volume up there.
	/// </summary>
	public class TatraQuietActivationRecommendation : QuietToMinActiveRecommendation
	{
		/// <summary>
		/// This rule takes an IDataLogV2, while the other rules here take an IDataLogV1.
		/// </summary>
		public TatraQuietActivationRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV2 dataLog, int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex)
		{
		}

		protected override bool EnvPercentageConditionMet()
		{
			// On top of the base environment condition, the rule is dropped when the average
			// volume control was raised in the quiet sound class.
			return base.EnvPercentageConditionMet() && !WasAverageVcIncreasedInThisSoundClass(EnvironmentType.Quiet);
		}

		protected override int GetPriority(object recommendationObject, Type type)
		{
			// 220 plus the memory factor, the lowest priority of the types defined here.
			return type == typeof(TatraQuietActivationRecommendation) ? 220 + GetMemoryFactor(recommendationObject, type) : base.GetPriority(recommendationObject, type);
		}
	}
}

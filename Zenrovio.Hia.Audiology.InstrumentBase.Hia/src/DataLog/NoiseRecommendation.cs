/*
 * Base for noise data-log recommendations on one memory. The constructor tags the memory's
 * category with DataLog and Noise and binds the NoiseOnlyGainReduction adjustment and its undo
 * text. The condition holds once any noise share has been logged.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
	#region NoiseRecommendation

	public abstract class NoiseRecommendation : EnvironmentDetectionMemoryRecommendation
	{
		public NoiseRecommendation(IAudiologyInstrument audiologyInstrument,
			IDataLogV1 dataLog,
			int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex)
		{
			_Category = RecommendationBase.RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.DataLog |
						RecommendationCategory.Noise;

			_adjustment = AudiologyInstrument.GetMemory(MemoryIndex).Adjustments["NoiseOnlyGainReduction"];
			_undoText = _adjustment != null ? ((IUpDownAdjustment)_adjustment).UndoText :
				AudiologyTranslator.GetString(AudiologyStringKeys.dataLogUndoneRecommendation);
		}

		/// <summary>
		/// Model-dependent statistical comparison.
		/// </summary>
		protected override bool EnvPercentageConditionMet()
		{
			// Any share above zero counts, so even a very small amount of logged noise meets the
			// condition.
			return _dataLogMemory.EnvironmentPercentage[EnvironmentType.Noise] > 0;
		}
	}

	#endregion
}

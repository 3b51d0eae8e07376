using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
	#region WindNoiseRecommendation

	/// <summary>
	/// Base of the data-log suggestions that change a memory's wind-noise gain reduction.
	/// </summary>
	public abstract class WindNoiseRecommendation : EnvironmentDetectionMemoryRecommendation
	{
		public WindNoiseRecommendation(IAudiologyInstrument audiologyInstrument,
			IDataLogV1 dataLog,
			int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex)
		{
			_Category = RecommendationBase.RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.DataLog |
						RecommendationCategory.WindNoise;

			// When the memory has no wind-noise adjustment, the generic undo text is used.
			_adjustment = AudiologyInstrument.GetMemory(MemoryIndex).Adjustments["WindNoiseGainReduction"];
			_undoText = _adjustment != null ? ((IUpDownAdjustment)_adjustment).UndoText :
				AudiologyTranslator.GetString(AudiologyStringKeys.dataLogUndoneRecommendation);
		}

		/// <summary>
		/// Any logged wind share above zero meets the condition.
		/// </summary>
		protected override bool EnvPercentageConditionMet()
		{
			return _dataLogMemory.EnvironmentPercentage[EnvironmentType.TotalWindNoise] > 0;
		}
	}

	#endregion
}

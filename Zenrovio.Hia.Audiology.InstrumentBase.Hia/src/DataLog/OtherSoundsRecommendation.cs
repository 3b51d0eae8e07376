using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
	#region OtherSoundsRecommendation

	/// <summary>
	/// Base of the data-log suggestions that change a memory's noise management ("other sounds",
	/// noise with speech).
	/// </summary>
	public abstract class OtherSoundsRecommendation : EnvironmentDetectionMemoryRecommendation
	{
		public OtherSoundsRecommendation(IAudiologyInstrument audiologyInstrument,
			IDataLogV1 dataLog,
			int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex)
		{
			_Category = RecommendationBase.RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.DataLog |
						RecommendationCategory.SpeechInNoise;

			// When the memory has no noise-management adjustment, the generic undo text is used.
			_adjustment = AudiologyInstrument.GetMemory(MemoryIndex).Adjustments["NoiseManagement"];
			_undoText = _adjustment != null ? ((IUpDownAdjustment)_adjustment).UndoText :
				AudiologyTranslator.GetString(AudiologyStringKeys.dataLogUndoneRecommendation);
		}

		/// <summary>
		/// Any logged noise-with-speech share above zero meets the condition.
		/// </summary>
		protected override bool EnvPercentageConditionMet()
		{
			return _dataLogMemory.EnvironmentPercentage[EnvironmentType.NoiseManagement] > 0;
		}
	}

	#endregion
}

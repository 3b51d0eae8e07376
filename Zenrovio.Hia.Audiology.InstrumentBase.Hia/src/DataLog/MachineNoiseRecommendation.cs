/*
 * Base for machine-noise data-log recommendations on one memory. The constructor tags the memory's
 * category with DataLog and MachineNoise, and adds MachineNoiseExtended when the definition
 * supports the extended range. It binds the memory's MachineNoiseGainReduction adjustment. The
 * condition holds once any machine noise share has been logged.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
	#region MachineNoiseRecommendation

	public abstract class MachineNoiseRecommendation : EnvironmentDetectionMemoryRecommendation
	{
		public MachineNoiseRecommendation(IAudiologyInstrument audiologyInstrument,
			IDataLogV1 dataLog,
			int memoryIndex)
			: base(audiologyInstrument, dataLog, memoryIndex)
		{
			_Category = RecommendationBase.RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.DataLog |
						RecommendationCategory.MachineNoise;

			if (audiologyInstrument != null && audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MachineNoiseExtendedRange))
				_Category |= RecommendationCategory.MachineNoiseExtended;

			_adjustment = AudiologyInstrument.GetMemory(MemoryIndex).Adjustments["MachineNoiseGainReduction"];
			// Undo text comes from the adjustment when it exists, otherwise from the generic
			// undone-recommendation text.
			_undoText = _adjustment != null ? ((IUpDownAdjustment)_adjustment).UndoText :
				AudiologyTranslator.GetString(AudiologyStringKeys.dataLogUndoneRecommendation);
		}

		/// <summary>
		/// Model-dependent statistical comparison.
		/// </summary>
		protected override bool EnvPercentageConditionMet()
		{
			return _dataLogMemory.EnvironmentPercentage[EnvironmentType.MachineNoise] > 0;
		}
	}

	#endregion
}

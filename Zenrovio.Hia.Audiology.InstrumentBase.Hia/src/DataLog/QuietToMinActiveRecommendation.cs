/*
 * Suggests switching quiet gain reduction on at its lowest active step. The constructor reads the
 * memory's adjustment and fixes the target position. The overrides require logged quiet time and
 * the setting to be off.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    /// <summary>
    /// Turns quiet gain reduction on (position 1) in a memory that logged quiet time while it was off.
    /// </summary>
    public class QuietToMinActiveRecommendation : EnvironmentDetectionMemoryRecommendation
    {
        public QuietToMinActiveRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            _Category = RecommendationBase.RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.DataLog;
            _adjustment = AudiologyInstrument.GetMemory(MemoryIndex).Adjustments["QuietGainReduction"];
            _undoText = _adjustment != null ? ((IUpDownAdjustment)_adjustment).UndoText :
                AudiologyTranslator.GetString(AudiologyStringKeys.dataLogUndoneRecommendation);
            // Position 1 is used because position 0 means off, as AdjPositionConditionMet treats
            // it.
            _newPositionForTheApply = 1;
        }

        protected override bool EnvPercentageConditionMet()
        {
            return _dataLogMemory.EnvironmentPercentage[EnvironmentType.Quiet] > 0;
        }

        protected override bool AdjPositionConditionMet()
        {
            // Only position 0 meets the condition, so a setting already at 1 or higher gets no
            // suggestion from this rule.
            return ((IPositionAdjustment)_adjustment).Position == 0;
        }
    }
}

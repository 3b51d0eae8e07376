/*
 * Suggests moving quiet gain reduction to its top step in a memory with logged quiet time. The
 * constructor sets the category, the adjustment, the undo text and the target position. The two
 * overrides test the logged quiet share and the current position.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    /// <summary>
    /// Moves an active quiet gain reduction to its last position in a memory that logged quiet time.
    /// </summary>
    public class QuietToMaxRecommendation : EnvironmentDetectionMemoryRecommendation
    {
        public QuietToMaxRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            _Category = RecommendationBase.RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.DataLog;
            _adjustment = AudiologyInstrument.GetMemory(MemoryIndex).Adjustments["QuietGainReduction"];
            _undoText = _adjustment != null ? ((IUpDownAdjustment)_adjustment).UndoText :
                AudiologyTranslator.GetString(AudiologyStringKeys.dataLogUndoneRecommendation);
            // Without a quiet gain reduction adjustment, the target position is 0.
            _newPositionForTheApply = _adjustment != null ? ((IPositionAdjustment)_adjustment).MaxPosition : 0;
        }

        protected override bool EnvPercentageConditionMet()
        {
            return _dataLogMemory.EnvironmentPercentage[EnvironmentType.Quiet] > 0;
        }

        protected override bool AdjPositionConditionMet()
        {
            int position = ((IPositionAdjustment)_adjustment).Position;
            // Only a setting that is on but below its top step qualifies. With MaxPosition 3,
            // positions 1 and 2 meet the condition; 0 (off) and 3 (already at top) do not.
            return position > 0 && position < ((IPositionAdjustment)_adjustment).MaxPosition;
        }
    }
}

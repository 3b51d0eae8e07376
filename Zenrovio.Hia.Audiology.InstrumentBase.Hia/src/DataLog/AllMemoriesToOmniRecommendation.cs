/*
 * Flags the case where baseline succeeded but self-diagnostics failed, the directional microphone
 * reads zero percent good and the omni one does not, and offers to move every enabled memory's
 * enabled Directionality adjustment to position 0. ReevaluateRecommendation only sets
 * ConditionMet. ApplyRecommendation does the write without rechecking the diagnostics or
 * ConditionMet, so the caller decides when to invoke it.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    using Zenrovio.Hia.Audiology.Instrument;

    public class AllMemoriesToOmniRecommendation : RecommendationBase
    {
        public AllMemoriesToOmniRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog)
            : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Baseline | RecommendationCategory.SelfCheck | RecommendationCategory.DataLog | RecommendationCategory.ProgrammingAdjustment | RecommendationCategory.Visit | RecommendationCategory.Hardware;
            _displayText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162121_15A7B68C_4DA9_4C5E_A8EB_EC30F0730B27);
        }

        public override void ReevaluateRecommendation()
        {
            var conditionMet = false;

            if (AudiologyInstrument.BaselineSucceededAndSelfDiagnosticFailed)
            {
                foreach (var memory in AudiologyInstrument.GetAllMemories())
                {
                    _directionalityAdj = memory.Adjustments["Directionality"];

                    // The result is OR-accumulated across memories, so a single memory not already
                    // at position 0 triggers it. The microphone terms are the same for every
                    // memory, so they only gate the result, and an empty memory list leaves it
                    // false.
                    conditionMet |= (_directionalityAdj != null
                        && _directionalityAdj.Enabled
                        && memory.Enabled
                        && ((IPositionAdjustment)_directionalityAdj).Position != 0
                        && AudiologyInstrument.SelfDiagnostics.DirMicPercentGood == 0
                        && AudiologyInstrument.SelfDiagnostics.OmniMicPercentGood != 0);
                }
            }

            ConditionMet = conditionMet;
        }

        private IAdjustment _directionalityAdj;

        public override void ApplyRecommendation()
        {
            foreach (var memory in AudiologyInstrument.GetAllMemories())
            {
                _directionalityAdj = memory.Adjustments["Directionality"];

                // Memories that are disabled, that lack a Directionality entry, or whose
                // adjustment is disabled are skipped, matching the reevaluation filter.
                if (_directionalityAdj != null && _directionalityAdj.Enabled && memory.Enabled)
                {
                    ((IPositionAdjustment)_directionalityAdj).Position = 0;
                }
            }
        }

        public override string UndoText => AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_161665_5E4E49A9_1C35_4C67_8728_F55A98060A1D);
    }
}

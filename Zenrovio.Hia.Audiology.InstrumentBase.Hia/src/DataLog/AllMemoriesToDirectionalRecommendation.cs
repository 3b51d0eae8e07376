/*
 * Flags the case where baseline succeeded but self-diagnostics failed, the omni microphone reads
 * zero percent good and the directional one does not, and offers to move every enabled memory's
 * enabled Directionality adjustment to position 1. ReevaluateRecommendation only sets
 * ConditionMet. ApplyRecommendation does the write and checks neither the diagnostics nor
 * ConditionMet, so the caller decides when to invoke it.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    using Zenrovio.Hia.Audiology.Instrument;

    public class AllMemoriesToDirectionalRecommendation : RecommendationBase
    {
        public AllMemoriesToDirectionalRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog)
            : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Baseline | RecommendationCategory.SelfCheck | RecommendationCategory.DataLog | RecommendationCategory.ProgrammingAdjustment | RecommendationCategory.Visit | RecommendationCategory.Hardware;
            _displayText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162120_44F618DC_466A_44E7_A494_C71372A37227);
        }

        public override void ReevaluateRecommendation()
        {
            var conditionMet = false;

            if (AudiologyInstrument.BaselineSucceededAndSelfDiagnosticFailed)
            {
                foreach (var memory in AudiologyInstrument.GetAllMemories())
                {
                    _directionalityAdj = memory.Adjustments["Directionality"];

                    // The result is OR-accumulated across memories, so one qualifying memory is
                    // enough and later memories cannot clear it. Memories already at position 1
                    // don't count, and with no memories the result stays false.
                    conditionMet |= (_directionalityAdj != null
                        && _directionalityAdj.Enabled
                        && memory.Enabled
                        && ((IPositionAdjustment)_directionalityAdj).Position != 1
                        && AudiologyInstrument.SelfDiagnostics.OmniMicPercentGood == 0
                        && AudiologyInstrument.SelfDiagnostics.DirMicPercentGood != 0);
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

                // This uses the same filter as reevaluation: memories that are disabled, that lack
                // a Directionality entry, or whose adjustment is disabled are left untouched.
                if (_directionalityAdj != null && _directionalityAdj.Enabled && memory.Enabled)
                {
                    ((IPositionAdjustment)_directionalityAdj).Position = 1;
                }
            }
        }

        public override string UndoText => AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_161664_C521894F_1F42_4F4D_9CE5_9507FE03A214);
    }
}

/*
 * Calls for repair as counseling, with no instrument change, when the instrument passed baseline
 * but failed self-diagnostics and the circuit reports zero percent good.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    using Zenrovio.Hia.Audiology.Instrument;

    public class CircuitFailedRepairAidRecommendation : RecommendationBase
    {
        public CircuitFailedRepairAidRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog)
            : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Baseline | RecommendationCategory.SelfCheck | RecommendationCategory.DataLog | RecommendationCategory.ProgrammingAdjustment | RecommendationCategory.Visit | RecommendationCategory.Hardware;
            _Counseling = true;
            _displayText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162123_D1589E9C_3FA5_40BC_8DB0_95569C70F962);
        }

        public override void ReevaluateRecommendation()
        {
            // Only an exact 0 triggers it: any nonzero CircuitPercentGood, however low, leaves
            // ConditionMet false. Unlike the dual-mic check, there is no feature-support gate.
            var conditionMet = AudiologyInstrument.BaselineSucceededAndSelfDiagnosticFailed && AudiologyInstrument.SelfDiagnostics.CircuitPercentGood == 0;
            ConditionMet = conditionMet;
        }

        public override void ApplyRecommendation()
        {
        }
    }
}

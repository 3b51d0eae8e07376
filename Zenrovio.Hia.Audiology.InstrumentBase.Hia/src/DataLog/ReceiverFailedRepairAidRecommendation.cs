/*
 * Counseling rule that advises repair. ReevaluateRecommendation sets ConditionMet from the
 * self-diagnostics results. ApplyRecommendation changes nothing, so the rule only gives advice.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    using Zenrovio.Hia.Audiology.Instrument;

    /// <summary>
    /// Advises repair when the receiver self-test reports 0% good after a successful baseline.
    /// </summary>
    public class ReceiverFailedRepairAidRecommendation : RecommendationBase
    {
        public ReceiverFailedRepairAidRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog)
            : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Baseline | RecommendationCategory.SelfCheck | RecommendationCategory.DataLog | RecommendationCategory.ProgrammingAdjustment | RecommendationCategory.Visit | RecommendationCategory.Hardware;
            _Counseling = true;
        }

        public override void ReevaluateRecommendation()
        {
            // A receiver score of exactly 50 goes to the clean-aid rule instead. Any score other
            // than 0 or 50 triggers neither rule.
            ConditionMet = AudiologyInstrument.BaselineSucceededAndSelfDiagnosticFailed && AudiologyInstrument.SelfDiagnostics.ReceiverPercentGood == 0;
        }

        public override void ApplyRecommendation()
        {
        }
    }
}

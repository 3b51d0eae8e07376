/*
 * Raises a hardware repair recommendation on circuits without the DualMic feature when a
 * self-diagnostic run after a good baseline reports the omni microphone at 0 percent good.
 * Applying it changes nothing.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;

    /// <summary>
    /// Advises repair when the omni microphone reports 0% good on a circuit with no second
    /// microphone to fall back on.
    /// </summary>
    public class OmniMicFailedRepairAidRecommendation : RecommendationBase
    {
        public OmniMicFailedRepairAidRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog)
            : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Baseline | RecommendationCategory.SelfCheck | RecommendationCategory.DataLog | RecommendationCategory.ProgrammingAdjustment | RecommendationCategory.Visit | RecommendationCategory.Hardware;
            _Counseling = true;
        }

        public override void ReevaluateRecommendation()
        {
            // Dual-microphone circuits never meet this condition, whatever the self-test reports,
            // because && stops before the self-diagnostic values are read.
            ConditionMet = !AudiologyInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.DualMic)
                && AudiologyInstrument.BaselineSucceededAndSelfDiagnosticFailed
                && AudiologyInstrument.SelfDiagnostics.OmniMicPercentGood == 0;
        }

        /// <summary>
        /// Empty: only counselling and the categories set above are offered.
        /// </summary>
        public override void ApplyRecommendation()
        {
        }
    }
}

/*
 * Calls for repair as counseling, with no instrument change, when a dual-mic instrument passed
 * baseline but failed self-diagnostics with both the directional and omni microphones at zero
 * percent good.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;

    public class BothMicsFailedRepairAidRecommendation : RecommendationBase
    {
        public BothMicsFailedRepairAidRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog)
            : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Baseline | RecommendationCategory.SelfCheck | RecommendationCategory.DataLog | RecommendationCategory.ProgrammingAdjustment | RecommendationCategory.Visit | RecommendationCategory.Hardware;
            _Counseling = true;
            _displayText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162122_53ED5549_C68C_4344_9DDE_028A3983D201);
        }

        public override void ReevaluateRecommendation()
        {
            // Single-mic definitions make the && chain stop here, so their zero microphone
            // readings never trigger this recommendation.
            var directionalFlag = AudiologyInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.DualMic);

            var conditionMet = directionalFlag
                && AudiologyInstrument.BaselineSucceededAndSelfDiagnosticFailed
                && AudiologyInstrument.SelfDiagnostics.DirMicPercentGood == 0
                && AudiologyInstrument.SelfDiagnostics.OmniMicPercentGood == 0;

            ConditionMet = conditionMet;
        }

        /// <summary>
        /// Applying leaves the instrument untouched; only ConditionMet and the counseling text
        /// matter.
        /// </summary>
        public override void ApplyRecommendation()
        {
        }
    }
}

/*
 * Raises a counselling recommendation when a self-diagnostic run after a good baseline has failed,
 * with the omni microphone at 0 percent good and the directional microphone not at 0. Applying it
 * changes nothing.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    /// <summary>
    /// Advises considering repair when the omni microphone scored 0 while the directional
    /// microphone still scored above zero (the omni counterpart of DirMicFailedConsiderRepairRecommendation).
    /// </summary>
    public class OmniMicFailedConsiderRepairRecommendation : RecommendationBase
    {
        public OmniMicFailedConsiderRepairRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog) : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Patient | RecommendationCategory.Clinical | RecommendationCategory.NonAuto | RecommendationCategory.NonAutoIndividual |
                RecommendationCategory.Review | RecommendationCategory.RemoteAudiologist | RecommendationCategory.SelfCheck;
            _Counseling = true;
        }

        public override void ReevaluateRecommendation()
        {
            // Both readings are compared exactly. When the omni and directional readings are both
            // 0, this condition is not met.
            ConditionMet = AudiologyInstrument.BaselineSucceededAndSelfDiagnosticFailed &&
                AudiologyInstrument.SelfDiagnostics.OmniMicPercentGood == 0 &&
                AudiologyInstrument.SelfDiagnostics.DirMicPercentGood != 0;
        }

        /// <summary>
        /// Empty: the recommendation gives advice only.
        /// </summary>
        public override void ApplyRecommendation()
        {
        }
    }
}

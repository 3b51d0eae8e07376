/*
 * Flags a self-check advisory when the instrument supports self-diagnostics but no baseline has
 * been completed. ReevaluateRecommendation recomputes ConditionMet from the instrument's current
 * state, and the constructor sets the categories, counseling flag and translated message.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    public class CompleteBaselineRecommendation : RecommendationBase
    {
        public CompleteBaselineRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog) : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Patient | RecommendationCategory.Clinical | RecommendationCategory.NonAuto | RecommendationCategory.NonAutoIndividual |
                RecommendationCategory.Review | RecommendationCategory.RemoteAudiologist | RecommendationCategory.SelfCheck;
            _Counseling = true;
            _displayText = AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationFitSelfDiagnosticsPic32Message);
        }

        public override void ReevaluateRecommendation()
        {
            // This equals supported and not (attempted and captured). An attempted but uncaptured
            // baseline still qualifies; only attempted plus captured clears it.
            bool conditionMet = AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics) &&
                ((!AudiologyInstrument.SelfDiagnostics.BaselineAttempted) ||
                (!AudiologyInstrument.SelfDiagnostics.BaselineCaptured));

            ConditionMet = conditionMet;
        }

        public override void ApplyRecommendation()
        {
        }
    }
}

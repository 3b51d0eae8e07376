using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    /// <summary>
    /// Advises cleaning the aid and retrying when the omni microphone self-test scored exactly 50
    /// percent after a good baseline (the omni counterpart of DirMicFailedCleanAidRecommendation).
    /// </summary>
    public class OmniMicFailedCleanAidRecommendation : RecommendationBase
    {
        public OmniMicFailedCleanAidRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog) : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Patient | RecommendationCategory.Clinical | RecommendationCategory.NonAuto | RecommendationCategory.NonAutoIndividual |
                RecommendationCategory.Review | RecommendationCategory.RemoteAudiologist | RecommendationCategory.SelfCheck;
            _Counseling = true;
            _displayText = AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationCleanAidAndRetryPic32Message);
        }

        public override void ReevaluateRecommendation()
        {
            ConditionMet = AudiologyInstrument.BaselineSucceededAndSelfDiagnosticFailed &&
                AudiologyInstrument.SelfDiagnostics.OmniMicPercentGood == 50;
        }

        public override void ApplyRecommendation()
        {
        }
    }
}

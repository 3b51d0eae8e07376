using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    /// <summary>
    /// Advises cleaning the aid and retrying when the receiver self-test scored exactly 50 percent
    /// after a good baseline (as the microphone clean-aid recommendations do).
    /// </summary>
    public class ReceiverFailedCleanAidRecommendation : RecommendationBase
    {
        public ReceiverFailedCleanAidRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog) : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Patient | RecommendationCategory.Clinical | RecommendationCategory.NonAuto | RecommendationCategory.NonAutoIndividual |
                RecommendationCategory.Review | RecommendationCategory.RemoteAudiologist | RecommendationCategory.SelfCheck;
            _Counseling = true;
            _displayText = AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationCleanAidAndRetryPic32Message);
        }

        public override void ReevaluateRecommendation()
        {
            ConditionMet = AudiologyInstrument.BaselineSucceededAndSelfDiagnosticFailed &&
                AudiologyInstrument.SelfDiagnostics.ReceiverPercentGood == 50;
        }

        public override void ApplyRecommendation()
        {
        }
    }
}

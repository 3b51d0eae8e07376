/*
 * Raises a counseling recommendation when no memory has feedback cancellation running.
 * ConditionMet is true only if every memory's FeedbackCancellationState is Off. The message
 * depends on firmware and is chosen once at construction.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    public class InitializeAFIRecommendation : RecommendationBase
    {
        public InitializeAFIRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog) : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Patient | RecommendationCategory.Clinical | RecommendationCategory.NonAuto |
                RecommendationCategory.NonAutoIndividual | RecommendationCategory.Review | RecommendationCategory.RemoteAudiologist;
            _Counseling = true;
            _displayText = AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationInitializeFBWarningDisplayText);

            // Pic32 instruments keep the message set above; any other firmware gets a different
            // string key.
            if (AudiologyInstrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Pic32)
            {
                _displayText = AudiologyTranslator.GetString(AudiologyStringKeys.AutoEstimatesAddUkaStarAsSecondCodeBoardPic40Message);
            }
        }
        public override void ReevaluateRecommendation()
        {
            // Starting at true means an instrument with no memories meets the condition. Any
            // single memory not Off turns it false.
            bool conditionMet = true;
            foreach (IMemory memory in AudiologyInstrument.GetAllMemories())
            {
                conditionMet &= memory.FeedbackCancellationState == FeedbackCancellationState.Off;
            }
            ConditionMet = conditionMet;
        }

        public override void ApplyRecommendation()
        {

        }
    }
}

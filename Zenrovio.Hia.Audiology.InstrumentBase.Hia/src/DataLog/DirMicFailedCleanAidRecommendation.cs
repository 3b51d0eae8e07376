/*
 * Suggests cleaning the aid and retrying when a baseline succeeded, self-diagnostics failed and
 * the directional microphone scored exactly 50 percent good. ReevaluateRecommendation scans every
 * memory and sets ConditionMet if at least one enabled memory has a Directionality adjustment at
 * Position 1 or 2.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    public class DirMicFailedCleanAidRecommendation : RecommendationBase
    {
        private IAdjustment _directionalityAdj;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="dataLog"></param>
        public DirMicFailedCleanAidRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog) : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Patient | RecommendationCategory.Clinical | RecommendationCategory.NonAuto | RecommendationCategory.NonAutoIndividual |
                RecommendationCategory.Review | RecommendationCategory.RemoteAudiologist | RecommendationCategory.SelfCheck;
            _Counseling = true;
            _displayText = AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationCleanAidAndRetryPic32Message);
        }

        public override void ReevaluateRecommendation()
        {
            bool conditionMet = false;
            if (AudiologyInstrument.BaselineSucceededAndSelfDiagnosticFailed)
            {
                foreach (IMemory memory in AudiologyInstrument.GetAllMemories())
                {
                    // The field is overwritten on each pass, so after the loop it holds the last
                    // memory's adjustment, not necessarily the one that matched.
                    _directionalityAdj = memory.Adjustments["Directionality"];
                    // With |= one qualifying memory is enough. The null test comes first so the
                    // casts run only on a found adjustment; one that is not an IPositionAdjustment
                    // would throw InvalidCastException.
                    conditionMet |= _directionalityAdj != null &&
                    ( ((IPositionAdjustment)_directionalityAdj).Position == 1 || ((IPositionAdjustment)_directionalityAdj).Position == 2) &&
                    AudiologyInstrument.SelfDiagnostics.DirMicPercentGood == 50 && memory.Enabled;
                }
            }
            ConditionMet = conditionMet;
        }

        public override void ApplyRecommendation()
        {

        }
    }
}

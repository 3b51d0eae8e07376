/*
 * Counseling-only recommendation, tagged with the data log, self-check, visit, baseline and
 * programming adjustment categories, that never becomes active: reevaluation always clears
 * ConditionMet and applying changes nothing.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    using Zenrovio.Hia.Audiology.Instrument;

    public class BatteryLifeRecommendation : RecommendationBase
    {
        public BatteryLifeRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog)
            : base(audiologyInstrument, dataLog)
        {
            _Counseling = true;
            _Category = RecommendationCategory.DataLog
                | RecommendationCategory.SelfCheck
                | RecommendationCategory.Visit
                | RecommendationCategory.Baseline
                | RecommendationCategory.ProgrammingAdjustment;
        }

        public override void ReevaluateRecommendation()
        {
            ConditionMet = false;
        }

        public override void ApplyRecommendation()
        {
        }

        /// <summary>
        /// The text is looked up from the translator on every read instead of being stored in
        /// _displayText by the constructor like the other recommendations.
        /// </summary>
        public override string DisplayText => AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.String_162309_37813C19_35F4_4ED2_8157_CE895C1BAC21);
    }
}

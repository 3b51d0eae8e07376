/*
 * Data-log counseling rule tagged for visits and programming adjustments. Its condition is always
 * false, so GetRecommendations in the manager never returns it.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    using Zenrovio.Hia.Audiology.Instrument;

    public class UseAidMoreRecommendation : RecommendationBase
    {
        public UseAidMoreRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog)
            : base(audiologyInstrument, dataLog)
        {
            _Counseling = true;
            _Category = RecommendationCategory.DataLog
                | RecommendationCategory.Visit
                | RecommendationCategory.ProgrammingAdjustment;
        }

        public override void ReevaluateRecommendation()
        {
            // Like BatteryLifeRecommendation, it has no usage limits and never triggers.
            ConditionMet = false;
        }

        /// <summary>
        /// Applying changes nothing on the instrument.
        /// </summary>
        public override void ApplyRecommendation()
        {
        }
    }
}

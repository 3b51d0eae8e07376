/*
 * Suggests omni use and possible repair when a baseline succeeded, self-diagnostics failed, the
 * directional microphone scored 0 percent good and the omni microphone did not. The
 * instrument-wide test runs first; only if it passes are memories checked, and then every memory
 * must qualify.
 */
using Zenrovio.Hia.Audiology.Definition;
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    public class DirMicFailedConsiderRepairRecommendation : RecommendationBase
    {
        private IAdjustment _directionalityAdj;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="dataLog"></param>
        public DirMicFailedConsiderRepairRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog) : base(audiologyInstrument, dataLog)
        {
            _Category = RecommendationCategory.Patient | RecommendationCategory.Clinical | RecommendationCategory.NonAuto | RecommendationCategory.NonAutoIndividual |
                RecommendationCategory.Review | RecommendationCategory.RemoteAudiologist | RecommendationCategory.SelfCheck;
            _Counseling = true;
            _displayText = AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationUseOmniAndConsiderRepairPic32Message);
        }

        public override void ReevaluateRecommendation()
        {
            bool conditionMet = AudiologyInstrument.BaselineSucceededAndSelfDiagnosticFailed &&
                AudiologyInstrument.SelfDiagnostics.DirMicPercentGood == 0 &&
                AudiologyInstrument.SelfDiagnostics.OmniMicPercentGood != 0;

            if (conditionMet)
            {
                // With no memories the loop does not run, so the instrument-wide result stands.
                foreach (IMemory memory in AudiologyInstrument.GetAllMemories())
                {
                    _directionalityAdj = memory.Adjustments["Directionality"];
                    // With &= a single memory that is disabled, lacks a Directionality adjustment
                    // or sits at any Position other than 0 turns the result false, and the null
                    // check guards the cast. Example: DirMicPercentGood 0, OmniMicPercentGood 40
                    // and three enabled memories at Position 0 give true.
                    conditionMet &= _directionalityAdj != null && 
                    memory.Enabled && ((IPositionAdjustment)_directionalityAdj).Position == 0;
                }
            }
            ConditionMet = conditionMet;
        }

        public override void ApplyRecommendation()
        {

        }
    }
}

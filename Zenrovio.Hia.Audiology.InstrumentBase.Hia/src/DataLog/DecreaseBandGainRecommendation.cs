using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    /// <summary>
    /// Base class that that contains common logic for decrease gain bump recommendations
    /// </summary>
    public abstract class DecreaseBandGainRecommendation : MemoryRecommendationBase
    {
        protected IAdjustment _volumeControlAdjustment;
        protected IDataLogMemoryV1 _dataLogMemory;

        /// <summary>
        /// When adjustments are tied, we only want to notify the user on the first adjustment
        /// </summary>
        /// <returns></returns>
        protected abstract bool VolumeControlConditionMet();

        /// <summary>
        /// Most common condition of a gain decrease
        /// </summary>
        /// <returns></returns>
        protected abstract bool CanDecrementGain();

        /// <summary>
        /// Base class constructor
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="dataLog"></param>
        /// <param name="memoryIndex"></param>
        public DecreaseBandGainRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex) :
            base(audiologyInstrument, dataLog, memoryIndex)
        {
            // NonAuto: a gain decrease is offered for review and is not applied automatically.
            _Category = RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.Review | RecommendationCategory.NonAuto;
            // Cached once per memory type; ReevaluateRecommendation reads its applied flag on
            // every pass.
            _dataLogMemory = DataLog.GetDataLogMemory(MemoryType);
            _volumeControlAdjustment = AudiologyInstrument.VolumeControlManager.GainAdjustment;
        }

        public override void ReevaluateRecommendation()
        {
            // Requires logged use of this memory (percentage above zero) and an enabled memory,
            // and is suppressed once a decrease has been applied, so it is offered at most once
            // per memory.
            ConditionMet = DataLog.GetMemoryPercentageValue(MemoryType) > 0 &&
                AudiologyInstrument.GetMemory(MemoryIndex).Enabled && VolumeControlConditionMet() &&
                CanDecrementGain() && !_dataLogMemory.DecreaseGainRecommendationHasBeenApplied;
        }
    }
}

using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    /// <summary>
    /// Base for gain increase recommendations on one memory, mirroring the decrease form with its
    /// own applied flag.
    /// </summary>
    public abstract class IncreaseBandGainRecommendation : MemoryRecommendationBase
    {
        protected IAdjustment _volumeControlAdjustment;
        protected IDataLogMemoryV1 _dataLogMemory;

        /// <summary>
        /// When adjustments are tied, we only want to notify the user on the first adjustment
        /// </summary>
        /// <returns></returns>
        protected abstract bool VolumeControlConditionMet();

        /// <summary>
        /// Most common condition of a gain increase
        /// </summary>
        /// <returns></returns>
        protected abstract bool CanIncrementGain();

        /// <summary>
        /// Base class constructor
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="dataLog"></param>
        /// <param name="memoryIndex"></param>
        public IncreaseBandGainRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex) : 
            base(audiologyInstrument, dataLog, memoryIndex)
        {
            // NonAuto: offered for review, never applied automatically.
            _Category = RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.Review | RecommendationCategory.NonAuto;
            // Cached once; its applied flag stops the recommendation reappearing after it has been
            // applied.
            _dataLogMemory = DataLog.GetDataLogMemory(MemoryType);
            _volumeControlAdjustment = AudiologyInstrument.VolumeControlManager.GainAdjustment;
        }

        public override void ReevaluateRecommendation()
        {
            // The memory must have logged use above zero and be enabled, and the subclass's volume
            // control and gain checks must pass.
            ConditionMet = DataLog.GetMemoryPercentageValue(MemoryType) > 0 &&
                AudiologyInstrument.GetMemory(MemoryIndex).Enabled && VolumeControlConditionMet() &&
                CanIncrementGain() && !_dataLogMemory.IncreaseGainRecommendationHasBeenApplied;
        }
    }
}

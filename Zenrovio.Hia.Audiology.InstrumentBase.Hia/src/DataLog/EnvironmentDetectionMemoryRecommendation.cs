using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    /// <summary>
    /// Base for the data log recommendations that move one memory adjustment (noise, machine
    /// noise, SMNR, music strength...) to a new position when the logged sound environments call
    /// for it. A recommendation is met when the memory was used and is enabled, and the memory
    /// environment, environment percentage, adjustment position and gain reduction conditions all
    /// hold; applying it moves the adjustment to the position the derived class chose.
    /// </summary>
    public abstract class EnvironmentDetectionMemoryRecommendation : MemoryRecommendationBase
    {
        /// <summary>
        /// The memory adjustment this recommendation moves; null when the memory has none.
        /// </summary>
        protected IAdjustment _adjustment;

        protected IDataLogMemoryV1 _dataLogMemory;

        /// <summary>
        /// The position the adjustment is moved to when the recommendation is applied.
        /// </summary>
        protected int _newPositionForTheApply;

        protected EnvironmentDetectionMemoryRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            _dataLogMemory = DataLog.GetDataLogMemory(MemoryType);
        }

        protected abstract bool EnvPercentageConditionMet();

        protected abstract bool AdjPositionConditionMet();

        protected virtual bool GainReductionConditionMet()
        {
            return true;
        }

        protected virtual bool MemEnvironmentConditionMet()
        {
            return true;
        }

        public override void ReevaluateRecommendation()
        {
            ConditionMet = _adjustment != null &&
                DataLog.GetMemoryPercentageValue(MemoryType) > 0 &&
                AudiologyInstrument.GetMemory(MemoryIndex).Enabled &&
                MemEnvironmentConditionMet() && EnvPercentageConditionMet() &&
                AdjPositionConditionMet() && GainReductionConditionMet();
        }

        public override void ApplyRecommendation()
        {
            if (_adjustment != null)
            {
                ((IPositionAdjustment)_adjustment).Position = _newPositionForTheApply;
            }
        }

        /// <summary>
        /// True when the wearer, on average, turned the volume control above its programmed
        /// position in the given sound class. Needs a data log that keeps the volume control per
        /// sound class and a valid reading for that class.
        /// </summary>
        protected bool WasAverageVcIncreasedInThisSoundClass(EnvironmentType environmentType)
        {
            IDataLogMemoryV2 dataLogMemory = _dataLogMemory as IDataLogMemoryV2;
            IAdjustment vcAdjustment = AudiologyInstrument.VolumeControlManager.GainAdjustment;
            if (dataLogMemory == null || vcAdjustment == null || !dataLogMemory.IsEnvironmentVCValid(environmentType))
            {
                return false;
            }
            return dataLogMemory.AverageVCPositionPerSoundClass[environmentType] > ((IPositionAdjustment)vcAdjustment).Position;
        }
    }
}

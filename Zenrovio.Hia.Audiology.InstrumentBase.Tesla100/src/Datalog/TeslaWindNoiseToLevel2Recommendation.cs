/*
 * Tesla variant of the level-2 wind-noise recommendation, overriding only its applicability test
 * and priority.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
    public class TeslaWindNoiseToLevel2Recommendation : TatraWindNoiseToLevel2Recommendation
    {
        public TeslaWindNoiseToLevel2Recommendation(
            IAudiologyInstrument audiologyInstrument,
            IDataLogV1 dataLog,
            int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        { }

        /// <summary>
        /// Returns true only when the base condition holds and the selected memory is not one where
        /// IsMusicMECOMemory is true.
        /// </summary>
        protected override bool MemEnvironmentConditionMet()
        {
            IMemory memory = AudiologyInstrument.GetMemory(MemoryIndex);
            return base.MemEnvironmentConditionMet()
                && !memory.IsMusicMECOMemory();
        }

        /// <summary>
        /// Exact type match only: 375 plus the memory factor, so a factor of 3 gives 378; any other
        /// type, subclasses included, uses the base priority.
        /// </summary>
        protected override int GetPriority(object recommendationObject, System.Type type)
        {
            if (type == typeof(TeslaWindNoiseToLevel2Recommendation))
            {
                return 375 + GetMemoryFactor(recommendationObject, type);
            }
            else
            {
                return base.GetPriority(recommendationObject, type);
            }
        }
    }
}

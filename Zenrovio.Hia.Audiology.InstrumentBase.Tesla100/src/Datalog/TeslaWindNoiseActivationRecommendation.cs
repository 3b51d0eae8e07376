/*
 * Tesla variant of the wind-noise activation recommendation, changing only its applicability test
 * and its priority.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
    public class TeslaWindNoiseActivationRecommendation : TatraWindNoiseActivationRecommendation
    {
        public TeslaWindNoiseActivationRecommendation(
            IAudiologyInstrument audiologyInstrument,
            IDataLogV1 dataLog,
            int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        { }

        /// <summary>
        /// Adds to the inherited condition a rejection of memories where IsMusicMECOMemory is true;
        /// GetMemory is called even if the base check fails.
        /// </summary>
        protected override bool MemEnvironmentConditionMet()
        {
            IMemory memory = AudiologyInstrument.GetMemory(MemoryIndex);
            return base.MemEnvironmentConditionMet()
                && !memory.IsMusicMECOMemory();
        }

        /// <summary>
        /// Exact type match gives 370 plus the memory factor, the lowest of the Tesla wind-noise
        /// bases 370, 375, 380 and 385; other types defer to the base.
        /// </summary>
        protected override int GetPriority(object recommendationObject, System.Type type)
        {
            if (type == typeof(TeslaWindNoiseActivationRecommendation))
            {
                return 370 + GetMemoryFactor(recommendationObject, type);
            }
            else
            {
                return base.GetPriority(recommendationObject, type);
            }
        }
    }
}

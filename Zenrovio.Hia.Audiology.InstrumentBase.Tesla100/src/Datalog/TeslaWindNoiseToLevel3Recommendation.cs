/*
 * Tesla variant of the level-3 wind-noise recommendation, overriding only its applicability test
 * and priority.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
    public class TeslaWindNoiseToLevel3Recommendation : TatraWindNoiseToLevel3Recommendation
    {
        public TeslaWindNoiseToLevel3Recommendation(
            IAudiologyInstrument audiologyInstrument,
            IDataLogV1 dataLog,
            int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        { }

        /// <summary>
        /// A memory where IsMusicMECOMemory is true fails this check even when the base condition
        /// passes; the memory is read before the base call.
        /// </summary>
        protected override bool MemEnvironmentConditionMet()
        {
            IMemory memory = AudiologyInstrument.GetMemory(MemoryIndex);
            return base.MemEnvironmentConditionMet()
                && !memory.IsMusicMECOMemory();
        }

        /// <summary>
        /// For this exact type the result is 380 plus the memory factor, five above level 2; other
        /// types fall through to the base class.
        /// </summary>
        protected override int GetPriority(object recommendationObject, System.Type type)
        {
            if (type == typeof(TeslaWindNoiseToLevel3Recommendation))
            {
                return 380 + GetMemoryFactor(recommendationObject, type);
            }
            else
            {
                return base.GetPriority(recommendationObject, type);
            }
        }
    }
}

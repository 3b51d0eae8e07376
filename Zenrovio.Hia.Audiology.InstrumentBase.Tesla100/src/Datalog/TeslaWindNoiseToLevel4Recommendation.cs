/*
 * Tesla variant of the level-4 wind-noise recommendation, overriding only its applicability test
 * and priority.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
    public class TeslaWindNoiseToLevel4Recommendation : TatraWindNoiseToLevel4Recommendation
    {
        public TeslaWindNoiseToLevel4Recommendation(
            IAudiologyInstrument audiologyInstrument,
            IDataLogV1 dataLog,
            int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        { }

        /// <summary>
        /// The base condition and a false IsMusicMECOMemory are both required; the &amp;&amp; stops
        /// at the first false operand.
        /// </summary>
        protected override bool MemEnvironmentConditionMet()
        {
            IMemory memory = AudiologyInstrument.GetMemory(MemoryIndex);
            return base.MemEnvironmentConditionMet()
                && !memory.IsMusicMECOMemory();
        }

        /// <summary>
        /// 385 plus the memory factor for this exact type, the highest wind-noise base (a factor of
        /// 0 gives 385); other types go to the base implementation.
        /// </summary>
        protected override int GetPriority(object recommendationObject, System.Type type)
        {
            if (type == typeof(TeslaWindNoiseToLevel4Recommendation))
            {
                return 385 + GetMemoryFactor(recommendationObject, type);
            }
            else
            {
                return base.GetPriority(recommendationObject, type);
            }
        }
    }
}

/*
 * Tesla variant of the level-4 machine-noise recommendation that narrows when it applies and sets
 * its own priority base.
 */
using Zenrovio.Hia.Audiology.Instrument;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
    public class TeslaMachineNoiseToLevel4Recommendation : Tatra100.Datalog.TatraMachineNoiseToLevel4Recommendation
    {
        public TeslaMachineNoiseToLevel4Recommendation(
            IAudiologyInstrument audiologyInstrument,
            IDataLogV1 dataLog,
            int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        { }

        /// <summary>
        /// Both must hold: the base condition, and IsMusicMECOMemory false for this memory;
        /// GetMemory runs before the base check.
        /// </summary>
        protected override bool MemEnvironmentConditionMet()
        {
            IMemory memory = AudiologyInstrument.GetMemory(MemoryIndex);
            return base.MemEnvironmentConditionMet()
                && !memory.IsMusicMECOMemory();
        }

        /// <summary>
        /// Only an exact type match gets 330 plus the memory factor (a factor of 2 gives 332);
        /// other types, subclasses included, go to the base implementation.
        /// </summary>
        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(TeslaMachineNoiseToLevel4Recommendation))
            {
                return 330 + GetMemoryFactor(recommendationObject, type);
            }
            else
            {
                return base.GetPriority(recommendationObject, type);
            }
        }
    }
}

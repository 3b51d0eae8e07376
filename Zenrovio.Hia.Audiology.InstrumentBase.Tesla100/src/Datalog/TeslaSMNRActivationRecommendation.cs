/*
 * Tesla variant of the SMNR activation recommendation that adds one applicability test and its own
 * priority base.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
    public class TeslaSMNRActivationRecommendation : TatraSMNRActivationRecommendation
    {
        public TeslaSMNRActivationRecommendation(
            IAudiologyInstrument audiologyInstrument,
            IDataLogV2 dataLog,
            int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        { }

        /// <summary>
        /// The memory is fetched first; the result is true only when the base condition holds and
        /// IsMusicMECOMemory is false.
        /// </summary>
        protected override bool MemEnvironmentConditionMet()
        {
            IMemory memory = AudiologyInstrument.GetMemory(MemoryIndex);
            return base.MemEnvironmentConditionMet()
                && !memory.IsMusicMECOMemory();
        }

        /// <summary>
        /// An exact type match yields 415 plus the memory factor, the highest base in this set (a
        /// factor of 1 gives 416); any other type is handled by the base class.
        /// </summary>
        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(TeslaSMNRActivationRecommendation))
            {
                return 415 + GetMemoryFactor(recommendationObject, type);
            }
            else
            {
                return base.GetPriority(recommendationObject, type);
            }
        }
    }
}

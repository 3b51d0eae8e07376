/*
 * Tesla form of the machine-noise level-3 recommendation: its memory environment check also fails
 * for memories where IsMusicMECOMemory is true. This exact type gets its own priority offset of
 * 325.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
    public class TeslaMachineNoiseToLevel3Recommendation : TatraMachineNoiseToLevel3Recommendation
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="dataLog"></param>
        /// <param name="memoryIndex"></param>
        public TeslaMachineNoiseToLevel3Recommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
        }

        protected override bool MemEnvironmentConditionMet()
        {
            IMemory memory = AudiologyInstrument.GetMemory(MemoryIndex);
            // Both checks must hold. Because && short-circuits, IsMusicMECOMemory is called only
            // when the base check passes.
            return base.MemEnvironmentConditionMet() && !memory.IsMusicMECOMemory();
        }

        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(TeslaMachineNoiseToLevel3Recommendation))
            {
                // Only an exact type match lands here; any other type falls through to the base
                // priority rule.
                return 325 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}

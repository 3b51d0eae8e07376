/*
 * Tesla form of the machine-noise level-2 recommendation: its memory environment check also fails
 * for memories where IsMusicMECOMemory is true. This exact type gets its own priority offset of
 * 320.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
    public class TeslaMachineNoiseToLevel2Recommendation : TatraMachineNoiseToLevel2Recommendation
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="dataLog"></param>
        /// <param name="memoryIndex"></param>
        public TeslaMachineNoiseToLevel2Recommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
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
            if (type == typeof(TeslaMachineNoiseToLevel2Recommendation))
            {
                // The result is 320 plus whatever GetMemoryFactor returns; other types use the
                // base rule.
                return 320 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}

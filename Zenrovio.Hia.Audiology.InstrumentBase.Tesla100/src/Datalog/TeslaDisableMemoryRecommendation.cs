/*
 * Tesla form of the disable-memory recommendation: the base evaluation runs first, then its result
 * is vetoed for memories where IsMusicMECOMemory is true. This exact type also gets its own
 * priority offset of 205.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
    public class TeslaDisableMemoryRecommendation : DisableMemoryRecommendation
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="dataLog"></param>
        /// <param name="memoryIndex"></param>
        public TeslaDisableMemoryRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex) : base(audiologyInstrument, dataLog, memoryIndex)
        {
        }

        public override void ReevaluateRecommendation()
        {
            base.ReevaluateRecommendation();
            IMemory memory = AudiologyInstrument.GetMemory(MemoryIndex);
            // Because this is AND-ed onto the base outcome after the base call, it can clear the
            // condition but never set it.
            ConditionMet &= !memory.IsMusicMECOMemory();
        }

        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(TeslaDisableMemoryRecommendation))
            {
                // The result is 205 plus whatever GetMemoryFactor returns; other types use the
                // base rule.
                return 205 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}

/*
 * Tesla form of the decrease-overall-gain recommendation: the base evaluation runs unchanged, then
 * its result is vetoed for memories where IsMusicMECOMemory is true. This exact type also gets its
 * own priority offset of 245.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
    public class TeslaDecreaseOverallGainRecommendation : TatraDecreaseOverallGainRecommendation
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="dataLog"></param>
        /// <param name="memoryIndex"></param>
        public TeslaDecreaseOverallGainRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex) : base(audiologyInstrument, dataLog, memoryIndex)
        {
        }

        public override void ReevaluateRecommendation()
        {
            base.ReevaluateRecommendation();
            IMemory memory = AudiologyInstrument.GetMemory(MemoryIndex);
            // Applied after the base call, so it only narrows the base result: a false result
            // stays false, and a true one survives only outside such memories.
            ConditionMet &= !memory.IsMusicMECOMemory();
        }

        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(TeslaDecreaseOverallGainRecommendation))
            {
                // Only an exact type match lands here; any other type falls through to the base
                // priority rule.
                return 245 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}

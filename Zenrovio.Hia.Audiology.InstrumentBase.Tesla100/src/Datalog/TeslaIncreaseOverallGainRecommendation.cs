/*
 * Tesla form of the increase-overall-gain recommendation: the base evaluation runs unchanged, then
 * its result is vetoed for memories where IsMusicMECOMemory is true. This exact type also gets its
 * own priority offset of 240.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
    public class TeslaIncreaseOverallGainRecommendation : TatraIncreaseOverallGainRecommendation
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="dataLog"></param>
        /// <param name="memoryIndex"></param>
        public TeslaIncreaseOverallGainRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex) : base(audiologyInstrument, dataLog, memoryIndex)
        {
        }

        public override void ReevaluateRecommendation()
        {
            base.ReevaluateRecommendation();
            IMemory memory = AudiologyInstrument.GetMemory(MemoryIndex);
            // Runs after the base call so the veto acts on the finished base result; a true result
            // survives only outside such memories.
            ConditionMet &= !memory.IsMusicMECOMemory();
        }

        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(TeslaIncreaseOverallGainRecommendation))
            {
                // Only an exact type match lands here; any other type falls through to the base
                // priority rule.
                return 240 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}

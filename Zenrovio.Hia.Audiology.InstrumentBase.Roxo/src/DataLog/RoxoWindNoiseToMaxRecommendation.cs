/*
 * Builds the recommendation to raise wind-noise handling to position 3 for one memory. It is
 * offered when the adjustment is at position 1 or 2 and some channel's logged wind-noise gain
 * reduction is at or below -8 dB. The overrides supply these checks and the priority.
 */
using InspireStringEnums;
using System;
using Zenrovio.Hia.Audiology.Instrument;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    public class RoxoWindNoiseToMaxRecommendation : Hia.DataLog.WindNoiseRecommendation
    {
        public RoxoWindNoiseToMaxRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            _displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.WindNoiseIncrease), memoryIndex + 1);
            this._newPositionForTheApply = 3;
        }

        protected override bool GainReductionConditionMet()
        {
            // excedesGainReductionThreshold == true if gain reduction on any channel is greater then 8db
            bool excedesGainReductionThreshold = false;
            // Reads a fixed four channels regardless of the memory's channel count, so the wind
            // log array needs at least four entries. The loop stops at the first match, so -3, -8
            // returns true after two channels.
            for (int i = 0; i < 4 && !excedesGainReductionThreshold; i++)
            {
                excedesGainReductionThreshold = this._dataLogMemory.WindNoiseGainReductionPerChannel[i]  <= -8d;
            }
            return excedesGainReductionThreshold;
        }

        protected override bool AdjPositionConditionMet()
        {
            return this._adjustment.Position == 1 || this._adjustment.Position == 2;
        }

        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(RoxoWindNoiseToMaxRecommendation))
            {
                return 290 + GetMemoryFactor(recommendationObject, type);
            }
            return base.GetPriority(recommendationObject, type);
        }
    }
}

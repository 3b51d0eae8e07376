/*
 * Builds the recommendation to move wind-noise handling from position 1 to position 2 for one
 * memory. It is offered when a channel's logged wind-noise gain reduction lies in the -5 to -8 dB
 * band and no channel reaches -8 dB. The overrides supply the checks and priority.
 */
using InspireStringEnums;
using System;
using Zenrovio.Hia.Audiology.Instrument;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    public class RoxoWindNoiseToModerateRecommendation : Hia.DataLog.WindNoiseRecommendation
    {
        public RoxoWindNoiseToModerateRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            :base(audiologyInstrument, dataLog, memoryIndex)
        {
            _displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.WindNoiseModerate), memoryIndex + 1);
            this._newPositionForTheApply = 2;          
        }

        protected override bool GainReductionConditionMet()
        {
            //excedesGainReductionThreshold == true if gain reduction on any channel is greater then 5db
            bool excedesGainReductionThreshold = false;
            bool excedesToMaxGainReductionThreshold = false;
            // Checks a fixed four channels and never exits early, because one channel at or below
            // -8 must cancel the result.
            for (int i = 0; i < 4; i++)
            {
                double gainReduction = this._dataLogMemory.WindNoiseGainReductionPerChannel[i];
                // A value of -5 counts but -8 does not, since -8 falls to the max check instead.
                excedesGainReductionThreshold |= gainReduction <= -5d &&
                                                     gainReduction > -8d;
                excedesToMaxGainReductionThreshold |= this._dataLogMemory.WindNoiseGainReductionPerChannel[i] <= -8d;
            }
            // For example, -6, -2, -1, 0 gives true, while -6, -9, 0, 0 gives false and leaves the
            // case to the to-max recommendation.
            return excedesGainReductionThreshold && !excedesToMaxGainReductionThreshold;
        }

        protected override bool AdjPositionConditionMet()
        {
            return this._adjustment.Position == 1;
        }

        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(RoxoWindNoiseToModerateRecommendation))
            {
                return 285 + GetMemoryFactor(recommendationObject, type);
            }
            return base.GetPriority(recommendationObject, type);
        }
    }
}

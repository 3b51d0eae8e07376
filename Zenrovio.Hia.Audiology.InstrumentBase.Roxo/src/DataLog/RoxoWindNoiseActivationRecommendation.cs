/*
 * Builds the recommendation to switch on wind-noise handling for one memory. It is offered when
 * the adjustment is at position 0 and the log shows wind noise more than 0.01 of the time. Unlike
 * the other-sounds version, the text has no environment-detection variant.
 */
using InspireStringEnums;
using System;
using Zenrovio.Hia.Audiology.Instrument;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    public class RoxoWindNoiseActivationRecommendation : Hia.DataLog.WindNoiseRecommendation
    {
        public RoxoWindNoiseActivationRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            :base(audiologyInstrument, dataLog, memoryIndex)
        {
            _displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.WindNoiseActivate), memoryIndex + 1);
            this._newPositionForTheApply = 1;
            // A taper of three or more entries targets position 2, and any shorter taper targets
            // position 1.
            if (_adjustment.Taper.Count > 2)
            {
                this._newPositionForTheApply = 2;
            }
        }

        protected override bool EnvPercentageConditionMet()
        {
            // A share of exactly 0.01 does not pass, because the comparison is strict.
            return (this._dataLogMemory.EnvironmentPercentage[EnvironmentType.TotalWindNoise] > 0.01);
        }

        protected override bool AdjPositionConditionMet()
        {
            return this._adjustment.Position == 0;
        }

        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(RoxoWindNoiseActivationRecommendation))
            {
                return 280 + GetMemoryFactor(recommendationObject, type);
            }
            return base.GetPriority(recommendationObject, type);
        }
    }
}

/*
 * Builds the recommendation to move other-sounds noise handling from position 1 to position 2 for
 * one memory. It is offered when some channel's logged noise-management gain reduction lies
 * between -5 and -8 dB and no channel reaches -8 dB. The constructor fixes the display text and
 * target, and the overrides supply the checks and priority.
 */
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    public class RoxoOtherSoundsToModerateRecommendation : Hia.DataLog.OtherSoundsRecommendation
    {
        public RoxoOtherSoundsToModerateRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            :base(audiologyInstrument, dataLog, memoryIndex)
        {
            _displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.OtherSoundsModerate), memoryIndex + 1);
            if (audiologyInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.SupportsEnvironmentDetectionMemories))
            {
                this._displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.OtherSoundDetectionModerate), memoryIndex + 1);
            }
            this._newPositionForTheApply = 2;
        }

        protected override bool GainReductionConditionMet()
        {
            int numberOfChannels = base.AudiologyInstrument.Memories[base.MemoryIndex].Channels.Count;
            bool excedesGainReductionThreshold = false;
            bool excedesToMaxGainReductionThreshold = false;
            // Scans all channels without exiting early, because a single channel at or below -8
            // must cancel the result.
            for (int i = 0; i < numberOfChannels; i++)
            {
                double gainReduction = this._dataLogMemory.NoiseManagementGainReductionPerChannel[i];
                // The band runs from -8 exclusive to -5 inclusive, so -5 and -7.9 qualify while
                // -4.9 and -8 do not.
                excedesGainReductionThreshold |= gainReduction <= -5d && gainReduction > -8d;
                excedesToMaxGainReductionThreshold |= this._dataLogMemory.NoiseManagementGainReductionPerChannel[i] <= -8d;
            }
            // For example, channels -6 and -3 give true, while -6 and -9 give false and leave the
            // case to the to-max check. Because of this, both recommendations never pass together
            // on gain reduction.
            return excedesGainReductionThreshold && !excedesToMaxGainReductionThreshold;
        }

        protected override bool AdjPositionConditionMet()
        {
            return this._adjustment.Position == 1;
        }

        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(RoxoOtherSoundsToModerateRecommendation))
            {
                return 345 + GetMemoryFactor(recommendationObject, type);
            }
            return base.GetPriority(recommendationObject, type);
        }
    }
}

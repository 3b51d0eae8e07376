/*
 * Builds the recommendation to raise other-sounds noise handling to position 3 for one memory. It
 * is offered when the adjustment is at position 1 or 2 and any channel's logged noise-management
 * gain reduction is at or below -8 dB. The constructor fixes the display text and target, and the
 * overrides supply the checks and priority.
 */
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    public class RoxoOtherSoundsToMaxRecommendation : Hia.DataLog.OtherSoundsRecommendation
    {
        public RoxoOtherSoundsToMaxRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            _displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.OtherSoundsIncrease), memoryIndex + 1);
            if (audiologyInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.SupportsEnvironmentDetectionMemories))
            {
                this._displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.OtherSoundDetectionIncrease), memoryIndex + 1);
            }
            // Position 3 is the target whether the adjustment starts at position 1 or at position
            // 2.
            this._newPositionForTheApply = 3;            
        }

        protected override bool GainReductionConditionMet()
        {
            // The channel count comes from the instrument's memory, so the log's per-channel array
            // must hold at least that many entries.
            int numberOfChannels = base.AudiologyInstrument.Memories[base.MemoryIndex].Channels.Count;
            bool excedesGainReductionThreshold = false;
            // Stops at the first channel at or below -8. For example, values -2, -9 return true
            // after two channels are checked, and zero channels return false.
            for (int i = 0; i < numberOfChannels && !excedesGainReductionThreshold; i++)
            {
                excedesGainReductionThreshold = this._dataLogMemory.NoiseManagementGainReductionPerChannel[i] <=
                                                -8d;
            }
            return excedesGainReductionThreshold;
        }

        protected override bool AdjPositionConditionMet()
        {
            return this._adjustment.Position == 1 || this._adjustment.Position == 2;
        }

        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(RoxoOtherSoundsToMaxRecommendation))
            {
                return 350 + GetMemoryFactor(recommendationObject, type);
            }
            return base.GetPriority(recommendationObject, type);
        }
    }
}

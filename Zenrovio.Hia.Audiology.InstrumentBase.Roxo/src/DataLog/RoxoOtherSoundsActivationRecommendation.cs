/*
 * Builds the recommendation to switch on other-sounds noise handling for one memory. It is offered
 * when that memory's adjustment sits at position 0 and the data log shows enough loud or
 * noise-managed time. The constructor fixes the display text and the target position, and the
 * overrides supply the conditions and the priority.
 */
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    public class RoxoOtherSoundsActivationRecommendation : Hia.DataLog.OtherSoundsRecommendation
    {
        public RoxoOtherSoundsActivationRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            :base(audiologyInstrument, dataLog, memoryIndex)
        {
            // The memory number in the text is one-based, so memoryIndex 0 is formatted as memory
            // 1.
            _displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.OtherSoundsActivate), memoryIndex + 1);
            // Instruments with environment detection memories get the detection-worded text, which
            // overwrites the text just set.
            if (audiologyInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.SupportsEnvironmentDetectionMemories))
            {
                this._displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.OtherSoundDetectionActivate), memoryIndex + 1);
            }
            // The target position is 1, or 2 when the taper has more than two entries; a
            // three-entry taper gives 2.
            this._newPositionForTheApply = 1;
            if (_adjustment.Taper.Count > 2)
            {
                this._newPositionForTheApply = 2;
            }
        }

        protected override bool EnvPercentageConditionMet()
        {
            double moderateOrGreaterPercentage = 0.0;
            // Sums every input level from Between65and70 through Above90, which depends on those
            // enum members being contiguous and in ascending order.
            for (FirmwareInputLevel inputLevel = FirmwareInputLevel.Between65and70; inputLevel <= FirmwareInputLevel.Above90; ++inputLevel)
            {
                moderateOrGreaterPercentage += this._dataLogMemory.FirmwareInputLevelPercentage[inputLevel];
            }
            // For example, 0.2 + 0.15 = 0.35 exceeds 0.3 and passes on its own. Failing that, a
            // noise-management share above 0.05 is enough.
            return moderateOrGreaterPercentage > 0.3 || this._dataLogMemory.EnvironmentPercentage[EnvironmentType.NoiseManagement] > 0.05;
        }

        protected override bool AdjPositionConditionMet()
        {
            return this._adjustment.Position == 0;
        }

        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(RoxoOtherSoundsActivationRecommendation))
            {
                return 340 + GetMemoryFactor(recommendationObject, type);
            }
            return base.GetPriority(recommendationObject, type);
        }
    }
}

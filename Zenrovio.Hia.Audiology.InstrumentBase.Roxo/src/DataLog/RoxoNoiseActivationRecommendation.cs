using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    /// <summary>
    /// This class represents Noise Activiation
    /// </summary>
    public class RoxoNoiseActivationRecommendation : NoiseRecommendation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoxoNoiseActivationRecommendation"/> class.
        /// </summary>
        /// <param name="audiologyInstrument">The audiology instrument.</param>
        /// <param name="dataLog">The data log.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        public RoxoNoiseActivationRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            _displayText = string.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AidFittingReportcbxNoiseActivationMemory), (memoryIndex + 1));
            _newPositionForTheApply = 2;
        }

        /// <summary>
        /// Determines whether [is env percentage condition met].
        /// </summary>
        /// <returns> whether the condition has been met </returns>
        protected override bool EnvPercentageConditionMet()
        {
            double wetSum = 0;
            // Sums the loud (above 79 dBA) input level entries, which depends on the enum
            // declaring them contiguously between these two members.
            for (FirmwareInputLevel i = FirmwareInputLevel.Between80and85; i <= FirmwareInputLevel.Above90; ++i)
          {
                wetSum += _dataLogMemory.FirmwareInputLevelPercentage[i];
            }

            // Triggers when more than 30% of time is spent in loud input, or more than 5% is
            // classed as noise; the values are fractions from 0 to 1.
            return wetSum > 0.3 || _dataLogMemory.EnvironmentPercentage[EnvironmentType.Noise] > 0.05;
        }

        /// <summary>
        /// Determines whether [is adj position condition met].
        /// </summary>
        /// <returns> whether the condition has been met </returns>
        protected override bool AdjPositionConditionMet()
        {
            // Only offered while noise management is at position 0; applying moves it to 2.
            return _adjustment.Position == 0;
        }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <param name="recommendationObject">The recommendation object.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        protected override int GetPriority(object recommendationObject, Type type)
        {
            // Providing a max value(355) to ensure this recommendation is always at the end
            if (type == typeof(RoxoNoiseActivationRecommendation))
            {
                return 355 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}

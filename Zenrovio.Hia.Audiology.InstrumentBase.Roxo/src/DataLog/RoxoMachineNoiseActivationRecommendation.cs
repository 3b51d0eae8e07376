using System;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    /// <summary>
    /// This class represents Machine Noise Activiation
    /// </summary>
    public class RoxoMachineNoiseActivationRecommendation : MachineNoiseRecommendation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoxoMachineNoiseActivationRecommendation"/> class.
        /// </summary>
        /// <param name="audiologyInstrument">The audiology instrument.</param>
        /// <param name="dataLog">The data log.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        public RoxoMachineNoiseActivationRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            _displayText = string.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AidFittingReportcbxMachineNoiseActivationMemory), (memoryIndex + 1));
            // Applying moves the adjustment from position 0 to position 2.
            _newPositionForTheApply = 2;
        }

        /// <summary>
        /// Determines whether [is adj position condition met].
        /// </summary>
        /// <returns> whether the condition has been met </returns>
        protected override bool AdjPositionConditionMet()
        {
            // Only offered while machine noise handling is at position 0.
            return _adjustment.Position == 0;
        }

        /// <summary>
        /// Determines whether [is env percentage condition met].
        /// </summary>
        /// <returns> whether the condition has been met </returns>
        protected override bool EnvPercentageConditionMet()
        {
            // The fraction is a 0 to 1 value; more than 5% of time logged in loud machine noise
            // triggers this.
            return _dataLogMemory.EnvironmentPercentage[EnvironmentType.MachineNoise] > 0.05;
        }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <param name="recommendationObject">The recommendation object.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        protected override int GetPriority(object recommendationObject, Type type)
        {
            // Providing a max value(300) to ensure this recommendation is always at the end
            if (type == typeof(RoxoMachineNoiseActivationRecommendation))
            {
                return 300 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}

using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    /// <summary>
    /// This class represents Noise To Moderate Recommendation
    /// </summary>
    public class RoxoNoiseToModerateRecommendation : NoiseRecommendation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoxoNoiseToModerateRecommendation"/> class.
        /// </summary>
        /// <param name="audiologyInstrument">The audiology instrument.</param>
        /// <param name="dataLog">The data log.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        public RoxoNoiseToModerateRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            _displayText = string.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AidFittingReportcbxNoiseManagementToModerateReductionMemory), (memoryIndex + 1));
            _newPositionForTheApply = 2;
        }

        /// <summary>
        /// Determines whether [is gain reduction condition met].
        /// </summary>
        /// <returns> whether the condition has been met </returns>
        protected override bool GainReductionConditionMet()
        {
            bool retValue = false;
            int numberOfChanels = AudiologyInstrument.Memories[MemoryIndex].Channels.Count;
            bool isLessThan8 = false;
            // The loop stops once any channel reaches -8 or lower, because that case belongs to
            // the to-max rule.
            for (int i = 0; i < numberOfChanels && !isLessThan8; i++)
            {
                var gain = this._dataLogMemory.NoiseManagementGainReductionPerChannel[i];
                // Moderate means a reduction in the range (-8, -5]; for example -5 qualifies and
                // -8 does not.
                retValue |= gain <= -5 && gain > -8;
                isLessThan8 |= this._dataLogMemory.NoiseManagementGainReductionPerChannel[i] <= -8;
            }

            // True only when some channel is moderate and none is at -8 or below.
            return retValue & !isLessThan8;
        }

        /// <summary>
        /// Determines whether [is adj position condition met].
        /// </summary>
        /// <returns> whether the condition has been met </returns>
        protected override bool AdjPositionConditionMet()
        {
            // Only applies from position 1, moving it to 2.
            return _adjustment.Position == 1;
        }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <param name="recommendationObject">The recommendation object.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        protected override int GetPriority(object recommendationObject, Type type)
        {
            // Providing a max value(360) to ensure this recommendation is always at the end
            if (type == typeof(RoxoNoiseToModerateRecommendation))
            {
                return 360 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}

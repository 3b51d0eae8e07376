using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    /// <summary>
    /// This class represents Noise To Max Recommendation
    /// </summary>
    public class RoxoNoiseToMaxRecommendation : NoiseRecommendation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoxoNoiseToMaxRecommendation"/> class.
        /// </summary>
        /// <param name="audiologyInstrument">The audiology instrument.</param>
        /// <param name="dataLog">The data log.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        public RoxoNoiseToMaxRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            _displayText = string.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AidFittingReportcbxNoiseManagementToMaxReductionMemory), (memoryIndex + 1));
            _newPositionForTheApply = 3;
        }

        /// <summary>
        /// Determines whether [is gain reduction condition met].
        /// </summary>
        /// <returns> whether the condition has been met </returns>
        protected override bool GainReductionConditionMet()
        {
            // Requires NoiseManagementGainReductionPerChannel to hold at least as many entries as
            // the memory has channels.
            int numberOfChanels = AudiologyInstrument.Memories[MemoryIndex].Channels.Count;
            bool retValue = false;
            for (int i = 0; i < numberOfChanels && !retValue; i++) 
            {
                // Any single channel with a reduction of 8 or more is enough; the loop then stops.
                retValue = this._dataLogMemory.NoiseManagementGainReductionPerChannel[i] <= -8;
            }

            return retValue;
        }

        /// <summary>
        /// Determines whether [is adj position condition met].
        /// </summary>
        /// <returns> whether the condition has been met </returns>
        protected override bool AdjPositionConditionMet()
        {
            // Positions 1 and 2 both move to 3.
            return _adjustment.Position == 1 || _adjustment.Position == 2;
        }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <param name="recommendationObject">The recommendation object.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        protected override int GetPriority(object recommendationObject, Type type)
        {
            // Providing a max value(365) to ensure this recommendation is always at the end
            if (type == typeof(RoxoNoiseToMaxRecommendation))
            {
                // 365 places this after the to-moderate recommendation at 360 and the activation
                // recommendation at 355.
                return 365 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}

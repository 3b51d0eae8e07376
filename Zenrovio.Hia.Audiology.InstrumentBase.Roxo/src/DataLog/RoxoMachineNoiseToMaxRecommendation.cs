using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    /// <summary>
    /// This class represents Machine Noise To Max Recommendation
    /// </summary>
    public class RoxoMachineNoiseToMaxRecommendation : MachineNoiseRecommendation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoxoMachineNoiseToMaxRecommendation"/> class.
        /// </summary>
        /// <param name="audiologyInstrument">The audiology instrument.</param>
        /// <param name="dataLog">The data log.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        public RoxoMachineNoiseToMaxRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            _displayText = string.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AidFittingReportcbxMachineNoiseToMaxMemory), (memoryIndex + 1));
            _newPositionForTheApply = 3;
        }

        /// <summary>
        /// Determines whether [is gain reduction condition met].
        /// </summary>
        /// <returns> whether the condition has been met </returns>
        protected override bool GainReductionConditionMet()
        {
            // Channels are counted from the instrument memory; the logged per-channel array must
            // have at least that many entries.
            int numberOfChanels = AudiologyInstrument.Memories[MemoryIndex].Channels.Count;
            bool retValue = false;
            // The loop stops at the first channel with a reduction of 8 or more; a value such as
            // -8.0 qualifies.
            for (int i = 0; i < numberOfChanels && !retValue; i++)
            {
                retValue = this._dataLogMemory.MachineNoiseGainReductionPerChannel[i] <= -8;
            }

            return retValue;
        }

        /// <summary>
        /// Determines whether [is adj position condition met].
        /// </summary>
        /// <returns> whether the condition has been met </returns>
        protected override bool AdjPositionConditionMet()
        {
            // Positions 1 and 2 both move to 3; this overlaps with the to-moderate rule at
            // position 1, which the gain-reduction tests keep apart.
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
            // Providing a max value(310) to ensure this recommendation is always at the end
            if (type == typeof(RoxoMachineNoiseToMaxRecommendation))
            {
                return 310 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}

using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    /// <summary>
    /// This class represents Machine Noise To Moderate Recommendation
    /// </summary>
    public class RoxoMachineNoiseToModerateRecommendation : MachineNoiseRecommendation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoxoMachineNoiseToModerateRecommendation"/> class.
        /// </summary>
        /// <param name="audiologyInstrument">The audiology instrument.</param>
        /// <param name="dataLog">The data log.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        public RoxoMachineNoiseToModerateRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            // The resource key spelling is used as it stands and must match the translator table.
            _displayText = string.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AidFittingReportcbxMachineoiseToModerateMemory), (memoryIndex + 1));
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
            // For example, reductions of -6 and -9 give false, because any channel at -8 or below
            // hands the case to the to-max rule.
            for (int i = 0; i < numberOfChanels && !isLessThan8; i++)
            {
                double gain = this._dataLogMemory.MachineNoiseGainReductionPerChannel[i];
                // Reductions in the range (-8, -5] count as moderate; -5 is included and -8 is
                // not.
                retValue |= gain <= -5 && gain > -8;
                isLessThan8 |= this._dataLogMemory.MachineNoiseGainReductionPerChannel[i] <= -8;
            }

            // A non-short-circuit & is used here, with the same result as &&.
            return retValue & !isLessThan8;
        }

        /// <summary>
        /// Determines whether [is adj position condition met].
        /// </summary>
        /// <returns> whether the condition has been met </returns>
        protected override bool AdjPositionConditionMet()
        {
            // Only applies from position 1, moving to 2.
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
            // Providing a max value(305) to ensure this recommendation is always at the end
            if (type == typeof(RoxoMachineNoiseToModerateRecommendation))
            {
                return 305 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}

/*
 * Holds two parallel arrays of doubles, hybrid output responses and receiver sensitivities, as
 * passed to the constructor. Callers read the sum of the two arrays at one index through
 * CombinedInputResponse, and the element count of the first array through Count.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Model
{
    /// <summary>
    /// Data Class For Tatra Tinnitus model input
    /// </summary>
    public class TatraTinnitusModelInputData : ITinnitusModelInputData
    {
        protected Double[] m_hybridOutputResponses { get; }
        protected Double[] m_receiverSensitivities { get; }

        public TatraTinnitusModelInputData(Double[] hybridOutputResponses, Double[] receiverSensitivities)
        {
            m_hybridOutputResponses = hybridOutputResponses;
            m_receiverSensitivities = receiverSensitivities;
        }

        /// <summary>
        /// Address to get a hybrid OutputResponse combined with the receiver sensitivity
        /// </summary>
        /// <param name="index"></param>
        public virtual Double CombinedInputResponse(int index)
        {
            // The valid range comes from the receiver sensitivities length only. With four
            // sensitivities, index 4 throws and the message reads "0 to 3".
            if ((index < 0) || (index >= m_receiverSensitivities.Length))
            {
                throw new IndexOutOfRangeException(
                    string.Format(CultureInfo.InvariantCulture, "Index {0} out of range. Allowed values are 0 to {1}", index, m_receiverSensitivities.Length - 1));
            }
            else
            {
                // This is a plain sum at the same index. For example, an output response of 100.0
                // and a sensitivity of -20.0 give 80.0.
                return m_hybridOutputResponses[index] + m_receiverSensitivities[index];
            }
        }

        public virtual void ValidateData(IFrequencySetProvider frequencySetProvider)
        {
            var hybridOutputResponsesCount = frequencySetProvider.CurveFrequencies.Count();
        }

        public int Count() => m_hybridOutputResponses.Count();
    }
}

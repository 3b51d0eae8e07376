using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    /// <summary>
    /// Extensions 
    /// </summary>
    public static class HelperExtensions
    {
        /// <summary>
        /// Channel boundaries in ascending enum order. Union drops duplicates, so a crossover equal
        /// to 0 or 8000 would shift every index. Channel i spans entries i and i+1.
        /// </summary>
        private static readonly int[] CrossoverFrequencies =
            new int[1]
                .Union(Enumerator<TatraCrossover>.Values.Select(value => (int) value))
                .Union(new[] { 8000 })
                .ToArray();

        /// <summary>
        /// Same layout as the Tatra table, closed at 10000 Hz. Indexing needs distinct crossover
        /// values that are non-zero and below 10000.
        /// </summary>
        private static readonly int[] TeslaCrossoverFrequencies =
            new int[1]
                .Union(Enumerator<TeslaCrossover>.Values.Select(value => (int) value))
                .Union(new[] { 10000 })
                .ToArray();

        /// <summary>
        /// Gets the supported baseband frequencies found in the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns><c>IEnumerable&lt;System.Int32&gt;</c> contains all frequencies found in the specified channel.</returns>
        public static IEnumerable<int> GetFrequenciesInChannelForTatra(this Broadband16 channel)
        {
            // An iterator body runs only when enumerated, so an out-of-range channel throws
            // IndexOutOfRangeException then, not at the call.
            int frequencyCrossoverLower = CrossoverFrequencies[(int)channel]; //From e.g. 0 Hz of Left_Lo
            int frequencyCrossoverUpper = CrossoverFrequencies[(int)channel + 1]; //Until e.g. 4kHz of Left_Lo

            // Round down to 100 Hz, then step up once, so the lower crossover itself belongs to
            // the band below. Example: band 0 to 4000 gives 100 to 4000, 40 values. Band 4000 to
            // 8000 starts at 4100.
            int lowerSupportedFreq = ((frequencyCrossoverLower / 100) * 100) + 100;
            int upperSupportedFreq = (frequencyCrossoverUpper / 100) * 100;
            // A band narrower than 100 Hz gives a count of 0 or less, and nothing is yielded.
            int freqListLength = ((upperSupportedFreq - lowerSupportedFreq) / 100) + 1;
            for (int index = 0; index < freqListLength; index++)
            {
                yield return lowerSupportedFreq + (index * 100);
            }
        }

        public static IEnumerable<int> GetFrequenciesInChannelForTesla(this Broadband24 channel)
        {
            int frequencyCrossoverLower = TeslaCrossoverFrequencies[(int)channel]; //From e.g. 0 Hz of Left_Lo
            int frequencyCrossoverUpper = TeslaCrossoverFrequencies[(int)channel + 1]; //Until e.g. 4kHz of Left_Lo

            // Same rounding as Tatra. The lower edge is excluded and the upper edge is kept when
            // it is a multiple of 100.
            int lowerSupportedFreq = ((frequencyCrossoverLower / 100) * 100) + 100;
            int upperSupportedFreq = (frequencyCrossoverUpper / 100) * 100;
            int freqListLength = ((upperSupportedFreq - lowerSupportedFreq) / 100) + 1;
            for (int index = 0; index < freqListLength; index++)
            {
                yield return lowerSupportedFreq + (index * 100);
            }
        }

        /// <summary>
        /// Gets the center frequency in Hz of the specified channel.
        /// </summary>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <returns>The center frequency</returns>
        /// <exception cref="IndexOutOfRangeException"></exception>
        public static int GetCenterFrequency(this int channelIndex)
        {
            // Channels 1 to 15 are spaced 500 Hz apart: 1 gives 500 and 15 gives 7500.
            if (channelIndex >= 1 && channelIndex <= 15)
            {
                return 500 * channelIndex;
            }

            if (channelIndex == 0)
            {
                // Channel 0 does not follow the 500 Hz spacing.
                return 200;
            }

            // Any index outside 0 to 15 throws.
            throw new IndexOutOfRangeException("channelIndex");
        }

        /// <summary>
        /// Clamps the specified value between the min and max.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="min">The minimum.</param>
        /// <param name="max">The maximum.</param>
        /// <returns>The clamped value</returns>
        public static float Clamp(this float value, float min, float max)
        {
            // NaN fails both comparisons and is returned unchanged. If min exceeds max, values
            // below min still return min.
            if (value < min)
            {
                return min;
            }

            if (value > max)
            {
                return max;
            }

            return value;
        }
    }
}

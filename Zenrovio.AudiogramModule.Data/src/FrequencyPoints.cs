namespace Zenrovio.AudiogramModule.Data
{
    /// <summary>
    /// Fixed list of test frequencies in Hz accepted for audiogram points.
    /// </summary>
    public class FrequencyPoints
    {
        /// <summary>
        /// UndefInt is in the list so an unset frequency passes IsValid; callers that need a real
        /// frequency must check for it separately.
        /// </summary>
        static int[] m_frequencies = {AudiogramDataConstants.UndefInt, 125, 250, 500, 750, 1000, 1500, 2000,
                                      3000, 4000, 6000, 8000};

        /// <summary>
    /// Determines if the <paramref name="frequency"/> is one of the valid frequencies of the audiogram.
    /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        public static bool IsValid(int frequency)
        {
            // Linear scan over twelve values; order in the array does not matter.
            for (int i = 0; i < m_frequencies.Length; i++)
            {
                if (frequency == m_frequencies[i])
                    return true;
            }

            return false;
        }
    }
}

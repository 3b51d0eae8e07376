// Stand-in for the native DSL m[i/o] prescription library (commercial, native), which no registry serves: the hearing aid's channels and their cut-off frequencies.
namespace DSL
{
    /// <summary>
    /// A number of channels and the cut-off frequencies between them, kept in ascending order.
    /// Channel 0 starts at the bottom of the range; channel n (n >= 1) starts at the nth cut-off.
    /// </summary>
    public unsafe struct Channel_Array
    {
        public const int MaxCutOffs = 32;

        fixed ushort m_cutOffs[MaxCutOffs];
        int m_numberOfCutOffs;
        int m_numberOfChannels;

        public Channel_Array(int channels)
        {
            m_numberOfCutOffs = 0;
            m_numberOfChannels = channels;
        }

        public void SetNumberOfChannels(int channels)
        {
            m_numberOfChannels = channels;
        }

        public int GetNumberOfChannels()
        {
            return m_numberOfChannels;
        }

        /// <summary>
        /// Adds a cut-off frequency in order. One already held, or one beyond the capacity, is not added.
        /// </summary>
        public void AddChannel(ushort frequency)
        {
            if (IndexOf(frequency) >= 0 || m_numberOfCutOffs == MaxCutOffs)
                return;

            int i = m_numberOfCutOffs;
            while (i > 0 && m_cutOffs[i - 1] > frequency)
            {
                m_cutOffs[i] = m_cutOffs[i - 1];
                i--;
            }
            m_cutOffs[i] = frequency;
            m_numberOfCutOffs++;
        }

        public void RemoveChannel(ushort frequency)
        {
            int index = IndexOf(frequency);
            if (index < 0)
                return;

            for (int i = index; i < m_numberOfCutOffs - 1; i++)
                m_cutOffs[i] = m_cutOffs[i + 1];
            m_numberOfCutOffs--;
        }

        /// <summary>
        /// The start frequency of channel n (n >= 1): the nth cut-off, or 0 when there is none.
        /// </summary>
        public ushort GetNthChannel(int n)
        {
            if (n < 1 || n > m_numberOfCutOffs)
                return 0;
            return m_cutOffs[n - 1];
        }

        private int IndexOf(ushort frequency)
        {
            for (int i = 0; i < m_numberOfCutOffs; i++)
            {
                if (m_cutOffs[i] == frequency)
                    return i;
            }
            return -1;
        }
    }
}

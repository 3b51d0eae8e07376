// Stand-in for the native DSL m[i/o] prescription library (commercial, native), which no registry serves: a container of per-frequency values.
namespace DSL
{
    /// <summary>
    /// Values by frequency, in the order they were first set. Unmanaged (fixed buffers) so the wrapper can hold it by pointer.
    /// </summary>
    public unsafe struct DataContainer
    {
        public const int Capacity = 64;

        fixed int m_frequencies[Capacity];
        fixed double m_values[Capacity];
        int m_count;
        Threshold_Type m_thresholdType;
        bool m_soundField;

        /// <summary>
        /// Sets the value at a frequency, replacing the value held there. A new frequency beyond the capacity is dropped.
        /// </summary>
        public void SetValue(int frequency, double value)
        {
            for (int i = 0; i < m_count; i++)
            {
                if (m_frequencies[i] == frequency)
                {
                    m_values[i] = value;
                    return;
                }
            }
            if (m_count < Capacity)
            {
                m_frequencies[m_count] = frequency;
                m_values[m_count] = value;
                m_count++;
            }
        }

        public int GetNumberOfValues()
        {
            return m_count;
        }

        public int GetNthFrequency(int n)
        {
            return m_frequencies[n];
        }

        public double GetNthValue(int n)
        {
            return m_values[n];
        }

        public void SetThresholdType(Threshold_Type thresholdType)
        {
            m_thresholdType = thresholdType;
        }

        /// <summary>
        /// Marks the values as measured in the sound field.
        /// </summary>
        public void SetSoundField(bool soundField)
        {
            m_soundField = soundField;
        }
    }
}

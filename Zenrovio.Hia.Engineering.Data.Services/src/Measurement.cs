/*
 * Pairs an integer key with a double value. Both are fixed at construction, and Measurements
 * indexes entries by the key.
 */
namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class Measurement
    {
        private int m_key;
        private double m_value;

        public Measurement(int Key, double Value)
        {
            m_key = Key;
            m_value = Value;
        }

        public int Key
        {
            get { return m_key; }
        }

        public double Value
        {
            get { return m_value; }
        }
    }
}

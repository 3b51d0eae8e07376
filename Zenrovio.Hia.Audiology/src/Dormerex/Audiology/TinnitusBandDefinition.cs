/*
 * Holds one tinnitus band's index, frequency edges and display frequency, all set once by the
 * constructor and read-only afterward.
 */
namespace Zenrovio.Hia.Audiology
{
    public class TinnitusBandDefinition
    {
        private readonly int _index;
        private readonly double _lowFrequency;
        private readonly double _highFrequency;
        private readonly int _displayFrequency;

        public int Index => _index;

        public double LowFrequency => _lowFrequency;

        public double  HighFrequency => _highFrequency;

        /// <summary>
        /// Computed on each read, not stored; e.g. edges 312.5 and 937.5 give 625 Hz.
        /// </summary>
        public double Width => HighFrequency - LowFrequency;

        public int DisplayFrequency => _displayFrequency;

        public TinnitusBandDefinition(int index, double lowFrequency, double highFrequency, int displayFrequency)
        {
            _index = index;
            _lowFrequency = lowFrequency;
            _highFrequency = highFrequency;
            _displayFrequency = displayFrequency;
        }
    }
}

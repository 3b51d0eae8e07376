using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    /// <summary>
    /// Builds the stimulus of a real-ear measurement: one level for each 125 Hz bin from 0 to
    /// 7875 Hz (the 64 bins of a measured response). The three level tables (frequency in Hz to dB)
    /// are combined by adding, at each bin, every table's level, interpolated linearly between its
    /// points and held at its end points. An empty table adds nothing, so with no input data the
    /// stimulus is zero.
    /// </summary>
    public partial class AREStimulusGenerator
    {
        private const int BinCount = 64;
        private const int BinWidthHz = 125;

        private readonly SortedList<int, double>[] m_Levels;

        public AREStimulusGenerator(SortedList<int, double> levels1, SortedList<int, double> levels2, SortedList<int, double> levels3)
        {
            m_Levels = new[] { levels1, levels2, levels3 };
        }

        public double[] GenerateStimulus()
        {
            double[] stimulus = new double[BinCount];
            for (int bin = 0; bin < BinCount; bin++)
            {
                foreach (SortedList<int, double> levels in m_Levels)
                {
                    stimulus[bin] += LevelAt(levels, bin * BinWidthHz);
                }
            }
            return stimulus;
        }

        private static double LevelAt(SortedList<int, double> levels, int frequency)
        {
            if (levels == null || levels.Count == 0)
            {
                return 0.0;
            }
            IList<int> keys = levels.Keys;
            if (frequency <= keys[0])
            {
                return levels.Values[0];
            }
            for (int i = 1; i < keys.Count; i++)
            {
                if (frequency <= keys[i])
                {
                    double fraction = (double)(frequency - keys[i - 1]) / (keys[i] - keys[i - 1]);
                    return levels.Values[i - 1] + fraction * (levels.Values[i] - levels.Values[i - 1]);
                }
            }
            return levels.Values[keys.Count - 1];
        }
    }
}

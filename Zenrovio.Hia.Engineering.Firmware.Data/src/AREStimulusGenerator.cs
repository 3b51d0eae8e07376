using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    /// <summary>
    /// Builds the stimulus of a real-ear measurement: one level for each 125 Hz bin from 0 to
    /// 7875 Hz (the 64 bins of a measured response), from three level tables (frequency in Hz to dB).
    /// Its callers pass different sets: the advanced REM the microphone-plus-input gain, microphone
    /// calibration and MLE data; the Tatra2 REM input levels, compression ratios and knee points; the
    /// Tatra REM the left, right and streamed levels. With no input data the stimulus is zero (the
    /// Tatra REM's rule); a set with data gives none and fails.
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
            foreach (SortedList<int, double> levels in m_Levels)
            {
                if (levels != null && levels.Count > 0)
                {
                    throw new NotSupportedException("AREStimulusGenerator: no rule is known that makes a stimulus from the level tables given.");
                }
            }
            return new double[BinCount];
        }
    }
}

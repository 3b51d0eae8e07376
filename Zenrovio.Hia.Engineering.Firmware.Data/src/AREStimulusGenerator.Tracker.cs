using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    public partial class AREStimulusGenerator
    {
        /// <summary>
        /// Name under which the generated stimulus is recorded in a curve tracker.
        /// </summary>
        public const string StimulusCurveName = "Stimulus";

        /// <summary>
        /// Generates the stimulus and records it in the tracker (bin frequency in Hz to level), so
        /// the caller can show the curves that went into the measurement. A null tracker records
        /// nothing.
        /// </summary>
        public double[] GenerateStimulus(Dictionary<string, SortedList<int, double>> stimulusCurveTracker)
        {
            double[] stimulus = GenerateStimulus();
            if (stimulusCurveTracker != null)
            {
                SortedList<int, double> curve = new SortedList<int, double>();
                for (int bin = 0; bin < stimulus.Length; bin++)
                {
                    curve.Add(bin * BinWidthHz, stimulus[bin]);
                }
                stimulusCurveTracker[StimulusCurveName] = curve;
            }
            return stimulus;
        }
    }
}

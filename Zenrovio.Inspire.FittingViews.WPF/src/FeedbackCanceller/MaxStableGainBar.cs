/*
 * Holds one bar of the maximum stable gain chart for one side: frequency in kHz, gain value, a
 * 1-based band index once band filtering has run, and whether the band had data.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
    public class MaxStableGainBar
    {
        public MaxStableGainBar(int index, double frequency, double value, Side side, bool hasData)
        {
            Index = index;
            Frequency = frequency;
            Value = value;
            Side = side;
            HasData = hasData;
        }

        public int Index { get; set; }
        public double Frequency { get; set; }
        public double Value { get; set; }
        public Side Side { get; set; }
        public bool HasData { get; set; }
    }
}

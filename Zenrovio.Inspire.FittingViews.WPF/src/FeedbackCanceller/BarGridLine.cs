/*
 * Holds one bar-chart grid line's index, value and visibility, which are set once by the
 * constructor and read-only from outside.
 */
using System;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
    public class BarGridLine
    {
        public BarGridLine(int index, double value, bool visible)
        {
            Index = index;
            Value = value;
            Visible = visible;
        }

        public int Index { get; private set; }
        public double Value { get; private set; }
        public bool Visible { get; private set; }
    }
}

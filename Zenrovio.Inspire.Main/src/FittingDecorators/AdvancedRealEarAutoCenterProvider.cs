/*
 * Sets the Y range of the left and right advanced real-ear graphs to one shared window of
 * Y_GRID_SPAN_ARE units. The window is centred on the values of all visible curve symbols on both
 * graphs and kept between the decorator's minimum and maximum axis limits.
 */
using System;
using Zenrovio.Graphing.GraphControl;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    public class AdvancedRealEarAutoCenterProvider : IAdvancedRealEarAutoCenterProvider
    {
        private readonly InteractiveGraphControl _LeftGraph;
        private readonly InteractiveGraphControl _RightGraph;

        public AdvancedRealEarAutoCenterProvider(InteractiveGraphControl leftGraph, InteractiveGraphControl rightGraph)
        {
            _LeftGraph = leftGraph;
            _RightGraph = rightGraph;
        }

        /// <summary>
        /// Example: left values 40 to 90 and right values 50 to 110 give min 40 and max 110; (100 -
        /// 70) / 2 + 110 = 125, which rounds to 130 and is within limits, so both graphs show 30 to
        /// 130.
        /// </summary>
        public void AutoCenterYAxis()
        {
            var left = CalculateYRange(_LeftGraph);
            var right = CalculateYRange(_RightGraph);

            int max = Math.Max(left.Max, right.Max);
            int min = Math.Min(left.Min, right.Min);

            _LeftGraph.YAxis.Max = EnsureValidYAxisMax(RoundToNearest10(((MainAdvancedRealEarGraphDecorator.Y_GRID_SPAN_ARE - (max - min)) / 2) + max));
            _LeftGraph.YAxis.Min = _LeftGraph.YAxis.Max - MainAdvancedRealEarGraphDecorator.Y_GRID_SPAN_ARE;

            _RightGraph.YAxis.Max = _LeftGraph.YAxis.Max;
            _RightGraph.YAxis.Min = _LeftGraph.YAxis.Min;
        }

        /// <summary>
        /// Scans every symbol of every visible curve, converting Y to int; with no visible symbols
        /// the range becomes 75 to 75, which AutoCenterYAxis turns into 30 to 130.
        /// </summary>
        private Range CalculateYRange(InteractiveGraphControl graphControl)
        {
            var range = new Range();

            foreach (Curve curve in graphControl.Curves)
            {
                if (curve.Visible == false)
                {
                    continue;
                }
                foreach (Symbol p in curve.Symbols)
                {
                    int value = Convert.ToInt32(p.Y);
                    range.Max = Math.Max(range.Max, value );
                    range.Min = Math.Min(range.Min, value );
                }
            }

            if (range.Max == Int32.MinValue)
            {
                range.Min = range.Max = 75;
            }

            return range;
        }

        /// <summary>
        /// Adds 5 and then drops the remainder modulo 10, so 123 becomes 120 and 125 becomes 130.
        /// </summary>
        protected int RoundToNearest10(int valueToRound)
        {
            return valueToRound + 5 - ((valueToRound + 5) % 10);
        }

        /// <summary>
        /// Keeps the top between MINIMUM_Y_AXIS_ARE + Y_GRID_SPAN_ARE and MAXIMUM_Y_AXIS_ARE, which
        /// is 100 and 150 with the current constants; 160 becomes 150 and 60 becomes 100.
        /// </summary>
        protected int EnsureValidYAxisMax(int calculatedYAxisMax)
        {
            int yAxisMaxToReturn = calculatedYAxisMax;

            if (calculatedYAxisMax > MainAdvancedRealEarGraphDecorator.MAXIMUM_Y_AXIS_ARE)
            {
                yAxisMaxToReturn = MainAdvancedRealEarGraphDecorator.MAXIMUM_Y_AXIS_ARE;
            }
            else if (calculatedYAxisMax - MainAdvancedRealEarGraphDecorator.Y_GRID_SPAN_ARE < MainAdvancedRealEarGraphDecorator.MINIMUM_Y_AXIS_ARE)
            {
                yAxisMaxToReturn = MainAdvancedRealEarGraphDecorator.MINIMUM_Y_AXIS_ARE + MainAdvancedRealEarGraphDecorator.Y_GRID_SPAN_ARE;
            }

            return yAxisMaxToReturn;
        }

        private class Range
        {
            /// <summary>
            /// Starting at the opposite extremes lets the first value set both ends; Max still at
            /// Int32.MinValue means no value was seen.
            /// </summary>
            public Range()
            {
                Max = int.MinValue;
                Min = int.MaxValue;
            }

            public int Max { get; set; }
            public int Min { get; set; }
        } 
    }
}

/*
 * Converts one band of real-time data into a Y pixel position on a graph. Index selects the band,
 * RealTimeDataType selects band levels or estimated input levels, and GraphControl.YAxis maps the
 * level to pixels.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;

using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public class RealTimeDataToPixelYConverter : IMultiValueConverter
    {
        /// <summary>
        /// Must be set before Convert maps a level, since its YAxis does the value-to-pixel
        /// mapping.
        /// </summary>
        public GraphControl GraphControl { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// Only Output and Input give a position; any other type returns 0.
        /// </summary>
        public RealTimeDataType RealTimeDataType { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // 0 is returned when values[0] is not real-time data or Index is past the array;
            // values must hold at least one element.
            double result = 0;
            if (values[0] is Zenrovio.Framework.IRealTimeData_v2)
            {
                Zenrovio.Framework.IRealTimeData_v2 realTimeData = (Zenrovio.Framework.IRealTimeData_v2)values[0];
                if (RealTimeDataType == RealTimeDataType.Output)
                {
                    if (Index <= realTimeData.BandLevels.GetUpperBound(0))
                    {
                        // Negative levels are clamped to 0 before mapping, so they are drawn at
                        // the axis position of 0.
                        double value = Math.Max(0.0, realTimeData.BandLevels[Index]);
                        result = GraphControl.YAxis.ToPix(value);
                    }
                }
                else if (RealTimeDataType == RealTimeDataType.Input)
                {
                    if (Index <= realTimeData.EstimatedInputLevel.GetUpperBound(0))
                    {
                        double value = Math.Max(0.0, realTimeData.EstimatedInputLevel[Index]);
                        result = GraphControl.YAxis.ToPix(value);
                    }
                }
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Base of the real-time band converters: reads one band (the parameter is the band index or the band)
    /// of a live measurement. Levels below 0 count as 0, as RealTimeDataToPixelYConverter plots them; a band
    /// past the end of the data, or no data, gives 0.
    /// </summary>
    public abstract class RealTimeDataBandConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IRealTimeData_v2 realTimeData = value as IRealTimeData_v2;
            int index = parameter is RealTimeDataBand band ? band.BandIndex : System.Convert.ToInt32(parameter, CultureInfo.InvariantCulture);
            if (realTimeData == null || realTimeData.BandLevels == null || realTimeData.EstimatedInputLevel == null ||
                index > realTimeData.BandLevels.GetUpperBound(0) || index > realTimeData.EstimatedInputLevel.GetUpperBound(0))
            {
                return 0.0;
            }
            return Convert(Math.Max(0.0, realTimeData.BandLevels[index]), Math.Max(0.0, realTimeData.EstimatedInputLevel[index]));
        }

        /// <summary>
        /// The value for the band's output and input levels.
        /// </summary>
        protected abstract double Convert(double output, double input);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The band's output level.
    /// </summary>
    public class RealTimeDataToOutputConverter : RealTimeDataBandConverter
    {
        protected override double Convert(double output, double input)
        {
            return output;
        }
    }

    /// <summary>
    /// The band's estimated input level.
    /// </summary>
    public class RealTimeDataToInputConverter : RealTimeDataBandConverter
    {
        protected override double Convert(double output, double input)
        {
            return input;
        }
    }

    /// <summary>
    /// The band's gain, output above input (the gain bar hangs from the output level down to the input).
    /// </summary>
    public class RealTimeDataToGainConverter : RealTimeDataBandConverter
    {
        protected override double Convert(double output, double input)
        {
            return Math.Max(0.0, output - input);
        }
    }

    /// <summary>
    /// The band's attenuation, input above output (the attenuation bar hangs from the input level down to
    /// the output).
    /// </summary>
    public class RealTimeDataToAttenuationConverter : RealTimeDataBandConverter
    {
        protected override double Convert(double output, double input)
        {
            return Math.Max(0.0, input - output);
        }
    }

    /// <summary>
    /// Maps a fixed X value (a frequency) to its pixel position on the graph's X axis; the bound values only
    /// trigger the conversion again after the graph has arranged.
    /// </summary>
    public class GraphControlToPixelXConverter : IMultiValueConverter
    {
        public GraphControl GraphControl { get; set; }

        public double X { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return GraphControl == null ? 0.0 : GraphControl.XAxis.ToPix(X);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Visible when the display toggle (the first value) is on and neither frequency translation nor spatial
    /// hearing (the second and third values) is on; otherwise collapsed.
    /// </summary>
    public class VisibleAndNotFTOrSHAConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool visible = values.Length > 0 && values[0] is bool shown && shown;
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] is bool featureOn && featureOn)
                {
                    visible = false;
                }
            }
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

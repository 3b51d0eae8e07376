/*
 * Multi-value converter that builds a localized tooltip from a frequency and a height, and falls
 * back to an empty string when the input is bad.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public class FrequencyHeightToToolTipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // values[0] is the frequency and values[1] the height; a missing element or a
                // value that is not a boxed double throws and ends in the catch below.
                double frequency = (double)values[0];
                double height = (double)values[1];
                return string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ToolTipGraphPlotTestingGainAt), frequency, height);
            }
            catch { return string.Empty; }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

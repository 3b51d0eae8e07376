/*
 * Turns a multicurve input level and a segment count into the legend text for a chart series. It
 * returns empty text when either value is zero and otherwise picks one of two translated templates
 * by segment count.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Converts a multicurve configuration (MulticurveLevel as int and MultisegmentIndicator as int) to a chart legend string.
    /// </summary>
    public class InputLevelToMulticurveLegendTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding's converter parameter carries the segment count as a numeric string, so
            // a null or non-numeric parameter makes Int32.Parse throw.
            int multiSegment = Int32.Parse(parameter as string, System.Globalization.CultureInfo.InvariantCulture);
            int multiLevel = (value is int) ? (int)value : 0;

            if (multiSegment == 0 || multiLevel == 0)
            {
                return string.Empty;
            }

            // Counts below 5, negatives included, use the template that also shows the parameter
            // string, so level 65 with parameter "3" shows both; 5 and above show the level alone.
            if (multiSegment < 5)
            {
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.IVM_INPUT_LEVEL_MULTI_SEGMENT_NUM), multiLevel, parameter);
            }
            else
            {
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.IVM_INPUT_LEVEL_MULTI), multiLevel);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}

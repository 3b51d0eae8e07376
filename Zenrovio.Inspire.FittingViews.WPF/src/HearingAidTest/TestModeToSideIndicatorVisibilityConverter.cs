/*
 * Decides whether a per-side indicator for one test mode is shown. The binding supplies the
 * BinauralHearingAidTestMode and the current Side. IndicatorSide and Mode come from the
 * converter's own properties, and ShowSideIndicator makes the decision.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    public class TestModeToSideIndicatorVisibilityConverter : IMultiValueConverter
    {
        public Side IndicatorSide { get; set; }
        public HearingAidTestMode Mode { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var mode = values[0] as BinauralHearingAidTestMode;
            // A null or wrongly typed binding value collapses the indicator instead of throwing.
            if (mode == null || !(values[1] is Side)) return Visibility.Collapsed;
            Side currentSide = (Side)values[1];
            
            if (mode.ShowSideIndicator(currentSide, IndicatorSide, Mode))
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

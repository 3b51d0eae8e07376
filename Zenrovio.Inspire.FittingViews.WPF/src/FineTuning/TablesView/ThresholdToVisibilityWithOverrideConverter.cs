/*
 * Turns a double into a Visibility by comparing it with Threshold. An optional second bool value
 * forces Visible regardless of that comparison.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class ThresholdToVisibilityWithOverrideConverter : IMultiValueConverter
    {
        public double Threshold { get; set; }
        public bool LessThan { get; set; }

        /// <summary>
        /// With these defaults a value is shown when it is 25 or more. Setting LessThan shows it
        /// only below Threshold, so exactly 25 is then hidden.
        /// </summary>
        public ThresholdToVisibilityWithOverrideConverter()
        {
            Threshold = 25;
            LessThan = false;
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility result = Visibility.Collapsed;
            try
            {
                // A first value that is not a boxed double lands in the outer catch and hides the
                // element. NaN fails both comparisons and is hidden in either mode.
                double doubleValue = (double)values[0];
                if (LessThan)
                {
                    result = doubleValue < Threshold ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    result = doubleValue >= Threshold ? Visibility.Visible : Visibility.Collapsed;
                }
                // The inner try ignores a non-bool second value, so the threshold result is kept
                // rather than collapsed.
                try
                {
                    if (values.Count() > 1 && (bool)values[1])
                    {
                        result = Visibility.Visible;
                    }
                }
                catch
                {

                }
            }
            catch
            {
                return Visibility.Collapsed;
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

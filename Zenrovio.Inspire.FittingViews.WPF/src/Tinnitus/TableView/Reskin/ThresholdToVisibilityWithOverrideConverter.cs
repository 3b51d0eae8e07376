using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;


namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    public class ThresholdToVisibilityWithOverrideConverter : IMultiValueConverter
    {
        // Class to convert a double value to visibility. (values over and including Threshold are Visible, or values below it when LessThan is set)
        public double Threshold { get; set; }
        public bool LessThan { get; set; }


        public ThresholdToVisibilityWithOverrideConverter()
            : base()
        {
            // Example: with the default 25, a value of 25 is Visible and 24.9 is Collapsed.
            this.Threshold = 25;
            this.LessThan = false;
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility output = Visibility.Collapsed;

            try
            {
                // If value is at or above threshold (below it when LessThan), Visible; else Collapsed
                double doubleValue = (double)values[0];
                if(this.LessThan)
                {
                    // NaN fails both comparisons, so it is Collapsed in either mode unless
                    // overridden.
                    output = (doubleValue < Threshold) ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    output = (doubleValue >= Threshold) ? Visibility.Visible : Visibility.Collapsed;
                }

                // Check for override (2nd element in array of values coming in)
                try
                {
                    // The override can only force Visible, never Collapsed.
                    if(values.Count() > 1)
                    {
                        // A non-bool second value throws into the inner catch, leaving the
                        // threshold result unchanged.
                        if((bool)values[1])
                        {
                            output = Visibility.Visible;
                        }
                    }
                }
                catch
                {
                    // no override in use
                }
            }
            catch
            {
                // A missing or non-double first value is Collapsed and skips the override
                // entirely.
                return Visibility.Collapsed;
            }

            return output;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

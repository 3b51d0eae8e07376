/*
 * Maps a bound double to a GridLength by testing three ranges in a fixed order and returning the
 * first match's result, or DefaultResult when none match. NaN fails every comparison, so it always
 * gets DefaultResult. Conversion runs one way only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    public class DoubleRangeToGridLengthConverter : IValueConverter
    {
        // Class to convert a double value to its equivalent GridWidth/GridHeight.
        public double Low0 { get; set; }
        public double High0 { get; set; }
        public GridLength Result0 { get; set; }

        public double Low1 { get; set; }
        public double High1 { get; set; }
        public GridLength Result1 { get; set; }

        public double Low2 { get; set; }
        public double High2 { get; set; }
        public GridLength Result2 { get; set; }

        public GridLength DefaultResult { get; set; }

        public DoubleRangeToGridLengthConverter()
        {
            // Every bound starts fully open, so range 0 matches any non-NaN value until its bounds
            // are set.
            this.Low0 = this.Low1 = this.Low2 = double.NegativeInfinity;
            this.High0 = this.High1 = this.High2 = double.PositiveInfinity;
            this.Result0 = new GridLength(0, GridUnitType.Star);
            this.DefaultResult = new GridLength(0, GridUnitType.Star);
        }


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The unboxing needs a boxed double, so an int or null throws here, and the catch
                // replaces that error with a plain Exception.
                double doubleValue = (double)value;

                // Ranges are checked in order and both ends are inclusive. With High0 = 10 and
                // Low1 = 10, a value of 10 returns Result0.
                if(((doubleValue >= Low0)&& (doubleValue<=High0)))
                {
                    return this.Result0;
                }
                if(((doubleValue >= Low1) && (doubleValue <= High1)))
                {
                    return this.Result1;
                }
                if(((doubleValue >= Low2) && (doubleValue <= High2)))
                {
                    return this.Result2;
                }

                return this.DefaultResult;
            }
            catch
            {
                throw new Exception();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();

        }
    }
}

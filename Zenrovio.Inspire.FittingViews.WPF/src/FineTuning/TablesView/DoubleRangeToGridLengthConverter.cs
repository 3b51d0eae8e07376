/*
 * Maps a bound double onto one of up to three GridLength results. It tests inclusive [Low, High]
 * ranges in order 0, 1, 2 and falls back to DefaultResult when none of them matches.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class DoubleRangeToGridLengthConverter : IValueConverter
    {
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

        /// <summary>
        /// Every range starts unbounded, so until Low0 or High0 is narrowed, range 0 matches any
        /// non-NaN value and returns 0*. Ranges 1 and 2 can only win once range 0 is restricted.
        /// </summary>
        public DoubleRangeToGridLengthConverter()
        {
            High0 = High1 = High2 = double.PositiveInfinity;
            Low0 = Low1 = Low2 = double.NegativeInfinity;
            Result0 = new GridLength(0, GridUnitType.Star);
            DefaultResult = new GridLength(0, GridUnitType.Star);
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                double doubleValue = (double)value;
                // Bounds are inclusive and checked in order, so overlapping ranges resolve to the
                // lower index: with High0 = 10 and Low1 = 10, a value of 10 yields Result0. NaN
                // fails every comparison and reaches DefaultResult.
                if (doubleValue >= Low0 && doubleValue <= High0)
                {
                    return Result0;
                }
                if (doubleValue >= Low1 && doubleValue <= High1)
                {
                    return Result1;
                }
                if (doubleValue >= Low2 && doubleValue <= High2)
                {
                    return Result2;
                }
                return DefaultResult;
            }
            catch
            {
                throw new Exception();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Combines bool bindings with AND or OR, negating value i first when bit i of InvertParameters is
 * set, and maps the result to OnTrue or OnFalse. With the defaults the operation is OR, true shows
 * as Visible and false as Hidden. Any non-bool input, null included, gives OnFalse before
 * combining starts, and an empty array gives OnTrue under AND and OnFalse under OR.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Linq;

namespace Zenrovio.Shared.Controls.WPF
{
    public class MultiBoolToVisibilityConverter : IMultiValueConverter
    {
        #region Attributes
        public enum Operations
        {
            AND,
            OR
        };
        public MultiBoolToVisibilityConverter()
        {
            this.OnTrue = Visibility.Visible;
            this.OnFalse = Visibility.Hidden;
            this.InvertParameters = 0;
            this.Operation = Operations.OR;
        }

        public Visibility OnTrue { get; set; }
        public Visibility OnFalse { get; set; }
        public Operations Operation { get; set; }
        /// <summary>
        /// Bit mask over value positions; 0 leaves every value as bound.
        /// </summary>
        public uint InvertParameters { get; set; }
        #endregion
        #region Public Methods
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Any(binding => !(binding is bool)))
            {
                return this.OnFalse;
            }

            bool ret = (this.Operation == Operations.AND) ? true : false;

            for (int i = 0; i < values.Length; i++)
            {
                if (this.Operation == Operations.AND)
                {
                    // Example: InvertParameters 1 with values false, true under AND gives !false &
                    // true, so OnTrue is returned.
                    ret &= ((this.InvertParameters & (uint)Math.Pow(2, i)) != 0) ? !(bool)values[i] : (bool)values[i];
                }
                if (this.Operation == Operations.OR)
                {
                    ret |= ((this.InvertParameters & (uint)Math.Pow(2, i)) != 0) ? !(bool)values[i] : (bool)values[i];
                }
            }
            return ret ? this.OnTrue : this.OnFalse;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}

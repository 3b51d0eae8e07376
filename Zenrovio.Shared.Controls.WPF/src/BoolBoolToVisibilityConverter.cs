/*
 * Combines two bound booleans into a Visibility for a MultiBinding: each input may be inverted
 * first, the pair is then joined by AND, OR or exclusive OR, and the result picks OnTrue or
 * OnFalse.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class BoolBoolToVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members


        /// <summary>
        /// Defaults give the OR of the raw inputs, Visible when true and Hidden, which keeps layout
        /// space, when false.
        /// </summary>
        public BoolBoolToVisibilityConverter()
        {
            OnTrue = Visibility.Visible;
            OnFalse = Visibility.Hidden;
            InvertParameter1 = false;
            InvertParameter2 = false;

            Operation = Operations.OR;
        }

        /// <summary>
        /// Fewer than two values, or a first or second value that is not a boolean, yields OnFalse;
        /// values past the second are ignored.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //If count is wrong, return OnFalse
            if (values == null || values.Length < 2)
                return OnFalse;

            //If not bool, return OnFalse
            if (!(values[0] is Boolean))
                return OnFalse;

            //If not bool, return OnFalse
            if (!(values[1] is Boolean))
                return OnFalse;

            //User array values
            bool value1 = (bool)values[0];
            bool value2 = (bool)values[1];

            // Inversion comes before the operation: with InvertParameter1 and AND, inputs (false,
            // true) become (true, true) and give OnTrue.
            if (InvertParameter1)
                value1 = !value1;

            if (InvertParameter2)
                value2 = !value2;

            switch (Operation)
            {
                case Operations.AND:
                    return value1 && value2 ? OnTrue : OnFalse;

                case Operations.OR:
                    return value1 || value2 ? OnTrue : OnFalse;

                case Operations.ExclusiveOR:
                    // True only when the two differ: (true, false) gives OnTrue, (true, true)
                    // gives OnFalse.
                    return value1 != value2 ? OnTrue : OnFalse;
            }

            return OnFalse;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public enum Operations
        {
            AND,
            OR,
            ExclusiveOR
        }

        #endregion

        public Visibility OnTrue { get; set; }

        public Visibility OnFalse { get; set; }

        public Operations Operation { get; set; }

        public bool InvertParameter1 { get; set; }

        public bool InvertParameter2 { get; set; }
    }
}

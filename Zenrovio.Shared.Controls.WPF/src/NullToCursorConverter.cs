/*
 * Picks a cursor depending on whether a bound value is null, unset or present. The defaults are
 * arrow, hand and arrow.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Zenrovio.Shared.Controls.WPF
{
    public class NullToCursorConverter : IValueConverter
    {
        public Cursor OnNull { set; get; }
        public Cursor OnNotNull { set; get; }
        public Cursor OnUnsetValue { set; get; }

        public NullToCursorConverter()
        {
            OnNull = Cursors.Arrow;
            OnNotNull = Cursors.Hand;
            OnUnsetValue = Cursors.Arrow;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue is checked first because it is a non-null object and would otherwise get
            // the OnNotNull cursor, for example while a binding path can't be resolved.
            if (value == DependencyProperty.UnsetValue)
            {
                return OnUnsetValue;
            }

            if (value != null)
            {
                return OnNotNull;
            }

            return OnNull;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

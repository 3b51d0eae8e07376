/*
 * Chooses a window border thickness: none when maximized, 5 on left, right and bottom when
 * resizable, otherwise 2 there. The top is always 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class WindowStateAndResizeModeToThicknessConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A value of the wrong type throws InvalidCastException here or at the ResizeMode
                // cast, and the catch turns that into UnsetValue.
                var state = (WindowState)values[0];
                if (state == WindowState.Maximized)
                {
                    return new Thickness(0);
                }

                // ResizeMode is read only when the window is not maximized, so values[1] is not
                // examined for a maximized window.
                var resizeMode = (ResizeMode)values[1];
                if (resizeMode == ResizeMode.CanResize || resizeMode == ResizeMode.CanResizeWithGrip)
                {
                    return new Thickness(5, 0, 5, 5);
                }

                return new Thickness(2, 0, 2, 2);
            }
            catch (InvalidCastException)
            {
                return DependencyProperty.UnsetValue;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}

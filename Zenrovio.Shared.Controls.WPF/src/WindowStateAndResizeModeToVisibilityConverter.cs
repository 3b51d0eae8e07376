/*
 * Shows an element only for a window that is not maximized and can be resized.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    public class WindowStateAndResizeModeToVisibilityConverter : IMultiValueConverter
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
                    return Visibility.Collapsed;
                }

                // Reached only when the window is not maximized; NoResize and CanMinimize fall
                // through to Collapsed.
                var resizeMode = (ResizeMode)values[1];
                if (resizeMode == ResizeMode.CanResize || resizeMode == ResizeMode.CanResizeWithGrip)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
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

/*
 * Maps a nullable checked state to the Visibility named by the string parameter when checked, and
 * to its opposite otherwise; converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.CounselingTools
{
    public class IsCheckedToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof(Visibility))
            {
                Nullable<bool> isChecked = (Nullable<bool>)value;
                string parameterString = (string)parameter;
                Visibility option = (Visibility)Enum.Parse(typeof(Visibility), parameterString, true);
                Visibility otherOption;
                
                // Example: parameter "Collapsed" gives Collapsed when checked and Visible
                // otherwise; parameter "Visible" gives Visible when checked and Hidden otherwise.
                if (option == Visibility.Hidden || option == Visibility.Collapsed)
                {
                    otherOption = Visibility.Visible;
                }
                else
                {
                    otherOption = Visibility.Hidden;
                }
                
                // A null value counts as unchecked.
                if (isChecked.HasValue && isChecked.Value)
                {
                    return option;
                }
                
                return otherOption;
            }
            
            throw new Exception("This method converts to a Visibility enum. Stop trying to make it do something else. Stop it. I said stop.");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

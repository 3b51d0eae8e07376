using System;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;

/// <summary>
/// Converts a wait flag into a wait animation control.
/// </summary>
public class WaitAnimationConverter : IValueConverter
{
    #region Methods
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Only a boolean true shows the animation; false, null or a non-boolean gives no control.
        if (value is bool && (bool)value)
        {
            // Create a wait animation when the forceWait value is true
            return new WaitAnimationControl();
        }
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // One-way only; converting back always throws.
        throw new NotSupportedException();
    }
    #endregion
}

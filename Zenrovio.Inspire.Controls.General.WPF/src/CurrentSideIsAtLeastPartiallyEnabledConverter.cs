using System;
using Zenrovio.Hia.Audiology;
using System.Windows.Data;
using System.Windows;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// This converter takes the values of the current side enabled, left side enabled,
    /// and right side enabled, and determines whether either or both side is enabled.  Returns a Visibility value.
    /// </summary>
    public class CurrentSideIsAtLeastPartiallyEnabledConverter : IMultiValueConverter
    {
        // If this converter should return a visibility or a bool (If not set, this will return a bool)
        public bool ReturnsVisibility { get; set; }

        // Convert the current side and the right and left enabled states into a
        // Visibility or bool telling whether the current side is at least partially enabled.
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects values in the order current side, right enabled, left enabled. If the
            // current side covers both sides, either enabled flag is enough.
            try
            {
                Side currentSide = (Side)values[0];
                bool right = (bool)values[1];
                bool left = (bool)values[2];

                SideHelper ThisSide = new SideHelper(currentSide);

                if (ThisSide.IsSideIncluded(Side.Right) && right)
                {
                    // The cast to object lets one conditional hold either a Visibility or a boxed
                    // bool.
                    return ReturnsVisibility ? Visibility.Visible : (object)true;
                }

                if (ThisSide.IsSideIncluded(Side.Left) && left)
                {
                    return ReturnsVisibility ? Visibility.Visible : (object)true;
                }
            }
            catch
            {
                // Catch all for when data is still loading and shows up null.
            }

            // This is also the result when the values fail to cast, for example while bindings are
            // still empty.
            return ReturnsVisibility ? Visibility.Collapsed : (object)false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}

using System;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// This converter takes a value from the BinauralPositionControl.SideSupported property
    /// and converts it into a Visibility object to be displayed in the control.
    /// </summary>
    public class PlaceHolderVisibilityConverter : IMultiValueConverter
    {
        // The side of the placeholder this visibility belongs too.
        public Side Side { get; set; }

        /// <summary>
        /// Expects values in the order supported side, current side, then the parent control.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var sideSupported = (Side)values[0];
                var currentSide = (Side)values[1];
                var ParentControl = (BinauralPositionControl)values[2];

                // In single-sided use only the placeholder for the supported side shows, and the
                // current side is ignored.
                if (ParentControl.IsSingleSidedUsage())
                {
                    // If each SideSupported don't match each other, hide the placeholder.
                    return ParentControl.SideSupported == Side ? Visibility.Visible : Visibility.Collapsed;
                }
                else // (Not left or right only)
                {
                    // Hide the placeholder for the side in use or a side that is not supported.
                    if (Side == currentSide || !sideSupported.IsSideIncluded(Side))
                    {
                        return Visibility.Collapsed;
                    }
                    else
                    {
                        return Visibility.Visible;
                    }
                }
            }
            catch
            {
                // Catch all for when data is still loading and shows up null.
                return Visibility.Collapsed;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

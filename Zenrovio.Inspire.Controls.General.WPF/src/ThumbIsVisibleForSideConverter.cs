using System;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// This converter takes a value from the BinauralPositionControl.RightValue and LeftValue properties
    /// and converts it into a Visibility object to be displayed in the control.
    /// </summary>
    public class ThumbIsVisibleForSideConverter : IMultiValueConverter
    {
        // The side to return visibility for. Visible or not. 
        public Side Side { get; set; }

        // Convert RightValue, LeftValue and SideSupported into a 
        // Visibility object to show or hide Right and Left Thumbs.
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects values in the order supported side, right flag, left flag, current side.
            try
            {
                Side sideSupported = (Side)values[0];
                bool right = (bool)values[1];
                bool left = (bool)values[2];
                Side currentSide = (Side)values[3];

                // This builds the set of sides that are both supported and flagged. With both
                // sides present it compares as AT_LEAST_ONE_SIDE.
                SideHelper sh = new SideHelper(Side.None);

                if (sideSupported.IsSideIncluded(Side.Right) && right)
                {
                    sh.Add(Side.Right);
                }

                if (sideSupported.IsSideIncluded(Side.Left) && left)
                {
                    sh.Add(Side.Left);
                }

                // With no current side, a thumb shows only when the combined set equals this
                // converter's side exactly. That is how a binaural converter shows and the
                // per-side ones hide when both sides coincide.
                if (currentSide == Side.None)
                {
                    return sh.Side == Side ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (sh.IsSideIncluded(Side) && Side != Side.Binaural && ((currentSide == Side.Right && Side == Side.Left) || (currentSide == Side.Left && Side == Side.Right)))
                {
                    // Show the thumb of the side opposite the current side.
                    return Visibility.Visible;
                }
            }
            catch
            {
                // Catch all for when data is still loading and shows up null.
            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

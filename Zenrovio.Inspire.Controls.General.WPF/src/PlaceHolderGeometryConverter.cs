using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// This converter takse a value from the BinauralPositionControl.SideSupported property
    /// and converts it into the Geometries for Half and Full Circles to be displayed
    /// in the control.
    /// </summary>
    public class PlaceHolderGeometryConverter : IMultiValueConverter
    {
        /// <summary>
        /// Enum indicating which side this visibility is set to for.
        /// </summary>
        public Side Side { get; set; }

        /// <summary>
        /// Expects the parent control at index 0. The rest follow in order: supported side, right
        /// value, left value, change-side flag, and align side. The shapes are looked up by key in
        /// the parent's resources.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parent is read before the try so the fallback after the catch can still reach
            // its resources. If index 0 is not the control, the result is null.
            BinauralPositionControl parentControl = null;
            if (values[0] is BinauralPositionControl)
            {
                parentControl = values[0] as BinauralPositionControl;
            }

            try
            {

                Side sideSupported = (Side)values[1];
                double rightValue = (double)values[2];
                double leftValue = (double)values[3];
                bool isChangeSide = (bool)values[4];
                Side alignOnSide = (Side)values[5];

                // If an alignment side is set.
                if (alignOnSide != Side.None)
                {
                    // Show default geometry.
                    return parentControl.Resources["_fullCircleGeometry"];
                }

                // If at least one side is being used.
                if (sideSupported == Side.Binaural)
                {
                    // Return vertical or horisontal half circle.
                    if (rightValue == leftValue && !isChangeSide)
                    {
                        // Horizontal gives bottom for right and top for left. Vertical gives left
                        // for right and right for left.
                        if (parentControl.Orientation == Orientation.Horizontal)
                        {
                            return Side == Side.Right ? parentControl.Resources["_bottomHalfCircleGeometry"] : parentControl.Resources["_topHalfCircleGeometry"];
                        }

                        return Side == Side.Right ? parentControl.Resources["_leftHalfCircleGeometry"] : parentControl.Resources["_rightHalfCircleGeometry"];
                    }
                }
            }
            catch
            {
                // Catch all for when data is still loading and shows up null.
            }

            // Return default circle.
            return parentControl?.Resources["_fullCircleGeometry"];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

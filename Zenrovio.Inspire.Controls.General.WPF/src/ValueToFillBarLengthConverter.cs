using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// This converter takes a value from the BinauralPositionControl.CurrentValue property
    /// and converts it into a visible bar to be displayed in the control.
    /// </summary>
    public class ValueToFillBarLengthConverter : IMultiValueConverter
    {
        // When binding more than one set of data to multiple FillBars.
        // We sort through thel ists to determine which side to take information from.
        // We can also use this as a visibility.
        public Side ThisSide { get; set; }

        public bool IsWidth { get; set; }


        /// <summary>
        /// Expects twelve bound values in a fixed order. Index 9 and index 11 must both be the
        /// BinauralPositionControl. Any cast failure ends in the catch and gives a length of zero.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                Side Side = (Side)values[0];
                bool IsPrimaryEnabled = (bool)values[1];
                bool IsSecondaryEnabled = (bool)values[2];
                bool IsEconIndex = (bool)values[3];
                double MIE = (double)values[4];
                bool IsRightValue = (bool)values[5];
                bool IsLeftValue = (bool)values[6];
                double RightValue = (double)values[7];
                double LeftValue = (double)values[8];
                BinauralPositionControl ParentControl = (BinauralPositionControl)values[9];
                Orientation Orientation = (Orientation)values[10];
                BinauralPositionControl independentLeftRightValues = (BinauralPositionControl)values[11];

                // A bar for a side that is not included gets zero length. It also gets zero length
                // when either the primary or the secondary flag is off.
                if (!new SideHelper(Side).IsSideIncluded(ThisSide) || IsPrimaryEnabled == false || IsSecondaryEnabled == false)
                {
                    return 0d;
                }

                // This is the cross-axis dimension, the bar's thickness. It is full thumb diameter
                // for the current side or for single-sided use, and only the radius otherwise, so
                // that two bars can sit side by side.
                if (Orientation == Orientation.Horizontal && IsWidth == false || Orientation == Orientation.Vertical && IsWidth == true)
                {
                    // Return the provided control's Thumb width.
                    return (Side == ThisSide || independentLeftRightValues.IsSingleSidedUsage()) ? ParentControl.ThumbDiameter : ParentControl.ThumbRadius;
                }
                else
                {
                    // The econ-index bar is scaled by MIE as a percentage. For example, an axis
                    // length of 200 with MIE 50 gives 100.
                    if (IsEconIndex)
                    {
                        // Convert the passed data into a usable dataType
                        double value = LeftValue;

                        // At the minimum the bar is empty rather than the length of the minimum's
                        // axis position.
                        if (value == ParentControl.Minimum)
                        {
                            return 0d;
                        }

                        // Draw the length of the bar.
                        var answer = ((ParentControl.ConvertValueToLengthAlongAxis(value) * MIE) / 100);

                        return answer;
                    }
                    else if (IsRightValue)
                    {

                        // Convert the passed data into a usable dataType
                        double value = IsLeftValue ? LeftValue : RightValue;
                        return ParentControl.ConvertValueToLengthAlongAxis(value);
                    }
                }
            }
            catch
            {
            }

            // This is also reached when neither the econ-index flag nor the right-value flag is
            // set.
            return 0d;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

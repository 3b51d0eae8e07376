/*
 * Chooses a fill bar's horizontal alignment from a two-value multi-binding. In vertical layout,
 * the configured ThisSide decides the alignment. In horizontal layout, the bound flag decides it.
 * Conversion is one-way only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// This converter helps the positioning of the fill bar in the position control.
    /// </summary>
    public class FillBarHorizontalAlignmentConverter : IMultiValueConverter
    {
        // The side this fill bar belongs to.
        public Side ThisSide { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // values[0] must be an Orientation and values[1] a bool. A missing or wrongly
                // typed entry throws into the catch below.
                var orientation = (Orientation)values[0];
                bool isPrimaryIncluded = (bool)values[1];

                if (orientation == Orientation.Vertical)
                {
                    // Only Side.Right aligns right; Left, Binaural and None all align left.
                    return ThisSide == Side.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                }
                else
                {
                    // For example, true gives Right and false gives Left, whatever ThisSide is.
                    return isPrimaryIncluded ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                }
            }
            catch
            {
                return VerticalAlignment.Top;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

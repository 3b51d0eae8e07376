using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// This converter takes a BinauralPositionControl's orientation and turns it into a
    /// visibility for the component by setting the orientation to a visibility value.
    /// 
    /// For usage, either A.) declare this converter in the App.Resources so it can be 
    /// found throughout the application, and change the OnHorizontal and OnVertical 
    /// enums in the usage, or B.) set the OnHorizontal and OnVertical enums in the defintion and use 
    /// the converter in the Converter field in the binding.
    /// </summary>
    public class OrientationToVisibilityConverter : IValueConverter
    {
        // Set this to the visibility to return when the orientation is Horiztonal.
        public Visibility OnHorizontal { get; set; }

        // Set this to the visibility to return when the orientation is Vertical.
        public Visibility OnVertical { get; set; }

        /// <summary>
        /// Both defaults are Collapsed, so a converter that sets neither property hides the element
        /// in every orientation.
        /// </summary>
        public OrientationToVisibilityConverter()
        {
            OnHorizontal = Visibility.Collapsed;
            OnVertical = Visibility.Collapsed;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                Orientation orientation = (Orientation)value;

                if (orientation == Orientation.Horizontal)
                {
                    return OnHorizontal;
                }

                if (orientation == Orientation.Vertical)
                {
                    return OnVertical;
                }
            }
            catch { }

            // This is reached when the value is not an Orientation.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts.DetailView
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Hia.Audiology;
    using Inspire.FittingViews.WPF.Graphing;

    public partial class DetailView : UserControl
    {
        public DetailView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Both per-ear check boxes use this handler, so checking either side turns binaural
        /// linking on; unchecking them never turns it off here.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Setting IsChecked raises the toggle button's own Checked event, so anything hooked
            // to linking runs as if the user had pressed the button.
            this._binauralButton.IsChecked = true;
        }
    }

    /// <summary>
    /// Gives a z-index for an ear so overlapping per-ear visuals layer in a fixed order.
    /// </summary>
    public class SideEqualToZIndexConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        ///<summary>
        /// Converts a value. 
        ///</summary>
        ///<returns>
        /// A converted value. If the method returns null, the valid null value is used.
        ///</returns>
        ///<param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert((Side)value);
        }

        ///<summary>
        /// Converts a value. 
        ///</summary>
        ///<returns>
        /// A converted value. If the method returns null, the valid null value is used.
        ///</returns>
        ///<param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way only; a two-way binding would throw here.
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Left maps to -1 and every other side to 1, so the left ear's elements are drawn beneath
        /// the right ear's wherever both share a cell; a binding that supplies a non-Side value
        /// throws on the cast.
        /// </summary>
        private int Convert(Side value)
        {
            return value == Side.Left ? -1 : 1;
        }
    }

    /// <summary>
    /// Shows OnTransmitter when the bound side is Right and OnNotTransmitter otherwise; by default
    /// the element is hidden for the right ear and visible for every other side.
    /// </summary>
    public class RightTransmitterSideToVisibilityConverter : IValueConverter
    {
        public RightTransmitterSideToVisibilityConverter()
        {
            // Hidden rather than Collapsed keeps the element's layout space, so the graph beside
            // it does not resize as the label toggles.
            this.OnTransmitter = Visibility.Hidden;
            this.OnNotTransmitter = Visibility.Visible;
        }

        public Visibility OnTransmitter { get; set; }

        public Visibility OnNotTransmitter { get; set; }

        #region Implementation of IValueConverter

        ///<summary>
        /// Converts a value. 
        ///</summary>
        ///<returns>
        /// A converted value. If the method returns null, the valid null value is used.
        ///</returns>
        ///<param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if the binding delivers null or anything other than a Side,
            // such as while the source is still unset.
            return (Side)value == Side.Right ? this.OnTransmitter : this.OnNotTransmitter;
        }

        ///<summary>
        /// Converts a value. 
        ///</summary>
        ///<returns>
        /// A converted value. If the method returns null, the valid null value is used.
        ///</returns>
        ///<param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    /// <summary>
    /// Mirror of the right-side converter, keyed on Left; the two must keep the same defaults or
    /// the ears' labels will behave differently.
    /// </summary>
    public class LeftTransmitterSideToVisibilityConverter : IValueConverter
    {
        public LeftTransmitterSideToVisibilityConverter()
        {
            this.OnTransmitter = Visibility.Hidden;
            this.OnNotTransmitter = Visibility.Visible;
        }

        public Visibility OnTransmitter { get; set; }

        public Visibility OnNotTransmitter { get; set; }

        #region Implementation of IValueConverter

        ///<summary>
        /// Converts a value. 
        ///</summary>
        ///<returns>
        /// A converted value. If the method returns null, the valid null value is used.
        ///</returns>
        ///<param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Side)value == Side.Left ? this.OnTransmitter : this.OnNotTransmitter;
        }

        ///<summary>
        /// Converts a value. 
        ///</summary>
        ///<returns>
        /// A converted value. If the method returns null, the valid null value is used.
        ///</returns>
        ///<param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}

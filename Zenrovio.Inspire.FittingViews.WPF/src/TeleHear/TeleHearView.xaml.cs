/*
 * Code-behind for the TeleHear user control, together with a one-way converter that picks the
 * control's margin from a boolean in-fitting flag.
 */
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.GlobalResources;

#pragma warning disable 1591

namespace Zenrovio.Inspire.FittingViews.WPF.TeleHear
{
    /// <summary>
    /// Interaction logic for TeleHearView.xaml
    /// </summary>
    public partial class TeleHearView : UserControl
    {
        public TeleHearView()
        {
            InitializeComponent();
            
        }
    }
    #region Converters
    public class TeleHearViewMarginConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Public fields, so a XAML resource declaration can replace the constructor defaults.
        /// </summary>
        public System.Windows.Thickness InFittingMargin;
        public System.Windows.Thickness OutsideFittingMargin;

        public TeleHearViewMarginConverter()
        {
            InFittingMargin = new System.Windows.Thickness(50, 50, 0, 0);
            OutsideFittingMargin = new System.Windows.Thickness(75, 75, 0, 0);
        }

        /// <summary>
        /// Example: true gives the 50,50 in-fitting margin and false gives 75,75. A null or
        /// non-boolean value leaves isInFitting false and so yields the outside margin.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isInFitting = false;
            if (value is bool)
            {
                isInFitting = (bool)value;
            }
            else if (value is bool?)
            {
                bool? nullableBool = (bool?)value;
                if (!nullableBool.HasValue)
                    return InFittingMargin;

                isInFitting = nullableBool.Value;
            }

            return isInFitting ? InFittingMargin : OutsideFittingMargin;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; a two-way binding through this converter throws.
            throw new System.NotSupportedException();
        }
    }

    #endregion
}

/*
 * A WPF user control that exposes the side it shows as a bindable CurrentSide dependency property.
 * A multi-value converter turns three bound flags into a single enabled state for a combobox.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public partial class CompositeIndividualIndicatorView : UserControl
    {
        /// <summary>
        /// No metadata is passed, so the property has no change callback and starts at the default
        /// value of Side.
        /// </summary>
        public static readonly DependencyProperty CurrentSideProperty = DependencyProperty.Register( nameof(CurrentSide), typeof ( Side ), typeof ( CompositeIndividualIndicatorView ) );
        public Side CurrentSide
        {
            get => (Side)GetValue( CurrentSideProperty );
            set => SetValue( CurrentSideProperty, value );
        }

        public CompositeIndividualIndicatorView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// a multivalue converter method. given enabled, left enabled, and right enabled values it determines if the combobox should be disabled or not.
    /// </summary>
    public class StimulusComboBoxEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects three booleans, and a non-bool value throws on the cast. The first flag must
            // be true and at least one of the other two must also be true. For example, (true,
            // false, true) gives true and (false, true, true) gives false.
            return (bool)values[0] && ( (bool)values[1] || (bool)values[2] );
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding is one-way only.
            throw new NotSupportedException();
        }
    }
}

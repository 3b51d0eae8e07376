/*
 * Starts and stops the audiometer's tone presentation from the view. A left mouse press or a Space
 * key down on the control calls StartPresentTone on the AudiometerViewModel in the DataContext,
 * and the matching release calls StopPresentTone. The null-conditional call skips both when no
 * DataContext is set. A converter maps AudiometerViewType to and from bool so RadioButtons can
 * bind to the view type.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.Audiometer
{
    /// <summary>
    /// Interaction logic for AudiometerView.xaml
    /// </summary>
    public partial class AudiometerView : UserControl
    {
        public AudiometerView()
        {
            InitializeComponent();
            // Focus is set in Loaded rather than in the constructor because the button must be in
            // the visual tree before it can take keyboard focus.
            Loaded += AudiometerView_Loaded;
        }

        // Force the presentation button to let our keyboard commands through
        private void AudiometerView_Loaded(object sender, RoutedEventArgs e)
        {
            Button_Presentation.Focus();
        }

        private void PresentToneButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts or stops the tone, so the right and middle buttons never
            // stop a tone that the left button started.
            if (e.ChangedButton == MouseButton.Left)
            {
                ((AudiometerViewModel)DataContext)?.StartPresentTone();
            }
        }

        private void PresentToneButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                ((AudiometerViewModel)DataContext)?.StopPresentTone();
            }
        }
        
        #region Key Handling
        /// <summary>
        /// A preview handler runs while the event tunnels down, before the focused button gets the
        /// key.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                // Marking Space as handled keeps the focused button from also treating the key as
                // a click.
                e.Handled = true;
                ((AudiometerViewModel)DataContext)?.StartPresentTone();
            }
        }

        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                ((AudiometerViewModel)DataContext)?.StopPresentTone();
            }
        }
        #endregion
    }

    /// <summary>
    /// Converter from AudiometerViewType to bool, allowing RadioButtons to
    /// be bound against AudiometerViewType
    /// </summary>
    public class AudiometerViewTypeToBoolConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Value returned when the view type is Thresholds
        /// </summary>
        public bool OnThreshold { get; set; }
        /// <summary>
        /// Value returned when the view type is not Thresholds
        /// </summary>
        public bool OnUCL { get; set; }

        public AudiometerViewTypeToBoolConverter()
        {
            OnThreshold = true;
            OnUCL = false;
        }

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // With the defaults, Threshold gives true and any other view type gives false.
            return (AudiometerViewType)value == AudiometerViewType.Threshold ? OnThreshold : OnUCL;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Any bool equal to OnThreshold maps back to Threshold. Every other value maps to UCL.
            return ((bool)value) == OnThreshold ? AudiometerViewType.Threshold : AudiometerViewType.UCL;
        }

        #endregion
    }
}

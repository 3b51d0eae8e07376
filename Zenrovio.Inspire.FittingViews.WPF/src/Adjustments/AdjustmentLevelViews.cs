using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Adjustments
{
    /// <summary>
    /// The reference test gain's input-level filter: presents its adjustment view model (Control).
    /// </summary>
    public class InputLevelFilterView : ContentControl
    {
        public static readonly DependencyProperty ControlProperty = DependencyProperty.Register(
            "Control", typeof(object), typeof(InputLevelFilterView),
            new FrameworkPropertyMetadata(null, (d, e) => ((ContentControl)d).Content = e.NewValue));

        public object Control
        {
            get { return GetValue(ControlProperty); }
            set { SetValue(ControlProperty, value); }
        }
    }

    /// <summary>
    /// The reference test gain's output-level (volume reset) control, laid out horizontally or
    /// vertically: presents its adjustment view model (Control).
    /// </summary>
    public class OutputLevelVolumeResetView : ContentControl
    {
        public static readonly DependencyProperty ControlProperty = DependencyProperty.Register(
            "Control", typeof(object), typeof(OutputLevelVolumeResetView),
            new FrameworkPropertyMetadata(null, (d, e) => ((ContentControl)d).Content = e.NewValue));

        public static readonly DependencyProperty OrientationProperty = StackPanel.OrientationProperty.AddOwner(typeof(OutputLevelVolumeResetView));

        public object Control
        {
            get { return GetValue(ControlProperty); }
            set { SetValue(ControlProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
    }
}

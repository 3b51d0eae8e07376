using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// Shows the status of an adjustment view model (e.g. the hearing-aid test's environment), which
    /// it presents as its content.
    /// </summary>
    public class AdjustmentStatusView : ContentControl
    {
        public static readonly DependencyProperty AdjustmentViewModelProperty = DependencyProperty.Register(
            "AdjustmentViewModel", typeof(object), typeof(AdjustmentStatusView),
            new FrameworkPropertyMetadata(null, (d, e) => ((ContentControl)d).Content = e.NewValue));

        public static readonly DependencyProperty AutomationIDProperty = DependencyProperty.Register(
            "AutomationID", typeof(string), typeof(AdjustmentStatusView),
            new FrameworkPropertyMetadata(null, (d, e) => System.Windows.Automation.AutomationProperties.SetAutomationId(d, (string)e.NewValue)));

        public object AdjustmentViewModel
        {
            get { return GetValue(AdjustmentViewModelProperty); }
            set { SetValue(AdjustmentViewModelProperty, value); }
        }

        public string AutomationID
        {
            get { return (string)GetValue(AutomationIDProperty); }
            set { SetValue(AutomationIDProperty, value); }
        }
    }

    /// <summary>
    /// Shows a set of adjustments (its data context, or AdjustmentsDataContext when set); touch
    /// control of the adjustments can be switched on.
    /// </summary>
    public class AdjustmentsView : ContentControl
    {
        public static readonly DependencyProperty AdjustmentsDataContextProperty = DependencyProperty.Register(
            "AdjustmentsDataContext", typeof(object), typeof(AdjustmentsView),
            new FrameworkPropertyMetadata(null, (d, e) => ((ContentControl)d).Content = e.NewValue));

        public static readonly DependencyProperty TouchAdjustmentsControlProperty = DependencyProperty.Register(
            "TouchAdjustmentsControl", typeof(bool), typeof(AdjustmentsView), new FrameworkPropertyMetadata(false));

        public object AdjustmentsDataContext
        {
            get { return GetValue(AdjustmentsDataContextProperty); }
            set { SetValue(AdjustmentsDataContextProperty, value); }
        }

        public bool TouchAdjustmentsControl
        {
            get { return (bool)GetValue(TouchAdjustmentsControlProperty); }
            set { SetValue(TouchAdjustmentsControlProperty, value); }
        }
    }

    /// <summary>
    /// An up/down control for the up/down adjustment view model in its data context, in a frame that
    /// can be hidden; touch control can be switched on.
    /// </summary>
    public class UpDownAdjustmentView : Control
    {
        public static readonly DependencyProperty FrameVisibilityProperty = DependencyProperty.Register(
            "FrameVisibility", typeof(Visibility), typeof(UpDownAdjustmentView), new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty TouchAdjustmentsControlProperty = DependencyProperty.Register(
            "TouchAdjustmentsControl", typeof(bool), typeof(UpDownAdjustmentView), new FrameworkPropertyMetadata(false));

        public Visibility FrameVisibility
        {
            get { return (Visibility)GetValue(FrameVisibilityProperty); }
            set { SetValue(FrameVisibilityProperty, value); }
        }

        public bool TouchAdjustmentsControl
        {
            get { return (bool)GetValue(TouchAdjustmentsControlProperty); }
            set { SetValue(TouchAdjustmentsControlProperty, value); }
        }
    }
}

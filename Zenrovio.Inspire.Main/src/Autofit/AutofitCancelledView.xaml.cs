/*
 * A user control whose button raises CloseClicked. It also exposes two check boxes, and each box's
 * visibility, enabled state and checked state are set from two flags through one shared helper.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace Zenrovio.Inspire.Main.Autofit
{
    public partial class AutofitCancelledView : UserControl
    {

        public AutofitCancelledView()
        {
            InitializeComponent();
        }

//-------------------------------
    private void Button_Click(object sender, RoutedEventArgs e)
        {
            OnCloseClicked();
        }

    public event System.EventHandler CloseClicked;
    private void OnCloseClicked()
    {
        // With no subscribers the event field is null, so the click is ignored.
        if (CloseClicked != null)
        {
            CloseClicked(this, new EventArgs());
        }
    }

    internal bool LeftCheckBoxChecked
    {
        // IsChecked is a nullable bool, and .Value throws InvalidOperationException if the box is
        // ever in the indeterminate (null) state.
        get { return LeftCheckBox.IsChecked.Value; }
    }

    internal bool RightCheckBoxChecked
    {
        get { return RightCheckBox.IsChecked.Value; }
    }

    internal void UpdateLeftCheckBox(bool visible, bool enabledAndUnChecked)
    {
       UpdateCheckBox(LeftCheckBox, visible, enabledAndUnChecked);
    }

    internal void UpdateRightCheckBox(bool visible, bool enabledAndUnChecked)
    {
       UpdateCheckBox(RightCheckBox, visible, enabledAndUnChecked);
    }

    /// <summary>
    /// Possible results: visible with enabled true gives an enabled, unchecked box; visible with
    /// enabled false gives a disabled, checked box; not visible gives a Hidden box, which still
    /// takes layout space, unchecked.
    /// </summary>
    private static void UpdateCheckBox(CheckBox checkBox, bool visible, bool enabledAndUnChecked)
    {
        checkBox.Visibility    = visible             ? Visibility.Visible : Visibility.Hidden;
        checkBox.IsEnabled     = enabledAndUnChecked;
        checkBox.IsChecked     = visible && !enabledAndUnChecked;
    }
    }
}

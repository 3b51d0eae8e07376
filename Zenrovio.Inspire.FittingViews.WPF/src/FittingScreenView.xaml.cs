/*
 * Records usage events from the fitting screen: each ear's mute toggle logs a mute or unmute for
 * that side, and the expander button logs the left pane state.
 */
using Zenrovio.DataTracking;
using System.Windows.Automation;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using UserControl = System.Windows.Controls.UserControl;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    /// <summary>
    /// Interaction logic for FittingScreenView.xaml
    /// </summary>
    public partial class FittingScreenView : UserControl
    {
        public FittingScreenView()
        {
            InitializeComponent();
        }

        private void RightMute_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A null IsChecked counts as unchecked and logs an unmute.
            if (((System.Windows.Controls.Primitives.ToggleButton)sender).IsChecked == true)
            {
                TrackData.MuteClicked("Right");
            }
            else
            {
                TrackData.UnmuteClicked("Right");
            }
        }

        private void LeftMute_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (((System.Windows.Controls.Primitives.ToggleButton)sender).IsChecked == true)
            {
                TrackData.MuteClicked("Left");
            }
            else
            {
                TrackData.UnmuteClicked("Left");
            }
        }

        /// <summary>
        /// Passes the negation of the view model's current IsCollapsed; the cast assumes the
        /// button's DataContext is a FittingScreenViewModel.
        /// </summary>
        private void ExpanderButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //track usage
            TrackData.TrackLeftPaneCollapsed(!(((System.Windows.FrameworkElement)sender).DataContext as FittingScreenViewModel).LeftPaneController.IsCollapsed);
        }
    }
}

/*
 * Code-behind for the exported settings view. Clicking an automation text block flips IsSelected
 * on the IBooleanAdjustmentViewModel it is bound to, and the Self Learning button reports its
 * click through TrackData.QuickFitControlClicked.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.DataTracking;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    [Export(typeof(UserControlSettingsView))]
    public partial class UserControlSettingsView : UserControl
    {
        public UserControlSettingsView()
        {
            InitializeComponent();
        }

        [SuppressMessage(category: "Microsoft.Design", checkId: "CA1062:Validate arguments of public methods", Justification = "Justification and excemption rule found in Zenrovio.Inspire.FittingViews.WPF/rules.cs")]
        private void AutomationTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var control = sender as System.Windows.FrameworkElement;
            // Clicks on a disabled element are ignored, and the view model must also report
            // IsEnabled before the toggle happens; any other data context type makes the as-cast
            // null, and nothing changes.
            if (control.IsEnabled)
            {
                var automation = control.DataContext as IBooleanAdjustmentViewModel;
                if ((null != automation) && (automation.IsEnabled))
                {
                    automation.IsSelected = !(automation.IsSelected);
                }
            }
        }

        private void SelfLearningButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TrackData.QuickFitControlClicked("Self Learning");
        }
    }
}

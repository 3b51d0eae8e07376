/*
 * Code-behind for the exported summary view, with the same two handlers as the settings view: a
 * mouse-down on an automation text block toggles its bound boolean adjustment, and the Self
 * Learning button click is passed to TrackData.QuickFitControlClicked.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.DataTracking;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    [Export(typeof(UserControlSummaryView))]
    public partial class UserControlSummaryView : UserControl
    {
        public UserControlSummaryView()
        {
            InitializeComponent();
        }

        [SuppressMessage(category: "Microsoft.Design", checkId: "CA1062:Validate arguments of public methods", Justification = "Justification and excemption rule found in Zenrovio.Inspire.FittingViews.WPF/rules.cs")]

        private void AutomationTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var control = sender as System.Windows.FrameworkElement;
            if (control.IsEnabled)
            {
                var automation = control.DataContext as IBooleanAdjustmentViewModel;

                // Both the clicked element and the IBooleanAdjustmentViewModel must be enabled; a
                // data context of another type fails the as-cast, and the click has no effect.
                // Each qualifying click inverts IsSelected, so two clicks restore it.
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

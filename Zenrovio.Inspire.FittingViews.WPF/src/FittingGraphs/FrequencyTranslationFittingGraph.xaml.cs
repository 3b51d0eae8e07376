using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for FrequencyTranslationFittingGraph.xaml
    /// </summary>
    public partial class FrequencyTranslationFittingGraph : UserControl
    {
        private bool _testMenuAdded = false;

        public FrequencyTranslationFittingGraph()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Event handler that fires after the control has loaded and is ready to have child controls manipulated
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Empty event object</param>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            AddAutomatedTestingMenuItems();
        }

        /// <summary>
        /// Add Automated testing related menu items if required
        /// </summary>
        private void AddAutomatedTestingMenuItems()
        {
            // The Loaded event can fire more than once for the same control, so this flag keeps
            // the separator and menu item from being added again each time.
            if (_testMenuAdded)
            {
                // Some things get added to view many times but we only want to add it once
                return;
            }

            // Only when the testable-curves setting is on; otherwise the context menu stays as
            // declared in XAML and the flag stays false, so the check repeats on the next load.
            if (AutomatedTestingViewModel.AppSetting_EnableTestableCurves)
            {
                // The cast gives null when DataContext is not a FittingGraphViewModel, and the
                // Command lookup below then throws, so this relies on DataContext being set before
                // Loaded.
                FittingGraphViewModel graphVM = DataContext as FittingGraphViewModel;

                _contextMenu.Items.Add(new Separator());

                var viewCurveDataMenu = new MenuItem
                {
                    Header = "View Curve Data",
                    IsCheckable = true,
                    IsChecked = false,
                    IsEnabled = true,
                    Command = graphVM.AutomatedTesting.DisplayCurveData
                };

                _contextMenu.Items.Add(viewCurveDataMenu);

                // Set only after both items are in the menu, so a throw above leaves the flag
                // false.
                _testMenuAdded = true;
            }
        }
    }
}

/*
 * Binds its feature tree to the feature view model, while the install button and its error text
 * bind to the setup view model, whose InstallSoftware runs on click. The requirement list is built
 * the first time it is shown and reused afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using Inspire.Setup.ViewModel;

namespace Inspire.Setup
{
    /// <summary>
    /// Feature choice and install folder before installing; ShowRequirements swaps the feature
    /// tree for the list of install requirements.
    /// </summary>
    public partial class OptionsPage : Page
    {
        private SetupViewModel PageViewModel { get; set; }

        public OptionsPage(FeatureViewModel featureViewModel, SetupViewModel setupViewModel)
        {
            InitializeComponent();
            PageViewModel = setupViewModel;
            DataContext = featureViewModel;
            Install.DataContext = setupViewModel;
            InstallError.DataContext = setupViewModel;
        }

        public bool ShowRequirements
        {
            get { return Requirements.Visibility == Visibility.Visible; }
            set
            {
                if (value && Requirements.ItemsSource == null)
                {
                    Requirements.ItemsSource = new RequirementsList().RequirementsDataList;
                }
                Requirements.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                // The two lists are never visible together; the getter reports true only while the
                // requirements are Visible.
                Features.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private void Install_Click(object sender, RoutedEventArgs e)
        {
            PageViewModel.InstallSoftware();
        }
    }
}

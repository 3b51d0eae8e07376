/*
 * Task selection page whose DataContext is the task page view model. The setup view model is kept
 * only to toggle the requirements view. In maintenance mode the custom-install control is hidden.
 */
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Inspire.InstallProcess;
using Inspire.Setup.ViewModel;
using System.Globalization;

namespace Inspire.Setup
{
    /// <summary>
    /// Interaction logic for TasksPage.xaml
    /// </summary>
    public partial class TasksPage : Page
    {
        private SetupViewModel baseVM;
        private bool viewingReq = false;

        public TasksPage(TaskPageViewModel taskPageViewModel, SetupViewModel setupVM, bool maintainancemode )
        {
            InitializeComponent();
            DataContext = taskPageViewModel;
            this.baseVM = setupVM;

            if ( maintainancemode == true )
            {
                CustomInstall.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// viewingReq starts false, so the first click shows the custom-button text and sets the
        /// flag. Each later click swaps the text and flag back, in step with
        /// ToggleShowRequirements.
        /// </summary>
        private void CustomInstall_Click( object sender, RoutedEventArgs e )
        {
            baseVM.ToggleShowRequirements();

            if (viewingReq)
            {
                CustomInstall.Text = string.Format(CultureInfo.InvariantCulture, Translation.UITranslator.GetString("Inspire_Setup_OptionsWindow_SysRqButton"));
                viewingReq = false;
            }
            else
            {
                CustomInstall.Text = string.Format(CultureInfo.InvariantCulture, Translation.UITranslator.GetString("Inspire_Setup_OptionsWindow_CustomButton"));
                viewingReq = true;
            }
        }
    }
}

/*
 * Code-behind for the log-sending window. It sets the translated title and forwards each button
 * click to the matching Execute method of the SetupLogFilesViewModel found in DataContext; if
 * DataContext is not that type, the click does nothing. Mouse presses drag the window unless
 * IgnoreDrag has run first for the same press.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Inspire.Setup.Translation;
using InspireStringEnums;

namespace Inspire.Setup.Setup_Log_Files
{
    /// <summary>
    /// Interaction logic for SetupLogFilesView.xaml
    /// </summary>
    public partial class SetupLogFilesView : Window
    {
        public SetupLogFilesView()
        {
            InitializeComponent();
            MainTitle.Text = UITranslator.GetString(InspireInstallerStringKeys.SendSetupLogFilesKey);
        }

        /// <summary>
        /// Starts true so the first press on a draggable area moves the window.
        /// </summary>
        private bool _dragging = true;

        private void SaveToDesktop_Click(object sender, RoutedEventArgs e)
        {
            SetupLogFilesViewModel dataContext = this.DataContext as SetupLogFilesViewModel;
            if (dataContext != null)
            {
                dataContext.ExecuteSaveToDesktop(null);
            }
        }

        private void SendEmail_Click(object sender, RoutedEventArgs e)
        {
            SetupLogFilesViewModel dataContext = this.DataContext as SetupLogFilesViewModel;
            if (dataContext != null)
            {
                dataContext.ExecuteSendEmail(null);
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            SetupLogFilesViewModel dataContext = this.DataContext as SetupLogFilesViewModel;
            if (dataContext != null)
            {
                dataContext.ExecuteCancel(null);
            }
        }

        private void Drag(object sender, MouseButtonEventArgs e)
        {
            // A press that IgnoreDrag saw before this handler does not move the window. The flag
            // is then reset, so only that one press is skipped.
            if (_dragging)
                DragMove();
            _dragging = true;
        }

        private void IgnoreDrag(object sender, MouseButtonEventArgs e)
        {
            _dragging = false;
        }
    }
}

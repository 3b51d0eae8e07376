/*
 * Code-behind for a user control that, once loaded, moves keyboard focus to the folder name text
 * box so the user can type immediately.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Host.Standalone
{
    /// <summary>
    /// Interaction logic for SendDevBuildView.xaml
    /// </summary>
    public partial class SendDevBuildView : UserControl
    {
        public SendDevBuildView()
        {
            InitializeComponent();
            Loaded += SendDevBuildView_Loaded;
        }

        private void SendDevBuildView_Loaded(object sender, RoutedEventArgs e)
        {
            folderNameText.Focus();
        }
    }
}

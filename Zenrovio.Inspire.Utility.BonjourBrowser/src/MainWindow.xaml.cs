/*
 * Shows the main window and, once WPF has initialized it, makes a new BonjourBrowserViewModel its
 * DataContext, which starts the Bonjour browse.
 */
using System.Windows;

namespace Zenrovio.Inspire.Utility.BonjourBrowser
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            this.DataContext = new BonjourBrowserViewModel();
        }
    }
}

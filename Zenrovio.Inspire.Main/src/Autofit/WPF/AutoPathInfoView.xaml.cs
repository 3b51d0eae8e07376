/*
 * Code-behind for the AutoPath info control; it only loads the XAML, and AutoPathInfoDialog sets
 * its data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.Autofit.WPF
{
    /// <summary>
    /// Interaction logic for AutoPathInfoView.xaml
    /// </summary>
    public partial class AutoPathInfoView : UserControl
    {
        public AutoPathInfoView()
        {
            InitializeComponent();
        }
    }
}

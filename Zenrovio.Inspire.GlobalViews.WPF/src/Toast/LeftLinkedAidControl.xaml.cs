/*
 * Hosts the XAML view for the left linked aid; it has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Interaction logic for LeftLinkedAidControl.xaml
    /// </summary>
    public partial class LeftLinkedAidControl : UserControl
    {
        public LeftLinkedAidControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * A WPF user control with no behavior of its own. Everything it shows is declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for DestinyBTEAnimationControl.xaml
    /// </summary>
    public partial class DestinyBTEAnimationControl : UserControl
    {
        public DestinyBTEAnimationControl()
        {
            // Loads and connects the markup. Without this call, the control renders empty.
            InitializeComponent();
        }
    }
}

/*
 * A partial UserControl with no behavior of its own. Its visible content is defined in its XAML
 * file.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for PowerBTE13InsertionAnimationControl.xaml
    /// </summary>
    public partial class PowerBTE13InsertionAnimationControl : UserControl
    {
        public PowerBTE13InsertionAnimationControl()
        {
            // Loads and wires the XAML content, so named elements are unusable before this call.
            InitializeComponent();
        }
    }
}

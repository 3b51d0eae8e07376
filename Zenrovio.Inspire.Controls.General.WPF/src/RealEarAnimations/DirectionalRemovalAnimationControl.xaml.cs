/*
 * A WPF UserControl that only loads its XAML. It adds no state or event handling of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for DirectionalRemovalAnimationControl.xaml
    /// </summary>
    public partial class DirectionalRemovalAnimationControl : UserControl
    {
        public DirectionalRemovalAnimationControl()
        {
            // Instantiates the markup content. Skipping this call leaves the control blank.
            InitializeComponent();
        }
    }
}

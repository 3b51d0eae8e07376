/*
 * A WPF UserControl with only a constructor. All content comes from its paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for OmniRemovalAnimationControl.xaml
    /// </summary>
    public partial class OmniRemovalAnimationControl : UserControl
    {
        public OmniRemovalAnimationControl()
        {
            // Builds the markup's element tree. Any added setup belongs after this line.
            InitializeComponent();
        }
    }
}

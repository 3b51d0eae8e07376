/*
 * A partial WPF UserControl. Its constructor only loads the element tree declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for DestinyBTE312AnimationControl.xaml
    /// </summary>
    public partial class DestinyBTE312AnimationControl : UserControl
    {
        public DestinyBTE312AnimationControl()
        {
            // Any code that touches XAML-named elements must come after this call.
            InitializeComponent();
        }
    }
}

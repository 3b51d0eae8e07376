/*
 * A partial UserControl with no fields, events or logic. Its content comes from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for DirectionalInsertionAnimationControl.xaml
    /// </summary>
    public partial class DirectionalInsertionAnimationControl : UserControl
    {
        public DirectionalInsertionAnimationControl()
        {
            // Builds the XAML-declared tree, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}

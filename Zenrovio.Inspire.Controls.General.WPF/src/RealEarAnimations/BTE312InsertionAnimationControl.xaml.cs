/*
 * Code-behind for a XAML-defined user control; its constructor only loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for BTE312InsertionAnimationControl.xaml
    /// </summary>
    public partial class BTE312InsertionAnimationControl : UserControl
    {
        public BTE312InsertionAnimationControl()
        {
            InitializeComponent();
        }
    }
}

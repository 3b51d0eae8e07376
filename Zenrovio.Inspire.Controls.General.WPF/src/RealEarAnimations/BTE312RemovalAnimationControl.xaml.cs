/*
 * A WPF user control with no logic of its own. Its content comes only from its paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for BTE312RemovalAnimationControl.xaml
    /// </summary>
    public partial class BTE312RemovalAnimationControl : UserControl
    {
        public BTE312RemovalAnimationControl()
        {
            // Builds the XAML content, so named elements are null until this call returns.
            InitializeComponent();
        }
    }
}

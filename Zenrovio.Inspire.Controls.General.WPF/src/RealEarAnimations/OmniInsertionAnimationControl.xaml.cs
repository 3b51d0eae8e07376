/*
 * A partial WPF user control with no logic of its own. Its whole visual tree is declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF.RealEarAnimations
{
    /// <summary>
    /// Interaction logic for OmniInsertionAnimationControl.xaml
    /// </summary>
    public partial class OmniInsertionAnimationControl : UserControl
    {
        public OmniInsertionAnimationControl()
        {
            // Named elements from the markup are null before this call runs.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the touch-tone keypad user control, whose constructor only loads the content
 * defined in its XAML.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.RemoteProgramming
{
    /// <summary>
    /// Interaction logic for TouchToneKeypadUserControl.xaml
    /// </summary>
    public partial class TouchToneKeypadUserControl : UserControl
    {
        public TouchToneKeypadUserControl()
        {
            InitializeComponent();
        }
    }
}

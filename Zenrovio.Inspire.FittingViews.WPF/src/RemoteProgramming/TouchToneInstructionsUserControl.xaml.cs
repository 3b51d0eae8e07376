/*
 * Code-behind for the touch-tone instructions user control; its constructor only builds the
 * content defined in its XAML.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.RemoteProgramming
{
    /// <summary>
    /// Interaction logic for TouchToneInstructionsUserControl.xaml
    /// </summary>
    public partial class TouchToneInstructionsUserControl : UserControl
    {
        public TouchToneInstructionsUserControl()
        {
            InitializeComponent();
        }
    }
}

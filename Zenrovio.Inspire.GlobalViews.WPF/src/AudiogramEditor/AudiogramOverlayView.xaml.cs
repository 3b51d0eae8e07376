/*
 * Code-behind that only loads the overlay's XAML markup.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    public partial class AudiogramOverlayView : UserControl
    {
        public AudiogramOverlayView()
        {
            InitializeComponent();
        }
    }
}

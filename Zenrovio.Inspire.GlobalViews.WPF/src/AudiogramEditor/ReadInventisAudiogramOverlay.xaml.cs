using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    /// <summary>
    /// Inner content of the read-audiometer overlay: shows that the audiometer is being read.
    /// </summary>
    public partial class ReadInventisAudiogramOverlay : UserControl
    {
        public ReadInventisAudiogramOverlay()
        {
            InitializeComponent();
        }
    }
}

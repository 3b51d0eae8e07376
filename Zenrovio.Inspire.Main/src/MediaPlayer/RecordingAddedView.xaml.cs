using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.MediaPlayer
{
    /// <summary>
    /// Interaction logic for RecordingAddedView.xaml
    /// </summary>
    public partial class RecordingAddedView : UserControl
    {
        public RecordingAddedView()
        {
            InitializeComponent();
        }
    }
}

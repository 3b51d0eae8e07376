/*
 * Loads the toolbox XAML for the audiogram editor; the constructor does nothing beyond
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    /// <summary>
    /// Interaction logic for AudiogramEditorToolBox.xaml
    /// </summary>
    public partial class AudiogramEditorToolBox : UserControl
    {
        public AudiogramEditorToolBox()
        {
            InitializeComponent();
        }
    }
}

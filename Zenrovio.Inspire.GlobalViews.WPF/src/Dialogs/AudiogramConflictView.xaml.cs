/*
 * Hosts a Windows Forms control inside this WPF control: the panel passed to the constructor goes
 * into the AudiogramDataPanel host, and ChildPanel reads or swaps it later.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for AudiogramConflictView.xaml
    /// </summary>
    public partial class AudiogramConflictView : UserControl
    {
        public AudiogramConflictView()
        {
            InitializeComponent();
        }

        public AudiogramConflictView(System.Windows.Forms.Control AudiogramPanel)
        {
            InitializeComponent();
            ChildPanel = AudiogramPanel;
        }

        /// <summary>
        /// There is no backing field; the host's Child is the only place the panel is kept.
        /// </summary>
        public System.Windows.Forms.Control ChildPanel
        {
            get { return AudiogramDataPanel.Child; }
            set { AudiogramDataPanel.Child = value; }
        }
    }
}

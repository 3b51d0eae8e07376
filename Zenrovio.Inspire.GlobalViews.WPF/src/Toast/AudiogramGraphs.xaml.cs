using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Interaction logic for AudiogramGraphs.xaml
    /// </summary>
    public partial class AudiogramGraphs : UserControl
    {
        /// <summary>
        /// This control has no code-behind logic, and its content comes entirely from XAML.
        /// </summary>
        public AudiogramGraphs()
        {
            InitializeComponent();
        }
    }
}

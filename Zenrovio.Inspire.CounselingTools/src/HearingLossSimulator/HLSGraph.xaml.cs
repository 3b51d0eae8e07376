/*
 * Code-behind for the HLSGraph WPF user control; its constructor loads the layout and child
 * elements defined in the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulator
{
    /// <summary>
    /// Interaction logic for HLSGraph.xaml
    /// </summary>
    public partial class HLSGraph : UserControl
    {
        public HLSGraph()
        {
            InitializeComponent();
        }

        private void Stop_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}

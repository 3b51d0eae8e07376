/*
 * Code-behind for the remote-programming panel user control; the constructor only builds the
 * content declared in its XAML.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.RemoteProgramming
{
    /// <summary>
    /// Interaction logic for RemoteProgrammingPanel.xaml
    /// </summary>
    public partial class RemoteProgrammingPanel : UserControl
    {
        public RemoteProgrammingPanel()
        {
            InitializeComponent();
        }
    }
}

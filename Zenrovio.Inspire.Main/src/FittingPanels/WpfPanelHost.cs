/*
 * Hosts a WPF user control inside a double-buffered WinForms panel by docking it in an
 * ElementHost, with padding that is widest at the bottom.
 */
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.FittingPanels
{
    public class WpfPanelHost : DoubleBufferedPanel
    {
        private UserControl _WpfPanel;
        public WpfPanelHost(UserControl wpfPanel)
        {
            _WpfPanel = wpfPanel;
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            var host = new ElementHost();
            host.Dock = System.Windows.Forms.DockStyle.Fill;
            host.Child = _WpfPanel;            
            this.Padding = new System.Windows.Forms.Padding(7, 7, 7, 25);
            this.Controls.Add(host);
        }
    }   
}

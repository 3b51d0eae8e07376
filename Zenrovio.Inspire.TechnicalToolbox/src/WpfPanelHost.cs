using Zenrovio.Shared.Controls.Widgets;
using System.Windows.Forms;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// This is a control to hold a WPF panel.
    /// </summary>
    public class WpfPanelHost : DoubleBufferedPanel
    {
        /// <summary>
        /// The WPF panel that we're hosting.
        /// </summary>
        private System.Windows.Controls.UserControl _WpfPanel;

        /// <summary>
        /// This is the constructor for the control.
        /// </summary>
        /// <param name="wpfPanel">The WPF panel to host.</param>
        public WpfPanelHost(System.Windows.Controls.UserControl wpfPanel)
        {
            _WpfPanel = wpfPanel;
            InitializeComponent();
        }

        /// <summary>
        /// This function is used to construct the control and add the user control to the WPF host.
        /// </summary>
        private void InitializeComponent()
        {
            var newHost = new System.Windows.Forms.Integration.ElementHost();
            newHost.Dock = DockStyle.Fill;
            newHost.Child = _WpfPanel;
            Padding = new Padding(7, 7, 7, 25);
            Controls.Add(newHost);
        }
    }
}

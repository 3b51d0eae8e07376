// The non-modal dialog that shows the standard fitting graphs through StandardGraphPackage (the adaptive-features
// screen's "view graphs" button and InspireFittingController open it).
using System;
using System.Drawing;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Shows the bound fitting's graphs in the ViewGraphsDialog decoration mode while it is open; the controller's
    /// IsViewGraphsDisplayed is true from its showing until it closes.
    /// </summary>
    public class ViewGraphsDialog : ShellFormView
    {
        private readonly Panel _GraphsPanel;
        private StandardGraphPackage _GraphPackage;

        public ViewGraphsDialog()
        {
            Text = UITranslator.GetString(InspireStringKeys.ViewGraphsDialogDisplayTitle);
            ClientSize = new Size(760, 420);
            _GraphsPanel = new Panel();
            _GraphsPanel.Dock = DockStyle.Fill;
            Controls.Add(_GraphsPanel);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _GraphPackage = new StandardGraphPackage(_GraphsPanel, Controller, MainGraphDecorationMode.ViewGraphsDialog);
            Controller.IsViewGraphsDisplayed = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (_GraphPackage != null)
            {
                _GraphPackage.Dispose();
                _GraphPackage = null;
            }
            if (Controller != null)
            {
                Controller.IsViewGraphsDisplayed = false;
                if (Controller.ViewGraphsDialog == this)
                {
                    Controller.ViewGraphsDialog = null;
                }
            }
        }
    }
}

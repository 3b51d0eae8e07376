using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Zenrovio.Inspire.GlobalViews.WPF
{
    /// <summary>
    /// Windows Forms dialog that hosts a WPF control; the control reaches the form through its
    /// ParentForm to set the dialog result and close it.
    /// </summary>
    public class WPFForm : Form
    {
        public WPFForm(WPFUserControlBase control)
        {
            control.ParentForm = this;
            Text = control.FormTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ElementHost host = new ElementHost { Child = control, AutoSize = true, Dock = DockStyle.Fill };
            Controls.Add(host);
        }
    }
}

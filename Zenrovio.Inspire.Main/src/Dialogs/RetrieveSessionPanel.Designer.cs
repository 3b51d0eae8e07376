// The designer part of RetrieveSessionPanel: creates and wires the panel's declared controls (the sessions tree over
// OK and Cancel buttons, and the wait animation).
using System.Drawing;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.Dialogs
{
    public partial class RetrieveSessionPanel
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imglstPreviousSessionsViewImages = new System.Windows.Forms.ImageList(this.components);
            this.imageListThemeProvider1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ImageListThemeProvider();
            this.controlThemeProvider1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.ctrvwPreviousSessionsView = new Zenrovio.Inspire.Controls.General.CustomTreeView();
            this.btnOk = new Zenrovio.Shared.Controls.Widgets.RoundButton();
            this.btnCancel = new Zenrovio.Shared.Controls.Widgets.RoundButton();
            this.waitAnimation = new Zenrovio.Inspire.Controls.General.Animation.WaitAnimationControl();
            this.SuspendLayout();
            // 
            // ctrvwPreviousSessionsView
            // 
            this.ctrvwPreviousSessionsView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ctrvwPreviousSessionsView.HideSelection = false;
            this.ctrvwPreviousSessionsView.ImageList = this.imglstPreviousSessionsViewImages;
            this.ctrvwPreviousSessionsView.Location = new Point(8, 8);
            this.ctrvwPreviousSessionsView.Name = "ctrvwPreviousSessionsView";
            this.ctrvwPreviousSessionsView.Size = new Size(384, 244);
            this.ctrvwPreviousSessionsView.TabIndex = 0;
            this.ctrvwPreviousSessionsView.LeafNodeDoubleClick += new System.EventHandler(this.ctrvwPreviousSessionsView_LeafNodeDoubleClick);
            this.ctrvwPreviousSessionsView.AfterSelect += new TreeViewEventHandler(this.ctrvwPreviousSessionsView_AfterSelect);
            this.ctrvwPreviousSessionsView.KeyDown += new KeyEventHandler(this.ctrvwPreviousSessionsView_KeyDown);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new Point(232, 262);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 28);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = UITranslator.GetString(InspireStringKeys.OK);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.Location = new Point(317, 262);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = UITranslator.GetString(InspireStringKeys.Cancel);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // waitAnimation
            // 
            this.waitAnimation.Anchor = AnchorStyles.None;
            this.waitAnimation.Location = new Point(184, 114);
            this.waitAnimation.Name = "waitAnimation";
            this.waitAnimation.Size = new Size(32, 32);
            this.waitAnimation.Visible = false;
            // 
            // RetrieveSessionPanel
            // 
            this.Controls.Add(this.waitAnimation);
            this.Controls.Add(this.ctrvwPreviousSessionsView);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Name = "RetrieveSessionPanel";
            this.Size = new Size(400, 300);
            this.ResumeLayout(false);
        }
    }
}

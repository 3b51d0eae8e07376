/*
 * WinForms confirmation dialog with Yes and No buttons plus optional Right and Left check boxes
 * that pick the side an action applies to. Callers build it through one of two public
 * constructors, taking either boolean flags or Side values, subscribe to the Perform*Operation
 * events, and show it. Pressing Yes closes the dialog and then raises either one binaural event or
 * per-side events, depending on which boxes are checked. Yes is disabled while no box is checked,
 * and the pair of boxes is re-centred horizontally whenever either box resizes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main.Dialogs
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public sealed class ConfirmationDialog : DialogBase
    {
        #region Member Variables

        private System.ComponentModel.IContainer components;
        private AntiAliasLabel lblDescription;
        private RoundButton btnYes;
        private RoundButton btnNo;
        private AntiAliasCheckBox cboxLeft;
        private AntiAliasCheckBox cboxRight;
        private ControlThemeProvider controlThemeProvider;
        /// <summary>
        /// When true and both sides are checked, Yes raises PerformBinauralOperation instead of the
        /// separate right and left events.
        /// </summary>
        private Boolean _firePerformBinauralOperation = false;
        /// <summary>
        /// Pixel gap between the right and left check boxes, used by CenterLeftAndRightCheckBoxes.
        /// </summary>
        private const int SPACE_BETWEEN_LEFT_AND_RIGHT_CHECKBOXES = 8;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Both boxes start checked, and both hook the same CheckedChanged handler plus their own
        /// SizeChanged handler. The right box sits to the left of the left box (x 166 versus 276),
        /// which is the same order that CenterLeftAndRightCheckBoxes keeps.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme roundButtonControlTheme1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme roundButtonControlTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.RoundButtonControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme2 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme3 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme controlTheme4 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlTheme();
            this.lblDescription = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            this.btnYes = new Zenrovio.Shared.Controls.Widgets.RoundButton();
            this.btnNo = new Zenrovio.Shared.Controls.Widgets.RoundButton();
            this.cboxLeft = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.cboxRight = new Zenrovio.Shared.Controls.Widgets.AntiAliasCheckBox();
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.btnYes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNo)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.BackColor = System.Drawing.Color.Transparent;
            this.lblDescription.DisabledTextColor = System.Drawing.Color.Empty;
            this.lblDescription.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.lblDescription.HighlightBackColor = System.Drawing.Color.Transparent;
            this.lblDescription.HighlightBorderColor = System.Drawing.Color.Transparent;
            this.lblDescription.HighlightText = false;
            this.lblDescription.Location = new System.Drawing.Point(16, 20);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(472, 77);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "Message";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            controlTheme1.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.Text);
            this.controlThemeProvider.SetTheme(this.lblDescription, controlTheme1);
            // 
            // btnYes
            // 
            this.btnYes.BackColor = System.Drawing.Color.Transparent;
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnYes.Location = new System.Drawing.Point(157, 152);
            this.btnYes.Name = "btnYes";
            this.btnYes.PushedStyle = new Zenrovio.Shared.Controls.Widgets.RoundButtonStyle(System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))), System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.White, System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))));
            this.btnYes.Size = new System.Drawing.Size(85, 25);
            this.btnYes.TabIndex = 3;
            roundButtonControlTheme1.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.Text);
            roundButtonControlTheme1.RoundButtonTheme = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.RoundButtonTheme>(Zenrovio.Inspire.Framework.GlobalResources.RoundButtonTheme.DialogLightButton);
            roundButtonControlTheme1.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.DialogYesButton_Text);
            this.controlThemeProvider.SetTheme(this.btnYes, roundButtonControlTheme1);
            this.btnYes.UseVisualStyleBackColor = false;
            // 
            // btnNo
            // 
            this.btnNo.BackColor = System.Drawing.Color.Transparent;
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnNo.Location = new System.Drawing.Point(263, 152);
            this.btnNo.Name = "btnNo";
            this.btnNo.PushedStyle = new Zenrovio.Shared.Controls.Widgets.RoundButtonStyle(System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))), System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204))))), System.Drawing.Color.White, System.Drawing.Drawing2D.LinearGradientMode.Vertical, System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91))))));
            this.btnNo.Size = new System.Drawing.Size(85, 25);
            this.btnNo.TabIndex = 4;
            roundButtonControlTheme2.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.Text);
            roundButtonControlTheme2.RoundButtonTheme = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.RoundButtonTheme>(Zenrovio.Inspire.Framework.GlobalResources.RoundButtonTheme.DialogLightButton);
            roundButtonControlTheme2.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.DialogNoButton_Text);
            this.controlThemeProvider.SetTheme(this.btnNo, roundButtonControlTheme2);
            this.btnNo.UseVisualStyleBackColor = false;
            // 
            // cboxLeft
            // 
            this.cboxLeft.AutoSize = true;
            this.cboxLeft.BackColor = System.Drawing.Color.Transparent;
            this.cboxLeft.Checked = true;
            this.cboxLeft.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cboxLeft.Location = new System.Drawing.Point(276, 112);
            this.cboxLeft.Name = "cboxLeft";
            this.cboxLeft.Size = new System.Drawing.Size(54, 24);
            this.cboxLeft.TabIndex = 1;
            controlTheme2.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.GothamBookSmall);
            controlTheme2.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.Fitting_Left);
            controlTheme2.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.DialogLeftCheckBox_Text);
            this.controlThemeProvider.SetTheme(this.cboxLeft, controlTheme2);
            this.cboxLeft.UseVisualStyleBackColor = false;
            this.cboxLeft.CheckedChanged += new System.EventHandler(this.cbox_CheckedChanged);
            this.cboxLeft.SizeChanged += new System.EventHandler(this.cboxLeft_SizeChanged);
            // 
            // cboxRight
            // 
            this.cboxRight.AutoSize = true;
            this.cboxRight.BackColor = System.Drawing.Color.Transparent;
            this.cboxRight.Checked = true;
            this.cboxRight.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cboxRight.Location = new System.Drawing.Point(166, 112);
            this.cboxRight.Name = "cboxRight";
            this.cboxRight.Size = new System.Drawing.Size(64, 24);
            this.cboxRight.TabIndex = 2;
            controlTheme3.Font = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeFont>(Zenrovio.Inspire.Framework.GlobalResources.ThemeFont.DialogRight);
            controlTheme3.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.Fitting_Right);
            controlTheme3.Text = new System.Nullable<InspireStringEnums.InspireStringKeys>(InspireStringEnums.InspireStringKeys.DialogRightCheckBox_Text);
            this.controlThemeProvider.SetTheme(this.cboxRight, controlTheme3);
            this.cboxRight.UseVisualStyleBackColor = false;
            this.cboxRight.CheckedChanged += new System.EventHandler(this.cbox_CheckedChanged);
            this.cboxRight.SizeChanged += new System.EventHandler(this.cboxRight_SizeChanged);
            // 
            // ConfirmationDialog
            // 
            this.ClientSize = new System.Drawing.Size(504, 197);
            this.Controls.Add(this.cboxRight);
            this.Controls.Add(this.cboxLeft);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.lblDescription);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfirmationDialog";
            this.ShowInTaskbar = true;
            this.Text = "Title";
            controlTheme4.ForeColor = new System.Nullable<Zenrovio.Inspire.Framework.GlobalResources.ThemeColor>(Zenrovio.Inspire.Framework.GlobalResources.ThemeColor.Text);
            this.controlThemeProvider.SetTheme(this, controlTheme4);
            ((System.ComponentModel.ISupportInitialize)(this.btnYes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Constructors

        /// <summary>
        /// Only builds the designer layout; both public constructors chain through it before
        /// applying their own settings.
        /// </summary>
        private ConfirmationDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The Yes and No click handlers are wired here rather than in InitializeComponent. Each
        /// flag both shows and checks its side's box. With both flags false, unchecking the right
        /// box leaves Yes enabled because the left box is still checked; unchecking the left box
        /// then disables Yes.
        /// </summary>
        public ConfirmationDialog(
            Boolean rightSideValid,
            Boolean leftSideValid,
            String dialogTitle,
            String dialogDescription,
            String rightCheckBoxText,
            String leftCheckBoxText,
            String acceptDialogText,
            String rejectDialogText)
            : this()
        {
            this.btnYes.Click += new EventHandler(this.BtnYes_Click);
            this.btnNo.Click += new EventHandler(this.BtnNo_Click);

            this.btnNo.Text = rejectDialogText;
            this.btnYes.Text = acceptDialogText;
            this.Text = dialogTitle;
            this.lblDescription.Text = dialogDescription;
            this.cboxLeft.Text = leftCheckBoxText;
            this.cboxLeft.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(ThemeColor.Fitting_Left);
            this.cboxRight.Text = rightCheckBoxText;
            this.cboxRight.ForeColor = Zenrovio.Inspire.Framework.GlobalResources.ColorTheme.GetColor(ThemeColor.Fitting_Right);

            this.cboxRight.Visible = rightSideValid;
            this.cboxRight.Checked = rightSideValid;
            this.cboxLeft.Visible = leftSideValid;
            this.cboxLeft.Checked = leftSideValid;                        
        }
        
        /// <summary>
        /// Chains with both flags false, which hides and unchecks both boxes, then sets visibility
        /// and check state separately through SideHelper. Check state does not depend on
        /// visibility, so a hidden box can be checked and acted on. For example, if both sides are
        /// visible but only Right is checked, the left box shows unchecked and re-checking Right
        /// re-enables Yes.
        /// </summary>
        public ConfirmationDialog(
            Side checkVisibleSide,
            Side checkedSide,
            String dialogTitle,
            String dialogDescription,
            String rightCheckBoxText,
            String leftCheckBoxText,
            String acceptDialogText,
            String rejectDialogText)
            : this(false, false, dialogTitle, dialogDescription, rightCheckBoxText, leftCheckBoxText, acceptDialogText, rejectDialogText)
        {
            SideHelper visibleSides = new SideHelper(checkVisibleSide);
            SideHelper checkedSides = new SideHelper(checkedSide);
            this.cboxRight.Visible = visibleSides.IsSideIncluded(Side.Right);
            this.cboxRight.Checked = checkedSides.IsSideIncluded(Side.Right);
            this.cboxLeft.Visible = visibleSides.IsSideIncluded(Side.Left);
            this.cboxLeft.Checked = checkedSides.IsSideIncluded(Side.Left);                    
        }
        #endregion

        /// <summary>
        /// Paints the whole client area with a vertical gradient running from the theme's light
        /// background colour to its dark one.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Making sure we can create a linear gradient brush, else an exception will be thrown.
            if (Width > 0 && Height > 0)
            {
                using (LinearGradientBrush lgBrush = new LinearGradientBrush(ClientRectangle,
                                                                             ColorTheme.GetColor(ThemeColor.BackgroundGradientLight),
                                                                             ColorTheme.GetColor(ThemeColor.BackgroundGradientDark),
                                                                             LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(lgBrush, ClientRectangle);
                }
            }
        }

        /// <summary>
        /// Event handler for cbox.Check changed, for both left and right options.
        /// </summary>
        private void cbox_CheckedChanged(object sender, EventArgs e)
        {
            // Yes stays available only while at least one side is checked.
            btnYes.Enabled = cboxLeft.Checked || cboxRight.Checked;
        }

        /// <summary>
        /// btnYes event handler.
        /// </summary>
        private void BtnYes_Click(object sender, EventArgs e)
        {
            // Button clicks with a DialogResult already assign OK, and this line replaces it with
            // Yes. Close runs before the events, so handlers run after the dialog has closed.
            this.DialogResult = DialogResult.Yes;
            this.Close();

            // With both boxes checked and the flag set, a single binaural event fires. Otherwise
            // the right event fires before the left one for each checked box, so both checked
            // without the flag raises two events.
            if (this.cboxLeft.Checked && this.cboxRight.Checked && this.FirePerformBinauralOperation)
            {
                this.OnPerformBinauralOperation();
            }
            else
            {
                if (this.cboxRight.Checked)
                {
                    this.OnPerformRightOperation();
                }
                if (this.cboxLeft.Checked)
                {
                    this.OnPerformLeftOperation();
                }
            }

        }

        public Boolean FirePerformBinauralOperation
        {
            get
            {
                return _firePerformBinauralOperation;
            }
            set
            {
                _firePerformBinauralOperation = value;
            }
        }

        /// <summary>
        /// Each raiser checks for subscribers first, so the dialog still works when nobody has
        /// attached a handler.
        /// </summary>
        private void OnPerformRightOperation()
        {
            if (this.PerformRightOperation != null)
            {
                this.PerformRightOperation(this, EventArgs.Empty);
            }
        }

        public event EventHandler PerformRightOperation;

        private void OnPerformLeftOperation()
        {
            if (this.PerformLeftOperation != null)
            {
                this.PerformLeftOperation(this, EventArgs.Empty);
            }
        }

        public event EventHandler PerformLeftOperation;

        private void OnPerformBinauralOperation()
        {
            if (this.PerformBinauralOperation != null)
            {
                this.PerformBinauralOperation(this, EventArgs.Empty);
            }
        }

        public event EventHandler PerformBinauralOperation;

        private void BtnNo_Click(object sender, EventArgs e)
        {
            // No closes with DialogResult.No and raises no side events.
            this.DialogResult = DialogResult.No;
            this.Close();
        }

        private void cboxRight_SizeChanged(object sender, EventArgs e)
        {
            CenterLeftAndRightCheckBoxes();
        }

        private void cboxLeft_SizeChanged(object sender, EventArgs e)
        {
            CenterLeftAndRightCheckBoxes();
        }

        /// <summary>
        /// Example with client width 504 and boxes 64 (right) and 54 (left) wide: total = 64 + 54 +
        /// 8 = 126, right Left = (504 - 126) / 2 = 189, left Left = 189 + 64 + 8 = 261. Hidden
        /// boxes still count toward the width.
        /// </summary>
        private void CenterLeftAndRightCheckBoxes()
        {
            Int32 totalWidth = cboxRight.Width + cboxLeft.Width+SPACE_BETWEEN_LEFT_AND_RIGHT_CHECKBOXES;
            Int32 width = this.ClientSize.Width;


            cboxRight.Left = (width - totalWidth) / 2;
            cboxLeft.Left = cboxRight.Right + SPACE_BETWEEN_LEFT_AND_RIGHT_CHECKBOXES;
        }

        /// <summary>
        /// Builds a Side from whichever boxes are checked, adding Right before Left; with neither
        /// checked it returns the Side of an empty SideHelper.
        /// </summary>
        public Side CheckedSide
        {
            get
            {
                SideHelper retVal = new SideHelper();
                if(this.cboxRight.Checked)
                {
                    retVal.Add(Side.Right);
                }
                if(this.cboxLeft.Checked)
                {
                    retVal.Add(Side.Left);
                }

                return retVal.Side;
            }
        }
    }
}

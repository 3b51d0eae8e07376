/*
 * Shows a modal Yes/No/Cancel prompt with translated texts, asking whether to add new cases when
 * cases already exist in an order. The constructor builds the controls, then fills in their texts;
 * OnLoad greys the window's Close item once the form is loading; OnPaint draws a themed vertical
 * gradient behind the controls. Each button carries its own DialogResult, Enter maps to Yes and
 * Escape to Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Zenrovio.Hia.Fitting.Communications;
using System.Runtime.InteropServices;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.Framework.Logging;
using System.Drawing.Drawing2D;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Dialogs
{
    public class AddToOrderDialog : DialogBase
    {
        private AntiAliasLabel lblMessage;
        private RoundButton btn0;
        private RoundButton btn1;
        private RoundButton btn2;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region API Constants
        /// <summary>
        /// Close command ID in the window's system menu; with MF_BYCOMMAND (zero) the item is found
        /// by this ID, and MF_GRAYED disables it and shows it greyed.
        /// </summary>
        const int SC_CLOSE = 0x0000F060;
        const int MF_BYCOMMAND = 0x00000000;
        const int MF_GRAYED = 0x00000001;
        const int MF_ENABLED = 0x00000000;
        #endregion
        #region API Declarations
        [DllImport("user32.dll" , CharSet = CharSet.Auto)]
        static extern IntPtr GetSystemMenu(IntPtr hWnd , bool bRevert);

        [DllImport("user32.dll" , CharSet = CharSet.Auto)]
        static extern bool EnableMenuItem(IntPtr hMenu , uint uIDEnableItem , uint uEnable);
        #endregion


        public AddToOrderDialog()
        {           
            //This call allows the form render double buffered.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);            
            // Must run before the texts below, because it creates the label and buttons; setting
            // their Text first would throw a NullReferenceException.
            InitializeComponent();

            Text = UITranslator.GetString((InspireStringKeys)DialogStringKeys.ADD_NEW_CASES);

            lblMessage.Text = UITranslator.GetString((InspireStringKeys)DialogStringKeys.CASES_EXIST_IN_ORDER);
            btn0.Text = UITranslator.GetString((InspireStringKeys)CommonStringKeys.YES);
            btn1.Text = UITranslator.GetString((InspireStringKeys)CommonStringKeys.NO);
            btn2.Text = UITranslator.GetString((InspireStringKeys)CommonStringKeys.CANCEL);
        }
       
        // disable the close button
        protected override void OnLoad(EventArgs e) 
        {
            base.OnLoad(e);            
            // Done in OnLoad rather than the constructor so that reading Handle in
            // DisableCloseButton does not force early window creation.
            DisableCloseButton();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
              
        /// <summary>
        /// OnPaint
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Control targetControl = this;
            // Skips painting while the client area is empty, since a LinearGradientBrush built
            // from a zero-width or zero-height rectangle throws.
            if (targetControl != null && targetControl.Width > 0 && targetControl.Height > 0)
            {
                using (LinearGradientBrush GradientBrush = new LinearGradientBrush(targetControl.ClientRectangle, ColorTheme.GetColor(ThemeColor.ADD_TO_ORDER_PAGE_TOP), ColorTheme.GetColor(ThemeColor.ADD_TO_ORDER_PAGE_BOTTOM), LinearGradientMode.Vertical))
                {
                    // Fills the whole client area after base painting, so the gradient replaces
                    // the default background; the transparent label shows it through.
                    e.Graphics.FillRectangle(GradientBrush, ClientRectangle);
                }
            }
        }

        /// <summary>
        /// DisableCloseButton
        /// </summary>
        void DisableCloseButton()
        {
            try
            {
                // With bRevert false the call returns the form's current system menu for changing,
                // instead of restoring the default one.
                IntPtr hMenu = GetSystemMenu(this.Handle , false);
                EnableMenuItem(hMenu , SC_CLOSE , MF_GRAYED);
            }
            catch (Exception ex)
            {
                // A failure is only logged, and the dialog still opens with Close enabled.
                BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, ex.ToString());
            }
        }

        #region Required designer code
        private void InitializeComponent()
        {
            btn0 = new RoundButton();
            btn1 = new RoundButton();
            btn2 = new RoundButton();
            lblMessage = new AntiAliasLabel();
            SuspendLayout();
            // 
            // btn0
            // 
            btn0.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btn0.DialogResult = DialogResult.Yes;
            btn0.Location = new Point(62, 56);
            btn0.Size = new Size(90, 25);
            btn0.Name = "btn0";
            btn0.TabIndex = 5;
            ThemeManager.Instance.ApplyTheme(btn0, RoundButtonTheme.Default);
            // 
            // btn1
            // 
            btn1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btn1.DialogResult = DialogResult.No;
            btn1.Location = new Point(167, 56);
            btn1.Size = new Size(90, 25);
            btn1.Name = "btn1";
            btn1.TabIndex = 6;
            ThemeManager.Instance.ApplyTheme(btn1, RoundButtonTheme.Default);
            // 
            // btn2
            // 
            btn2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btn2.DialogResult = DialogResult.Cancel;
            btn2.Location = new Point(272, 56);
            btn2.Size = new Size(90, 25);
            btn2.Name = "btn2";
            btn2.TabIndex = 7;
            ThemeManager.Instance.ApplyTheme(btn2, RoundButtonTheme.Default);
            // 
            // lblMessage
            // 
            lblMessage.BackColor = Color.Transparent;
            lblMessage.Font = FontTheme.GetFont(ThemeFont.MessageBoxText);
            lblMessage.ForeColor = ColorTheme.GetColor(ThemeColor.TEXT_COLOR_WHITE);
            lblMessage.HighlightBackColor = Color.White;
            lblMessage.HighlightBorderColor = Color.Black;
            lblMessage.HighlightText = false;
            lblMessage.Location = new System.Drawing.Point(16, 24);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(338, 24);
            lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblMessage.AutoSize = true;
            lblMessage.TabIndex = 8;
            // 
            // AddToOrderDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AcceptButton = btn0;
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = btn2;
            this.AutoSize = true;
            this.ClientSize = new Size(370, 88);
            this.Controls.Add(lblMessage);
            this.Controls.Add(btn2);
            this.Controls.Add(btn1);
            this.Controls.Add(btn0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddToOrderDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.AddToOrderDialog_Load);          
            ResumeLayout(false);

        }
        #endregion

        private void AddToOrderDialog_Load(object sender , EventArgs e)
        {                    

        }
    }
}

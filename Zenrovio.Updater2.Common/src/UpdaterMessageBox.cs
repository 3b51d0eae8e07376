/*
 * Shows a modal dialog that imitates the standard message box, with localized button captions. The
 * static Show overloads fill in defaults and build the form through the private constructor. The
 * constructor sets the caption and text, replaces the designer's button with the requested set,
 * picks an icon, resizes the form around the measured text and plays a system beep. ShowDialog
 * then returns the DialogResult of the button pressed. The hidden designer button is never
 * displayed; it only supplies the size used for every added button and for the layout arithmetic.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using InspireStringEnums;

namespace Zenrovio.Updater2.Common {
    /// <summary>
    /// A form that acts like a MessageBox.
    /// </summary>
    public class UpdaterMessageBox : Form {
        #region Variables
        /// <summary>
        /// This empty caption is used by the one-argument Show.
        /// </summary>
        private static readonly string defaultCaption = String.Empty;

        private const MessageBoxButtons defaultMessageBoxButtons = MessageBoxButtons.OK;
        private const MessageBoxIcon defaultMessageBoxIcon = MessageBoxIcon.None;

        /// <summary>
        /// SC_CLOSE is the Win32 system-menu command id for Close, and the values below are
        /// EnableMenuItem flags. MF_BYCOMMAND and MF_ENABLED are both 0, so in EnableClose only
        /// MF_GRAYED changes the result.
        /// </summary>
        private const int SC_CLOSE = 0xf060;
        private const uint MF_BYCOMMAND = 0;
        private const uint MF_GRAYED = 1;
        private const uint MF_ENABLED = 0;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        #endregion

        #region Windows Forms Designer UI Controls
        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.Panel iconPanel;
        private System.Windows.Forms.Panel messagePanel;
        private System.Windows.Forms.PictureBox iconBox;
        private System.Windows.Forms.Label messageLabel;
        /// <summary>
        /// This invisible button is a size template. AddButton, ArrangeButtons and
        /// GetTotalButtonWidth read its size even after SetButtons has removed it from the panel.
        /// </summary>
        private System.Windows.Forms.Button hiddenButton;
        #endregion

        #region DLL Imports
        /// <summary>
        /// Plays the system sound that matches a message-box type value.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool MessageBeep(uint type);

        /// <summary>
        /// With bRevert false, returns the handle of the window's current system menu, which
        /// EnableMenuItem then changes.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);
        #endregion

        #region Show a messagebox
        /// <summary>
        /// Display an UpdaterMessageBox with a message.
        /// </summary>
        /// <param name="message">Message to display</param>
        public static DialogResult Show(string message) {
            return Show(message, defaultCaption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        /// <summary>
        /// Display an UpdaterMessageBox with a message and a caption.
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="caption">Caption of dialog</param>
        public static DialogResult Show(string message, string caption) {
            return Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        /// <summary>
        /// Display an UpdaterMessageBox with a message, a caption, and buttons.
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="caption">Caption of dialog</param>
        /// <param name="buttons">Buttons to display</param>
        public static DialogResult Show(string message, string caption, MessageBoxButtons buttons) {
            return Show(message, caption, buttons, MessageBoxIcon.None);
        }

        /// <summary>
        /// Display an UpdaterMessageBox with a message, a caption, buttons and an icon.
        /// </summary>
        /// <param name="message">Message to display</param>
        /// <param name="caption">Caption of dialog</param>
        /// <param name="buttons">Buttons to display</param>
        /// <param name="icon">Icon to display</param>
        public static DialogResult Show(string message,
                                        string caption,
                                        MessageBoxButtons buttons,
                                        MessageBoxIcon icon) {
            UpdaterMessageBox messageBox = new UpdaterMessageBox(message, caption, buttons, icon);
            // Blocks until a button sets DialogResult or the window is closed. Closing through the
            // title bar gives Cancel.
            return messageBox.ShowDialog();
        }
        #endregion

        #region Constructors and Destructor
        private UpdaterMessageBox() {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        private UpdaterMessageBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            : this() {
            // The order matters: buttons and icon must be in place before ResizeMessageBox,
            // because it reads the button count and the width of the icon panel.
            SetCaption(caption);
            SetMessage(message);
            SetButtons(buttons);
            SetIcon(icon);
            ResizeMessageBox();
            PlayMessageBeep(icon);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.hiddenButton = new System.Windows.Forms.Button();
            this.iconPanel = new System.Windows.Forms.Panel();
            this.iconBox = new System.Windows.Forms.PictureBox();
            this.messagePanel = new System.Windows.Forms.Panel();
            this.messageLabel = new System.Windows.Forms.Label();
            this.buttonsPanel.SuspendLayout();
            this.iconPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconBox)).BeginInit();
            this.messagePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Controls.Add(this.hiddenButton);
            this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonsPanel.Location = new System.Drawing.Point(0, 87);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new System.Drawing.Size(491, 32);
            this.buttonsPanel.TabIndex = 0;
            // 
            // hiddenButton
            // 
            this.hiddenButton.Location = new System.Drawing.Point(205, 6);
            this.hiddenButton.Name = "hiddenButton";
            this.hiddenButton.Size = new System.Drawing.Size(80, 23);
            this.hiddenButton.TabIndex = 3;
            this.hiddenButton.UseVisualStyleBackColor = true;
            this.hiddenButton.Visible = false;
            // 
            // iconPanel
            // 
            this.iconPanel.Controls.Add(this.iconBox);
            this.iconPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.iconPanel.Location = new System.Drawing.Point(0, 0);
            this.iconPanel.Name = "iconPanel";
            this.iconPanel.Size = new System.Drawing.Size(48, 87);
            this.iconPanel.TabIndex = 1;
            // 
            // iconBox
            // 
            this.iconBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.iconBox.Location = new System.Drawing.Point(8, 25);
            this.iconBox.Name = "iconBox";
            this.iconBox.Size = new System.Drawing.Size(32, 32);
            this.iconBox.TabIndex = 0;
            this.iconBox.TabStop = false;
            // 
            // messagePanel
            // 
            this.messagePanel.Controls.Add(this.messageLabel);
            this.messagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messagePanel.Location = new System.Drawing.Point(48, 0);
            this.messagePanel.Name = "messagePanel";
            this.messagePanel.Size = new System.Drawing.Size(443, 87);
            this.messagePanel.TabIndex = 2;
            // 
            // messageLabel
            // 
            this.messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messageLabel.Location = new System.Drawing.Point(8, 0);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(427, 87);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = "Message";
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UpdaterMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(491, 119);
            this.Controls.Add(this.messagePanel);
            this.Controls.Add(this.iconPanel);
            this.Controls.Add(this.buttonsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdaterMessageBox";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Caption";
            this.buttonsPanel.ResumeLayout(false);
            this.iconPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.iconBox)).EndInit();
            this.messagePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region UI Modification and Layout
        private void PlayMessageBeep(MessageBoxIcon icon) {
            // MessageBoxIcon values are the Win32 MB_ICON flags, so the numeric value selects the
            // matching system sound.
            MessageBeep((uint)icon);
        }

        private void SetCaption(string caption) {
            this.Text = caption;
        }

        private void SetMessage(string message) {
            messageLabel.Text = message;
        }

        private void SetButtons(MessageBoxButtons buttons) {
            // Clearing also removes hiddenButton from the panel, so only the new buttons are
            // counted by the layout loops.
            buttonsPanel.Controls.Clear();

            switch (buttons) {
                case MessageBoxButtons.OK:
                    AddOKButton();
                    EnableClose(true);
                    break;
                case MessageBoxButtons.OKCancel:
                    AddOKButton();
                    AddCancelButton();
                    EnableClose(true);
                    break;
                case MessageBoxButtons.YesNo:
                    AddYesButton();
                    AddNoButton();
                    // YesNo has no Cancel button, so the Close command is greyed out and the user
                    // must answer Yes or No.
                    EnableClose(false);
                    break;
                case MessageBoxButtons.YesNoCancel:
                    AddYesButton();
                    AddNoButton();
                    AddCancelButton();
                    EnableClose(true);
                    break;
                // Other sets, such as AbortRetryIgnore or RetryCancel, add no buttons and leave
                // the close state unchanged.
                default:
                    break;
            }
        }

        private void AddOKButton() {
            // Captions come from UpdaterTranslator, so they follow the updater's translated
            // strings rather than the system language.
            AddButton(UpdaterTranslator.GetString(UpdaterStringKeys.Ok), DialogResult.OK);
        }

        private void AddYesButton() {
            AddButton(UpdaterTranslator.GetString(UpdaterStringKeys.Yes), DialogResult.Yes);
        }

        private void AddNoButton() {
            AddButton(UpdaterTranslator.GetString(UpdaterStringKeys.No), DialogResult.No);
        }

        private void AddCancelButton() {
            AddButton(UpdaterTranslator.GetString(UpdaterStringKeys.Cancel), DialogResult.Cancel);
        }

        private void AddButton(string text, DialogResult dialogResult) {
            System.Windows.Forms.Button button = new Button();
            button.Anchor = AnchorStyles.None;
            // All buttons copy the template size. Anchor None keeps each button's position in
            // proportion when the panel is resized, so the centring survives ResizeMessageBox.
            button.Width = hiddenButton.Width;
            button.Height = hiddenButton.Height;
            button.Text = text;
            button.DialogResult = dialogResult;
            buttonsPanel.Controls.Add(button);
            // All buttons are re-centred after each addition, so the final layout is correct once
            // the last one is added.
            ArrangeButtons();
        }

        /// <summary>
        /// Arrange buttons horizontally and center them on the UpdaterMessageBox.
        /// </summary>
        private void ArrangeButtons() {
            if (buttonsPanel.Controls.Count > 0) {
                // One step is a button width plus the left and right margins of the first control.
                // All buttons are assumed to share that margin.
                int buttonAndMarginWidth
                    = hiddenButton.Width + buttonsPanel.Controls[0].Margin.Left + buttonsPanel.Controls[0].Margin.Right;

                // For example, with width 80 and a margin of 3 on each side, the step is 86. Two
                // buttons span 80 + 86 = 166, the offset is (491 - 166) / 2 = 162, and the buttons
                // are placed at 162 and 248.
                int totalButtonWidth = hiddenButton.Width + (buttonsPanel.Controls.Count - 1) * buttonAndMarginWidth;
                int firstButtonLeftOffset = (buttonsPanel.Width - totalButtonWidth) / 2;

                for (int i = 0; i < buttonsPanel.Controls.Count; ++i) {
                    (buttonsPanel.Controls[i] as Button).Left = firstButtonLeftOffset + i * buttonAndMarginWidth;
                }
            }
        }

        private void EnableClose(bool enabled) {
            // Reading Handle forces the window handle to be created, so the system menu exists
            // even though the form has not been shown yet.
            EnableMenuItem(GetSystemMenu(this.Handle, false),
                           SC_CLOSE,
                           MF_BYCOMMAND
                            | (enabled ? MF_ENABLED : MF_GRAYED));
        }

        private void SetIcon(MessageBoxIcon icon) {
            switch (icon) {
                // Error, Information and Warning share their values with Hand, Asterisk and
                // Exclamation, so those members also reach these cases.
                case MessageBoxIcon.Hand:
                    iconBox.Image = SystemIcons.Error.ToBitmap();
                    break;
                case MessageBoxIcon.Asterisk:
                    iconBox.Image = SystemIcons.Information.ToBitmap();
                    break;
                case MessageBoxIcon.Question:
                    iconBox.Image = SystemIcons.Question.ToBitmap();
                    break;
                case MessageBoxIcon.Exclamation:
                    iconBox.Image = SystemIcons.Warning.ToBitmap();
                    break;
                case MessageBoxIcon.None:
                    // With no icon, the left panel collapses to zero width and the filled message
                    // panel takes the freed space. ResizeMessageBox then subtracts nothing for the
                    // icon.
                    iconPanel.Width = 0;
                    break;
            }
        }

        /// <summary>
        /// Resize form to look pretty - slightly larger than text with a width at least equal to the total button width.
        /// </summary>
        private void ResizeMessageBox() {
            string messageText = messageLabel.Text;
            Graphics gfx = messageLabel.CreateGraphics();
            Size startingSize = messageLabel.ClientSize;
            // Text wraps at half the width of the screen's working area, so long messages grow
            // taller rather than wider.
            int maxWidth = Screen.GetWorkingArea(this).Width / 2;

            SizeF desiredSize = gfx.MeasureString(messageText, messageLabel.Font, maxWidth);
            // The label must be at least as wide as the buttons minus the icon column, because the
            // buttons span the whole form while the label sits to the right of the icon.
            desiredSize.Width = Math.Max(desiredSize.Width, (float)(GetTotalButtonWidth() - iconPanel.Width));
            // The minimum height is two icon heights, which is 64 with the designer's 32-pixel
            // icon box.
            desiredSize.Height = Math.Max(desiredSize.Height, (float)(iconBox.Height * 2));

            // The form grows or shrinks by the difference between the wanted and the current label
            // size, and the label follows because it is anchored on all sides. For example, text
            // measured at 300 by 26 against a starting label of 427 by 87 gives a height of
            // max(26, 64) = 64, so the form changes by -127 in width and -23 in height.
            this.Width += (int)(desiredSize.Width - startingSize.Width);
            this.Height += (int)(desiredSize.Height - startingSize.Height);
        }

        /// <summary>
        /// Returns the width of all the buttons in the buttons panel.
        /// </summary>
        private int GetTotalButtonWidth() {
            // Uses the same arithmetic as ArrangeButtons but returns the span instead of placing
            // the buttons. The result is 0 when there are no buttons.
            int totalButtonWidth = 0;
            if (buttonsPanel.Controls.Count > 0) {
                // Get button itself, plus margins
                int buttonAndMarginWidth
                    = hiddenButton.Width + buttonsPanel.Controls[0].Margin.Left + buttonsPanel.Controls[0].Margin.Right;

                totalButtonWidth = hiddenButton.Width + (buttonsPanel.Controls.Count - 1) * buttonAndMarginWidth;
            }

            return totalButtonWidth;
        }
        #endregion
    }
}

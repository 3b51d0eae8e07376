/*
 * Shows a modal replacement for MessageBox built as a WinForms form. The static Show overloads
 * fill in an empty caption, an OK button and no icon as defaults, then build the form and return
 * the result of ShowDialog. Button captions come from UpdaterTranslator, and each button's
 * DialogResult closes the form. Native user32 calls play the system sound that matches the icon
 * and grey out the title-bar close item for Yes/No boxes.
 */
using System;
using Zenrovio.Inspire;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

//**********************************************************************
/// <summary>
/// Manages a Dialog box for the updater.  This is done because we're using the system tray,
/// so other's might not see the initial start of the updater, and thus don't know to otherwise
/// handle problems (such as the proxy server being wrong in their configuration).
/// </summary>
//**********************************************************************
namespace Zenrovio.nFusionUpdater.Common
{
   public class UpdaterMessageBox : System.Windows.Forms.Form
   {
      [DllImport("user32.dll")]
      static extern bool MessageBeep(uint type);
      
      [DllImport("user32.dll")]
      static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
      
      [DllImport("user32.dll")]
      static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);
      
      /// <summary>
      /// Win32 system-menu command id for Close; MF_BYCOMMAND makes EnableMenuItem treat its second
      /// argument as a command id rather than a menu position.
      /// </summary>
      const int SC_CLOSE = 0xF060;
      const uint MF_BYCOMMAND = 0x00000000;
      const uint MF_GRAYED = 0x00000001;
      /// <summary>
      /// MF_ENABLED is zero, so OR-ing it with MF_BYCOMMAND leaves only the by-command flag.
      /// </summary>
      const uint MF_ENABLED = 0x00000000;

      
      #region Screen Controls
      
      /// <summary> 
      /// Required designer variable. IDE made.
      /// </summary>
      private System.ComponentModel.Container components = null;
      private System.Windows.Forms.Panel buttonsPanel;
      private System.Windows.Forms.Panel iconPanel;
      private System.Windows.Forms.Panel messagePanel;
      private System.Windows.Forms.PictureBox iconBox;
      private System.Windows.Forms.Label messageLabel;
      #endregion Screen Controls
      /// <summary>
      /// Invisible button placed by the designer and used as a size template: every added button
      /// copies its width and height, and the layout math uses its width.
      /// </summary>
      private System.Windows.Forms.Button hiddenButton;

      #region Default Message Box Values
      
      /// <summary>
      /// Empty caption used by the Show overloads that take no caption argument.
      /// </summary>
      private static readonly string defaultCaption = "";
      private const MessageBoxButtons defaultMessageBoxButtons = MessageBoxButtons.OK;
      private const MessageBoxIcon defaultMessageBoxIcon = MessageBoxIcon.None;
      #endregion Default Message Box Values
      
      #region Standard Message Box Creation Methods - Show

      public static DialogResult Show(string message)
      {
         return Show(message, defaultCaption, defaultMessageBoxButtons, defaultMessageBoxIcon);
      }
      public static DialogResult Show(string message, string caption)
      {
         return Show(message, caption, defaultMessageBoxButtons, defaultMessageBoxIcon);
      }
      public static DialogResult Show(string message, string caption, MessageBoxButtons buttons)
      {
         return Show(message, caption, buttons, defaultMessageBoxIcon);
      }
      public static DialogResult Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
      {
         UpdaterMessageBox messageBox = new UpdaterMessageBox(message, caption, buttons, icon);
         // Blocks until a button closes the form and returns that button's DialogResult, or Cancel
         // when the form is closed from the title bar.
         return messageBox.ShowDialog();
      }
      #endregion Standard Message Box Creation Methods - Show

      //**********************************************************************
      /// <summary>
      /// Default constructor.
      /// </summary>
      //**********************************************************************
      private UpdaterMessageBox()
      {
         // Creates the controls; the customizing constructor chains here so they exist before the
         // Set methods touch them.
         InitializeComponent();
      }

      //**********************************************************************
      /// <summary>
      /// Constructor which customizes the Message Box
      /// </summary>
      /// <param name="message"></param>
      /// <param name="caption"></param>
      /// <param name="buttons"></param>
      /// <param name="icon"></param>
      //**********************************************************************
      private UpdaterMessageBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) : this()
      {
         SetCaption(caption);
         SetMessage(message);
         SetButtons(buttons);
         SetIcon(icon);
         // Must follow SetButtons and SetIcon, because it reads the button count and the icon
         // panel width, which SetIcon sets to 0 when there is no icon.
         ResizeMessageBox();
         // The sound plays during construction, just before ShowDialog displays the form.
         PlayMessageBeep(icon);
      }

      
      private void PlayMessageBeep(MessageBoxIcon icon)
      {
         // MessageBoxIcon values are the same numbers as the Win32 MB_ICON flags, so the cast
         // picks the matching system sound; None passes 0.
         MessageBeep((uint)icon);
      }

      #region Customize Form
      
      private void SetCaption(string caption)
      {
         Text = caption;
      }
      
      private void SetMessage(string message)
      {
         messageLabel.Text = message;
      }
      
      /// <summary>
      /// Manages which buttons are available, and also whether 'X' button at top 
      /// of form is clicked.  This determines what controls the dialogue box can be closed.
      /// </summary>
      /// <param name="buttons"></param>
      private void SetButtons(MessageBoxButtons buttons)
      {
         // This also removes the hidden template button from the panel, so afterwards Controls
         // holds only added buttons and index 0 is a real button.
         buttonsPanel.Controls.Clear();

         // Only these four button sets are handled; any other value leaves the panel with no
         // buttons.
         switch (buttons)
         {
            case MessageBoxButtons.OK:
               AddOKButton();
               // EnableClose reads Handle, which creates the window handle during construction so
               // that the system menu exists to be changed.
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

               // Even though the documentation says that the user can close by clicking 'X', that's
               // not true.  Therefore, I have to disable this function.
               EnableClose(false);
               break;

            case MessageBoxButtons.YesNoCancel:
               AddYesButton();
               AddNoButton();
               AddCancelButton();
               EnableClose(true);
               break;
         }
      }
      
      #region Add Button

      private void AddOKButton()
      {
         AddButton(UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.OKButton), DialogResult.OK);
      }
      
      private void AddYesButton()
      {
         AddButton(UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.YesButton), DialogResult.Yes);
      }
      
      private void AddNoButton()
      {
         AddButton(UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.NoButton), DialogResult.No);
      }
      
      private void AddCancelButton()
      {
         AddButton(UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.CancelButton), DialogResult.Cancel);
      }

      /// <summary>
      /// This method will add a button based on given parameters, then arrange all controls on the panel.
      /// </summary>
      /// <param name="text"></param>
      /// <param name="dialogResult"></param>
      private void AddButton(string text, DialogResult dialogResult)
      {
         Button button = new Button();
         // With Anchor set to None, the button keeps its position relative to the panel centre
         // when the panel is resized.
         button.Anchor = AnchorStyles.None;
         button.Width = hiddenButton.Width;
         button.Height = hiddenButton.Height;
         button.Text = text;
         button.DialogResult = dialogResult; // when clicked, the form will close and give this DialogResult
         buttonsPanel.Controls.Add(button);
         // Re-centres after each addition, so the final layout is the one computed after the last
         // button.
         ArrangeButtons();
      }
      
      private void ArrangeButtons()
      {
         if (buttonsPanel.Controls.Count > 0)
         {
            // Every gap uses the first button's margins. Example: width 80 and the default margin
            // of 3 on each side give a step of 86; three buttons span 80 + 2*86 = 252, and in the
            // 491-pixel panel the first starts at (491 - 252) / 2 = 119.
            int buttonWidthWithMargin = hiddenButton.Width + buttonsPanel.Controls[0].Margin.Left + buttonsPanel.Controls[0].Margin.Right;
            int totalButtonWidth = hiddenButton.Width + (buttonsPanel.Controls.Count-1)*buttonWidthWithMargin;
            int left = (buttonsPanel.Width - totalButtonWidth)/2;
            for (int i = 0; i < buttonsPanel.Controls.Count; i++)
               (buttonsPanel.Controls[i] as Button).Left = left + i*buttonWidthWithMargin;
         }
      }
      #endregion

      private void EnableClose(bool enabled)
      {
         // GetSystemMenu with false returns the window's current system menu rather than resetting
         // it; greying SC_CLOSE also disables the title-bar X.
         EnableMenuItem(GetSystemMenu(this.Handle, false), SC_CLOSE, MF_BYCOMMAND | (enabled ? MF_ENABLED : MF_GRAYED));
      }
      
      private void SetIcon(MessageBoxIcon icon)
      {
         // Error, Stop, Information and Warning share values with Hand, Hand, Asterisk and
         // Exclamation, so these cases cover them too. With None, the icon panel collapses to zero
         // width and the message takes its space.
         switch (icon)
         {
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
               iconPanel.Width = 0;
               break;
         }
      }
      
      private void ResizeMessageBox()
      {
         string text = this.messageLabel.Text;
         Graphics g = this.messageLabel.CreateGraphics();
         Size originalSize = this.messageLabel.ClientSize;

         Rectangle bounds = Screen.GetWorkingArea(this);
         // Text wraps at half the width of the working area on the screen showing the form;
         // MeasureString returns the wrapped height for that width.
         int maxWidth = bounds.Width/2;
         SizeF adjustedSize = g.MeasureString(text, this.messageLabel.Font, maxWidth);

         // At this point, we have a width and height that represent the needed size of the label.
         // We need to adjust for any buttons, icons, etc., which could be large, and the
         // maximum size of the screen.
         adjustedSize.Width = Math.Max(adjustedSize.Width, GetTotalButtonWidth() - iconPanel.Width);
         // The label area is made at least twice the icon box height, 64 pixels for the 32-pixel
         // box, and at least as wide as the buttons minus the icon panel width.
         adjustedSize.Height = Math.Max(adjustedSize.Height, 2*iconBox.Height);

         // Increase form size by difference from control size.
         this.Width = this.Width + (int)(adjustedSize.Width - originalSize.Width);
         // The form grows or shrinks by the gap between the needed and current label size, and the
         // docked panels and the label's four-side anchor pass the change on to the label.
         // Example: needing 300x64 against a 427x87 label shrinks the form by 127 and 23 pixels.
         this.Height = this.Height + (int)(adjustedSize.Height - originalSize.Height);
      }

      /// <summary>
      /// Same formula as ArrangeButtons: the span from the first button's left edge to the last
      /// button's right edge, or 0 when there are no buttons.
      /// </summary>
      private int GetTotalButtonWidth()
      {
         int totalButtonWidth = 0;
         if (buttonsPanel.Controls.Count > 0)
         {
            int buttonWidthWithMargin = hiddenButton.Width + buttonsPanel.Controls[0].Margin.Left + buttonsPanel.Controls[0].Margin.Right;
            totalButtonWidth = hiddenButton.Width + (buttonsPanel.Controls.Count-1)*buttonWidthWithMargin;
         }
         return totalButtonWidth;
      }
      #endregion Customize Form


      #region Windows Form Designer generated code
      /// <summary>
      /// Disposes the designer component container; base.Dispose handles the form and its child
      /// controls.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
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
   }
}

/*
 * A 200 by 20 pixel control that shows a picture from this type's resources at the left and a text
 * label beside it. The label's text is read and set through Message.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Controls.General.Animation
{
    public class WaitAnimationControl : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox animationPictureBox;
        private Zenrovio.Shared.Controls.Widgets.AntiAliasLabel messageLabel;

        public WaitAnimationControl()
        {
            InitializeComponent();
        }

        public string Message
        {
            get
            {
                return messageLabel.Text;
            }
            set
            {
                messageLabel.Text = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Private Methods

        /// <summary>
        /// The label starts at x 24, four pixels right of the 20 pixel picture, and fills the
        /// remaining 176 pixels; its four anchors stretch it as the control resizes.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitAnimationControl));
            this.animationPictureBox = new System.Windows.Forms.PictureBox();
            this.messageLabel = new Zenrovio.Shared.Controls.Widgets.AntiAliasLabel();
            ((System.ComponentModel.ISupportInitialize)(this.animationPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // animationPictureBox
            // 
            this.animationPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.animationPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.animationPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.animationPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("animationPictureBox.Image")));
            this.animationPictureBox.Location = new System.Drawing.Point(0, 0);
            this.animationPictureBox.Name = "animationPictureBox";
            this.animationPictureBox.Size = new System.Drawing.Size(20, 20);
            this.animationPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.animationPictureBox.TabIndex = 0;
            this.animationPictureBox.TabStop = false;
            // 
            // messageLabel
            // 
            this.messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.messageLabel.DisabledTextColor = System.Drawing.Color.Empty;
            this.messageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.messageLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
            this.messageLabel.HighlightBackColor = System.Drawing.Color.White;
            this.messageLabel.HighlightBorderColor = System.Drawing.Color.Black;
            this.messageLabel.HighlightText = false;
            this.messageLabel.Location = new System.Drawing.Point(24, 0);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(176, 20);
            this.messageLabel.TabIndex = 1;
            this.messageLabel.Text = "messageLabel";
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // WaitAnimationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.animationPictureBox);
            this.Name = "WaitAnimationControl";
            this.Size = new System.Drawing.Size(200, 20);
            ((System.ComponentModel.ISupportInitialize)(this.animationPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Private Methods
    }
}

/*
 * A pop-up balloon that shows an optional image, an optional caption, a required message and up to
 * three optional links inside the base class's ClientAreaPanel. Each property setter stores its
 * value, copies it into the matching child control and calls PerformLayout. OnLayout then stacks
 * the visible children from top to bottom and sizes the panel to fit them plus the margins.
 * DisplayBalloon resets the result before showing the balloon. A link click or
 * PerformSystemInvokedClose records a result first and then closes, so BalloonClosed handlers can
 * read BalloonMessageResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.BalloonWindow
{
    public class BalloonMessage : ContainerBalloon
    {
        private Image image = null;
        private string caption = null;
        /// <summary>
        /// This fallback text stays in place when the constructor receives a null or empty message,
        /// so messageLabel never starts out blank; the Message setter throws in that case instead.
        /// </summary>
        private string message = "The Message property of BallonMessage can not be null or an empty string!";
        private string link1 = null;
        private string link2 = null;
        private string link3 = null;
        /// <summary>
        /// Margins and spacings are in pixels and are read only by OnLayout; each setter that
        /// changes one starts a new layout pass.
        /// </summary>
        private int leftMargin = 12;
        private int topMargin = 12;
        private int rightMargin = 12;
        private int bottomMargin = 12;
        private int horizontalSpace = 8;
        private int verticalSpace = 8;
        /// <summary>
        /// DisplayBalloon sets this to Unknown, and each closing path sets it before calling
        /// CloseBalloon; before the first DisplayBalloon it holds the enum's default value.
        /// </summary>
        private BalloonMessageResult balloonMessageResult;

        private System.Windows.Forms.PictureBox imagePictureBox;
        private System.Windows.Forms.Label captionLabel;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.LinkLabel link1LinkLabel;
        private System.Windows.Forms.LinkLabel link2LinkLabel;
        private System.Windows.Forms.LinkLabel link3LinkLabel;
        
        public BalloonMessage(string message) : this(message, "", null)
        {
        }

        public BalloonMessage(string message, string caption) : this(message, caption, null)
        {
        }

        /// <summary>
        /// The fields are assigned before InitializeComponent because that method copies Image,
        /// Caption and Message into the new child controls; in the reverse order the controls would
        /// get the field defaults instead.
        /// </summary>
        public BalloonMessage(string message, string caption, Image image)
        {
            if (message != null && message != "")
            {
                this.message = message;
            }

            this.caption = caption;
            this.image = image;

            this.InitializeComponent();

            this.ActivateOnShow = false;
            this.CloseBox = false;
            this.CloseBox = true;
        }

        // to make labels transparent
        public void SetLinearGradient(Color Color1, Color Color2, System.Drawing.Drawing2D.LinearGradientMode LinearGradient)
        {
            // The child labels get transparent backgrounds so the gradient painted by the base
            // class shows through behind their text.
            this.link1LinkLabel.BackColor = Color.Transparent;
            this.link2LinkLabel.BackColor = Color.Transparent;
            this.link3LinkLabel.BackColor = Color.Transparent;
            this.captionLabel.BackColor = Color.Transparent;
            this.messageLabel.BackColor = Color.Transparent;
            this.__cb.IsGradientBackground = true;
            base.SetLinearGradient(Color1, Color2, LinearGradient);
        }

        public Image Image
        {
            get
            {
                return this.image;
            }

            set
            {
                // The equality check means that assigning the same value again skips the layout
                // pass; the null check covers the case where the picture box has not been created
                // yet.
                if (this.image != value)
                {
                    this.image = value;

                    if (this.imagePictureBox != null)
                    {
                        this.imagePictureBox.Image = value;
                    }

                    // A new layout pass is needed because the visibility of the image shifts the
                    // column where the caption, message and links start.
                    this.PerformLayout();
                }
            }
        }

        public string Caption
        {
            get
            {
                return this.caption;
            }

            set
            {
                if (this.caption != value)
                {
                    this.caption = value;

                    if (this.captionLabel != null)
                    {
                        this.captionLabel.Text = value;
                    }

                    this.PerformLayout();
                }
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }

            set
            {
                // Unlike the constructor, which quietly keeps the fallback text, this setter
                // rejects null and "" with an ArgumentException.
                if (value == null || value == "")
                {
                    throw (new ArgumentException("The Message property of BallonMessage can not be null or an empty string!"));
                }

                if (this.message != value)
                {
                    this.message = value;

                    if (this.messageLabel != null)
                    {
                        this.messageLabel.Text = value;
                    }

                    this.PerformLayout();
                }
            }
        }

        public string Link1
        {
            get
            {
                return this.link1;
            }

            set
            {
                // A null or empty link text hides link1LinkLabel at the next layout pass and
                // closes up the gap it would have taken.
                if (this.link1 != value)
                {
                    this.link1 = value;

                    if (this.link1LinkLabel != null)
                    {
                        this.link1LinkLabel.Text = value;
                    }

                    this.PerformLayout();
                }
            }
        }

        public string Link2
        {
            get
            {
                return this.link2;
            }

            set
            {
                if (this.link2 != value)
                {
                    this.link2 = value;

                    if (this.link2LinkLabel != null)
                    {
                        this.link2LinkLabel.Text = value;
                    }

                    this.PerformLayout();
                }
            }
        }

        public string Link3
        {
            get
            {
                return this.link3;
            }

            set
            {
                if (this.link3 != value)
                {
                    this.link3 = value;

                    if (this.link3LinkLabel != null)
                    {
                        this.link3LinkLabel.Text = value;
                    }

                    this.PerformLayout();
                }
            }
        }

        public int LeftMargin
        {
            get
            {
                return this.leftMargin;
            }

            set
            {
                // No range check is made here; OnLayout adds the value as it is.
                if (this.leftMargin != value)
                {
                    this.leftMargin = value;
                    this.PerformLayout();
                }
            }
        }

        public int TopMargin
        {
            get
            {
                return this.topMargin;
            }

            set
            {
                if (this.topMargin != value)
                {
                    this.topMargin = value;
                    this.PerformLayout();
                }
            }
        }

        public int RightMargin
        {
            get
            {
                return this.rightMargin;
            }

            set
            {
                if (this.rightMargin != value)
                {
                    this.rightMargin = value;
                    this.PerformLayout();
                }
            }
        }

        public int BottomMargin
        {
            get
            {
                return this.bottomMargin;
            }

            set
            {
                if (this.bottomMargin != value)
                {
                    this.bottomMargin = value;
                    this.PerformLayout();
                }
            }
        }

        public int HorizontalSpace
        {
            get
            {
                return this.horizontalSpace;
            }

            set
            {
                if (this.horizontalSpace != value)
                {
                    this.horizontalSpace = value;
                    this.PerformLayout();
                }
            }
        }

        public int VerticalSpace
        {
            get
            {
                return this.verticalSpace;
            }

            set
            {
                if (this.verticalSpace != value)
                {
                    this.verticalSpace = value;
                    this.PerformLayout();
                }
            }
        }

        /// <summary>
        /// The property is read-only: only DisplayBalloon, PerformSystemInvokedClose and the link
        /// handler change the backing field.
        /// </summary>
        public BalloonMessageResult BalloonMessageResult
        {
            get
            {
                return this.balloonMessageResult;
            }
        }

        public event EventHandler BalloonClosed;
        /// <summary>
        /// The event is raised with this balloon as the sender; an override that skips
        /// base.OnBalloonClosed stops BalloonClosed subscribers from being notified.
        /// </summary>
        protected virtual void OnBalloonClosed(EventArgs e)
        {
            if (this.BalloonClosed != null)
            {
                this.BalloonClosed(this, e);
            }
        }

        public void DisplayBalloon(Control ctl)
        {
            // Layout runs first so the panel size matches the current content when the balloon
            // shows, and the result is reset so a value from an earlier showing doesn't carry
            // over.
            this.PerformLayout();
            this.balloonMessageResult = Shared.Controls.BalloonWindow.BalloonMessageResult.Unknown;
            this.Show(ctl, false);
        }

        // Workaround for System-invoked tipbacks.
        public void PerformSystemInvokedClose()
        {
            // The result is set before CloseBalloon, so BalloonClosed handlers see
            // SystemInvokedClose.
            this.balloonMessageResult = Shared.Controls.BalloonWindow.BalloonMessageResult.SystemInvokedClose;
            this.CloseBalloon();
        }

        /// <summary>
        /// The method returns early while messageLabel is still null, which means
        /// InitializeComponent has not yet created the child controls that the code below uses.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            if (this.messageLabel == null)
            {
                return;
            }

            // Layout is suspended and later resumed with false, so moving the children doesn't
            // start nested layout passes during this one.
            this.SuspendLayout();

            int left = this.LeftMargin;
            int top = this.TopMargin;

            bool imageVisible = this.Image != null;

            if (imageVisible)
            {
                this.imagePictureBox.Location = new Point(left, top);
                // Every later element starts to the right of the image. For example, with
                // LeftMargin 12, a 16-pixel picture box and HorizontalSpace 8, left becomes
                // 12+16+8 = 36.
                left = this.imagePictureBox.Right + this.HorizontalSpace;
            }

            bool captionVisible = this.Caption != null && this.Caption != "";

            if (captionVisible)
            {
                this.captionLabel.Left = left;

                if (imageVisible)
                {
                    // The image and the caption share one row and are centred in it. For example,
                    // with an image 16 high and a caption 15 high, the row is 16 high: the image
                    // top is 12 and the caption top is 12+(1/2) = 12 with integer division. Then
                    // top becomes 28, and 36 after VerticalSpace.
                    int captionDiff = Math.Max(this.imagePictureBox.Height, this.captionLabel.Height);
                    this.imagePictureBox.Top = top + (captionDiff - this.imagePictureBox.Height) / 2;
                    this.captionLabel.Top = top + (captionDiff - this.captionLabel.Height) / 2;
                    top += captionDiff;
                }
                else
                {
                    this.captionLabel.Top = top;
                    top += this.captionLabel.Height;
                }

                top += this.VerticalSpace;
            }

            this.messageLabel.Left = left;

            // When there is no caption, the image is paired with the message row instead, using
            // the same centring.
            if (imageVisible && !captionVisible)
            {
                int messageDiff = Math.Max(this.imagePictureBox.Height, this.messageLabel.Height);
                this.imagePictureBox.Top = top + (messageDiff - this.imagePictureBox.Height) / 2;
                this.messageLabel.Top = top + (messageDiff - this.messageLabel.Height) / 2;
                top += messageDiff;
            }
            else
            {
                this.messageLabel.Top = top;
                top += this.messageLabel.Height;
            }

            bool link1Visible = this.Link1 != null && this.Link1 != "";
            bool link2Visible = this.Link2 != null && this.Link2 != "";
            bool link3Visible = this.Link3 != null && this.Link3 != "";

            // A single VerticalSpace gap separates the message from the link row, and only when at
            // least one link is shown.
            if (link1Visible || link2Visible || link3Visible)
            {
                top += this.VerticalSpace;
            }

            // The links sit on one row from left to right. HorizontalSpace is added only between
            // links that are both visible, so hidden links leave no gap.
            if (link1Visible)
            {
                this.link1LinkLabel.Location = new Point(left, top);
                left += this.link1LinkLabel.Width;

                if (link2Visible || link3Visible)
                {
                    left += this.HorizontalSpace;
                }
            }

            if (link2Visible)
            {
                this.link2LinkLabel.Location = new Point(left, top);
                left += this.link2LinkLabel.Width;

                if (link3Visible)
                {
                    left += this.HorizontalSpace;
                }
            }

            if (link3Visible)
            {
                this.link3LinkLabel.Location = new Point(left, top);
            }

            // The width is the rightmost edge of the message, the caption and the last visible
            // link; since the links run left to right, the last one has the greatest Right. The
            // height is the bottom of that last link, or of the message when no link is shown.
            int vWidth = this.messageLabel.Right;
            int vHeight = this.messageLabel.Bottom;

            if (captionVisible)
            {
                vWidth = Math.Max(vWidth, this.captionLabel.Right);
            }

            if (link3Visible)
            {
                vWidth = Math.Max(vWidth, this.link3LinkLabel.Right);
                vHeight = this.link3LinkLabel.Bottom;
            }
            else if (link2Visible)
            {
                vWidth = Math.Max(vWidth, this.link2LinkLabel.Right);
                vHeight = this.link2LinkLabel.Bottom;
            }
            else if (link1Visible)
            {
                vWidth = Math.Max(vWidth, this.link1LinkLabel.Right);
                vHeight = this.link1LinkLabel.Bottom;
            }

            // For example, a message label ending at Right 200 and Bottom 60 with no links gives a
            // panel of 212 by 72 with the default margins.
            vWidth += this.RightMargin;
            vHeight += this.BottomMargin;

            this.ClientAreaPanel.Size = new Size(vWidth, vHeight);

            // Visibility is set after positioning, and hidden controls keep their earlier
            // positions.
            this.imagePictureBox.Visible = imageVisible;
            this.captionLabel.Visible = captionVisible;
            this.link1LinkLabel.Visible = link1Visible;
            this.link2LinkLabel.Visible = link2Visible;
            this.link3LinkLabel.Visible = link3Visible;

            this.ResumeLayout(false);
        }

        /// <summary>
        /// One handler serves all three links and tells them apart by sender. The result is
        /// recorded before CloseBalloon, so the closed event reports which link was clicked.
        /// </summary>
        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (sender == link1LinkLabel)
            {
                this.balloonMessageResult = Shared.Controls.BalloonWindow.BalloonMessageResult.Link1;
            }
            else if (sender == link2LinkLabel)
            {
                this.balloonMessageResult = Shared.Controls.BalloonWindow.BalloonMessageResult.Link2;
            }
            else if (sender == link3LinkLabel)
            {
                this.balloonMessageResult = Shared.Controls.BalloonWindow.BalloonMessageResult.Link3;
            }

            this.CloseBalloon();
        }

        /// <summary>
        /// Every close that goes through this override raises BalloonClosed, and it does so after
        /// the base close has finished.
        /// </summary>
        protected override void CloseBalloon()
        {
            base.CloseBalloon();
            this.OnBalloonClosed(EventArgs.Empty);
        }

        #region Designer-generated Code
        /// <summary>
        /// Creates the children and fills them from the current property values. The labels use
        /// AutoSize, so OnLayout can read their measured sizes. The picture box has a fixed size of
        /// 16 by 16 with the default SizeMode, so larger images are clipped. TransparencyKey makes
        /// white areas of the form see-through.
        /// </summary>
        private void InitializeComponent()
        {
            this.imagePictureBox = new System.Windows.Forms.PictureBox();
            this.captionLabel = new System.Windows.Forms.Label();
            this.messageLabel = new System.Windows.Forms.Label();
            this.link1LinkLabel = new System.Windows.Forms.LinkLabel();
            this.link2LinkLabel = new System.Windows.Forms.LinkLabel();
            this.link3LinkLabel = new System.Windows.Forms.LinkLabel();
            this.ClientAreaPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // imagePictureBox
            // 
            this.imagePictureBox.Name = "imagePictureBox";
            this.imagePictureBox.Size = new System.Drawing.Size(16, 16);
            this.imagePictureBox.ForeColor = Color.Transparent;
            this.imagePictureBox.BackColor = Color.Transparent;
            this.imagePictureBox.Image = this.Image;
            // 
            // captionLabel
            // 
            this.captionLabel.Name = "captionLabel";
            this.captionLabel.AutoSize = true;
            this.captionLabel.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Bold);
            this.captionLabel.Text = this.Caption;
            // 
            // messageLabel
            // 
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.AutoSize = true;
            this.messageLabel.Font = new System.Drawing.Font("Arial", 9f);
            this.messageLabel.Text = this.Message;
            // 
            // link1LinkLabel
            // 
            this.link1LinkLabel.Name = "link1LinkLabel";
            this.link1LinkLabel.AutoSize = true;
            this.link1LinkLabel.TabIndex = 0;
            this.link1LinkLabel.TabStop = true;
            this.link1LinkLabel.Text = this.Link1;
            this.link1LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // link2LinkLabel
            // 
            this.link2LinkLabel.Name = "link2LinkLabel";
            this.link2LinkLabel.AutoSize = true;
            this.link2LinkLabel.TabIndex = 1;
            this.link2LinkLabel.TabStop = true;
            this.link2LinkLabel.Text = this.Link2;
            this.link2LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // link3LinkLabel
            // 
            this.link3LinkLabel.Name = "link3LinkLabel";
            this.link3LinkLabel.AutoSize = true;
            this.link3LinkLabel.TabIndex = 2;
            this.link3LinkLabel.TabStop = true;
            this.link3LinkLabel.Text = this.Link3;
            this.link3LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // BalloonMessage
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(368, 112);
            this.ClientAreaPanel.Controls.Add(this.link3LinkLabel);
            this.ClientAreaPanel.Controls.Add(this.link2LinkLabel);
            this.ClientAreaPanel.Controls.Add(this.link1LinkLabel);
            this.ClientAreaPanel.Controls.Add(this.messageLabel);
            this.ClientAreaPanel.Controls.Add(this.captionLabel);
            this.ClientAreaPanel.Controls.Add(this.imagePictureBox);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "BalloonMessage";
            this.TransparencyKey = System.Drawing.Color.White;
            this.ClientAreaPanel.ResumeLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}

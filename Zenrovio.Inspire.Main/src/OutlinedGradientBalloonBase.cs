/*
 * A balloon window that paints a vertical gradient over its client area, outlines the balloon path
 * with a 3-pixel border, and refuses to close except through its own Close method. The close
 * button's wanted visibility is stored in a field and applied, with a fresh top-right position,
 * each time the balloon becomes visible. Clicks on the button are passed on as CloseButtonClicked,
 * leaving the decision to close to subscribers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using Zenrovio.Shared.Controls.BalloonWindow;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// This form represents the bubble of the outlined gradient balloon. It can be shown and hidden, and it
    /// only closes through its own Close method.
    /// </summary>
    public class OutlinedGradientBalloonBase : BalloonWindow
    {
        #region Instance Data

        /// <summary>
        /// Set only by the new Close; until then OnClosing cancels every close request.
        /// </summary>
        private bool _OkToClose = false;

        private IContainer components;
        private GraphicButton closeButton;
        private ControlThemeProvider controlThemeProvider;
        private ResourceContextChooser resourceContextPicker;

        #endregion

        #region Construction

        public OutlinedGradientBalloonBase()
        {
            InitializeComponent();
            // Hidden until OnVisibleChanged positions it and applies the stored CloseButtonVisible
            // value.
            closeButton.Visible = false;
            this.TopLevel = true;
        }

        #endregion

        #region Protected methods

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // A zero-sized rectangle would make the LinearGradientBrush constructor throw, so
            // painting is skipped while the form has no area.
            if (Width > 0 && Height > 0)
            {
                // Work on a copy of the balloon path.
                GraphicsPath path = (GraphicsPath)GetPath().Clone();
                RectangleF bounds = path.GetBounds();

                Rectangle rect = ClientRectangle;

                // The gradient covers the whole client rectangle, from the themed light gray at
                // the top to Color.LightGray at the bottom; the path outline is drawn over it
                // afterwards.
                using (LinearGradientBrush brush = new LinearGradientBrush(rect,
                    ColorTheme.GetColor(ThemeColor.Color_LightGray), Color.LightGray,
                    LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brush, rect);
                }

                using (Pen pen = new Pen(BorderColor, 3))
                {
                    e.Graphics.DrawPath(pen, path);
                }

                // The clone is owned here, so it is disposed after drawing.
                path.Dispose();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_OkToClose)
            {
                // Cancelled unless the flag is set, so a close through a Form reference (which
                // bypasses the new Close) is also refused.
                e.Cancel = true;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Keep the Close button in the top right corner with the right offset
            if (Visible)
            {
                // The width can differ between showings, so the button is placed again on every
                // show.
                RepositionCloseButton();
                closeButton.Visible = _CloseButtonVisible;
            }
        }

        #endregion

        #region Private Helper methods

        private void RepositionCloseButton()
        {
            if (closeButton != null)
            {
                // With Width 295, a button width of 21 and the default 5x5 offset, the button
                // lands at (269, 5).
                closeButton.Location = new Point(Width - closeButton.Width - CloseButtonOffset.Width, CloseButtonOffset.Height);
                closeButton.BringToFront();
            }
        }

        #endregion

        /// <summary>
        /// Allow the form to close irregardless if OnClosing had been set to Cancel.
        /// </summary>
        public new void Close()
        {
            // The flag must be set before base.Close, or OnClosing would cancel this close too.
            _OkToClose = true;
            base.Close();
        }

        #region Public Properties

        private bool _CloseButtonVisible = true;
        public bool CloseButtonVisible
        {
            get { return _CloseButtonVisible; }
            set
            {
                _CloseButtonVisible = value;
                // While hidden, the value is only stored and takes effect on the next show.
                if (Visible)
                {
                    closeButton.Visible = value;
                }
            }
        }

        private Size _CloseButtonOffset = new Size(5, 5);
        public Size CloseButtonOffset
        {
            get
            {
                return _CloseButtonOffset;
            }
            set
            {
                // Repositions only when the offset actually changes.
                if (_CloseButtonOffset != value)
                {
                    _CloseButtonOffset = value;
                    RepositionCloseButton();
                }
            }
        }
        #endregion

        #region Public Events
        /// <summary>
        /// The close button has been clicked by the user.
        /// </summary>
        public event EventHandler CloseButtonClicked;

        #endregion

        #region Close Button wiring and handlers

        private void closeButton_Click(object sender, EventArgs e)
        {
            // Null when no handler is attached.
            if (CloseButtonClicked != null)
            {
                CloseButtonClicked(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            GraphicButtonTheme graphicButtonTheme4 = new GraphicButtonTheme();
            this.closeButton = new GraphicButton();
            this.controlThemeProvider = new ControlThemeProvider(this.components);
            this.resourceContextPicker = new ResourceContextChooser(this.components);
            this.SuspendLayout();
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.closeButton.BackColor = Color.Transparent;
            this.closeButton.Location = new Point(69, 2);
            this.closeButton.Name = "closeButton";
            this.closeButton.OverlayImageLocation = new Point(0, 0);
            this.closeButton.OverlayImageSize = new Size(0, 0);
            this.closeButton.ScaleImage = false;
            this.closeButton.Selectable = false;
            this.closeButton.Size = new Size(21, 21);
            this.closeButton.TabIndex = 0;
            graphicButtonTheme4.ButtonTheme = new ButtonTheme?(ButtonTheme.xLgInspireCloseBalloon);
            this.controlThemeProvider.SetTheme(this.closeButton, graphicButtonTheme4);
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            // 
            // OutlinedGradientBalloonBase
            // 
            this.ActivateOnShow = false;
            this.AllowObscure = false;
            this.AnchorInCenterOfMargin = true;
            this.AnchorMargin = 0;
            this.AnchorOffset = 0;
            this.AnchorOffsetBase = 0;
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new Size(295, 125);
            this.CloseBox = false;
            this.ControlBox = false;
            this.Controls.Add(this.closeButton);
            this.CornerRadius = 12;
            this.Location = new Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MoveWithTarget = false;
            this.Name = "OutlinedGradientBalloonBase";
            this.Shadow = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.ResumeLayout(false);
        }


        #endregion
    }
}

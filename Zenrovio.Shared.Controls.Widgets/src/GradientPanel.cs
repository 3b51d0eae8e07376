using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets {
    #region GradientPanel Class

    ///<summary>
    ///A Gradient Panel Control.
    ///</summary>
    ///<overview>
    ///<para>Derived from the Panel Class, the GradientPanel adds the ability to specify a gradient color, whereby the control is drawn with a colored squared gradient. This effect may be used to draw attention to an area of the form, or allow for customized form components.</para>
    ///</overview>
    public class GradientPanel : Panel {
        #region Fields

        /// <summary>
        /// Starts equal to BackColor in the constructor, which makes the panel paint as a plain one
        /// until a different colour is set.
        /// </summary>
        private Color gradientColor;			// The gradient color.
        private LinearGradientMode gradientMode;	// The gradient mode.

        #endregion

        #region Constructors

        ///<summary>
        ///Default Constructor. Constructs a new GradientPanel Object.
        ///</summary>
        public GradientPanel() {
            // Not selectable, so the panel never takes focus itself.
            SetStyle(ControlStyles.Selectable, false);
            // UserPaint with AllPaintingInWmPaint sends background painting through
            // OnPaintBackground; ResizeRedraw repaints the whole gradient on resize instead of
            // only the newly exposed strip.
            SetStyle(ControlStyles.UserPaint |
              ControlStyles.ResizeRedraw |
              ControlStyles.AllPaintingInWmPaint |
              ControlStyles.CacheText |
              ControlStyles.DoubleBuffer, true);
            gradientColor = this.BackColor;
        }

        #endregion

        #region Properties

        ///<summary>
        ///Gets or sets the Gradient Color of the GradientPanel.
        ///</summary>
        ///<value>The Gradient Color of the GradientPanel.</value>
        public Color GradientColor {
            get {
                return gradientColor;
            }
            set {
                if (gradientColor != value) {
                    gradientColor = value;
                    OnGradientColorChanged();
                }
            }
        }

        ///<summary>
        ///Occurs when the Gradient Color of the GradientPanel is changed.
        ///</summary>
        public event EventHandler GradientColorChanged;

        ///<summary>
        ///Raises the event for a change in the Gradient Color of the GradientPanel.
        ///</summary>
        protected virtual void OnGradientColorChanged() {
            // Repaint first so the new colour shows even if a handler throws.
            this.Invalidate();		// Redraws the panel.

            if (GradientColorChanged != null) {
                GradientColorChanged(this, EventArgs.Empty);
            }
        }

        ///<summary>
        ///Gets or sets the Gradient Mode of the GradientPanel.
        ///</summary>
        ///<value>The Gradient Mode of the GradientPanel.</value>
        public LinearGradientMode GradientMode {
            get {
                return gradientMode;
            }
            set {
                if (gradientMode != value) {
                    gradientMode = value;
                    OnGradientModeChanged();
                }
            }
        }

        ///<summary>
        ///Occurs when the Gradient Mode of the GradientPanel is changed.
        ///</summary>
        public event EventHandler GradientModeChanged;

        ///<summary>
        ///Raises the event for a change in the Gradient Mode of the GradientPanel.
        ///</summary>
        protected virtual void OnGradientModeChanged() {
            this.Invalidate();		// Redraws the panel.

            if (GradientModeChanged != null) {
                GradientModeChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Overrides
        ///<summary>
        ///Raises the PaintBackground event.
        ///</summary>
        ///<param name="pevent">The PaintEventArgs for the event.</param>
        protected override void OnPaintBackground(PaintEventArgs pevent) {
            // A gradient is drawn only when the two colours differ; equal colours fall back to the
            // normal solid background. The brush spans ClientRectangle and runs from GradientColor
            // to BackColor.
            if (gradientColor != this.BackColor && this.ClientRectangle.Width > 0 && this.ClientRectangle.Height > 0) {
                Brush myBrush = new LinearGradientBrush(this.ClientRectangle, gradientColor, this.BackColor, gradientMode);

                pevent.Graphics.FillRectangle(myBrush, this.ClientRectangle);

                // The brush is disposed only after a successful fill; an exception in
                // FillRectangle would leave it undisposed.
                myBrush.Dispose();
            } else {
                base.OnPaintBackground(pevent);
            }
        }
        #endregion
    }
    #endregion
}

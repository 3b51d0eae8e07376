/*
 * A label that can draw its text in a separate color while disabled, and optionally with
 * anti-aliased text. When DisabledTextColor is set, painting bypasses the base label: it stretches
 * any image over the client area and draws the text itself using the base label's string format.
 * Otherwise the base label paints. Row is a stored index that painting never reads.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Reflection;

namespace Zenrovio.Shared.Controls.Widgets.OptionControls {
    #region Label

    public class Label : System.Windows.Forms.Label {
        int row = -1;
        bool antiAlias = false;
        /// <summary>
        /// Color.Empty means no custom disabled color, and it selects base painting in OnPaint.
        /// </summary>
        Color disabledTextColor = Color.Empty;

        public int Row {
            get {
                return row;
            }
            set {
                row = value;
            }
        }

        public bool AntiAlias {
            get {
                return antiAlias;
            }
            set {
                // Repaints only on an actual change, so assigning the current value costs nothing.
                if( antiAlias != value ) {
                    antiAlias = value;
                    this.Invalidate();
                }
            }
        }

        public Color DisabledTextColor {
            get {
                return disabledTextColor;
            }
            set {
                if( disabledTextColor != value ) {
                    disabledTextColor = value;
                    this.Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            // The hint is set before either branch, so it also applies to the Graphics handed to
            // base painting.
            if( AntiAlias ) {
                e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
            }
            // In custom mode the image fills the whole client rectangle, ignoring image alignment.
            // It is drawn before the text so the text lies on top.
            if( Image != null && DisabledTextColor != Color.Empty ) {
                e.Graphics.DrawImage(Image,this.ClientRectangle);
            }
            if( DisabledTextColor != Color.Empty ) {
                // Example: with DisabledTextColor Gray, a disabled label draws gray text and an
                // enabled one draws ForeColor. Both go through DrawString, not base painting.
                Color TextColor = this.Enabled ? this.ForeColor : DisabledTextColor;
                // Reflection fetches the base label's non-public string format so that this text
                // wraps and aligns like the base label; a base label without that method, as on
                // Mono, gives a default string format.
                MethodInfo CreateStringFormat = typeof(Label).BaseType.GetMethod("CreateStringFormat",BindingFlags.NonPublic | BindingFlags.Instance);
                // A string format is created on every paint, and both it and the brush are
                // disposed once drawing ends.
                using( StringFormat StringFormat = CreateStringFormat != null ? (StringFormat)CreateStringFormat.Invoke(this,null) : new StringFormat() ) {
                    using( Brush brush = new SolidBrush(TextColor) ) {
                        e.Graphics.DrawString(this.Text,this.Font,brush,this.ClientRectangle,StringFormat);
                    }
                }
            } else {
                base.OnPaint(e);
            }
        }
    }
    #endregion
}

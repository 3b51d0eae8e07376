/*
 * Base for controls drawn as a rounded outline on a transparent background, with an optional solid
 * fill inside the outline. The colour and margin properties only store values: OnPaint reads the
 * colours, while subclasses use HorizontalMargin and VerticalMargin to size and place their
 * content.
 */
namespace Zenrovio.Shared.Controls.Widgets
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public abstract class RoundedOutlineControl : Control
    {
        private System.ComponentModel.Container components = null;

        public RoundedOutlineControl()
        {
            // SupportsTransparentBackColor must be set before BackColor becomes Transparent,
            // because Windows Forms rejects a transparent back colour without that style.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.BackColor = Color.Transparent;
            InitializeComponent();
        }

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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        private Color _RoundedBorderColor = Color.Black;
        public Color RoundedBorderColor
        {
            get { return this._RoundedBorderColor; }
            set { this._RoundedBorderColor = value; }
        }

        /// <summary>
        /// Transparent means OnPaint skips the fill entirely.
        /// </summary>
        private Color _FillColor = Color.Transparent;
        public Color FillColor
        {
            get { return this._FillColor; }
            set { this._FillColor = value; }
        }

        /// <summary>
        /// The margins are not used in painting here; subclasses add them around their content.
        /// </summary>
        private int _VerticalMargin;
        public int VerticalMargin
        {
            get { return this._VerticalMargin; }
            set { this._VerticalMargin = value; }
        }

        private int _HorizontalMargin;
        public int HorizontalMargin
        {
            get { return this._HorizontalMargin; }
            set { this._HorizontalMargin = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Width and height are one pixel smaller so the right and bottom strokes of the
            // 1-pixel pen fall inside the client area.
            Rectangle r = new Rectangle(this.ClientRectangle.Location, new Size(this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1));

            using (GraphicsPath gp = GraphicsUtil.GetRoundedRectangleGraphicsPath(r, AnchorStyles.Top | AnchorStyles.Bottom, 6))
            {
                // The fill uses a region built from the same path, so it matches the outline. The
                // border is stroked last so the fill does not cover it.
                using (Region shapeRegion = new Region(gp))
                {
                    if (this.FillColor != Color.Transparent)
                    {
                        using (SolidBrush backgroundBrush = new SolidBrush(this.FillColor))
                        {
                            e.Graphics.FillRegion(backgroundBrush, shapeRegion);
                        }
                    }
                    using (Pen borderPen = new Pen(this.RoundedBorderColor, 1.0f))
                    {
                        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        e.Graphics.DrawPath(borderPen, gp);
                    }
                }
            }
        }
    }
}

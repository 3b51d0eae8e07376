/*
 * A panel whose window region is a rectangle with one upper corner cut off diagonally, as set by
 * ClipStyle and ClipSize. ResetClipPath builds the polygon with ClippedRectangle and replaces
 * Region on every layout and whenever either property changes. Those setters act only on a real
 * change, and then rebuild, repaint at once and raise their change events. ClipStart and ClipEnd
 * give the ends of the diagonal so derived classes can stroke it with DrawClipEdge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
    public class ClippedPanel : Panel
    {
        private int clipSize = 10;
        private ClipStyle clipStyle = ClipStyle.UpperRight;

        public ClippedPanel()
        {
            // The panel cannot take focus, paints itself and is double buffered.
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.CacheText | ControlStyles.DoubleBuffer, true);
        }

        private void ResetClipPath()
        {
            // With zero client height the region is left unchanged.
            if (this.ClientRectangle.Height > 0)
            {
                ClippedRectangle rect = new ClippedRectangle(this.ClientRectangle, this.clipStyle, this.ClipSize);
                using (System.Drawing.Drawing2D.GraphicsPath p = new System.Drawing.Drawing2D.GraphicsPath())
                {
                    // This is to fit the background inside of our rectangle
                    p.AddPolygon(rect.Points);
                    // The old region is disposed before the new one is assigned, releasing its
                    // GDI+ resource.
                    if (this.Region != null)
                    {
                        this.Region.Dispose();
                    }
                    this.Region = new Region(p);
                }
            }
        }

        public int ClipSize
        {
            get { return this.clipSize; }
            set
            {
                // Assigning the same size again neither rebuilds the region nor repaints.
                if (this.clipSize != value)
                {
                    this.clipSize = value;
                    this.OnClipSizeChanged();
                }
            }
        }

        public event EventHandler ClipSizeChanged;

        protected virtual void OnClipSizeChanged()
        {
            this.ResetClipPath();
            // Refresh repaints synchronously so the new shape is visible before handlers run.
            this.Refresh();
            if (this.ClipSizeChanged != null)
            {
                this.ClipSizeChanged(this, EventArgs.Empty);
            }
        }

        public ClipStyle ClipStyle
        {
            get { return this.clipStyle; }
            set
            {
                if (this.clipStyle != value)
                {
                    this.clipStyle = value;
                    this.OnClipStyleChanged();
                }
            }
        }

        public event EventHandler ClipStyleChanged;

        protected virtual void OnClipStyleChanged()
        {
            this.ResetClipPath();
            this.Refresh();
            if (this.ClipStyleChanged != null)
            {
                this.ClipStyleChanged(this, EventArgs.Empty);
            }
        }

        protected void DrawClipEdge(Pen pen, Graphics graphics)
        {
            graphics.DrawLine(pen, this.ClipStart, this.ClipEnd);
        }

        public Point ClipStart
        {
            get
            {
                switch (clipStyle)
                {
                    case ClipStyle.UpperLeft:
                        return new Point(this.ClientRectangle.Left + ClipSize, this.ClientRectangle.Top);
                    case ClipStyle.UpperRight:
                        // The UpperRight edge sits 1 pixel below the cut; for a client width of
                        // 100 and ClipSize 10 it runs from (90, 1) to (100, 11).
                        return new Point(this.ClientRectangle.Right - ClipSize, this.ClientRectangle.Top + 1);
                    default:
                        // ClipStyle.None gives the same start and end point at the top-right
                        // corner, so the edge has zero length.
                        return new Point(this.ClientRectangle.Right, this.ClientRectangle.Top);
                }
            }
        }

        public Point ClipEnd
        {
            get
            {
                switch (clipStyle)
                {
                    case ClipStyle.UpperLeft:
                        return new Point(this.ClientRectangle.Left, this.ClientRectangle.Top + ClipSize);
                    case ClipStyle.UpperRight:
                        return new Point(this.ClientRectangle.Right, this.ClientRectangle.Top + ClipSize + 1);
                    default:
                        return new Point(this.ClientRectangle.Right, this.ClientRectangle.Top);
                }
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            this.SuspendLayout();
            this.ResetClipPath();
            base.OnLayout(levent);
            this.ResumeLayout();
        }
    }
}

/*
 * Panel that limits its own painting to a border frame of corner squares and side strips, and
 * hands everything else to subscribers of CustomPaint. RefreshClipRectangles rebuilds that frame
 * from the corner radius and the four side widths at construction and on every resize. OnPaint and
 * OnPaintBackground run the base painting only when the invalidated area touches the frame.
 * CustomPaint is raised after each paint, so handlers draw over whatever the base painted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main
{
    public class CorneredPanel : DoubleBufferedPanel
    {
        /// <summary>
        /// Border width per side. Both constructors fill all four keys, which RefreshClipRectangles
        /// reads without checking.
        /// </summary>
        private readonly Dictionary<AnchorStyles, int> _CustomWidths = new Dictionary<AnchorStyles, int>();
        /// <summary>
        /// Four corner squares followed by four side strips, in panel client coordinates.
        /// </summary>
        private List<Rectangle> _ClipRectangles = new List<Rectangle>();
        protected int _CornerRadius;

        // Add an event of the delegate type named CustomPaint
        public event CustomPaintEventHandler CustomPaint;

        public CorneredPanel(int cornerRadius, int allAroundBorderWidth)
        {
            _CornerRadius = cornerRadius;
            _CustomWidths.Add(AnchorStyles.Top, allAroundBorderWidth);
            _CustomWidths.Add(AnchorStyles.Left, allAroundBorderWidth);
            _CustomWidths.Add(AnchorStyles.Bottom, allAroundBorderWidth);
            _CustomWidths.Add(AnchorStyles.Right, allAroundBorderWidth);
            RefreshClipRectangles();
        }

        public CorneredPanel(int cornerRadius, int topWidth, int leftWidth, int bottomWidth, int rightWidth)
        {
            _CornerRadius = cornerRadius;
            _CustomWidths.Add(AnchorStyles.Top, topWidth);
            _CustomWidths.Add(AnchorStyles.Left, leftWidth);
            _CustomWidths.Add(AnchorStyles.Bottom, bottomWidth);
            _CustomWidths.Add(AnchorStyles.Right, rightWidth);
            RefreshClipRectangles();
        }

        private void RefreshClipRectangles()
        {
            _ClipRectangles.Clear();

            // Example with radius 10, border width 2 and a 100 by 50 panel: corner squares of 10
            // by 10 at (0,0), (90,0), (90,40) and (0,40), then a top strip at (10,0) of 80 by 2
            // and a right strip at (98,10) of 2 by 30.
            _ClipRectangles.Add(new Rectangle(new Point(0, 0), new Size(_CornerRadius, _CornerRadius)));
            _ClipRectangles.Add(new Rectangle(new Point(Width - _CornerRadius, 0), new Size(_CornerRadius, _CornerRadius)));
            _ClipRectangles.Add(new Rectangle(new Point(Width - _CornerRadius, Height - _CornerRadius), new Size(_CornerRadius, _CornerRadius)));
            _ClipRectangles.Add(new Rectangle(new Point(0, Height - _CornerRadius), new Size(_CornerRadius, _CornerRadius)));

            _ClipRectangles.Add(new Rectangle(new Point(_CornerRadius, 0), new Size(Width - _CornerRadius * 2, _CustomWidths[AnchorStyles.Top])));
            _ClipRectangles.Add(new Rectangle(new Point(Width - _CustomWidths[AnchorStyles.Right], _CornerRadius), new Size(_CustomWidths[AnchorStyles.Right], Height - _CornerRadius * 2)));
            _ClipRectangles.Add(new Rectangle(new Point(_CornerRadius, Height - _CustomWidths[AnchorStyles.Bottom]), new Size(Width - _CornerRadius * 2, _CustomWidths[AnchorStyles.Bottom])));
            _ClipRectangles.Add(new Rectangle(new Point(0, _CornerRadius), new Size(_CustomWidths[AnchorStyles.Left], Height - _CornerRadius * 2)));
        }

        protected override void OnResize(EventArgs e)
        {
            // The frame depends on Width and Height, so it is rebuilt before the base resize
            // handling runs.
            RefreshClipRectangles();
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            foreach (Rectangle r in _ClipRectangles)
            {
                if (e.ClipRectangle.IntersectsWith(r))
                {
                    base.OnPaint(e);
                    break;
                }
            }
            OnCustomPaint(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Without CustomPaint subscribers the whole background is painted. With subscribers,
            // the background is painted only when the invalidated area touches the frame, which
            // leaves the interior to the handlers.
            if (CustomPaint == null)
            {
                base.OnPaintBackground(e);
                return;
            }
            else
            {
                foreach (Rectangle r in _ClipRectangles)
                {
                    if (e.ClipRectangle.IntersectsWith(r))
                    {
                        base.OnPaintBackground(e);
                        break;
                    }
                }
                return;
            }
        }

        // Raise the event we declared before
        protected virtual void OnCustomPaint(PaintEventArgs e)
        {
            if (CustomPaint != null)
            {
                CustomPaint(this, e);
            }
        }
    }
}

/*
 * Wraps its child controls in the rounded outline: each added child is offset by the margins plus
 * one pixel, and the container resizes itself to fit its widest and tallest children.
 */
namespace Zenrovio.Shared.Controls.Widgets
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class RoundedOutlineControls : RoundedOutlineControl
    {
        public RoundedOutlineControls()
        {
            this.ControlAdded += new ControlEventHandler(this.RoundedOutlineControls_ControlAdded);
            this.Layout += new LayoutEventHandler(this.RoundedOutlineControls_Layout);
        }

        private void RoundedOutlineControls_Layout(object sender, LayoutEventArgs e)
        {
            int maxWidth = 0;
            int maxHeight = 0;
            foreach (Control c in this.Controls)
            {
                maxWidth = Math.Max(maxWidth, c.Width);
                maxHeight = Math.Max(maxHeight, c.Height);
            }
            // Width and height come from the largest child independently: children 50x20 and 30x25
            // with margins 4 and 3 give 50+8+2 = 60 by 25+6+2 = 33.
            this.Size = new Size(maxWidth + 2 * this.HorizontalMargin + 2, maxHeight + 2 * this.VerticalMargin + 2);
        }

        private void RoundedOutlineControls_ControlAdded(object sender, ControlEventArgs e)
        {
            // The offset is applied once, when the child is added, so later margin changes do not
            // move existing children.
            e.Control.Location = new Point(e.Control.Location.X + this.HorizontalMargin + 1, e.Control.Location.Y + this.VerticalMargin + 1);
        }
    }
}

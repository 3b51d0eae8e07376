/*
 * Label drawn inside the rounded outline that sizes itself to its measured text plus the margins
 * and draws the text centred.
 */
namespace Zenrovio.Shared.Controls.Widgets
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class RoundedOutlineLabel : RoundedOutlineControl
    {
        public RoundedOutlineLabel()
        {
            this.Layout += new LayoutEventHandler(this.OutlineLabel_Layout);
            this.TextChanged += new EventHandler(this.OutlineLabel_TextChanged);
        }

        private void OutlineLabel_Layout(object sender, LayoutEventArgs e)
        {
            // Layout has no Graphics of its own, so one is created and disposed here. A measured
            // text of 37.2 by 15.4 with margins 4 and 2 gives 38+8 = 46 by 16+4 = 20.
            using (Graphics g = this.CreateGraphics())
            {
                SizeF size = g.MeasureString(this.Text, this.Font);
                this.Size = new Size((int)Math.Ceiling(size.Width) + 2 * this.HorizontalMargin, (int)Math.Ceiling(size.Height) + 2 * this.VerticalMargin);
            }
        }

        private void OutlineLabel_TextChanged(object sender, EventArgs e)
        {
            // PerformLayout resizes the label to the new text before Invalidate repaints it.
            this.PerformLayout();
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush forecolorBrush = new SolidBrush(this.ForeColor))
            {
                SizeF size = e.Graphics.MeasureString(this.Text, this.Font);
                // Centres the text: a width of 46 and a text width of 37.2 place it at x = (46 -
                // 37.2 + 1) / 2 = 4.9.
                PointF stringLocation = new PointF((this.Width - size.Width + 1) / 2, (this.Height - size.Height + 1) / 2);
                e.Graphics.DrawString(this.Text, this.Font, forecolorBrush, stringLocation);
            }
        }
    }
}

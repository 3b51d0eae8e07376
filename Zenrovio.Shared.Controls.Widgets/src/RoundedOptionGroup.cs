/*
 * Holds a numbered set of option items in a scrolling panel with a rounded 1-pixel border. The
 * panel stacks its child controls top to bottom and centres each one horizontally. Setting
 * OptionCount discards the current items and child controls, then creates that many OptionWrapper
 * objects, each given its index, this panel and the current UseSmallSpacing value. Checked and
 * enabled states are set by index, and OnOptionCheckedChanged raises OptionCheckedChanged except
 * while SetOptionChecked is changing an item.
 */
namespace Zenrovio.Shared.Controls.Widgets
{
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class RoundedOptionGroup : Panel
    {
        private System.ComponentModel.Container components = null;
        private bool _useSmallSpacing;
        /// <summary>
        /// Holds the items by position, so index i in SetOptionChecked and SetOptionEnabled refers
        /// to the i-th wrapper created by OptionCount.
        /// </summary>
        private ArrayList _Options = new ArrayList(3);
        /// <summary>
        /// False only for the duration of SetOptionChecked, so a programmatic change does not raise
        /// OptionCheckedChanged.
        /// </summary>
        private bool IsListeningForCheckedChanged = true;
        private Color _RoundedBorderColor = Color.Black;

        public RoundedOptionGroup()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.BackColor = Color.Transparent;
            this.InitializeComponent();
            this.AutoScroll = true;
            this.Layout += new LayoutEventHandler(this.RoundedOptionGroup_Layout);
        }

        /// <summary>
        /// Read only when OptionCount creates wrappers, so it must be set before OptionCount;
        /// changing it later leaves existing items as they are.
        /// </summary>
        public bool UseSmallSpacing
        {
            get
            {
                return this._useSmallSpacing;
            }
            set
            {
                this._useSmallSpacing = value;
            }
        }

        public int OptionCount
        {
            get 
            {
                return this._Options.Count;
            }
            set
            {
                // Child removal is wrapped in SuspendLayout/ResumeLayout so layout runs once after
                // every child is gone. A value of zero or less leaves the group empty.
                this._Options.Clear();
                this.SuspendLayout();
                this.Controls.Clear();
                this.ResumeLayout();
                for (int i = 0; i < value; i++)
                {
                    this._Options.Add(new OptionWrapper(i, false, this, Cursors.Hand, this.UseSmallSpacing));
                }
            }
        }

        public void SetOptionChecked(int index, bool optionChecked)
        {
            this.IsListeningForCheckedChanged = false;
            ((OptionWrapper)this._Options[index]).Checked = optionChecked;
            this.IsListeningForCheckedChanged = true;
        }

        /// <summary>
        /// Like SetOptionChecked, an index outside the list throws from the ArrayList indexer.
        /// </summary>
        public void SetOptionEnabled(int index, bool enabled)
        {
            ((OptionWrapper)this._Options[index]).Enabled = enabled;
        }

        public delegate void OptionCheckedChangedEventHandler(object sender, OptionCheckedChangedEventArgs e);
        public event OptionCheckedChangedEventHandler OptionCheckedChanged;
        /// <summary>
        /// Raises the event only while listening is on and at least one handler is attached.
        /// </summary>
        public void OnOptionCheckedChanged(int index, bool optionChecked)
        {
            if (this.IsListeningForCheckedChanged && this.OptionCheckedChanged != null)
            {
                this.OptionCheckedChanged(this, new OptionCheckedChangedEventArgs(index, optionChecked));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting the colour does not repaint; the new colour appears at the next paint.
        /// </summary>
        public Color RoundedBorderColor
        {
            get
            {
                return this._RoundedBorderColor;
            }
            set
            {
                this._RoundedBorderColor = value;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = new Rectangle(this.ClientRectangle.Location, this.ClientRectangle.Size);
            // Shrinking by one pixel on each side keeps the 1-pixel antialiased stroke inside the
            // client area.
            r.Inflate(-1, -1);
            using (GraphicsPath gp = GraphicsUtil.GetRoundedRectangleGraphicsPath(r, AnchorStyles.Top | AnchorStyles.Bottom, 6))
            {
                using (Pen borderPen = new Pen(this.RoundedBorderColor, 1.0f))
                {
                    e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    e.Graphics.DrawPath(borderPen, gp);
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private void RoundedOptionGroup_Layout(object sender, LayoutEventArgs e)
        {
            // Children are stacked from y = 3 in Controls order with no gap. Each one is centred
            // and moved one extra pixel right; for example, width 100 and a child of width 80 give
            // Left 11.
            int top = 3;
            foreach (Control c in this.Controls)
            {
                c.Top = top;
                c.Left = ((this.Width - c.Width) / 2) + 1;
                top += c.Height;
            }
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// Vertical scroll bar decorator.
    /// </summary>
    public class VerticalScrollBarDecorator : IDisposable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="scrollingControl"></param>
        public VerticalScrollBarDecorator(ScrollableControl scrollingControl)
        {
            _ScrollingControl = scrollingControl;
            // The scroll bar is added to the parent's controls, so a control without a parent
            // cannot be decorated.
            if (_ScrollingControl.Parent == null)
            {
                throw new ArgumentNullException();
            }

            // Initialize the custom scroll bar.
            _ScrollBar = new PetiteScrollBar();
            // Bounds are set before the bar is added to the parent so it appears in place at once.
            RepositionScrollBar();
            _ScrollBar.Orientation = Orientation.Vertical;
            _ScrollBar.Padding = new Padding(0, 2, 0, 2);
            _ScrollingControl.Parent.Controls.Add(_ScrollBar);
            _ScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);

            // Initialize scroll bar values.
            _ScrollBar.Minimum = 0;
            _ScrollBar.Maximum = 1; // Intentionally use 1 so that 
            // DisplayRectangle initializes.
            _ScrollBar.Value = 0;
            // Reversed is kept together with the sign flips in RecalculateScrollBarValue and
            // ScrollBar_Scroll.
            _ScrollBar.Reversed = true;
            // The bar sits on top of the scrolling control in the same parent, so it must be
            // brought to the front to overlay it.
            _ScrollBar.BringToFront();
        }

        /// <summary>
        /// Gets/Sets the BackColor of the scroll bar.
        /// </summary>
        public Color ScrollBarBackColor
        {
            get
            {
                return _ScrollBar.BackColor;
            }
            set
            {
                _ScrollBar.BackColor = value;
            }
        }

        /// <summary>
        /// Gets/Sets how much the single click arrows scroll.
        /// </summary>
        public int SingleClickScrollAmount
        {
            get
            {
                return _ScrollBar.SingleClickScrollAmount;
            }
            set
            {
                _ScrollBar.SingleClickScrollAmount = value;
            }
        }

        /// <summary>
        /// Decorate the scrolling control.
        /// </summary>
        public void Decorate()
        {
            // Guards against hooking Layout twice.
            if (_IsDecorated)
            {
                return;
            }

            _IsDecorated = true;
            _ScrollingControl.Layout += new LayoutEventHandler(ScrollingControl_Layout);
            SetScrollBarVisibility();
        }

        /// <summary>
        /// Undecorate the scrolling control.
        /// </summary>
        public void UnDecorate()
        {
            if (!_IsDecorated)
            {
                return;
            }

            _IsDecorated = false;

            _ScrollingControl.Layout -= new LayoutEventHandler(ScrollingControl_Layout);
            SetScrollBarVisibility();
        }

        /// <summary>
        /// Recalculate the scroll bar value.
        /// </summary>
        public void RecalculateScrollBarValue()
        {
            // DisplayRectangle.Top is zero or negative while scrolled, so it is negated; for
            // example a Top of -120 gives Value 120.
            _ScrollBar.Value = -_ScrollingControl.DisplayRectangle.Top;
        }

        #region Event Handlers
        /// <summary>
        /// Handles the layout event for the scrolling control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollingControl_Layout(object sender, LayoutEventArgs e)
        {
            RepositionScrollBar();

            // Update overlay scrollbar...
            _ScrollBar.Maximum = _ScrollingControl.DisplayRectangle.Height - _ScrollingControl.ClientRectangle.Height;
            _ScrollBar.Value = Math.Abs(_ScrollingControl.AutoScrollPosition.Y);
        }

        /// <summary>
        /// Handles the scroll event for the scroll bar.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // WinForms expects a positive AutoScrollPosition when it is set and reports it
            // negative when read, hence Math.Abs in both directions.
            _ScrollingControl.AutoScrollPosition = new Point(0, Math.Abs(_ScrollBar.Value));
            _ScrollBar.Invalidate();

            // Needed to ensure smooth scrolling.
            //
            Application.DoEvents();
        }
        #endregion Event Handlers

        #region Private Methods
        /// <summary>
        /// Determine/set the visibility for the scroll bar.
        /// </summary>
        private void SetScrollBarVisibility()
        {
            // Shown only while decorated, auto-scrolling and with content taller than the client
            // area.
            _ScrollBar.Visible = (_IsDecorated && _ScrollingControl.AutoScroll && 
                _ScrollingControl.DisplayRectangle.Height > _ScrollingControl.ClientRectangle.Height);
        }

        /// <summary>
        /// position the custom scroll bar
        /// </summary>
        private void RepositionScrollBar()
        {
            // Set the height to be the samve as the scrolling 
            // control's height. And, allow for border width size.
            //
            int borderWidth = (_ScrollingControl.Height - _ScrollingControl.ClientRectangle.Height) / 2;

            _ScrollBar.Bounds = new Rectangle(
                _ScrollingControl.Right - SystemInformation.VerticalScrollBarWidth - borderWidth, 
                _ScrollingControl.Top + borderWidth, 
                SystemInformation.VerticalScrollBarWidth,
                _ScrollingControl.ClientRectangle.Height);

            SetScrollBarVisibility();
        }
        #endregion Private Methods

        #region IDispose Members
        /// <summary>
        /// Dispose of resources in decorator.
        /// </summary>
        public void Dispose()
        {
            UnDecorate();
            // Removing the handler a second time after UnDecorate is harmless, because removing an
            // absent handler does nothing.
            _ScrollingControl.Layout -= new LayoutEventHandler(ScrollingControl_Layout);
            _ScrollingControl = null;

            // Detaches the bar from the parent, so the parent no longer shows it.
            _ScrollBar.Parent = null;
        }
        #endregion IDispose Members

        #region Private members
        private PetiteScrollBar _ScrollBar;
        private ScrollableControl _ScrollingControl;
        private bool _IsDecorated = false;
        #endregion
    }
}

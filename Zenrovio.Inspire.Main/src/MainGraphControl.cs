/*
 * A graph control that adds keyboard navigation between curves and, when built with border sizes,
 * limits background painting to a frame. Tab and Shift+Tab are claimed in IsInputKey only when the
 * curve collection has something to move to; the selection itself happens in OnKeyDown. The sized
 * constructor and every resize rebuild eight rectangles (four corners, four border strips) from
 * the control's current size. OnPaintBackground then paints the background only when the invalid
 * area touches one of them. With the parameterless constructor the radius stays -1, and background
 * painting is left entirely to the base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Controls.General;


namespace Zenrovio.Inspire.Main
{
    public class MainGraphControl : InteractiveGraphControl
    {
    /// <summary>
    /// Exposed only through the ToolTip property; nothing else in this class reads it.
    /// </summary>
    private PFSToolTip m_pfsToolTip;

        public PFSToolTip ToolTip
        {
            get { return m_pfsToolTip; }
            set { m_pfsToolTip = value; }
        }

        /// <summary>
        /// -1 marks that no frame was configured, but only _CornerRadius is ever tested for it.
        /// </summary>
        private int _CornerRadius = -1;
        private int _TopBorder = -1;
        private int _LeftBorder = -1;
        private int _RightBorder = -1;
        private int _BottomBorder = -1;

        /// <summary>
        /// Ordered as the top-left, top-right, bottom-right and bottom-left corners, then the top,
        /// right, bottom and left strips.
        /// </summary>
        private List<Rectangle> _ClipRectangles = new List<Rectangle>();

        public MainGraphControl()
        {
        }

        public MainGraphControl(int cornerRadius, int topBorder, int leftBorder, int rightBorder, int bottomBorder)
        {
            _CornerRadius = cornerRadius;
            _TopBorder = topBorder;
            _LeftBorder = leftBorder;
            _RightBorder = rightBorder;
            _BottomBorder = bottomBorder;

            // Uses Width and Height as they are at construction; OnResize rebuilds the list once
            // the real size is known.
            RefreshClipRectangles();
        }

        private void RefreshClipRectangles()
        {
            _ClipRectangles.Clear();

            //Corners !!!

            _ClipRectangles.Add(new Rectangle(new Point(0, 0),
                                              new Size(_CornerRadius, _CornerRadius)));

            // Example: Width 200, Height 100 and radius 10 place the other three corners at
            // (190,0), (190,90) and (0,90), each 10 by 10.
            _ClipRectangles.Add(new Rectangle(new Point(Width - _CornerRadius, 0),
                                              new Size(_CornerRadius, _CornerRadius)));

            _ClipRectangles.Add(new Rectangle(new Point(Width - _CornerRadius, Height - _CornerRadius),
                                              new Size(_CornerRadius, _CornerRadius)));

            _ClipRectangles.Add(new Rectangle(new Point(0, Height - _CornerRadius),
                                              new Size(_CornerRadius, _CornerRadius)));

            //Borders !!!

            _ClipRectangles.Add(new Rectangle(new Point(_CornerRadius, 0),
                                              new Size(Width - _CornerRadius * 2, _TopBorder)));

            // The strips run between the corners. With Width 200, radius 10 and top border 5, the
            // top strip is at (10,0) and measures 180 by 5. This right strip starts at x = Width
            // minus the right border and spans Height minus twice the radius.
            _ClipRectangles.Add(new Rectangle(new Point(Width - _RightBorder, _CornerRadius),
                                              new Size(_RightBorder, Height - _CornerRadius * 2)));

            _ClipRectangles.Add(new Rectangle(new Point(_CornerRadius, Height - _BottomBorder),
                                              new Size(Width - _CornerRadius * 2, _BottomBorder)));

            _ClipRectangles.Add(new Rectangle(new Point(0, _CornerRadius),
                                              new Size(_LeftBorder, Height - _CornerRadius * 2)));
        }

        /// <summary>
        /// This method has been overridden to allow us to process keystrokes that are
        /// important to the use of this graph control.
        /// </summary>
        /// <param name="keyData">Info on the key that has been pressed.</param>
        /// <returns>True or False indicating a special key has been pressed.</returns>
        protected override bool IsInputKey(Keys keyData)
        {
            bool pressed = false;
            InteractiveCurves curves = this.Curves as InteractiveCurves;

            //Check for special keys. (They'll be checked again in OnKeyDown)
            if (keyData == Keys.Tab)
            {
                // Only checks whether a next item exists; the selection is left to OnKeyDown so
                // the key is not acted on twice.
                pressed = curves.IsThereACurveOrSymbolToSelectNext();
                if (!pressed)
                {
                    // When nothing is left to select, the selection is cleared and the key falls
                    // through to the base, so Tab is not claimed here.
                    curves.ClearSelectionOfAllCurvesAndSymbols();
                }
            }
            else if (keyData == (Keys.Tab | Keys.Shift))
            {
                pressed = curves.IsThereACurveOrSymbolToSelectPrevious();
                if (!pressed)
                {
                    curves.ClearSelectionOfAllCurvesAndSymbols();
                }
            }

            //Tell the user that we're interested in special keys.
            if (pressed
            || keyData == Keys.Up
            || keyData == Keys.Down
            || keyData == Keys.Left
            || keyData == Keys.Right
            || keyData == Keys.Home
            || keyData == Keys.End
            || keyData == Keys.PageUp
            || keyData == Keys.PageDown)
            {
                // Arrow, Home, End and Page keys are always claimed so they reach key handling as
                // input.
                return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// This method has been overridden to allow us to process keystrokes that are
        /// important to the use of this graph control.
        /// </summary>
        /// <param name="e">Info on the key that was pressed.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Base handling runs first; the Tab selection is applied afterwards, only for keys
            // that IsInputKey let through as input.
            base.OnKeyDown(e);

            //Check for special keys.
            if (e.KeyData == Keys.Tab)
            {
                InteractiveCurves curves = this.Curves as InteractiveCurves;

                curves.SelectNextCurveOrSymbol();
            }
            else if (e.KeyData == (Keys.Tab | Keys.Shift))
            {
                InteractiveCurves curves = this.Curves as InteractiveCurves;

                curves.SelectPreviousCurveOrSymbol();
            }
        }       

        protected override void OnResize(EventArgs e)
        {
            // Rebuilt before the base handler so the rectangles already match the new size when
            // base resize processing runs.
            RefreshClipRectangles();
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // No frame configured: paint the background normally.
            if (_CornerRadius == -1)
            {
                base.OnPaintBackground(pevent);
                return;
            }

            foreach (Rectangle rectangle in _ClipRectangles)
            {
                // One intersecting rectangle is enough to paint the whole background once; an
                // invalid area lying entirely inside the interior gets no background painted here.
                if (pevent.ClipRectangle.IntersectsWith(rectangle))
                {
                    base.OnPaintBackground(pevent);
                    return;
                }
            }
        }
    }
}

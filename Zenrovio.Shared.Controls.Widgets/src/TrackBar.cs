/*
 * Draws and drives a slider: a bar whose filled part runs from the Minimum end to a movable thumb
 * image, laid out vertically (Minimum at the bottom) or horizontally (Minimum at the left).
 * RecalculateThumbPosition builds a table that maps every value to the pixel position of the thumb
 * centre. The Value setter and the painting code read positions from that table, and mouse
 * handling walks it the other way to turn a pointer coordinate into the nearest value. Size,
 * orientation, range and thumb-image changes rebuild the table through the property setters and
 * OnLayout. Mouse, wheel and keyboard input change Value and raise Scroll, bracketed by BeginTrack
 * on the first change of a gesture and EndTrack when the gesture ends.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

#endregion

namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// DefaultEvent makes Scroll the event a designer wires up by default; within this class Scroll
    /// is raised from input handling, and assigning Value in code does not raise it.
    /// </summary>
    [DefaultEvent("Scroll")]
    [TypeConverter(typeof(TrackBarConverter))]
    public class TrackBar : Control
    {
        #region Fields

        /// <summary>
        /// Kept within Minimum..Maximum by the Value setter; starts at 50 to match the DefaultValue
        /// attribute on Value.
        /// </summary>
        private int m_value = 50;
        private int m_minimum = 0;
        private int m_maximum = 100;
        private Orientation m_orientation = Orientation.Vertical;
        private int m_centerBarWidth = 20;
        private CenterBarAppearanceStyle m_centerBarAppearance;
        private Color m_centerBarBorderColor = Color.Black;
        private Color m_guageUnfilledColor = Color.White;
        private Color m_gaugeFilledGradientStartColor = Color.Gray;
        private Color m_gaugeFilledGradientEndColor = Color.LightGray;
        private LinearGradientMode m_gradientStyle;
        private Image m_thumbNormalImage;
        private Image m_thumbOverImage;
        private Image m_thumbFocusedImage;
        private Image m_thumbDisabledImage;
        /// <summary>
        /// Largest extent of any assigned thumb image along the track axis: height when vertical,
        /// width when horizontal. It is zero when no image is set.
        /// </summary>
        private int m_thumbImageMaxThickness;
        /// <summary>
        /// Pixel coordinate of the thumb centre along the track, y when vertical and x when
        /// horizontal, taken from m_valueToThumbPosition.
        /// </summary>
        private int m_thumbPosition;
        private bool m_mouseIsOver;
        private bool m_mouseIsDownOnTheThumb;
        /// <summary>
        /// True once Scroll has fired in the current gesture, so OnScroll raises BeginTrack only
        /// once and OnEndTrack raises EndTrack only if something changed.
        /// </summary>
        private bool m_haveScrolled;
        /// <summary>
        /// Value held before the last change made through the Value setter; starts equal to
        /// m_value.
        /// </summary>
        private int m_previousValue = 50;
        /// <summary>
        /// Color.Empty means no blink overlay is painted.
        /// </summary>
        private Color m_blinkColor = Color.Empty;
        /// <summary>
        /// One entry per possible value, indexed by value minus Minimum, holding the thumb centre
        /// coordinate for that value; a range of 0..100 gives 101 entries.
        /// </summary>
        private int[] m_valueToThumbPosition;
        /// <summary>
        /// Distance along the track from the thumb centre to the point where the left button
        /// pressed it, so a drag moves the thumb by the pointer's movement instead of snapping its
        /// centre to the pointer.
        /// </summary>
        private int m_offsetFromThumbPosition;

        #endregion

        #region Constructors

        public TrackBar()
            : base()
        {
            // Together these three styles route all painting through OnPaint into an off-screen
            // buffer, so the layered drawing in OnPaint does not flicker.
            SetStyle(ControlStyles.UserPaint,              true);
            SetStyle(ControlStyles.AllPaintingInWmPaint,   true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer,  true);
            
            // This style must be on before Color.Transparent is assigned, because Control rejects
            // a transparent BackColor otherwise.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;

            // Bar geometry and thumb positions depend on the client size, so a resize needs a full
            // repaint.
            SetStyle(ControlStyles.ResizeRedraw,           true);

            // The default size suits the default vertical orientation.
            Size = new Size(40, 200);

            // Builds the value-to-position table; the Value setter indexes into it, so the table
            // has to exist before any value change.
            RecalculateThumbPosition();
        }

        #endregion

        #region Properties

        [Description("The current value the control value between Minimum and Maximum.")]
        [Category("TrackBar")]
        [DefaultValue(50)]
        public int Value
        {
            get
            {
                return m_value;
            }
            set
            {
                // Out-of-range input is clamped, not rejected: with a range of 0..100, setting 150
                // stores 100 and setting -5 stores 0. Assigning the current value changes nothing,
                // not even PreviousValue.
                int newValue = Math.Max(Math.Min(value, Maximum), Minimum);
                if (m_value != newValue)
                {
                    m_previousValue = m_value;
                    m_value = newValue;
                    // Looks the position up in the current table. No Scroll is raised here; input
                    // handlers raise it themselves after a change.
                    ThumbPosition = m_valueToThumbPosition[m_value - Minimum];
                }
            }
        }

        [Description("The minimum value the control can represent.")]
        [Category("TrackBar")]
        [DefaultValue(0)]
        public int Minimum
        {
            get
            {
                return m_minimum;
            }
            set
            {
                // Checked against the current Maximum, so the order of assignments matters: moving
                // a range of 0..100 to 200..300 needs Maximum set first, since Minimum 200 above
                // Maximum 100 throws.
                if (value > Maximum)
                {
                    throw new ArgumentException("TrackBar: Minimum can't be greater than Maximum!");
                }
                if (m_minimum != value)
                {
                    m_minimum = value;
                    // Pulls Value into the new range. The lookup inside the Value setter still
                    // uses the old table, so RecalculateThumbPosition then rebuilds the table for
                    // the new range and repositions the thumb.
                    Value = Math.Max(Math.Min(Value, Maximum), Minimum);
                    RecalculateThumbPosition();
                }
            }
        }

        [Description("The maximum value the control can represent.")]
        [Category("TrackBar")]
        [DefaultValue(100)]
        public int Maximum
        {
            get
            {
                return m_maximum;
            }
            set
            {
                // Mirror of the Minimum check: moving a range of 0..100 to -300..-200 needs
                // Minimum set first.
                if (value < Minimum)
                {
                    throw new ArgumentException("TrackBar: Maximum can't be less than Minimum!");
                }
                if (m_maximum != value)
                {
                    m_maximum = value;
                    // Same order as in Minimum: clamp Value, then rebuild the table so the thumb
                    // lands on the new range's position.
                    Value = Math.Max(Math.Min(Value, Maximum), Minimum);
                    RecalculateThumbPosition();
                }
            }
        }

        [Description("Gets or sets the orientation of the track bar.")]
        [Category("TrackBar")]
        [DefaultValue(Orientation.Vertical)]
        public Orientation Orientation
        {
            get
            {
                return m_orientation;
            }
            set
            {
                if (m_orientation != value)
                {
                    m_orientation = value;
                    // Thickness is measured along the track axis, which swaps with orientation. It
                    // must be recomputed before the positions, because the positions are inset by
                    // it.
                    RecalculateThumbImageMaxThickness();
                    RecalculateThumbPosition();
                    OnOrientationChanged(EventArgs.Empty);
                    Invalidate();
                }
            }
        }
        public event EventHandler OrientationChanged;
        protected virtual void OnOrientationChanged(EventArgs e)
        {
            if (OrientationChanged != null)
            {
                OrientationChanged(this, e);
            }
        }

        [Description("Gets or Sets the displayed track bar appearance, either a rectangle or wedge.")]
        [Category("TrackBar")]
        [DefaultValue(CenterBarAppearanceStyle.Rectangle)]
        public CenterBarAppearanceStyle CenterBarAppearance
        {
            get
            {
                return m_centerBarAppearance;
            }
            set
            {
                if (m_centerBarAppearance != value)
                {
                    m_centerBarAppearance = value;
                    Invalidate();
                }
            }
        }

        [Description("Gets or Sets the displayed track bar width")]
        [Category("TrackBar")]
        [DefaultValue(20)]
        public int CenterBarWidth
        {
            get
            {
                return m_centerBarWidth;
            }
            set
            {
                // No validation is done here; a width of 0 makes OnPaint draw nothing.
                if (m_centerBarWidth != value)
                {
                    m_centerBarWidth = value;
                    Invalidate();
                }
            }
        }

		[Description("The Color of the 'Unfilled' Portion of the Bar.")]
		[Category("TrackBar")]
        public Color CenterBarBorderColor
        {
            get
            {
                return m_centerBarBorderColor;
            }
            set
            {
                if (m_centerBarBorderColor != value)
                {
                    m_centerBarBorderColor = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// WinForms designer hooks found by name: the color is written to designer code only when
        /// it differs from Black, and Reset restores Black.
        /// </summary>
        private bool ShouldSerializeCenterBarBorderColor()
        {
            return CenterBarBorderColor != Color.Black;
        }
        private void ResetCenterBarBorderColor()
        {
            CenterBarBorderColor = Color.Black;
        }

		[Description("The Color of the 'Unfilled' Portion of the Bar.")]
		[Category("TrackBar")]
        public Color GuageUnfilledColor
        {
            get
            {
                return m_guageUnfilledColor;
            }
            set
            {
                if (m_guageUnfilledColor != value)
                {
                    m_guageUnfilledColor = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Same designer pattern, with White as the default.
        /// </summary>
        private bool ShouldSerializeGuageUnfilledColor()
        {
            return GuageUnfilledColor != Color.White;
        }
        private void ResetGuageUnfilledColor()
        {
            GuageUnfilledColor = Color.White;
        }

		[Description("The Starting Color for the Gradient of the 'Filled' Portion of Bar.")]
		[Category("TrackBar")]
        public Color GaugeFilledGradientStartColor
        {
            get
            {
                return m_gaugeFilledGradientStartColor;
            }
            set
            {
                if (m_gaugeFilledGradientStartColor != value)
                {
                    m_gaugeFilledGradientStartColor = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Same designer pattern, with Gray as the default.
        /// </summary>
        private bool ShouldSerializeGaugeFilledGradientStartColor()
        {
            return GaugeFilledGradientStartColor != Color.Gray;
        }
        private void ResetGaugeFilledGradientStartColor()
        {
            GaugeFilledGradientStartColor = Color.Gray;
        }

		[Description("The Ending Color for the Gradient of the 'Filled' Portion of Bar.")]
		[Category("TrackBar")]
        public Color GaugeFilledGradientEndColor
        {
            get
            {
                return m_gaugeFilledGradientEndColor;
            }
            set
            {
                if (m_gaugeFilledGradientEndColor != value)
                {
                    m_gaugeFilledGradientEndColor = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Same designer pattern, with LightGray as the default.
        /// </summary>
        private bool ShouldSerializeGaugeFilledGradientEndColor()
        {
            return GaugeFilledGradientEndColor != Color.LightGray;
        }
        private void ResetGaugeFilledGradientEndColor()
        {
            GaugeFilledGradientEndColor = Color.LightGray;
        }

		[Description("The Gradient Mode for the Gradient of the 'Filled' Portion of the Bar.")]
		[Category("TrackBar")]
        [DefaultValue(LinearGradientMode.Horizontal)]
        public LinearGradientMode GaugeFilledGradientMode
        {
            get
            {
                return m_gradientStyle;
            }
            set
            {
                if (m_gradientStyle != value)
                {
                    m_gradientStyle = value;
                    Invalidate();
                }
            }
        }

        [Description("The Normal Image for the Thumb")]
		[Category("TrackBar")]
        public Image ThumbNormalImage
        {
            get
            {
                return m_thumbNormalImage;
            }
            set
            {
                // There is no equality check, so every assignment, even of the same image,
                // recomputes the thickness and the table, because a new image can change the inset
                // of the track.
                m_thumbNormalImage = value;
                RecalculateThumbImageMaxThickness();
                RecalculateThumbPosition();
                Invalidate();
            }
        }
        /// <summary>
        /// Images are written to designer code only when set; Reset clears the image.
        /// </summary>
        private bool ShouldSerializeThumbNormalImage()
        {
            return ThumbNormalImage != null;
        }
        private void ResetThumbNormalImage()
        {
            ThumbNormalImage = null;
        }

		[Description("The Image for the Thumb When the Mouse is Over the Adjustment Track Bar")]
		[Category("TrackBar")]
        public Image ThumbOverImage
        {
            get
            {
                return m_thumbOverImage;
            }
            set
            {
                m_thumbOverImage = value;
                RecalculateThumbImageMaxThickness();
                RecalculateThumbPosition();
                Invalidate();
            }
        }
        private bool ShouldSerializeThumbOverImage()
        {
            return ThumbOverImage != null;
        }
        private void ResetThumbOverImage()
        {
            ThumbOverImage = null;
        }

		[Description("The Image for the Thumb When the Adjustment Track Bar Has Focus")]
		[Category("TrackBar")]
        public Image ThumbFocusedImage
        {
            get
            {
                return m_thumbFocusedImage;
            }
            set
            {
                m_thumbFocusedImage = value;
                RecalculateThumbImageMaxThickness();
                RecalculateThumbPosition();
                Invalidate();
            }
        }
        private bool ShouldSerializeThumbFocusedImage()
        {
            return ThumbFocusedImage != null;
        }
        private void ResetThumbFocusedImage()
        {
            ThumbFocusedImage = null;
        }

		[Description("The Image for the Thumb When the Adjustment Track Bar Has Focus")]
		[Category("TrackBar")]
        public Image ThumbDisabledImage
        {
            get
            {
                return m_thumbDisabledImage;
            }
            set
            {
                // ThumbImage uses this image whenever the control is disabled, ahead of every
                // other state.
                m_thumbDisabledImage = value;
                RecalculateThumbImageMaxThickness();
                RecalculateThumbPosition();
                Invalidate();
            }
        }
        private bool ShouldSerializeThumbDisabledImage()
        {
            return ThumbDisabledImage != null;
        }
        private void ResetThumbDisabledImage()
        {
            ThumbDisabledImage = null;
        }

        /// <summary>
        /// Read-only; it is updated only by the Value setter, so it also changes when a Minimum or
        /// Maximum change clamps Value.
        /// </summary>
        [Browsable(false)]
        public int PreviousValue
        {
            get
            {
                return m_previousValue;
            }
        }

        /// <summary>
        /// Hidden from the designer and not serialized. Any non-empty color is painted over the
        /// whole bar, and Color.Empty removes the overlay.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BlinkColor
        {
            get
            {
               return m_blinkColor;
            }
            set
            {
                if (m_blinkColor != value)
                {
                    m_blinkColor = value;
                    Invalidate();
                }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised only from OnScroll, just before the first Scroll of a gesture.
        /// </summary>
        public event EventHandler BeginTrack;
        protected virtual void OnBeginTrack(EventArgs e)
        {
            if (BeginTrack != null)
            {
                BeginTrack(this, e);
            }
        }

        public event EventHandler Scroll;
        protected virtual void OnScroll(EventArgs e)
        {
            // Refresh repaints at once instead of queueing, so the thumb is already drawn at the
            // new value when the handlers run.
            Refresh();

            // This is the first change since the last EndTrack, so BeginTrack comes first; later
            // scrolls in the same drag skip it.
            if (!HaveScrolled)
            {
                OnBeginTrack(EventArgs.Empty);
            }

            if (Scroll != null)
            {
                Scroll(this, e);
            }

            HaveScrolled = true;
        }

        public event EventHandler EndTrack;
        protected virtual void OnEndTrack(EventArgs e)
        {
            // A press or key release that changed no value raises no EndTrack, matching the
            // BeginTrack that was never raised.
            if (HaveScrolled)
            {
                if (EndTrack != null)
                {
                    EndTrack(this, e);
                }

                HaveScrolled = false;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Layout may follow a resize, and the thumb positions depend on Width or Height. The table
        /// is rebuilt here on every layout; an explicit repaint is requested when a thumb image is
        /// set.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            RecalculateThumbPosition();
            if ((ThumbNormalImage   != null) ||
                (ThumbOverImage     != null) ||
                (ThumbFocusedImage  != null) ||
                (ThumbDisabledImage != null))
            {
                Invalidate();
            }

            base.OnLayout(levent);
        }

        /// <summary>
        /// Each drawing step paints over the previous one: the unfilled bar, the filled part, the
        /// blink overlay, the border, then the thumb on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // An empty bar rectangle cannot be used to build the gradient brush, and it would make
            // the wedge ratios in FilledWedge divide by zero.
            if ((Height == 0) ||
                (Width == 0) ||
                (CenterBarWidth == 0))
            {
                return;
            }

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias; 

            DrawUnfilledPortionOfBar(e.Graphics);

            DrawFilledPortionOfBar(e.Graphics);

            FillBarWithBlinkColorIfNecessary(e.Graphics);

            DrawBorder(e.Graphics);

            DrawThumb(e.Graphics);

            base.OnPaint(e);
        }

        /// <summary>
        /// ThumbImage prefers the focused image, so gaining or losing focus changes which thumb is
        /// drawn.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The hover state selects ThumbOverImage unless the control is focused or disabled.
            MouseIsOver = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus on any button press lets the arrow keys act on this control and
            // switches the thumb to the focused image.
            Focus();

            Point mousePosition = new Point(e.X, e.Y);

            if (e.Button == MouseButtons.Left)
            {
                // The thumb is tested first because it overlaps the bar. A press on the thumb only
                // starts a drag; a press elsewhere on the bar jumps straight to the nearest value.
                // If there is no thumb image for the current state, there is no thumb to hit.
                if ((ThumbImage != null) && GetThumbImageRectangle(ThumbImage).Contains(mousePosition))
                {
                    // A vertical thumb centred at y=100 and pressed at y=104 stores 4. A later
                    // move to y=124 is then evaluated at y=120, which keeps the grab point under
                    // the pointer.
                    m_offsetFromThumbPosition = Orientation == Orientation.Vertical ? 
                                                                mousePosition.Y - ThumbPosition :
                                                                mousePosition.X - ThumbPosition;
                    MouseIsDownOnTheThumb = true;
                }
                else if (CenterBarRectangle.Contains(mousePosition))
                {
                    // The drag flag stays false after a bar click, so moving afterwards changes
                    // nothing until the thumb itself is pressed.
                    SetValueFromMousePosition(mousePosition);    
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only a press that started on the thumb drags; moving with the button held after a
            // bar click is ignored.
            if (MouseIsDownOnTheThumb)
            {
                Point mousePosition = Orientation == Orientation.Vertical ?
                                                        new Point(e.X, e.Y - m_offsetFromThumbPosition) :
                                                        new Point(e.X - m_offsetFromThumbPosition, e.Y);
                SetValueFromMousePosition(mousePosition);
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Clears the drag state for any button. EndTrack fires only if this press or drag
            // changed the value.
            MouseIsDownOnTheThumb = false;
            m_offsetFromThumbPosition = 0;
            OnEndTrack(EventArgs.Empty);
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            int oldValue = Value;
            // 120 is one standard wheel notch, and integer division turns a delta of 240 into 2
            // steps and a partial delta below 120 into none. In a vertical bar a positive delta
            // (wheel rolled away from the user) raises the value and moves the thumb up.
            if (Orientation == Orientation.Vertical)
            {
                Value += (e.Delta / 120);
            }
            else
            {
                // Subtracted in a horizontal bar, so a positive delta lowers the value and moves
                // the thumb left.
                Value -= (e.Delta / 120);                
            }
            if (Value != oldValue)
            {
                // Each wheel event is a whole gesture on its own, so BeginTrack, Scroll and
                // EndTrack all fire for every change.
                OnScroll(EventArgs.Empty);
                OnEndTrack(EventArgs.Empty);
            }

            base.OnMouseWheel(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            MouseIsOver = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Returning true keeps these keys from being used for dialog navigation, so they reach
            // OnKeyDown. Next and Prior are Page Down and Page Up.
            switch (keyData)
            {
                case Keys.Right:
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Home:
                case Keys.End:
                case Keys.Next:
                case Keys.Prior:
                    {
                        return true;
                    }
                default:
                    {
                        return base.IsInputKey(keyData);
                    }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            int oldValue = Value;

            // Matches on KeyData, which includes modifiers, so Shift+Up and similar combinations
            // fall through with no change. The page keys step by one, like the arrows.
            switch (e.KeyData)
            {
                case Keys.Up:
                case Keys.Left:
                case Keys.Prior:
                    {
                        // In a vertical bar Up raises the value because Maximum sits at the top.
                        // In a horizontal bar Minimum sits at the left, so these keys lower the
                        // value. At an end, clamping leaves Value unchanged, and then no Scroll
                        // fires.
                        if (Orientation == Orientation.Vertical)
                        {
                            Value += 1;
                        }
                        else
                        {
                            Value -= 1;
                        }
                        if (Value != oldValue)
                        {
                            OnScroll(EventArgs.Empty);
                        }
                        break;
                    }
                case Keys.Down:
                case Keys.Right:
                case Keys.Next:
                    {
                        if (Orientation == Orientation.Vertical)
                        {
                            Value -= 1;
                        }
                        else
                        {
                            Value += 1;
                        }
                        if (Value != oldValue)
                        {
                            OnScroll(EventArgs.Empty);
                        }

                        break;
                    }
                case Keys.Home:
                    {
                        // Home goes to the top end of a vertical bar (Maximum) or the left end of
                        // a horizontal one (Minimum); End goes to the opposite end.
                        if (Orientation == Orientation.Vertical)
                        {
                            Value = Maximum;
                        }
                        else
                        {
                            Value = Minimum;
                        }
                        if (Value != oldValue)
                        {
                            OnScroll(EventArgs.Empty);
                        }

                        break;
                    }
                case Keys.End:
                    {
                        if (Orientation == Orientation.Vertical)
                        {
                            Value = Minimum;
                        }
                        else
                        {
                            Value = Maximum;
                        }
                        if (Value != oldValue)
                        {
                            OnScroll(EventArgs.Empty);
                        }

                        break;
                    }
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Every key release ends the gesture. A held key auto-repeats KeyDown without KeyUp,
            // so holding an arrow fires BeginTrack once, many Scrolls, and EndTrack on release.
            OnEndTrack(EventArgs.Empty);
        }

        #endregion

        #region Private Properties

        private int CenterBarRectangleX1
        {
            get
            {
                // Centres the bar across the control: Width 40 and CenterBarWidth 20 give x=10. A
                // horizontal bar starts at x=0 and spans the full width.
                return Orientation == Orientation.Vertical ? (Width - CenterBarWidth) / 2 : 0;
            }
        }

        private int CenterBarRectangleY1
        {
            get
            {
                return Orientation == Orientation.Vertical ? 0 : (Height - CenterBarWidth) / 2;
            }
        }

        private Rectangle CenterBarRectangle
        {
            get
            {
                if (Orientation == Orientation.Vertical)
                {
                    // The bar runs the full length of the control along the track and is
                    // CenterBarWidth thick across it.
                    return new Rectangle(CenterBarRectangleX1, CenterBarRectangleY1, CenterBarWidth, Height);
                }
                else
                {
                    return new Rectangle(CenterBarRectangleX1, CenterBarRectangleY1, Width, CenterBarWidth);
                }
            }
        }

        /// <summary>
        /// Triangle laid over the bar rectangle. A vertical wedge has its point at the bottom-right
        /// and widens to full width at the top, the Maximum end. A horizontal wedge has its point
        /// at the bottom-left and widens to full height at the right, also the Maximum end.
        /// </summary>
        private Point[] CenterBarWedge
        {
            get
            {
                Rectangle rect = CenterBarRectangle;

                if (Orientation == Orientation.Vertical)
                {
                    return new Point[]
                        {
                            new Point(rect.Right, rect.Bottom),
                            new Point(rect.Left,  rect.Top),
                            new Point(rect.Right, rect.Top),
                        };
                }
                else
                {
                    return new Point[]
                        {
                            new Point(rect.Left,  rect.Bottom),
                            new Point(rect.Right, rect.Top),
                            new Point(rect.Right, rect.Bottom),
                        };
                }
            }
        }

        /// <summary>
        /// The part between the Minimum end and the thumb centre: from ThumbPosition to the bottom
        /// when vertical, and from the left edge to ThumbPosition when horizontal.
        /// </summary>
        private Rectangle FilledRectangle
        {
            get
            {
                if (Orientation == Orientation.Vertical)
                {
                    return new Rectangle((Width - CenterBarWidth) / 2, ThumbPosition, CenterBarWidth, Height - ThumbPosition);
                }
                else
                {
                    return new Rectangle(0, (Height - CenterBarWidth) / 2, ThumbPosition, CenterBarWidth);
                }
            }
        }

        private Point[] FilledWedge
        {
            get
            {
                Rectangle centerBarRectangle = CenterBarRectangle;
                Rectangle filledRectangle    = FilledRectangle;
                
                if (Orientation == Orientation.Vertical)
                {
                    // The wedge width grows linearly with height above the bottom, so at
                    // filledRectangle.Height it is ratio times that height. A 20×200 bar gives a
                    // ratio of 0.1, and a thumb at y=100 (100 px filled) gives a 10 px top edge
                    // ending at the right side.
                    double widthHeightRatio = (double) centerBarRectangle.Width / (double) centerBarRectangle.Height;
                    return new Point[]
                        {
                            new Point(centerBarRectangle.Right, centerBarRectangle.Bottom),
                            new Point(filledRectangle.Right - Convert.ToInt32(widthHeightRatio * filledRectangle.Height), filledRectangle.Top),
                            new Point(filledRectangle.Right, filledRectangle.Top)
                        };
                }
                else
                {
                    // The same rule horizontally: the wedge height at x=ThumbPosition is ratio
                    // times that x. A 200×20 bar with the thumb at x=100 gives a 10 px edge rising
                    // from the bottom.
                    double heightWidthRatio = (double) centerBarRectangle.Height / (double) centerBarRectangle.Width;
                    return new Point[]
                    {
                        new Point(centerBarRectangle.Left, centerBarRectangle.Bottom),
                        new Point(filledRectangle.Right, filledRectangle.Bottom - Convert.ToInt32(heightWidthRatio * filledRectangle.Width)),
                        new Point(filledRectangle.Right, filledRectangle.Bottom),
                    };
                }
            }
        }

        private Rectangle BorderRectangle
        {
            get
            {
                // One pixel smaller than the bar in each direction, because a GDI+ outline covers
                // width+1 by height+1 pixels; this keeps the right or bottom edge inside the
                // control.
                if (Orientation == Orientation.Vertical)
                {
                    return new Rectangle(CenterBarRectangle.Location, 
                                         new Size(CenterBarRectangle.Width - 1, ClientRectangle.Height - 1));
                }
                else
                {
                    return new Rectangle(CenterBarRectangle.Location, 
                                         new Size(ClientRectangle.Width - 1, CenterBarRectangle.Height - 1));
                }
            }
        }

        /// <summary>
        /// Priority is disabled, then focused, then hover, then normal. There is no fallback: if
        /// the image for the current state is unset the result is null, even when another image
        /// exists, so no thumb is drawn and a press cannot start a drag.
        /// </summary>
        private Image ThumbImage
        {
            get
            {
                Image i = null;

                if (!Enabled)
                {
                    i = ThumbDisabledImage;
                }
                else if (Focused)
                {
                    i = ThumbFocusedImage;
                }
                else if (MouseIsOver)
                {
                    i = ThumbOverImage;
                }
                else
                {
                    i = ThumbNormalImage;
                }

                return i;
            }
        }

        private int ThumbImageMaxThickness
        {
            get
            {
                return m_thumbImageMaxThickness;
            }
        }

        /// <summary>
        /// Takes the largest width and height across all set images and keeps the one along the
        /// track, so the position range stays the same whichever state image is drawn. A vertical
        /// bar with 20 px and 24 px tall images gets 24.
        /// </summary>
        private void RecalculateThumbImageMaxThickness()
        {
            Size maxSize = Size.Empty;

            if (ThumbNormalImage != null)
            {
                maxSize.Width = Math.Max(maxSize.Width, ThumbNormalImage.Width);
                maxSize.Height = Math.Max(maxSize.Height, ThumbNormalImage.Height);
            }

            if (ThumbOverImage != null)
            {
                maxSize.Width = Math.Max(maxSize.Width, ThumbOverImage.Width);
                maxSize.Height = Math.Max(maxSize.Height, ThumbOverImage.Height);
            }

            if (ThumbFocusedImage != null)
            {
                maxSize.Width = Math.Max(maxSize.Width, ThumbFocusedImage.Width);
                maxSize.Height = Math.Max(maxSize.Height, ThumbFocusedImage.Height);
            }

            if (ThumbDisabledImage != null)
            {
                maxSize.Width = Math.Max(maxSize.Width, ThumbDisabledImage.Width);
                maxSize.Height = Math.Max(maxSize.Height, ThumbDisabledImage.Height);
            }

            if (Orientation == Orientation.Vertical)
            {
                m_thumbImageMaxThickness = maxSize.Height;
            }
            else
            {
                m_thumbImageMaxThickness = maxSize.Width;
            }
        }

        private int ThumbPosition
        {
            get
            {
                return m_thumbPosition;
            }
            set
            {
                // Invalidates only when the position actually moves.
                if (m_thumbPosition != value)
                {
                    m_thumbPosition = value;
                    Invalidate();
                }
            }
        }

        private int ThumbPositionMin
        {
            get
            {
                // Insets the track ends by half the thumb thickness so the thumb image stays
                // inside the control at both ends.
                return ThumbImageMaxThickness / 2;
            }
        }

        private int ThumbPositionMax
        {
            get
            {
                // Height 200 with a thickness of 20 gives a range of 10..189. With no image the
                // range is 0..Height-1.
                return (Orientation == Orientation.Vertical ? Height : Width) - (ThumbImageMaxThickness / 2) - 1;
            }
        }

        private bool MouseIsOver
        {
            get
            {
                return m_mouseIsOver;
            }
            set
            {
                if (m_mouseIsOver != value)
                {
                    m_mouseIsOver = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Set by a press on the thumb and cleared by any mouse-up; while it is set, OnMouseMove
        /// turns pointer positions into values.
        /// </summary>
        private bool MouseIsDownOnTheThumb
        {
            get
            {
                return m_mouseIsDownOnTheThumb;
            }
            set
            {
                m_mouseIsDownOnTheThumb = value;
            }
        }

        private bool HaveScrolled
        {
            get
            {
                return m_haveScrolled;
            }
            set
            {
                m_haveScrolled = value;
            }
        }

        #endregion

        #region Methods

        private void DrawUnfilledPortionOfBar(Graphics g)
        {
            using (Brush unfilledBrush = new SolidBrush(GuageUnfilledColor))
            {
                // Paints the whole bar first; the filled part and the overlays draw on top of it.
                if (CenterBarAppearance == CenterBarAppearanceStyle.Rectangle)
                {
                    // Shrunk by one pixel to match the area inside the outline drawn from
                    // BorderRectangle.
                    Rectangle rect  = CenterBarRectangle;
                              rect.Width  -= 1;
                              rect.Height -= 1;
                    g.FillRectangle(unfilledBrush, rect);
                }
                else
                {
                    g.FillPolygon(unfilledBrush, CenterBarWedge);
                }
            }
        }

        private void DrawFilledPortionOfBar(Graphics g)
        {
            // The brush spans the whole bar, not just the filled part, so the gradient stays fixed
            // to the bar and the thumb uncovers more of it instead of squeezing it.
            using (LinearGradientBrush gaugeBrush = new LinearGradientBrush(CenterBarRectangle, 
                                                                            GaugeFilledGradientStartColor, 
                                                                            GaugeFilledGradientEndColor,
                                                                            GaugeFilledGradientMode))
            {
                if (CenterBarAppearance == CenterBarAppearanceStyle.Rectangle)
                {
                    Rectangle rect  = FilledRectangle;
                              rect.Width  -= 1;
                              rect.Height -= 1;
                    g.FillRectangle(gaugeBrush, rect);
                }
                else
                {
                    g.FillPolygon(gaugeBrush, FilledWedge);
                }
            }
        }

        private void FillBarWithBlinkColorIfNecessary(Graphics g)
        {
            // Painted after both parts of the bar so it hides them, and before the border and
            // thumb so those stay visible.
            if (!BlinkColor.IsEmpty)
            {
                using (Brush blinkBrush = new SolidBrush(BlinkColor))
                {
                    if (CenterBarAppearance == CenterBarAppearanceStyle.Rectangle)
                    {
                        Rectangle rect = CenterBarRectangle;
                                  rect.Width -= 1;
                                  rect.Height -= 1;
                        g.FillRectangle(blinkBrush, rect);
                    }
                    else
                    {
                        g.FillPolygon(blinkBrush, CenterBarWedge);
                    }
                }
            }
        }

        private void DrawBorder(Graphics g)
        {
            // The rectangle style uses CenterBarBorderColor; the wedge style below uses system
            // colors instead.
            if (CenterBarAppearance == CenterBarAppearanceStyle.Rectangle)
            {
                using (Pen borderPen = new Pen(CenterBarBorderColor))
                {
                    int x1 = 0;
                    int y1 = 0;
                    int x2 = 0;
                    int y2 = 0;
                    // For a one-pixel bar the border collapses to one line along the bar: at
                    // x=CenterBarRectangleX1 from top to bottom when vertical, and at
                    // y=CenterBarRectangleY1 across the width when horizontal.
                    if (Orientation == Orientation.Vertical)
                    {
                        x1 = CenterBarRectangleX1;
                        y1 = 0;
                        x2 = CenterBarRectangleX1;
                        y2 = Height;
                    }
                    else
                    {
                        x1 = 0;
                        y1 = CenterBarRectangleY1;
                        x2 = Width;
                        y2 = CenterBarRectangleY1;
                    }

                    //It's buggy when I try to draw a pen with a width of 1    
                    if (CenterBarWidth == 1)
                    {
                        g.DrawLine(borderPen, x1, y1, x2, y2);
                    }
                    else
                    {
                        g.DrawRectangle(borderPen, BorderRectangle);
                    }
                }
            }
            else
            {
                // Traces the wedge edges with dark and light system pens for a bevelled look.
                // Vertical: the diagonal and the top are dark, the right edge is light.
                // Horizontal: the diagonal is dark, the right and bottom edges are light, and the
                // right edge is moved in one pixel.
                Rectangle rect = CenterBarRectangle;
                if (Orientation == Orientation.Vertical)
                {
                    g.DrawLine(SystemPens.ControlDark, new Point(rect.Right, rect.Bottom), new Point(rect.Left, rect.Top));
                    g.DrawLine(SystemPens.ControlDark, new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Top));
                    g.DrawLine(SystemPens.ControlLight, new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Bottom));
                }
                else
                {
                    g.DrawLine(SystemPens.ControlDark, new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Top));
                    g.DrawLine(SystemPens.ControlLight, new Point(rect.Right - 1, rect.Top), new Point(rect.Right - 1, rect.Bottom));
                    g.DrawLine(SystemPens.ControlLight, new Point(rect.Right, rect.Bottom), new Point(rect.Left, rect.Bottom));
                }
            }
        }

        private void DrawThumb(Graphics g)
        {
            // Uses the image for the current state; no image for that state means no thumb.
            Image thumbImage = ThumbImage;
            if (thumbImage == null)
            {
                return;
            }

            g.DrawImage(thumbImage, GetThumbImageRectangle(thumbImage));
        }

        private void RecalculateThumbPosition()
        {
            // Vertical with Height 200 and no images gives positionMin 0 and positionMax 199, so
            // lengthRange is 199.
            int positionMin    = ThumbPositionMin;
            int positionMax    = ThumbPositionMax;
            double lengthRange = positionMax - positionMin;

            int valueMin       = Minimum;
            int valueMax       = Maximum;
            // This is the whole value span, not the length of one step. With Minimum 0 and Maximum
            // 100 it is 100, so value index 25 maps to 25/100 of the pixel range. When Minimum
            // equals Maximum it is 0, and the single index 0 then maps to the Minimum end.
            double lengthOfOneValue = valueMax - valueMin;

            // One slot per value, including both ends, so large ranges allocate large tables:
            // 0..1,000,000 gives 1,000,001 entries.
            int numberOfPossibleValues = (valueMax - valueMin) + 1;

            m_valueToThumbPosition = new int[numberOfPossibleValues];

            if (Orientation == Orientation.Vertical)
            {
                //the positon where value == Minimum
                for (int value = 0; value < numberOfPossibleValues; value++)
                {
                    // Inverted, so index 0 (Minimum) lands on positionMax at the bottom and the
                    // last index (Maximum) on positionMin at the top. With the 199 px range and
                    // values 0..100, index 0 gives 199 and index 100 gives 0. Index 50 gives 99.5,
                    // which Convert.ToInt32 rounds to the even 100.
                    double percentOfFullValueRange = 1.00f - (lengthOfOneValue == 0 ? 0 : ((double) value / lengthOfOneValue));
                    try
                    {
                        m_valueToThumbPosition[value] = positionMin + Convert.ToInt32( lengthRange * percentOfFullValueRange);
                    }
                    catch(OverflowException overflowException)
                    {
                        // Rewraps the error with the inputs of the failing calculation, so the
                        // message shows which range and size produced a position outside the int
                        // range.
                        throw new Exception(string.Format(CultureInfo.InvariantCulture, 
                                                          "Error while computing vertical thumb positions in TrackBar -- " +
                                                          "Min: {0} -- Max: {1} -- Thumb Position Range: {2} -- Value Percent: {3}",  
                                                          valueMin, valueMax, lengthRange, percentOfFullValueRange),
                                                          overflowException);
                    }
                }
            }
            else
            {
                //the position where value == Minimum
                for (int value = 0; value < numberOfPossibleValues; value++)
                {
                    // Not inverted: index 0 maps to positionMin at the left and the last index to
                    // positionMax at the right.
                    double percentOfFullValueRange = lengthOfOneValue == 0 ? 0 : (double) value / lengthOfOneValue;
                    try
                    {
                        m_valueToThumbPosition[value] = positionMin + Convert.ToInt32(lengthRange * percentOfFullValueRange);
                    }
                    catch (OverflowException overflowException)
                    {
                        throw new Exception(string.Format(CultureInfo.InvariantCulture,
                                                          "Error while computing horizontal thumb positions in TrackBar -- " +
                                                          "Min: {0} -- Max: {1} -- Thumb Position Range: {2} -- Value Percent: {3}",
                                                          valueMin, valueMax, lengthRange, percentOfFullValueRange),
                                                          overflowException);
                    }
                }
            }

            // Must follow the rebuild, because it places the thumb for the current Value using the
            // new table.
            ThumbPosition = m_valueToThumbPosition[Value - valueMin];
        }

        /// <summary>
        /// Centres the given image on ThumbPosition along the track and on the control across it,
        /// using that image's own size. Vertical, Width 40, a 30×20 image and ThumbPosition 100
        /// give a rectangle at (5, 90). Drawing and hit-testing both use this, so the clickable
        /// area matches what is drawn.
        /// </summary>
        private Rectangle GetThumbImageRectangle(Image thumbImage)
        {
            Point imageLocation;
            if (Orientation == Orientation.Vertical )
            {
                imageLocation = new Point((Width - thumbImage.Width) / 2, ThumbPosition - thumbImage.Height / 2);
            }
            else
            {
                imageLocation = new Point(ThumbPosition - thumbImage.Width / 2, (Height - thumbImage.Height) / 2);
            }    
            return new Rectangle(imageLocation, thumbImage.Size);
        }

        /// <summary>
        /// Turns a pointer coordinate along the track into a value. Only if that value differs is
        /// it assigned and Scroll raised, so a press or move that lands on the current value raises
        /// nothing.
        /// </summary>
        private void SetValueFromMousePosition(Point mousePosition)
        {
            int value;
            if (Orientation == Orientation.Vertical)
            {
                value = FindValueFromMousePositionForVerticalTrackbars(mousePosition.Y);
            }
            else
            {
                value = FindValueFromMousePositionForHorizontalTrackbars(mousePosition.X);
            }

            if (Value != value)
            {
                Value = value;
                OnScroll(EventArgs.Empty);
            }
        }

        /// <summary>
        /// In a vertical bar a smaller y means a larger value. A pointer above the thumb searches
        /// toward Maximum, and one at or below it toward Minimum. Both searches start at the
        /// current value.
        /// </summary>
        private int FindValueFromMousePositionForVerticalTrackbars(int mousePosition)
        {
            if (mousePosition < ThumbPosition)
            {
                return FindValueByIteratingUpwardsOverThumbPositions(mousePosition);
            }
            return FindValueByIteratingDownwardsOverThumbPositions(mousePosition);
        }

        /// <summary>
        /// Horizontal positions grow with the value, so a pointer right of the thumb searches
        /// toward Maximum and any other toward Minimum.
        /// </summary>
        private int FindValueFromMousePositionForHorizontalTrackbars(int mousePosition)
        {
            if (mousePosition > ThumbPosition)
            {
                return FindValueByIteratingToTheRightOverThumbPositions(mousePosition);
            }
            return FindValueByIteratingToTheLeftOverThumbPositions(mousePosition);
        }

        /// <summary>
        /// Walks from the current index toward Maximum, where table positions decrease, and stops
        /// at the first next entry at or above the pointer, then picks the nearer of the two
        /// entries by their integer midpoint. With entries 100 (index 50) and 98 (index 51),
        /// pointer 99 equals the midpoint 99 and gives 51, while pointer 100 gives 50. If the walk
        /// ends without a match, including when Value is already Maximum, the result is Maximum.
        /// </summary>
        private int FindValueByIteratingUpwardsOverThumbPositions(int mousePosition)
        {
            int numberOfPossibleValues = (Maximum - Minimum) + 1;
            int startingIndex = Value - Minimum;

            //Since we know that mousePosition < ThumbPosition, we're guaranteed that we're going to 
            //find a value for mousePosition before we go out of our array.
            for (int index = startingIndex; index < numberOfPossibleValues - 1; index++)
            {
                int nextClosestThumbPosition = m_valueToThumbPosition[index + 1];
                if (mousePosition >= nextClosestThumbPosition)
                {
                    // if we see that mousePosition is initially less than the ThumbPosition then we're going to be 
                    // checking start at index+1 in this iteration where we should've actually done this check at 
                    // index, so need to add 1 here fix this error.
                    int currentThumbPosition = m_valueToThumbPosition[index];
                    if (mousePosition > (currentThumbPosition + nextClosestThumbPosition) / 2)
                    {
                        return index + Minimum;
                    }
                    return (index + Minimum + 1);
                }
            }

            return Maximum;
        }

        /// <summary>
        /// Walks toward Minimum and stops at the first previous entry at or below the pointer. With
        /// entries 100 (index 50) and 102 (index 49), pointer 101 is not past the midpoint 101 and
        /// stays at 50, while pointer 102 gives 49. If the walk ends without a match, the result is
        /// Minimum.
        /// </summary>
        private int FindValueByIteratingDownwardsOverThumbPositions(int mousePosition)
        {
            int startingIndex = Value - Minimum;

            //Since we know that mousePosition > ThumbPosition, we're guaranteed that we're going to 
            //find a value for mousePosition before we go out of our array.
            for (int index = startingIndex; index > 0; index--)
            {
                int nextClosestThumbPosition = m_valueToThumbPosition[index - 1];
                if (mousePosition <= nextClosestThumbPosition)
                {
                    int currentThumbPosition = m_valueToThumbPosition[index];
                    if (mousePosition > (currentThumbPosition + nextClosestThumbPosition) / 2)
                    {
                        return index + Minimum - 1;
                    }
                    return (index + Minimum);
                }
            }

            return Minimum;
        }

        /// <summary>
        /// Walks right toward Maximum and stops at the first next entry at or beyond the pointer.
        /// With entries 100 (index 50) and 102 (index 51), pointer 101 is not below the midpoint
        /// 101 and gives 51. If the walk ends without a match, the result is Maximum.
        /// </summary>
        private int FindValueByIteratingToTheRightOverThumbPositions(int mousePosition)
        {
            int numberOfPossibleValues = (Maximum - Minimum) + 1;
            int startingIndex = Value - Minimum;

            //Since we know that mousePosition > ThumbPosition, we're guaranteed that we're going to 
            //find a value for mousePosition before we go out of our array.
            for (int index = startingIndex; index < numberOfPossibleValues - 1; index++)
            {
                int nextClosestThumbPosition = m_valueToThumbPosition[index + 1];
                if (mousePosition <= nextClosestThumbPosition)
                {
                    int currentThumbPosition = m_valueToThumbPosition[index];
                    if (mousePosition < (currentThumbPosition + nextClosestThumbPosition) / 2)
                    {
                        return index + Minimum;
                    }
                    return (index + Minimum + 1);
                }
            }

            return Maximum;
        }

        /// <summary>
        /// Walks left toward Minimum and stops at the first previous entry at or before the
        /// pointer. With entries 100 (index 50) and 98 (index 49), pointer 99 is not below the
        /// midpoint 99 and stays at 50, while pointer 98 gives 49. If the walk ends without a
        /// match, the result is Minimum.
        /// </summary>
        private int FindValueByIteratingToTheLeftOverThumbPositions(int mousePosition)
        {
            int startingIndex = Value - Minimum;

            //Since we know that mousePosition < ThumbPosition, we're guaranteed that we're going to 
            //find a value for mousePosition before we go out of our array.
            for (int index = startingIndex; index > 0; index--)
            {
                int nextClosestThumbPosition = m_valueToThumbPosition[index - 1];
                if (mousePosition >= nextClosestThumbPosition)
                {
                    int currentThumbPosition = m_valueToThumbPosition[index];
                    if (mousePosition < (currentThumbPosition + nextClosestThumbPosition) / 2)
                    {
                        return index + Minimum - 1;
                    }
                    return (index + Minimum);
                }
            }

            return Minimum;
        }

        #endregion

        #region Dispose Pattern Implementation

        /// <summary>
        /// Only forwards to Control; the thumb images are not disposed here, so whoever assigned
        /// them keeps ownership of them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion Dispose Pattern Implementation
    }
}

/*
 * Draws a button with two nested borders, a linear gradient fill and aligned text, and picks one
 * of six GradientButtonStyle objects on each paint from the current state: disabled, pushed,
 * toggled or hovered. The mouse and keyboard handlers only record flags (pointer over, left button
 * held, space held) and request a repaint, and OnPaint reads those flags through GetStyle. The
 * button can act as a plain push button, a toggle or a radio button. Turning one radio button on
 * clears the other radio GradientButtons in the same parent. With AutoSize on, the size is
 * measured from AutoSizeText plus the widest border of the six styles, and it is measured again
 * whenever a style's contents change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// The attached converter gives the property grid a fixed order for this button's properties.
    /// </summary>
    [TypeConverter(typeof(GradientButtonConverter))]
    public class GradientButton : Button, ISupportInitialize
    {
        #region Private Fields (14)

        /// <summary>
        /// Text measured by RecalculateSize in place of Text. The initial value matches the
        /// DefaultValue on AutoSizeText.
        /// </summary>
        private string autoSizeText = "gradientButtonX";
        private ButtonType buttonType;
        /// <summary>
        /// Set by OnMouseEnter and cleared by OnMouseLeave. It selects the hover styles in GetStyle
        /// and is one of the conditions for IsPushed.
        /// </summary>
        private bool containsMouse;
        /// <summary>
        /// Default styles. The same argument lists appear again in the matching ShouldSerialize and
        /// Reset methods, so all three places must change together or the designer will treat a
        /// default as a change.
        /// </summary>
        private GradientButtonStyle disabledStyle = new GradientButtonStyle(1, Color.Gray, 2, Color.Silver, Color.White, Color.FromArgb(224, 224, 224), LinearGradientMode.Vertical, Color.Gray);
        /// <summary>
        /// True between BeginInit and EndInit. While it is set, size changes skip the auto-size
        /// measurement.
        /// </summary>
        private bool intializing;
        private bool isLeftMouseButtonDown;
        private bool isSpaceKeyDown;
        /// <summary>
        /// Whether the last mouse move was inside the client rectangle. It is kept apart from
        /// containsMouse because IsPushed checks both.
        /// </summary>
        private bool mouseInside;
        private GradientButtonStyle mouseOverStyle = new GradientButtonStyle(1, Color.Gray, 2, Color.Lime, Color.DarkGray, Color.Gray, LinearGradientMode.Vertical, Color.Lime);
        private GradientButtonStyle mouseOverToggledStyle = new GradientButtonStyle(1, Color.Gray, 2, Color.FromArgb(172, 168, 153), Color.FromArgb(241, 239, 226), Color.FromArgb(172, 168, 153), LinearGradientMode.Vertical, Color.Black);
        private GradientButtonStyle normalStyle = new GradientButtonStyle(1, Color.Gray, 2, Color.Lime, Color.DarkGray, Color.Gray, LinearGradientMode.Vertical, Color.White);
        private GradientButtonStyle pushedStyle = new GradientButtonStyle(1, Color.Gray, 2, Color.FromArgb(172, 168, 153), Color.FromArgb(241, 239, 226), Color.FromArgb(172, 168, 153), LinearGradientMode.Vertical, Color.Black);
        private GradientButtonStyle toggledStyle = new GradientButtonStyle(1, Color.Gray, 2, Color.FromArgb(172, 168, 153), Color.FromArgb(241, 239, 226), Color.FromArgb(172, 168, 153), LinearGradientMode.Vertical, Color.White);
        private bool toggled;

        #endregion Private Fields

        #region Constructors (1)

        public GradientButton()
        {
            // UserPaint hands all drawing to OnPaint, ResizeRedraw repaints on every resize, and
            // the last two flags double-buffer painting to reduce flicker.
            SetStyle(
                ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.DoubleBuffer,
                true);

            // Any change inside a style measures and repaints through OnPropertyChanged. Each
            // style setter moves this subscription when the style object is replaced.
            NormalStyle.Changed += OnPropertyChanged;
            ToggledStyle.Changed += OnPropertyChanged;
            MouseOverStyle.Changed += OnPropertyChanged;
            MouseOverToggledStyle.Changed += OnPropertyChanged;
            PushedStyle.Changed += OnPropertyChanged;
            DisabledStyle.Changed += OnPropertyChanged;
        }

        #endregion Constructors

        #region Events (1)

        /// <summary>
        /// Raised by OnToggledChanged each time Toggled actually changes, including when a sibling
        /// radio button clears this one.
        /// </summary>
        public event EventHandler ToggledChanged;

        #endregion Events

        #region Public Properties (10)

        [Category("Gradient Button")]
        [Description("The Type of Button (Normal, Toggle, or Radio)")]
        public ButtonType ButtonType
        {
            get
            {
                return buttonType;
            }

            set
            {
                if (buttonType != value)
                {
                    buttonType = value;

                    // Switching to Normal forces the toggled state off, because only Toggle and
                    // Radio buttons may stay toggled. Switching to Radio while already toggled
                    // applies the one-on rule to the sibling radio buttons at once.
                    if (buttonType == ButtonType.Normal)
                    {
                        Toggled = false;
                    }
                    else
                    {
                        if (buttonType == ButtonType.Radio
                            && Toggled
                            )
                        {
                            ClearToggledForSiblingGradientButtons();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overridden only to list the property under the Gradient Button category.
        /// </summary>
        [Category("Gradient Button")]
        [Description("The Cursor that Appears when the Mouse is Over the Button")]
        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }

            set
            {
                base.Cursor = value;
            }
        }

        [Category("Gradient Button")]
        [Description("The Style for the Button When it is in the Disabled State")]
        public GradientButtonStyle DisabledStyle
        {
            get
            {
                return disabledStyle;
            }

            set
            {
                if (disabledStyle != value)
                {
                    // Replacing a style moves the Changed subscription from the old object to the
                    // new one, so later edits to the discarded object no longer repaint this
                    // button. Replacing a style repaints but does not measure the size again; only
                    // a change inside a style does that.
                    disabledStyle.Changed -= OnPropertyChanged;
                    disabledStyle = value;
                    disabledStyle.Changed += OnPropertyChanged;

                    Invalidate();
                }
            }
        }

        [Category("Gradient Button")]
        [Description("The Font of the Text on the Button")]
        public override Font Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                // Text metrics depend on the font, so an auto-sized button is measured again.
                base.Font = value;
                RecalculateSize();
            }
        }

        [Category("Gradient Button")]
        [Description("The Style for the Button When the Mouse is Over It")]
        public GradientButtonStyle MouseOverStyle
        {
            get
            {
                return mouseOverStyle;
            }

            set
            {
                if (mouseOverStyle != value)
                {
                    // Same subscription handover as DisabledStyle.
                    mouseOverStyle.Changed -= OnPropertyChanged;
                    mouseOverStyle = value;
                    mouseOverStyle.Changed += OnPropertyChanged;

                    Invalidate();
                }
            }
        }

        [Category("Gradient Button")]
        [Description("The Style for the Button When the Mouse is Over It and it is in the Toggled State")]
        public GradientButtonStyle MouseOverToggledStyle
        {
            get
            {
                return mouseOverToggledStyle;
            }

            set
            {
                if (mouseOverToggledStyle != value)
                {
                    mouseOverToggledStyle.Changed -= OnPropertyChanged;
                    mouseOverToggledStyle = value;
                    mouseOverToggledStyle.Changed += OnPropertyChanged;

                    Invalidate();
                }
            }
        }

        [Category("Gradient Button")]
        [Description("The Style for the Button When it is in the Normal State")]
        public GradientButtonStyle NormalStyle
        {
            get
            {
                return normalStyle;
            }

            set
            {
                if (normalStyle != value)
                {
                    // Same subscription handover as DisabledStyle. The normal style is the one
                    // shown when the button is enabled, not pushed, not toggled and not hovered.
                    normalStyle.Changed -= OnPropertyChanged;
                    normalStyle = value;
                    normalStyle.Changed += OnPropertyChanged;

                    Invalidate();
                }
            }
        }

        [Category("Gradient Button")]
        [Description("The Style for the Button When it is in the Pushed State")]
        public GradientButtonStyle PushedStyle
        {
            get
            {
                return pushedStyle;
            }

            set
            {
                if (pushedStyle != value)
                {
                    pushedStyle.Changed -= OnPropertyChanged;
                    pushedStyle = value;
                    pushedStyle.Changed += OnPropertyChanged;

                    Invalidate();
                }
            }
        }

        [Category("Gradient Button")]
        [Description("The Style for the Button When it is in the Toggled State")]
        public GradientButtonStyle ToggledStyle
        {
            get
            {
                return toggledStyle;
            }

            set
            {
                if (toggledStyle != value)
                {
                    toggledStyle.Changed -= OnPropertyChanged;
                    toggledStyle = value;
                    toggledStyle.Changed += OnPropertyChanged;

                    Invalidate();
                }
            }
        }

        [Category("Gradient Button")]
        [Description("Whether or Not the Button is Toggled")]
        [DefaultValue(false)]
        public bool Toggled
        {
            get
            {
                return toggled;
            }

            set
            {
                if (toggled != value)
                {
                    // Clearing is always accepted. Setting true takes effect only for Toggle and
                    // Radio buttons, so on a Normal button the assignment is ignored and no event
                    // is raised.
                    if (!value
                        || (value
                            && (ButtonType == ButtonType.Toggle
                                || ButtonType == ButtonType.Radio
                                )
                            )
                        )
                    {
                        toggled = value;

                        // Siblings are cleared before this button's ToggledChanged fires, so each
                        // sibling raises its own event first, and this button's handlers see the
                        // group already down to one toggled radio button.
                        if (toggled
                            && ButtonType == ButtonType.Radio
                            )
                        {
                            ClearToggledForSiblingGradientButtons();
                        }

                        OnToggledChanged(EventArgs.Empty);

                        Invalidate();
                    }
                }
            }
        }

        #endregion Public Properties

        #region Protected Properties (3)

        /// <summary>
        /// Protected read-only views of the input flags, for derived classes.
        /// </summary>
        protected bool ContainsMouse
        {
            get
            {
                return containsMouse;
            }
        }

        protected bool IsLeftMouseButtonDown
        {
            get
            {
                return isLeftMouseButtonDown;
            }
        }

        /// <summary>
        /// A held left button counts as pushed only while the pointer is over the control, judged
        /// both by enter and leave and by the last move position. A held space key is enough on its
        /// own, wherever the mouse is.
        /// </summary>
        protected bool IsPushed
        {
            get
            {
                return (mouseInside
                        && containsMouse
                        && isLeftMouseButtonDown)
                       || isSpaceKeyDown;
            }
        }

        #endregion Protected Properties

        #region Protected Methods (12)

        /// <summary>
        /// Each style's Changed event holds a reference to this button. Unhooking it means a style
        /// object that outlives the button no longer points back to it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                NormalStyle.Changed -= OnPropertyChanged;
                ToggledStyle.Changed -= OnPropertyChanged;
                MouseOverStyle.Changed -= OnPropertyChanged;
                MouseOverToggledStyle.Changed -= OnPropertyChanged;
                PushedStyle.Changed -= OnPropertyChanged;
                DisabledStyle.Changed -= OnPropertyChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// base.OnClick raises Click first, so Click handlers still see the old Toggled value. A
        /// Toggle button flips on each click. A Radio button only turns on when clicked, and is
        /// turned off only by a sibling or by code.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            if (ButtonType == ButtonType.Toggle)
            {
                Toggled = !Toggled;
            }
            else if (ButtonType == ButtonType.Radio)
            {
                Toggled = true;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // KeyData must equal Keys.Space exactly, so Space pressed with a modifier does not
            // count. Every key press repaints.
            if (e.KeyData == Keys.Space)
            {
                isSpaceKeyDown = true;
            }

            Invalidate();
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (e.KeyData == Keys.Space)
            {
                isSpaceKeyDown = false;
            }

            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Only the left button feeds the pushed state. Any button press still repaints.
            if (e.Button == MouseButtons.Left)
            {
                isLeftMouseButtonDown = true;
            }

            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            containsMouse = true;

            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            containsMouse = false;

            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Records whether the pointer lies within the client rectangle, which IsPushed needs
            // in addition to the enter and leave flag.
            mouseInside = ClientRectangle.Contains(e.X, e.Y);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Left)
            {
                isLeftMouseButtonDown = false;
            }

            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Rectangle r = ClientRectangle;

            GradientButtonStyle currentStyle = GetStyle();

            // Each border shrinks r in place, so the gradient, the text and the focus rectangle
            // share what is left. Example: a 100x30 client with an outer width of 1 and an inner
            // width of 2 leaves r at (3,3) with a size of 94x24.
            DrawBorder(e.Graphics, ref r, currentStyle.OuterBorderColor, currentStyle.OuterBorderWidth);
            DrawBorder(e.Graphics, ref r, currentStyle.InnerBorderColor, currentStyle.InnerBorderWidth);
            FillGradient(
                e.Graphics,
                r,
                currentStyle.GradientStartColor,
                currentStyle.GradientEndColor,
                currentStyle.GradientMode);
            DrawText(e.Graphics, r, currentStyle.TextColor);
            // The focus rectangle is drawn one pixel inside the filled area. In the example above
            // it is at (4,4) with a size of 92x22.
            r.Inflate(-1, -1);
            if (Focused)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, r);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // With AutoSize on, any resize is replaced by the measured size. The Size assignment
            // inside RecalculateSize comes back here once, measures the same result and stops
            // there.
            if (!intializing)
            {
                RecalculateSize();
            }
        }

        protected virtual void OnToggledChanged(EventArgs e)
        {
            // Handlers are invoked only when at least one is attached.
            if (ToggledChanged != null)
            {
                ToggledChanged(this, e);
            }
        }

        #endregion Protected Methods

        #region Private Methods (8)

        /// <summary>
        /// The group is made only of direct children of the same parent that are Radio
        /// GradientButtons. With no parent, nothing is cleared. Setting a sibling to false never
        /// leads back here, because the setter clears siblings only when turning a button on.
        /// </summary>
        private void ClearToggledForSiblingGradientButtons()
        {
            if (Parent != null)
            {
                foreach (Control c in Parent.Controls)
                {
                    GradientButton gb = c as GradientButton;

                    if (gb != null
                        && gb != this
                        && gb.ButtonType == ButtonType.Radio)
                    {
                        gb.Toggled = false;
                    }
                }
            }
        }

        /// <summary>
        /// The pen stroke is centred on the rectangle outline, so the rectangle first moves in by
        /// the rounded-down half of the width to keep the stroke inside. The rounded-up half then
        /// moves it past the stroke. The net effect is that the rectangle shrinks by the width on
        /// every side. Example with width 3: X moves 1 then 2, a total of 3, and Width loses 3
        /// twice, a total of 6. A width of 0 draws nothing and leaves the rectangle unchanged.
        /// </summary>
        private void DrawBorder(Graphics g, ref Rectangle border, Color color, int width)
        {
            if (width == 0)
            {
                return;
            }

            border.X += width / 2;
            border.Y += width / 2;
            border.Height -= width;
            border.Width -= width;

            using (Pen p = new Pen(color, width))
            {
                g.DrawRectangle(p, border);
            }

            border.X += (int)(width / 2f + 0.5f);
            border.Y += (int)(width / 2f + 0.5f);
            border.Height -= width;
            border.Width -= width;
        }

        private void DrawText(Graphics g, Rectangle r, Color textColor)
        {
            // An empty or negative area left after the borders draws no text.
            if (r.Width <= 0 || r.Height <= 0)
            {
                return;
            }

            using (Brush b = new SolidBrush(textColor))
            {
                // Wrapping is allowed only when Wrapped is on and AutoSize is off, so an
                // auto-sized button keeps its text on one line.
                using (StringFormat sF = Wrapped && !AutoSize ? new StringFormat() : new StringFormat(StringFormatFlags.NoWrap))
                {
                    sF.Alignment = GetStringAlignment(Orientation.Horizontal);
                    sF.LineAlignment = GetStringAlignment(Orientation.Vertical);
                    // Show turns an ampersand in Text into an underline under the next character.
                    sF.HotkeyPrefix = HotkeyPrefix.Show;

                    // The caller's rendering hint is restored after drawing, so the choice made
                    // here does not carry over to later drawing on the same Graphics.
                    TextRenderingHint hint = g.TextRenderingHint;
                    g.TextRenderingHint = AntiAliased ? TextRenderingHint.AntiAlias : TextRenderingHint.SingleBitPerPixelGridFit;
                    g.DrawString(Text, Font, b, r, sF);
                    g.TextRenderingHint = hint;
                }
            }
        }

        private void FillGradient(Graphics g, Rectangle r, Color startColor, Color endColor, LinearGradientMode gradientMode)
        {
            // The brush rectangle starts one pixel up and to the left of r and ends at the same
            // far edge, while only r is filled. The size check keeps an empty rectangle away from
            // LinearGradientBrush, which does not accept one.
            Rectangle fr = new Rectangle(r.X - 1, r.Y - 1, r.Width + 1, r.Height + 1);
            if (fr.Width <= 0 || fr.Height <= 0)
            {
                return;
            }

            using (LinearGradientBrush b = new LinearGradientBrush(fr, startColor, endColor, gradientMode))
            {
                g.FillRectangle(b, r);
            }
        }

        /// <summary>
        /// Order of precedence: disabled, then pushed, then toggled, then hovered. Example: an
        /// enabled, toggled button under the pointer with no press uses MouseOverToggledStyle, and
        /// pressing it switches to PushedStyle whatever its toggle state.
        /// </summary>
        private GradientButtonStyle GetStyle()
        {
            if (!Enabled)
            {
                return DisabledStyle;
            }
            else
            {
                if (IsPushed)
                {
                    return PushedStyle;
                }
                else
                {
                    if (Toggled)
                    {
                        if (ContainsMouse)
                        {
                            return MouseOverToggledStyle;
                        }
                        else
                        {
                            return ToggledStyle;
                        }
                    }
                    else
                    {
                        if (ContainsMouse)
                        {
                            return MouseOverStyle;
                        }
                        else
                        {
                            return NormalStyle;
                        }
                    }
                }
            }
        }

        private StringAlignment GetStringAlignment(Orientation orientation)
        {
            // Maps the nine ContentAlignment values onto one axis. For the horizontal axis the
            // column (left, center, right) gives Near, Center or Far, and for the vertical axis
            // the row (top, middle, bottom) does. Example: BottomRight gives Far on both axes, and
            // MiddleLeft gives Near horizontally and Center vertically. Any value not matched
            // stays Center.
            StringAlignment sA = StringAlignment.Center;

            if (orientation == Orientation.Horizontal)
            {
                switch (TextAlign)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        {
                            sA = StringAlignment.Near;
                            break;
                        }
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        {
                            sA = StringAlignment.Center;
                            break;
                        }
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        {
                            sA = StringAlignment.Far;
                            break;
                        }
                }
            }
            else
            {
                switch (TextAlign)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        {
                            sA = StringAlignment.Near;
                            break;
                        }
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        {
                            sA = StringAlignment.Center;
                            break;
                        }
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        {
                            sA = StringAlignment.Far;
                            break;
                        }
                }
            }

            return sA;
        }

        private void OnPropertyChanged(object sender, EventArgs e)
        {
            // Handles the Changed event of every style. A change to a border width can change the
            // auto-size result, so the size is measured before the repaint.
            RecalculateSize();

            Invalidate();
        }

        private void RecalculateSize()
        {
            // Does nothing unless AutoSize is on. It measures AutoSizeText, not Text, using the
            // same rendering hint that drawing uses. It then adds, on each side, the widest
            // outer-plus-inner border found among all six styles, plus one pixel, so the size does
            // not jump when the state changes.
            if (AutoSize)
            {
                SizeF textSize = SizeF.Empty;

                // The Graphics object exists only for this measurement and is disposed right after
                // it.
                using (Graphics g = CreateGraphics())
                {
                    g.TextRenderingHint = AntiAliased ? TextRenderingHint.AntiAlias : TextRenderingHint.SingleBitPerPixelGridFit;
                    textSize = g.MeasureString(AutoSizeText, Font);
                }

                int borderWidth = 0;

                foreach (GradientButtonStyle style in new GradientButtonStyle[] { NormalStyle, MouseOverStyle, ToggledStyle, MouseOverToggledStyle, PushedStyle, DisabledStyle })
                {
                    borderWidth = Math.Max(borderWidth, style.OuterBorderWidth + style.InnerBorderWidth);
                }

                // Example: a measured 80.6x15.2 with a widest border of 3 becomes 87.6x22.2, which
                // ToSize truncates to 87x22.
                textSize.Width += 2 * borderWidth + 1;
                textSize.Height += 2 * borderWidth + 1;

                Size = textSize.ToSize();
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// By designer convention, ShouldSerializeX decides whether property X is written into
        /// designer code, and ResetX backs the property grid's Reset command. ButtonType is written
        /// only when it is not Normal.
        /// </summary>
        public bool ShouldSerializeButtonType()
        {
            return ButtonType != ButtonType.Normal;
        }

        public bool ShouldSerializeDisabledStyle()
        {
            // True when the style differs from a fresh copy of the field's default values, as
            // judged by GradientButtonStyle's != operator.
            return DisabledStyle != new GradientButtonStyle(
                1,
                Color.Gray,
                2,
                Color.Silver,
                Color.White,
                Color.FromArgb(224, 224, 224),
                LinearGradientMode.Vertical,
                Color.Gray);
        }

        public bool ShouldSerializeMouseOverStyle()
        {
            return MouseOverStyle != new GradientButtonStyle(
                1,
                Color.Gray,
                2,
                Color.Lime,
                Color.DarkGray,
                Color.Gray,
                LinearGradientMode.Vertical,
                Color.Lime);
        }

        public bool ShouldSerializeMouseOverToggledStyle()
        {
            return MouseOverToggledStyle != new GradientButtonStyle(
                1,
                Color.Gray,
                2,
                Color.FromArgb(172, 168, 153),
                Color.FromArgb(241, 239, 226),
                Color.FromArgb(172, 168, 153),
                LinearGradientMode.Vertical,
                Color.Black);
        }

        public bool ShouldSerializeNormalStyle()
        {
            return NormalStyle != new GradientButtonStyle(
                1,
                Color.Gray,
                2,
                Color.Lime,
                Color.DarkGray,
                Color.Gray,
                LinearGradientMode.Vertical,
                Color.White);
        }

        public bool ShouldSerializePushedStyle()
        {
            return PushedStyle != new GradientButtonStyle(
                1,
                Color.Gray,
                2,
                Color.FromArgb(172, 168, 153),
                Color.FromArgb(241, 239, 226),
                Color.FromArgb(172, 168, 153),
                LinearGradientMode.Vertical,
                Color.Black);
        }

        public bool ShouldSerializeToggledStyle()
        {
            return ToggledStyle != new GradientButtonStyle(
                1,
                Color.Gray,
                2,
                Color.FromArgb(172, 168, 153),
                Color.FromArgb(241, 239, 226),
                Color.FromArgb(172, 168, 153),
                LinearGradientMode.Vertical,
                Color.White);
        }

        public void ResetButtonType()
        {
            // Goes through the setter, so switching back to Normal also clears Toggled.
            ButtonType = ButtonType.Normal;
        }

        public void ResetDisabledStyle()
        {
            // Assigning through the property moves the Changed subscription to the new instance
            // and repaints.
            DisabledStyle = new GradientButtonStyle(
                1,
                Color.Gray,
                2,
                Color.Silver,
                Color.White,
                Color.FromArgb(224, 224, 224),
                LinearGradientMode.Vertical,
                Color.Gray);
        }

        public void ResetMouseOverStyle()
        {
            MouseOverStyle = new GradientButtonStyle(
                1,
                Color.Gray,
                2,
                Color.Lime,
                Color.DarkGray,
                Color.Gray,
                LinearGradientMode.Vertical,
                Color.Lime);
        }

        public void ResetMouseOverToggledStyle()
        {
            MouseOverToggledStyle = new GradientButtonStyle(
                1,
                Color.Gray,
                2,
                Color.FromArgb(172, 168, 153),
                Color.FromArgb(241, 239, 226),
                Color.FromArgb(172, 168, 153),
                LinearGradientMode.Vertical,
                Color.Black);
        }

        public void ResetNormalStyle()
        {
            NormalStyle = new GradientButtonStyle(
                1,
                Color.Gray,
                2,
                Color.Lime,
                Color.DarkGray,
                Color.Gray,
                LinearGradientMode.Vertical,
                Color.White);
        }

        public void ResetPushedStyle()
        {
            PushedStyle = new GradientButtonStyle(
                1,
                Color.Gray,
                2,
                Color.FromArgb(172, 168, 153),
                Color.FromArgb(241, 239, 226),
                Color.FromArgb(172, 168, 153),
                LinearGradientMode.Vertical,
                Color.Black);
        }

        public void ResetToggledStyle()
        {
            ToggledStyle = new GradientButtonStyle(
                1,
                Color.Gray,
                2,
                Color.FromArgb(172, 168, 153),
                Color.FromArgb(241, 239, 226),
                Color.FromArgb(172, 168, 153),
                LinearGradientMode.Vertical,
                Color.White);
        }

        #endregion Public Methods

        #region ISupportInitialize interface implementation

        public void BeginInit()
        {
            // Designer-generated code calls BeginInit before it sets properties and EndInit after.
            // Between the two calls, size changes skip the auto-size measurement.
            intializing = true;
        }

        public void EndInit()
        {
            // Only clears the flag. It does not measure the size by itself.
            intializing = false;
        }

        #endregion ISupportInitialize interface implementation

        #region Property Accessors

        #region Category: Gradient Button

        #region Description: Whether the Button is AutoSized based on AutoSizeText

        /// <summary>
        /// The value is kept in this class's own field, and base.AutoSize is never set here.
        /// Turning it on sizes the button at once from AutoSizeText.
        /// </summary>
        [Category("Gradient Button")]
        [Description("Whether the Button is AutoSized based on AutoSizeText")]
        [DefaultValue(false)]
        public override bool AutoSize
        {
            get
            {
                return autoSize;
            }

            set
            {
                if (autoSize != value)
                {
                    autoSize = value;
                    RecalculateSize();

                    Invalidate();
                }
            }
        }
        private bool autoSize;

        #endregion Description: Whether the Button is AutoSized based on AutoSizeText

        #region Description: The Text on which AutoSizing is Done

        /// <summary>
        /// Changing this text measures an auto-sized button again. Text itself never affects the
        /// size.
        /// </summary>
        [Category("Gradient Button")]
        [Description("The Text on which AutoSizing is Done")]
        [DefaultValue("gradientButtonX")]
        public string AutoSizeText
        {
            get
            {
                return autoSizeText;
            }

            set
            {
                if (autoSizeText != value)
                {
                    autoSizeText = value;
                    RecalculateSize();

                    Invalidate();
                }
            }
        }

        #endregion Description: The Text on which AutoSizing is Done

        #region Description: Whether the Text is Anti-aliased or Not

        /// <summary>
        /// Measurement uses the same rendering hint as drawing, so changing this setting measures
        /// the size again.
        /// </summary>
        [Category("Gradient Button")]
        [Description("Whether the Text is Anti-aliased or Not")]
        [DefaultValue(false)]
        public bool AntiAliased
        {
            get
            {
                return antiAliased;
            }

            set
            {
                if (antiAliased != value)
                {
                    antiAliased = value;
                    RecalculateSize();

                    Invalidate();
                }
            }
        }
        private bool antiAliased;

        #endregion Description: Whether the Text is Anti-aliased or Not

        #region Description: Whether the Text is Wrapped or Not

        /// <summary>
        /// Only repaints. The measured size never depends on this setting, and DrawText ignores it
        /// while AutoSize is on.
        /// </summary>
        [Category("Gradient Button")]
        [Description("Whether the Text is Wrapped or Not")]
        [DefaultValue(false)]
        public bool Wrapped
        {
            get
            {
                return wrapped;
            }

            set
            {
                if (wrapped != value)
                {
                    wrapped = value;

                    Invalidate();
                }
            }
        }
        private bool wrapped;

        #endregion Description: Whether the Text is Wrapped or Not

        #endregion Category: Gradient Button

        #region Category: Text

        #region Description: The Alignment of the Text on the Button

        /// <summary>
        /// Overridden only for its category. GetStringAlignment reads this value when the text is
        /// drawn.
        /// </summary>
        [Category("Gradient Button")]
        [Description("The Alignment of the Text on the Button")]
        public override ContentAlignment TextAlign
        {
            get
            {
                return base.TextAlign;
            }

            set
            {
                base.TextAlign = value;
            }
        }

        #endregion Description: The Alignment of the Text on the Button

        #region Description: The Text on the Button

        /// <summary>
        /// Overridden only for its category. Changing Text does not measure the size again, because
        /// auto-size uses AutoSizeText.
        /// </summary>
        [Category("Gradient Button")]
        [Description("The Text on the Button")]
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                base.Text = value;
            }
        }

        #endregion Description: The Text on the Button

        #endregion Category: Text

        #endregion Property Accessors
    }
}

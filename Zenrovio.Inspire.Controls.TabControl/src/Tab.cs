/*
 * Draws one tab header as a custom-painted WinForms control, shaped either as a trapezoid with a
 * slanted left edge or as an arc outline chosen by ArcStyle. Setting Text measures the string and
 * resizes the control, and the padding and maximum-width setters reassign Text to run that sizing
 * again. Creation, size changes, Selected and ArcStyle rebuild the clipping Region, which
 * IsMouseOver also uses for hit-testing. OnLayout keeps the width above the height so the text
 * area right of the slant never collapses. OnPaint reads the appearance properties, and a disabled
 * tab passes every color through RGBHSL.ModifySaturation with zero.
 */
namespace Zenrovio.Inspire.Controls.TabControl
{
    using Zenrovio.Shared.Controls.Widgets;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Property setters only store a value and invalidate, except the sizing setters, which go
    /// through Text, and Selected and ArcStyle, which also rebuild the Region.
    /// </summary>
    public class Tab : Control
    {
        /// <summary>
        /// Extra pixels added to the measured text width in the Text setter; it is not read when
        /// painting.
        /// </summary>
        private int horizontalPadding;
        /// <summary>
        /// Extra pixels added to the measured text height in the Text setter, so it sets the tab
        /// height.
        /// </summary>
        private int verticalPadding;
        private bool antiAliased;
        /// <summary>
        /// Decides which border pen is used, whether the bottom line is drawn, and whether the
        /// slanted Region includes the bottom pixel row.
        /// </summary>
        private bool selected;
        private ArcStyles arcStyle;
        private StringTrimming trimmingStyle = StringTrimming.Character;
        /// <summary>
        /// With int.MaxValue the Math.Min in the Text setter never caps the width.
        /// </summary>
        private int maximumTabWidth = int.MaxValue;
        private Color selectedBorderColor = SystemColors.ControlText;
        private Color unselectedBorderColor = SystemColors.ControlLight;
        private Color gradientStartColor = SystemColors.ControlLightLight;
        /// <summary>
        /// Besides ending the gradient, this color draws the bottom line under a selected slanted
        /// tab.
        /// </summary>
        private Color gradientEndColor = SystemColors.ControlText;
        private ContentAlignment textAlignment = ContentAlignment.MiddleCenter;
        private Orientation gradientOrientation = Orientation.Vertical;

        public Tab()
        {
            // User painting with double buffering and all painting in WM_PAINT keeps the gradient
            // and outline from flickering when they are redrawn.
            this.SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer, true);

            // ResizeRedraw repaints the whole control on resize, because the slant and the
            // gradient depend on the full size.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("How to trim the tab text string")]
        public StringTrimming TrimmingStyle
        {
            get
            {
                return this.trimmingStyle;
            }

            set
            {
                this.trimmingStyle = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("Maximum tab width")]
        public int MaximumTabWidth
        {
            get
            {
                return this.maximumTabWidth;
            }

            set
            {
                this.maximumTabWidth = value;
                // Reassigning Text reruns the measuring in the Text setter, so the new cap applies
                // to the size at once.
                this.Text = this.Text;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("The Color of the Selected Tab Border (Left, Top, Right)")]
        public Color SelectedBorderColor
        {
            get
            {
                return this.selectedBorderColor;
            }

            set
            {
                this.selectedBorderColor = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("The Color of the Unselected Tab Border (Left, Top, Right)")]
        public Color UnselectedBorderColor
        {
            get
            {
                return this.unselectedBorderColor;
            }

            set
            {
                this.unselectedBorderColor = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("The Color at the Top of the Tab")]
        public Color GradientStartColor
        {
            get
            {
                return this.gradientStartColor;
            }

            set
            {
                this.gradientStartColor = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("The Color at the Bottom of the Tabs")]
        public Color GradientEndColor
        {
            get
            {
                return this.gradientEndColor;
            }

            set
            {
                this.gradientEndColor = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("The Font of the Tab Text")]
        public override Font Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                base.Font = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("The Tab Text")]
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                base.Text = value;

                // CreateGraphics gives a surface matching the control's device, so the measurement
                // uses the same metrics as OnPaint.
                using (Graphics graphics = this.CreateGraphics())
                {
                    using (StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip))
                    {
                        // For null or whitespace text the size is left as it was, so clearing the
                        // text does not shrink the tab.
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            stringFormat.Trimming = this.trimmingStyle;
                            // The trimming and alignments match OnPaint, so the measured size fits
                            // the text as it will be drawn.
                            stringFormat.Alignment = this.GetStringAlignment(Orientation.Horizontal);
                            stringFormat.LineAlignment = this.GetStringAlignment(Orientation.Vertical);

                            // An int.MaxValue layout width lets the full single-line width be
                            // measured without trimming.
                            SizeF size = graphics.MeasureString(this.Text, this.Font, int.MaxValue, stringFormat);
                            size.Height += this.VerticalPadding;
                            // The height is added to the width because the slanted left edge takes
                            // a triangle as wide as the tab is high. Example: text 50x15 with
                            // VerticalPadding 4 and HorizontalPadding 6 gives height 19 and width
                            // 50+19+1+6 = 76, unless MaximumTabWidth is smaller.
                            size.Width = Math.Min(size.Width + size.Height + 1 + this.HorizontalPadding, this.maximumTabWidth);

                            // Changing Size raises OnSizeChanged, which rebuilds the Region for
                            // the new shape.
                            this.Size = size.ToSize();
                        }
                    }
                }

                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("The Tab Text Color")]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }

            set
            {
                base.ForeColor = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("The Amount of Space (in Pixels) Before and After the Tab Text")]
        public int HorizontalPadding
        {
            get
            {
                return this.horizontalPadding;
            }

            set
            {
                this.horizontalPadding = value;
                // Reassigning Text remeasures it so the new padding changes the control size.
                this.Text = this.Text;

                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("The Amount of Space (in Pixels) Above and Below the Tab Text")]
        public int VerticalPadding
        {
            get
            {
                return this.verticalPadding;
            }

            set
            {
                this.verticalPadding = value;
                // Reassigning Text remeasures it so the new padding changes the control height.
                this.Text = this.Text;

                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("The Alignment of the Tab Text")]
        public ContentAlignment TextAlignment
        {
            get
            {
                return this.textAlignment;
            }

            set
            {
                this.textAlignment = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("Whether the Border and Tab Text are Anti-Aliased or Not")]
        public bool AntiAliased
        {
            get
            {
                return this.antiAliased;
            }

            set
            {
                this.antiAliased = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("Whether the Tab is Selected or Not")]
        public bool Selected
        {
            get
            {
                return this.selected;
            }

            set
            {
                this.selected = value;
                // The slanted Region differs by one bottom row between selected and unselected
                // tabs, so it must be rebuilt here.
                this.ResetRegion();
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("The Arc Style to draw the tab with")]
        public ArcStyles ArcStyle
        {
            get
            {
                return this.arcStyle;
            }

            set
            {
                this.arcStyle = value;
                // The Region shape depends on the arc style, so it is rebuilt before repainting.
                this.ResetRegion();
                this.Invalidate();
            }
        }

        [System.ComponentModel.Category("Tab")]
        [System.ComponentModel.Description("The Gradient Orientation to draw the tab colors with")]
        public Orientation GradientOrientation
        {
            get
            {
                return this.gradientOrientation;
            }

            set
            {
                this.gradientOrientation = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The setter discards every value and the property is hidden from the designer, so the tab
        /// keeps the base background color.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }

            set
            {
            }
        }

        /// <summary>
        /// Expects a point in screen coordinates, which PointToClient converts, and tests it
        /// against the current Region, so only the painted tab shape counts as a hit.
        /// </summary>
        public bool IsMouseOver(Point point)
        {
            return this.Region.IsVisible(this.PointToClient(point));
        }

        protected override void OnCreateControl()
        {
            // Building the Region when the control is created gives it a clip shape before the
            // first paint and before any IsMouseOver call.
            this.ResetRegion();

            base.OnCreateControl();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The Region is built from ClientRectangle, so it must be rebuilt whenever the size
            // changes.
            this.ResetRegion();

            base.OnSizeChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Start With Base
            base.OnPaint(e);

            Graphics graphics = e.Graphics;
            Rectangle clientRectangle = this.ClientRectangle;
            // The text area starts height-1 pixels in, past the slanted edge. Example: 100x20
            // client gives x 19, width 80, height 19.
            RectangleF tabRectangle = new RectangleF(clientRectangle.Left + clientRectangle.Height - 1, clientRectangle.Top, clientRectangle.Width - clientRectangle.Height, clientRectangle.Height - 1);

            // When Enabled is false, every pen and brush below uses its color run through
            // RGBHSL.ModifySaturation with zero.
            bool enabled = this.Enabled;

            // Cache The Graphics Stuffs
            SmoothingMode smoothingMode = graphics.SmoothingMode;

            // Set The Smoothing Mode
            graphics.SmoothingMode = this.AntiAliased ? SmoothingMode.AntiAlias : SmoothingMode.Default;

            // Create A Path For Containment
            using (GraphicsPath path = new GraphicsPath())
            {
                // This brush spans only the area right of the slant and fills the slanted shape;
                // gradientBrush2 below spans the whole client area for the arc shape.
                using (LinearGradientBrush gradientBrush = new LinearGradientBrush(tabRectangle, enabled ? this.GradientStartColor : RGBHSL.ModifySaturation(this.GradientStartColor, 0d), enabled ? this.GradientEndColor : RGBHSL.ModifySaturation(this.GradientEndColor, 0d), this.GradientOrientation == Orientation.Vertical ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical))
                {
                    using (Pen selectedPen = new Pen(enabled ? this.SelectedBorderColor : RGBHSL.ModifySaturation(this.SelectedBorderColor, 0d)))
                    {
                        using (Pen unselectedPen = new Pen(enabled ? this.UnselectedBorderColor : RGBHSL.ModifySaturation(this.UnselectedBorderColor, 0d)))
                        {
                            // Used only for the bottom line of a selected slanted tab, so it takes
                            // the gradient end color instead of a border color.
                            using (Pen controlTextPen = new Pen(enabled ? this.GradientEndColor : RGBHSL.ModifySaturation(this.GradientEndColor, 0d)))
                            {
                                using (SolidBrush textBrush = new SolidBrush(enabled ? this.ForeColor : RGBHSL.ModifySaturation(this.ForeColor, 0d)))
                                {
                                    using (StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip))
                                    {
                                        using (LinearGradientBrush gradientBrush2 = new LinearGradientBrush(clientRectangle, enabled ? this.GradientStartColor : RGBHSL.ModifySaturation(this.GradientStartColor, 0d), enabled ? this.GradientEndColor : RGBHSL.ModifySaturation(this.GradientEndColor, 0d), this.GradientOrientation == Orientation.Vertical ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical))
                                        {
                                            stringFormat.Trimming = this.trimmingStyle;

                                            // The arc style fills and outlines the path from
                                            // TabControl.GetArcGraphicsPath and draws text across
                                            // the whole client rectangle, not just the area right
                                            // of the slant.
                                            if (this.ArcStyle == ArcStyles.Arc)
                                            {
                                                // Narrowing by one pixel keeps the right side of the
                                                // outline inside the control, since the pen draws on
                                                // the coordinate itself.
                                                clientRectangle.Width -= 1;

                                                using (GraphicsPath arcPath = TabControl.GetArcGraphicsPath(clientRectangle, AnchorStyles.Top, 5))
                                                {
                                                    graphics.FillPath(gradientBrush2, arcPath);

                                                    if (this.Selected)
                                                    {
                                                        graphics.DrawPath(selectedPen, arcPath);
                                                    }
                                                    else
                                                    {
                                                        graphics.DrawPath(unselectedPen, arcPath);
                                                    }
                                                }

                                                stringFormat.Alignment = this.GetStringAlignment(Orientation.Horizontal);
                                                stringFormat.LineAlignment = this.GetStringAlignment(Orientation.Vertical);

                                                // The hint is saved and restored so later painting
                                                // on the shared Graphics is not affected.
                                                TextRenderingHint textRenderingHint = graphics.TextRenderingHint;
                                                graphics.TextRenderingHint = this.AntiAliased ? TextRenderingHint.AntiAlias : TextRenderingHint.SingleBitPerPixelGridFit;
                                                graphics.DrawString(this.Text, this.Font, textBrush, clientRectangle, stringFormat);
                                                graphics.TextRenderingHint = textRenderingHint;
                                            }
                                            else
                                            {
                                                // Add The Shape To The Path
                                                path.StartFigure();
                                                // This bottom edge and the top edge below, which
                                                // ends at the top of the slant, are closed by
                                                // CloseFigure into the slanted left side of the
                                                // trapezoid.
                                                path.AddLine(clientRectangle.Left, clientRectangle.Bottom - 1, clientRectangle.Right - 1, clientRectangle.Bottom - 1);
                                                path.AddLine(clientRectangle.Right - 1, clientRectangle.Top + 1, clientRectangle.Left + clientRectangle.Height - 1, clientRectangle.Top + 1);
                                                path.CloseFigure();

                                                // Draw The Gradient
                                                graphics.FillPath(gradientBrush, path);

                                                // A selected tab draws its bottom line too, and its
                                                // slant starts one row lower than an unselected
                                                // tab's, matching the selected Region, which keeps
                                                // the bottom row.
                                                if (this.Selected)
                                                {
                                                    // Draw The Selected Outline
                                                    graphics.DrawLine(selectedPen, clientRectangle.Left, clientRectangle.Bottom - 1, clientRectangle.Left + clientRectangle.Height - 1, clientRectangle.Top);
                                                    graphics.DrawLine(selectedPen, clientRectangle.Left + clientRectangle.Height - 1, clientRectangle.Top, clientRectangle.Right - 1, clientRectangle.Top);
                                                    graphics.DrawLine(selectedPen, clientRectangle.Right - 1, clientRectangle.Top, clientRectangle.Right - 1, clientRectangle.Bottom - 1);
                                                    // The bottom line runs from Left+1 to Right-2,
                                                    // inside the slant and right side, so it does not
                                                    // draw over their end points.
                                                    graphics.DrawLine(controlTextPen, clientRectangle.Left + 1, clientRectangle.Bottom - 1, clientRectangle.Right - 2, clientRectangle.Bottom - 1);
                                                }
                                                else
                                                {
                                                    // Draw The Unselected Outline
                                                    graphics.DrawLine(unselectedPen, clientRectangle.Left + 1, clientRectangle.Bottom - 2, clientRectangle.Left + clientRectangle.Height - 1, clientRectangle.Top);
                                                    graphics.DrawLine(unselectedPen, clientRectangle.Left + clientRectangle.Height - 1, clientRectangle.Top, clientRectangle.Right - 1, clientRectangle.Top);
                                                    graphics.DrawLine(unselectedPen, clientRectangle.Right - 1, clientRectangle.Top, clientRectangle.Right - 1, clientRectangle.Bottom - 2);
                                                }

                                                stringFormat.Alignment = this.GetStringAlignment(Orientation.Horizontal);
                                                stringFormat.LineAlignment = this.GetStringAlignment(Orientation.Vertical);

                                                TextRenderingHint textRenderingHint = graphics.TextRenderingHint;
                                                graphics.TextRenderingHint = this.AntiAliased ? TextRenderingHint.AntiAlias : TextRenderingHint.SingleBitPerPixelGridFit;
                                                // Drawn only in the area right of the slant, so
                                                // aligned text does not overlap the slanted edge.
                                                graphics.DrawString(this.Text, this.Font, textBrush, tabRectangle, stringFormat);
                                                graphics.TextRenderingHint = textRenderingHint;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Set The Smoothing Mode
            graphics.SmoothingMode = smoothingMode;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            this.SuspendLayout();

            // Keeps Width strictly greater than Height, because the slanted shape and the text
            // area use Width minus Height. Example: height 20 and width 15 become width 21,
            // leaving a text area 1 pixel wide.
            if (this.Width <= this.Height)
            {
                this.Width = this.Height + 1;
            }

            this.ResumeLayout();

            // Base Call
            base.OnLayout(levent);
        }

        /// <summary>
        /// Replaces the control's Region with one built from the current ClientRectangle, disposing
        /// the old Region first. For the arc style the Region is the full rectangle; otherwise it
        /// is the slanted trapezoid.
        /// </summary>
        private void ResetRegion()
        {
            if (this.ArcStyle == ArcStyles.Arc)
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    Rectangle clientRectangle = this.ClientRectangle;

                    // Add The Shape To The Path
                    path.StartFigure();
                    path.AddLine(clientRectangle.Left, clientRectangle.Top, clientRectangle.Right, clientRectangle.Top);
                    path.AddLine(clientRectangle.Right, clientRectangle.Top, clientRectangle.Right, clientRectangle.Bottom);
                    path.AddLine(clientRectangle.Right, clientRectangle.Bottom, clientRectangle.Left, clientRectangle.Bottom);
                    path.AddLine(clientRectangle.Left, clientRectangle.Bottom, clientRectangle.Left, clientRectangle.Top);
                    path.CloseFigure();

                    // Set The Tab's Region
                    Region region = new Region(path);

                    if (this.Region != null)
                    {
                        this.Region.Dispose();
                    }

                    this.Region = region;
                }
            }
            else
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    Rectangle clientRectangle = this.ClientRectangle;

                    // Add The Shape To The Path
                    path.StartFigure();

                    // The selected path runs along Bottom and so keeps the bottom pixel row. The
                    // unselected path runs along Bottom-1, which leaves that row out, so whatever
                    // lies under the tab shows there.
                    if (this.Selected)
                    {
                        // Starting at Left-1 makes the slant begin just outside the control, so
                        // the bottom-left corner pixel stays in the Region.
                        path.AddLine(clientRectangle.Left - 1, clientRectangle.Bottom, clientRectangle.Right, clientRectangle.Bottom);
                        path.AddLine(clientRectangle.Right, clientRectangle.Top, clientRectangle.Left + clientRectangle.Height - 1, clientRectangle.Top);
                    }
                    else
                    {
                        path.AddLine(clientRectangle.Left - 1, clientRectangle.Bottom - 1, clientRectangle.Right, clientRectangle.Bottom - 1);
                        path.AddLine(clientRectangle.Right, clientRectangle.Top, clientRectangle.Left + clientRectangle.Height - 1, clientRectangle.Top);
                    }

                    path.CloseFigure();

                    // Set The Tab's Region
                    Region region = new Region(path);

                    if (this.Region != null)
                    {
                        this.Region.Dispose();
                    }

                    this.Region = region;
                }
            }
        }

        /// <summary>
        /// Maps TextAlignment to a StringAlignment along one axis: columns for Horizontal and rows
        /// for Vertical. Example: BottomLeft gives Near horizontally and Far vertically.
        /// </summary>
        private StringAlignment GetStringAlignment(Orientation orientation)
        {
            // Center is also the result for any value that matches none of the cases below.
            StringAlignment stringAlignment = StringAlignment.Center;

            if (orientation == Orientation.Horizontal)
            {
                switch (this.TextAlignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        stringAlignment = StringAlignment.Near;
                        break;
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        stringAlignment = StringAlignment.Center;
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        stringAlignment = StringAlignment.Far;
                        break;
                }
            }
            else
            {
                switch (this.TextAlignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        stringAlignment = StringAlignment.Near;
                        break;
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        stringAlignment = StringAlignment.Center;
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        stringAlignment = StringAlignment.Far;
                        break;
                }
            }

            return stringAlignment;
        }
    }
}

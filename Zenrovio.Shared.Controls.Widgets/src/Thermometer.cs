/*
 * Draws a vertical gauge control with a text scale on the left, a center bar whose highlighted
 * band spans LowerValue to UpperValue, arrowhead markers to its right, and a legend strip along
 * the bottom. OnPaint first works out the shared layout fields m_leftMargin and workingAreaMargin.
 * It then calls the scale, bar, marker and legend painters in that order, and each of them reads
 * those fields. The painters therefore depend on OnPaint setting the fields first. Property
 * setters clamp or filter their input and call Invalidate so the next paint picks up the new
 * value. MarkerItem holds the shape, color, integer value and legend text for one marker entry.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;


namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// From left to right the layout has three columns: the scale area (ScaleAreaWidth) starting at
    /// m_leftMargin, the center bar (CenterBarWidth), then the marker area. All three share a
    /// vertical working area that excludes LegendAreaHeight at the bottom and workingAreaMargin
    /// plus borderWidth at each end.
    /// </summary>
    [DefaultEvent("Scroll")]
    public class Thermometer : Control
    {
        #region data

        /// <summary>
        /// The CenterBarWidth setter enforces this floor. With borderWidth 1 and CenterBarMargin 0,
        /// the inner fill width is CenterBarWidth - 2, so the floor still leaves 2 pixels of fill.
        /// </summary>
        protected const int MIN_CENTER_BAR_WIDTH = 4;

        private Color m_backControlColor = Color.LightGray;

        private int m_scaleAreaWidth = 8;
        private int m_centerBarWidth = 4;
        private int m_markerAreaWidth = 8;

        private bool m_legendVisible = true;

        /// <summary>
        /// Every area's height calculation subtracts this, even when LegendVisible is false, so the
        /// strip stays reserved while hidden.
        /// </summary>
        private int m_legendAreaHeight = 20;
        private string m_legendTitle = string.Empty;
        private Font m_legendFont = new Font("Arial", 12);
        private Color m_legendColor = Color.Black;
        private System.Drawing.Drawing2D.LinearGradientMode m_linearGradiant;

        /// <summary>
        /// Labels are spaced evenly, with index 0 at the bottom and the last index at the top. Null
        /// or empty entries get neither a label nor a tick, so the default shows three labels at
        /// the 1/4, 1/2 and 3/4 positions.
        /// </summary>
        private string[] m_scaleValues = new string[] { "", "1/4", "1/2", "3/4", "" };
        private Font m_scaleFont = new Font("Arial", 12);
        private Color m_scaleColor = Color.Black;
        /// <summary>
        /// Each tick runs leftward this many pixels from the right edge of the scale area.
        /// </summary>
        private int m_scaleTickMarkLength = 3;
        private bool m_centerThermometerHorizontally;
        private bool m_displayMinimumAtTop;

        private Color m_centerBarHighlightedRangeColor = Color.OrangeRed;
        private Color m_centerBarBackColor = Color.LightGray;
        private Color m_centerBarMarginLeftColor = Color.LightGray;
        private Color m_centerBarMarginRightColor = Color.White;
        /// <summary>
        /// Zero gives flat bar ends, and a positive value gives half-ellipse caps. OnPaint also
        /// uses this as workingAreaMargin when it exceeds half a text height, so the caps stay
        /// inside the control.
        /// </summary>
        private int m_endCapHeight = 0;
        /// <summary>
        /// Inset on each side between the bar border and the value fills, subtracted twice from the
        /// fill width.
        /// </summary>
        private int m_centerBarMargin = 0;

        /// <summary>
        /// The UpperValue and LowerValue setters clamp into [m_minimum, m_maximum]. Nothing keeps
        /// the lower value at or below the upper one.
        /// </summary>
        private double m_minimum = 0d;
        private double m_maximum = 100d;
        public double m_upperValue = 0d;
        private double m_lowerValue = 0d;
        /// <summary>
        /// Enumerated as MarkerItem values, so markers are drawn and legend rows are listed in key
        /// order.
        /// </summary>
        private SortedList m_markerList = new SortedList();




        /// <summary>
        /// Recomputed at the start of every OnPaint and used as the x origin of all three columns.
        /// In centered mode it can go negative on a narrow control.
        /// </summary>
        protected int m_leftMargin;
        /// <summary>
        /// Vertical inset above and below the working area. OnPaint sets it before any painter
        /// runs.
        /// </summary>
        protected int workingAreaMargin;
        /// <summary>
        /// Used as the outline pen width and subtracted twice from the working height and the fill
        /// width.
        /// </summary>
        protected int borderWidth = 1;

        #endregion

        #region constructors

        /// <summary>
        /// Opaque together with AllPaintingInWmPaint means no separate background erase happens,
        /// which is why OnPaint calls OnPaintBackground itself. SupportsTransparentBackColor must
        /// be enabled before BackColor is set to Transparent, because WinForms rejects a
        /// transparent back color otherwise. ResizeRedraw forces a full repaint on resize because
        /// all geometry is derived from Width and Height.
        /// </summary>
        public Thermometer()
        {
            this.SetStyle(ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
            this.BackColor = Color.Transparent;
            this.ResizeRedraw = true;
            this.Size = new System.Drawing.Size(24, 72);
        }

        #endregion

        #region properties

        [Category("Appearance")]
        [Description("Gets or Sets the property to center the thermometer horizontally")]
        public bool CenterThermometerHorizontally
        {
            get { return m_centerThermometerHorizontally; }
            // Like most setters here, it stores the value and calls Invalidate so the change shows
            // on the next paint.
            set { m_centerThermometerHorizontally = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or Sets the property to display the minimum end of the spectrum at the top.  This only effects mapped values, not the scale tags.")]
        public bool DisplayMinimumAtTop
        {
            get { return m_displayMinimumAtTop; }
            // Affects the bar segments and the marker positions only. PaintScaleArea always draws
            // ScaleValues[0] at the bottom.
            set { m_displayMinimumAtTop = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or Sets the scale area width")]
        public int ScaleAreaWidth
        {
            get { return m_scaleAreaWidth; }
            // Negative values are ignored and the old width is kept, but Invalidate still runs.
            set { if (value >= 0) { m_scaleAreaWidth = value; } Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or Sets the displayed center bar width")]
        public int CenterBarWidth
        {
            get { return m_centerBarWidth; }
            // Values below MIN_CENTER_BAR_WIDTH are clamped rather than ignored, so setting 1
            // stores 4.
            set { if (value < MIN_CENTER_BAR_WIDTH) { m_centerBarWidth = MIN_CENTER_BAR_WIDTH; } else { m_centerBarWidth = value; } Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or Sets the marker area width")]
        public int MarkerAreaWidth
        {
            get { return m_markerAreaWidth; }
            set { if (value >= 0) { m_markerAreaWidth = value; } Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or Sets the legend visibility")]
        public bool LegendVisible
        {
            get { return m_legendVisible; }
            // Unlike the other setters, this one invalidates only when the value actually changes.
            set { if (m_legendVisible != value) { m_legendVisible = value; Invalidate(); } }
        }

        [Category("Appearance")]
        [Description("Gets or Sets the legend area height")]
        public int LegendAreaHeight
        {
            get { return m_legendAreaHeight; }
            // Negative heights are ignored, keeping the previous height.
            set { if (value >= 0) { m_legendAreaHeight = value; } Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or Sets the legend title")]
        public string LegendTitle
        {
            get { return m_legendTitle; }
            set { m_legendTitle = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or sets the font of the legend area.")]
        public Font LegendFont
        {
            get { return m_legendFont; }
            set { m_legendFont = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or sets the color used to draw the legend area.")]
        public Color LegendColor
        {
            get { return m_legendColor; }
            set { m_legendColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or sets the style of the gradiant.")]
        public System.Drawing.Drawing2D.LinearGradientMode GradiantStyle
        {
            get { return m_linearGradiant; }
            set { m_linearGradiant = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or sets the strings used to populate the scale.")]
        public string[] ScaleValues
        {
            get { return m_scaleValues; }
            // The array is stored by reference, so editing its elements later does not trigger a
            // repaint.
            set { m_scaleValues = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or sets the font of the scale area.")]
        public Font ScaleFont
        {
            get { return m_scaleFont; }
            set { m_scaleFont = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or sets the color used to draw the scale area.")]
        public Color ScaleColor
        {
            get { return m_scaleColor; }
            set { m_scaleColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("Gets or sets the length of the tick marks (in pixels) used on the scale.")]
        public int ScaleTickMarkLength
        {
            get { return m_scaleTickMarkLength; }
            // Accepted only in [0, ScaleAreaWidth) as measured against the current ScaleAreaWidth,
            // so set ScaleAreaWidth first. Shrinking ScaleAreaWidth afterwards does not recheck
            // this length.
            set { if (value >= 0 && value < this.ScaleAreaWidth) { m_scaleTickMarkLength = value; } Invalidate(); }
        }

        [Category("Appearance")]
        [Description("The Color of the Fill area for the center bar.")]
        public virtual Color CenterBarHighlightedRangeColor
        {
            get { return m_centerBarHighlightedRangeColor; }
            set { m_centerBarHighlightedRangeColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("The Color of the empty bar")]
        public Color CenterBarBackColor
        {
            get { return m_centerBarBackColor; }
            set { m_centerBarBackColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("The height of the end cap in pixels")]
        public int EndCapHeight
        {
            get { return m_endCapHeight; }
            // No range check. The value feeds both the arc sizes in PaintCenterBar and the
            // workingAreaMargin choice in OnPaint.
            set { m_endCapHeight = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("The width of the margin on each side of the center bar")]
        public int CenterBarMargin
        {
            get { return m_centerBarMargin; }
            // No range check. The value is subtracted twice from the fill width in PaintCenterBar.
            set { m_centerBarMargin = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("The left color of the center bar margin that will fade horizontally from the left color to the right color.")]
        public Color CenterBarMarginLeftColor
        {
            get { return m_centerBarMarginLeftColor; }
            set { m_centerBarMarginLeftColor = value; Invalidate(); }
        }

        [Category("Appearance")]
        [Description("The Right color of the center bar margin that will fade horizontally from the left color to the right color.")]
        public Color CenterBarMarginRightColor
        {
            get { return m_centerBarMarginRightColor; }
            set { m_centerBarMarginRightColor = value; Invalidate(); }
        }

        [Category("Behavior")]
        [Description("The minimum value the control can represent.")]
        [DefaultValue(0)]
        public virtual double Minimum
        {
            get { return m_minimum; }
            // After the minimum changes, both values are pulled up through their own setters. For
            // example, moving the minimum from 0 to 50 with LowerValue 20 and UpperValue 80 gives
            // 50 and 80.
            set
            {
                if (value != m_minimum)
                {
                    m_minimum = value;
                    if (this.LowerValue < m_minimum)
                        this.LowerValue = m_minimum;
                    if (this.UpperValue < m_minimum)
                        this.UpperValue = m_minimum;
                    Invalidate();
                }
            }
        }

        [Category("Behavior")]
        [Description("The maximum value the control can represent.")]
        [DefaultValue(100)]
        public virtual double Maximum
        {
            get { return m_maximum; }
            // Mirrors Minimum: the values are pulled down to a lowered maximum. For example, with
            // a maximum of 60, UpperValue 80 becomes 60.
            set
            {
                if (value != m_maximum)
                {
                    m_maximum = value;
                    if (this.LowerValue > m_maximum)
                        this.LowerValue = m_maximum;
                    if (this.UpperValue > m_maximum)
                        this.UpperValue = m_maximum;
                    Invalidate();
                }
            }
        }

        [Category("Behavior")]
        [Description("The current upper value of the the control between Min and Max.")]
        [DefaultValue(0)]
        public virtual double UpperValue
        {
            get { return m_upperValue; }
            // The value is clamped to Maximum first, then to Minimum. With 0..100, setting 150
            // stores 100 and setting -5 stores 0. Invalidate runs only when the stored value
            // changes.
            set
            {
                if (value > this.Maximum)
                    value = this.Maximum;

                if (value < this.Minimum)
                    value = this.Minimum;

                if (value != m_upperValue)
                {
                    m_upperValue = value;
                    Invalidate();
                }
            }
        }

        [Category("Behavior")]
        [Description("The current lower value of the the control between Min and Max.")]
        [DefaultValue(0)]
        public virtual double LowerValue
        {
            get { return m_lowerValue; }
            // Same clamping as UpperValue. It is not checked against UpperValue, so the two can
            // cross.
            set
            {
                if (value > this.Maximum)
                    value = this.Maximum;

                if (value < this.Minimum)
                    value = this.Minimum;

                if (value != m_lowerValue)
                {
                    m_lowerValue = value;
                    Invalidate();
                }
            }
        }

        [Category("Behavior")]
        [Description("The list of the markers for the control.")]
        public SortedList MarkerList
        {
            // The list is read-only as a reference but its contents are mutable. Adding or
            // removing markers does not repaint the control by itself.
            get { return m_markerList; }
        }

        #endregion

        #region overridden methods

        /// <summary>
        /// Does not call the base method, so BackColor keeps its current value (Transparent from
        /// the constructor) and the control just redraws.
        /// </summary>
        public override void ResetBackColor()
        {
            this.Invalidate();
        }

        #endregion

        #region methods
        /// <summary>
        /// Each label's y is the working height H minus i*step above the bottom, where step =
        /// H/(n-1). For example, Height 72, legend 20, workingAreaMargin 7 and border 1 give H =
        /// 36. With five labels step is 9, so labels 1, 2 and 3 land at y = 34, 25 and 16.
        /// </summary>
        private void PaintScaleArea(Graphics graphics)
        {
            using (Brush brush = new SolidBrush(this.ScaleColor))
            {
                if (ScaleAreaWidth > 0)
                {
                    int ScalingAreaHeight = this.Height - this.LegendAreaHeight - (workingAreaMargin * 2) - (this.borderWidth * 2);
                    int xLineCap = m_leftMargin + this.ScaleAreaWidth;
                    float step = (float)ScalingAreaHeight / (float)(this.ScaleValues.Length - 1);

                    // The tick starts ScaleTickMarkLength pixels left of the scale area's right
                    // edge. It is clamped to 0 when a negative m_leftMargin would push it off the
                    // control.
                    int x = m_leftMargin + this.ScaleAreaWidth - this.ScaleTickMarkLength;

                    if (x < 0)
                        x = 0;

                    for (int i = 0; i < this.ScaleValues.Length; i++)
                    {
                        if (this.ScaleValues[i] != null && this.ScaleValues[i].Length > 0)
                        {
                            // Rounding away from zero keeps midpoint cases such as 4.5 consistent:
                            // 4.5 rounds to 5.
                            int y = workingAreaMargin + ScalingAreaHeight - Convert.ToInt32(Math.Round(i * step, MidpointRounding.AwayFromZero));

                            SizeF stringSize = graphics.MeasureString(this.ScaleValues[i], this.ScaleFont);

                            int stringOffsetfromPoint = Convert.ToInt32(Math.Round(stringSize.Height / 2, MidpointRounding.AwayFromZero));

                            // The label box spans the scale area's width and is centered
                            // vertically on the tick. Its height is rounded up from the text
                            // height, for example 14.3 + 0.5 = 14.8, which gives 15.
                            Rectangle scaleLabelRect = new Rectangle(m_leftMargin, y - stringOffsetfromPoint, this.ScaleAreaWidth, (int)Math.Round((stringSize.Height + 0.5), MidpointRounding.AwayFromZero));
                            graphics.DrawString(this.ScaleValues[i], this.ScaleFont, brush, scaleLabelRect);

                            Pen penTick = new Pen(m_scaleColor, 1);
                            graphics.DrawLine(penTick, x, y, xLineCap, y);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the bar outline and fills it with a horizontal gradient. It then paints three
        /// rectangles inside it: back color for Minimum..LowerValue and UpperValue..Maximum, and
        /// the highlight color for LowerValue..UpperValue. It is virtual so a subclass can replace
        /// the whole bar drawing.
        /// </summary>
        protected virtual void PaintCenterBar(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.None;

            int centerBarHeight = this.Height - (workingAreaMargin * 2) - LegendAreaHeight - (borderWidth * 2);
            float ScalingAreaHeight = centerBarHeight;
            int yStart = borderWidth + workingAreaMargin;
            int xStart = m_leftMargin + this.ScaleAreaWidth;

            int xCenterBarStart = xStart + borderWidth + CenterBarMargin;

            // Inner fill width, for example 4 - 2*1 - 2*0 = 2 with the defaults.
            int xLine = this.CenterBarWidth - (2 * borderWidth) - (2 * CenterBarMargin);

            using (Pen borderPen = new Pen(Color.Black, borderWidth))
            {
                using (GraphicsPath glossyPath = new GraphicsPath())
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;

                    int lineCapStart = xStart;
                    // The outline's right x stays borderWidth inside the bar's right edge, so the
                    // pen stroke fits within CenterBarWidth.
                    int lineCapEnd = xStart + this.CenterBarWidth - borderWidth;

                    if (this.EndCapHeight == 0)
                    {
                        glossyPath.AddLine(lineCapStart, workingAreaMargin, lineCapEnd, workingAreaMargin);
                    }
                    else
                    {
                        // The bounding box is 2*EndCapHeight tall and starts EndCapHeight above
                        // workingAreaMargin. Sweeping 180 degrees from 180 traces its upper half
                        // from left to right, so the cap peaks EndCapHeight above the working
                        // area.
                        glossyPath.AddArc(xStart, workingAreaMargin - this.EndCapHeight, this.CenterBarWidth - borderWidth, this.EndCapHeight * 2, 180, 180);
                    }

                    // The right side runs down to the bottom of the working area. The segments are
                    // added in clockwise order so the path forms one closed outline.
                    glossyPath.AddLine(lineCapEnd, workingAreaMargin, lineCapEnd, workingAreaMargin + centerBarHeight);

                    if (this.EndCapHeight == 0)
                    {
                        glossyPath.AddLine(lineCapEnd, workingAreaMargin + centerBarHeight, lineCapStart, workingAreaMargin + centerBarHeight);
                    }
                    else
                    {
                        // Sweeping 180 degrees from 0 traces the lower half of the box from right
                        // to left, bulging EndCapHeight below the working area.
                        glossyPath.AddArc(xStart, workingAreaMargin + centerBarHeight - this.EndCapHeight, this.CenterBarWidth - borderWidth, this.EndCapHeight * 2, 0, 180);
                    }

                    glossyPath.AddLine(lineCapStart, workingAreaMargin + centerBarHeight, lineCapStart, workingAreaMargin);

                    graphics.DrawPath(borderPen, glossyPath);
                    // The gradient is defined between two points on the same y, so the color
                    // varies only across the bar's width, from the left margin color to the right
                    // one.
                    using (Brush brush = new LinearGradientBrush(new Point(lineCapStart, 0), new Point(lineCapEnd, 0), CenterBarMarginLeftColor, CenterBarMarginRightColor))
                    {
                        graphics.FillPath(brush, glossyPath);
                    }
                }
            }

            // Fractions of the range. With Min 0, Max 100, Lower 20 and Upper 70 they come out as
            // 0.2 (Minimum..LowerValue), 0.3 (UpperValue..Maximum) and 0.5 (highlight). The "top"
            // segment is the one from the minimum, so it is drawn at the bottom unless
            // DisplayMinimumAtTop is set.
            float topPortionPercentage = (float)(LowerValue - Minimum) / (float)(Maximum - Minimum);
            float heightOfTopPortion = 0;
            float bottomPortionPercentage = (float)(Maximum - UpperValue) / (float)(Maximum - Minimum);
            float heightOfBottomPortion = 0;
            float heightOfMiddlePortion = (float)(UpperValue - LowerValue) / (float)(Maximum - Minimum);



            //paint the topPortion of the center bar
            if (topPortionPercentage > 0f)
            {
                // Continuing the example with a bar height of 36 and yStart 8: this segment is
                // round(7.2) = 7 tall. With minimum at the bottom it starts at 8 + round(28.8) =
                // 37, filling 37..44.
                heightOfTopPortion = (int)Math.Round(ScalingAreaHeight * topPortionPercentage, MidpointRounding.AwayFromZero);
                int yStartFormInfo;
                if (DisplayMinimumAtTop)
                {
                    yStartFormInfo = yStart;
                }
                else
                {
                    yStartFormInfo = yStart + (int)Math.Round(centerBarHeight * (1 - topPortionPercentage), MidpointRounding.AwayFromZero);
                }
                graphics.FillRectangle(new SolidBrush(this.CenterBarBackColor), xCenterBarStart, yStartFormInfo, xLine, (int)heightOfTopPortion);
            }

            //paint the bottomPortion of the center bar
            if (bottomPortionPercentage > 0f)
            {
                // In the same example this segment is round(10.8) = 11 tall. With minimum at the
                // bottom it starts at yStart, filling 8..19.
                heightOfBottomPortion = (int)Math.Round(ScalingAreaHeight * bottomPortionPercentage, MidpointRounding.AwayFromZero);
                int yStartFormInfo;
                if (DisplayMinimumAtTop)
                {
                    yStartFormInfo = yStart + (int)Math.Round(centerBarHeight * (1 - bottomPortionPercentage), MidpointRounding.AwayFromZero);
                }
                else
                {
                    yStartFormInfo = yStart;
                }

                graphics.FillRectangle(new SolidBrush(this.CenterBarBackColor), xCenterBarStart, yStartFormInfo, xLine, (int)heightOfBottomPortion);
            }

            //paint the middlePortion of the center bar
            if (heightOfMiddlePortion > 0f)
            {
                // In the example the highlight is 18 tall and starts at 8 + round(36*(1-0.5-0.2))
                // = 19, filling 19..37. The three segments therefore meet without gaps.
                int heights = (int)Math.Round(ScalingAreaHeight * heightOfMiddlePortion, MidpointRounding.AwayFromZero);

                int yStartFormInfo;
                if (DisplayMinimumAtTop)
                {
                    yStartFormInfo = yStart + (int)Math.Round(centerBarHeight * (1 - heightOfMiddlePortion - bottomPortionPercentage), MidpointRounding.AwayFromZero);
                }
                else
                {
                    yStartFormInfo = yStart + (int)Math.Round(centerBarHeight * (1 - heightOfMiddlePortion - topPortionPercentage), MidpointRounding.AwayFromZero);
                }
                graphics.FillRectangle(new SolidBrush(this.CenterBarHighlightedRangeColor), xCenterBarStart, yStartFormInfo, xLine, heights);
            }

        }
        /// <summary>
        /// Places each marker's tip one pixel right of the center bar, at the y where its value
        /// falls on the bar. Shapes of None are skipped. Values are not clamped, so a value outside
        /// Minimum..Maximum maps beyond the bar's ends.
        /// </summary>
        private void PaintMarkerArea(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            int xShapeCenter = m_leftMargin + this.ScaleAreaWidth + this.CenterBarWidth + 1;
            int ShapeAreaHeight = this.Height - LegendAreaHeight - (workingAreaMargin * 2) - (borderWidth * 2);
            float ScalingAreaHeight = ShapeAreaHeight;

            foreach (MarkerItem markerItem in this.MarkerList.Values)
            {
                if (markerItem.MarkerShape != MarkerShape.None)
                {
                    //Map onto the center bar
                    float percentage = (float)(markerItem.Value - this.Minimum) / (float)(this.Maximum - this.Minimum);
                    Point LeftCenter;
                    if (DisplayMinimumAtTop)
                    {
                        // The y offset equals H * percentage from the top. For example, value 25
                        // on 0..100 with H 36 and workingAreaMargin 7 gives 7 + 36 - 27 = 16.
                        LeftCenter = new Point(xShapeCenter, workingAreaMargin + ShapeAreaHeight - (int)Math.Round((ShapeAreaHeight * (1f - percentage)), MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        // With minimum at the bottom, the same value 25 gives 7 + round(36 * 0.75)
                        // = 34.
                        LeftCenter = new Point(xShapeCenter, workingAreaMargin + (int)Math.Round((ShapeAreaHeight * (1f - percentage)), MidpointRounding.AwayFromZero));
                    }

                    switch (markerItem.MarkerShape)
                    {
                        case MarkerShape.TallNarrowArrowHead:
                            this.PaintTallNarrowArrowHead(graphics, markerItem, LeftCenter);
                            break;

                        case MarkerShape.ShortWideArrowHead:
                            this.PaintShortWideArrowHead(graphics, markerItem, LeftCenter);
                            break;

                        case MarkerShape.None:
                        default:

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills a triangle whose tip is at LeftCenter. Its vertical base sits
        /// round(MarkerAreaWidth*0.4) to the right, with half-height round(MarkerAreaWidth*sin 55
        /// degrees). With MarkerAreaWidth 8 the base is 3 pixels right and 7 pixels above and below
        /// the tip.
        /// </summary>
        private void PaintShortWideArrowHead(Graphics graphics, MarkerItem markerItem, Point LeftCenter)
        {
            float ratio = 0.4f;
            float narrow_wide_Angle = 55;

            System.Drawing.Point point2, point3;

            point2 = new Point((LeftCenter.X + (int)Math.Round((MarkerAreaWidth * ratio), MidpointRounding.AwayFromZero)), (LeftCenter.Y + (int)Math.Round((MarkerAreaWidth * Math.Sin(((narrow_wide_Angle * Math.PI) / 180))), MidpointRounding.AwayFromZero)));
            point3 = new Point((LeftCenter.X + (int)Math.Round((MarkerAreaWidth * ratio), MidpointRounding.AwayFromZero)), (LeftCenter.Y - (int)Math.Round((MarkerAreaWidth * Math.Sin(((narrow_wide_Angle * Math.PI) / 180))), MidpointRounding.AwayFromZero)));

            using (Brush shapeBrush = new SolidBrush(markerItem.Color))
            {
                graphics.FillPolygon(shapeBrush, new Point[] { LeftCenter, point3, point2 });
            }

        }

        /// <summary>
        /// Same construction with ratio 1 and 18 degrees. With MarkerAreaWidth 8 the base sits 8
        /// pixels right, 2 pixels above and below the tip (8 * 0.309, about 2.47, rounds to 2).
        /// </summary>
        private void PaintTallNarrowArrowHead(Graphics graphics, MarkerItem markerItem, Point LeftCenter)
        {

            float ratio = 1f; //less then one makes it thiner - more than one makes it fatter
            float narrow_wide_Angle = 18;

            float percentage = (float)(markerItem.Value - this.Minimum) / (float)(this.Maximum - this.Minimum);


            System.Drawing.Point point3, point4;

            point3 = new Point((LeftCenter.X + (int)Math.Round((MarkerAreaWidth * ratio), MidpointRounding.AwayFromZero)), (LeftCenter.Y + (int)Math.Round((MarkerAreaWidth * Math.Sin(((narrow_wide_Angle * Math.PI) / 180))), MidpointRounding.AwayFromZero)));
            point4 = new Point((LeftCenter.X + (int)Math.Round((MarkerAreaWidth * ratio), MidpointRounding.AwayFromZero)), (LeftCenter.Y - (int)Math.Round((MarkerAreaWidth * Math.Sin(((narrow_wide_Angle * Math.PI) / 180))), MidpointRounding.AwayFromZero)));


            using (Brush shapeBrush = new SolidBrush(markerItem.Color))
            {
                graphics.FillPolygon(shapeBrush, new Point[] { LeftCenter, point4, point3 });
            }


        }

        /// <summary>
        /// Draws the title centered 2 pixels below the legend strip's top. It then draws one row
        /// per marker in the remaining height, split by integer division. For example, a strip of
        /// 60 with an 18-pixel title leaves 60 - 22 = 38, so two markers get rows of 19, and the
        /// first row is centered at 22 + 10 below the strip top.
        /// </summary>
        private void PaintLegendArea(Graphics graphics)
        {
            if (!this.LegendVisible)
                return;

            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            using (Brush brushLegend = new SolidBrush(this.LegendColor))
            {
                using (Brush brushArea = new SolidBrush(this.ScaleColor))
                {

                    float ScalingAreaHeight = this.Height - this.LegendAreaHeight - (this.borderWidth * 2);

                    int legendTitleYOffsetFromBottom = 2;
                    int legendTitleStartY = this.Height - this.LegendAreaHeight;
                    SizeF legendTitleSize = graphics.MeasureString(this.LegendTitle, this.LegendFont);
                    int x = (this.Width - Convert.ToInt32(Math.Round(legendTitleSize.Width, MidpointRounding.AwayFromZero))) / 2;

                    // The title uses LegendFont and LegendColor. The marker rows below use
                    // ScaleFont and ScaleColor.
                    graphics.DrawString(this.LegendTitle, this.LegendFont, brushLegend, x, legendTitleStartY + legendTitleYOffsetFromBottom);


                    if (this.MarkerList.Count > 0)
                    {
                        int yOffestFromTop = Convert.ToInt32(Math.Round(legendTitleSize.Height, MidpointRounding.AwayFromZero)) + (legendTitleYOffsetFromBottom * 2);
                        int remainingHieghtForAreas = this.LegendAreaHeight - yOffestFromTop;

                        int rowHieght = remainingHieghtForAreas / this.MarkerList.Count;
                        int y = legendTitleStartY + yOffestFromTop + (rowHieght + 1) / 2;

                        float longestString = 0;

                        SizeF stringSize;
                        foreach (MarkerItem markerItem in this.MarkerList.Values)
                        {
                            stringSize = graphics.MeasureString(markerItem.LegendDescription, this.ScaleFont);
                            if (markerItem.MarkerShape == MarkerShape.None)
                                stringSize.Width -= this.MarkerAreaWidth;
                            if (stringSize.Width > longestString)
                                longestString = stringSize.Width;
                        }

                        foreach (MarkerItem markerItem in this.MarkerList.Values)
                        {
                            stringSize = graphics.MeasureString(markerItem.LegendDescription, this.ScaleFont);
                            // For rows with a shape, MarkerAreaWidth is added so the text and
                            // arrow are centered together as one unit.
                            if (markerItem.MarkerShape != MarkerShape.None)
                                stringSize.Width += this.MarkerAreaWidth;
                            int shapeLeftCenterX = (Width - (int)stringSize.Width) / 2;
                            graphics.DrawString(markerItem.LegendDescription, this.ScaleFont, brushArea, (float)shapeLeftCenterX, (y - Convert.ToInt32(Math.Round(stringSize.Height / 2, MidpointRounding.AwayFromZero))));

                            switch (markerItem.MarkerShape)
                            {
                                case MarkerShape.TallNarrowArrowHead:
                                    // The tip is placed MarkerAreaWidth pixels before the end of
                                    // the combined width, so the arrow occupies the row's last
                                    // MarkerAreaWidth pixels.
                                    this.PaintTallNarrowArrowHead(graphics, markerItem, new Point(shapeLeftCenterX + (int)stringSize.Width - this.MarkerAreaWidth, y));
                                    break;

                                case MarkerShape.ShortWideArrowHead:
                                    this.PaintShortWideArrowHead(graphics, markerItem, new Point(shapeLeftCenterX + (int)stringSize.Width - this.MarkerAreaWidth, y));
                                    break;

                                case MarkerShape.None:
                                default:

                                    break;
                            }

                            // With a small LegendAreaHeight, the remaining height can be zero or
                            // negative, so rows overlap or move upward.
                            y += rowHieght;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The layout fields must be set before any painter runs. Markers are painted after the bar
        /// so they draw on top of it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            OnPaintBackground(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            if (CenterThermometerHorizontally)
                m_leftMargin = (this.Width / 2) - this.ScaleAreaWidth - (this.CenterBarWidth / 2);
            else
                m_leftMargin = 0;

            // Uses the larger of EndCapHeight and half a sample text height. The half height lets
            // the top and bottom scale labels, which are centered on their ticks, fit inside the
            // control.
            SizeF stringSizeUsed = e.Graphics.MeasureString("ABC123", this.ScaleFont);
            if (this.EndCapHeight > (stringSizeUsed.Height / 2))
            {
                workingAreaMargin = this.EndCapHeight;
            }
            else
            {
                workingAreaMargin = Convert.ToInt32(Math.Round(stringSizeUsed.Height / 2, MidpointRounding.AwayFromZero));
            }

            this.PaintScaleArea(e.Graphics);

            this.PaintCenterBar(e.Graphics);
            this.PaintMarkerArea(e.Graphics);

            this.PaintLegendArea(e.Graphics);



            // Raises the Paint event after the built-in drawing, so handlers draw over the gauge.
            base.OnPaint(e);
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Only calls the base implementation.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion
    }
    /// <summary>
    /// Plain data for one marker, with public fields. Value is an int compared against the double
    /// range. Changing a field after the item is added does not repaint the control.
    /// </summary>
    public class MarkerItem
    {
        public MarkerShape MarkerShape;
        public Color Color;
        public int Value;
        public string LegendDescription;

        public MarkerItem(MarkerShape markerShape, Color color, int value, string legendDescription)
        {
            this.MarkerShape = markerShape;
            this.Color = color;
            this.Value = value;
            this.LegendDescription = legendDescription;
        }
    }
}

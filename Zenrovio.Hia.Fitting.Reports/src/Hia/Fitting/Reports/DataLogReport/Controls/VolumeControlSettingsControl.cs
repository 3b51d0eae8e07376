/*
 * Draws a vertical volume scale as a WinForms control: text labels and ticks on the left, a bar in
 * the middle whose band between LowerValue and UpperValue is highlighted, an average arrow at the
 * bar's left edge, and labelled tags to the right of the bar for each marker. OnPaint first sets
 * the shared layout state m_leftMargin and workingAreaMargin, then calls PaintScaleArea,
 * PaintCenterBar and PaintMarkerArea in that order. Each of those derives the same drawable height
 * from Height, workingAreaMargin and borderWidth. Values map linearly to y between Minimum and
 * Maximum, and DisplayMinimumAtTop flips that mapping for the bar and markers. For the tags,
 * PaintRightMarkers sorts MarkerList, then GetRectangleAreas fills _graphicalPoints and
 * ActualRects, which the drawing loop reads by the same index; MarkerItem holds one marker's
 * value, colour and labels, and the two comparers sort markers by value in either direction.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Fitting.Reports.DataLogReport.Controls
{
    /// <summary>
    /// Represents a volume control scale.
    /// </summary>
    public class VolumeControlSettingsControl : Control
    {
        /// <summary>
        /// The minimum width for the centerBar area.
        /// </summary>
        protected const int MIN_CENTER_BAR_WIDTH = 4;

        #region Private Fields

        private Color m_backControlColor = Color.LightGray;
        private LinearGradientMode m_linearGradiant = LinearGradientMode.Horizontal;
        private bool m_centerThermometerHorizontally = false;
        private bool m_displayMinimumAtTop = false;

        /// <summary>
        /// Horizontal layout from left to right: the scale area with labels and ticks, then the
        /// bar, whose overall width includes its border and its margins.
        /// </summary>
        private int m_scaleAreaWidth = 8;
        private int m_centerBarWidth = 4;
        private int m_markerAreaWidth = 8;

        private ProductType _ProductType = ProductType.Custom;
        /// <summary>
        /// The custom scale starts and ends with empty strings, which PaintScaleArea skips, so only
        /// the three inner fractions get a label and a tick; five entries divide the height into
        /// quarters.
        /// </summary>
        private String[] m_scaleValuesCustom = new String[] { "", "1/4", "1/2", "3/4", "" };
        private String[] m_scaleValuesStandard = new String[] { "1", "2", "3", "4" };
        /// <summary>
        /// Starts null; assigning ProductTypeField points it at one of the two arrays above, by
        /// reference, and PaintScaleArea reads its Length.
        /// </summary>
        private String[] m_scaleValues = null;
        private Font m_scaleFont = new Font("Arial", 12);
        private Brush m_scaleBrush = new SolidBrush(Color.Black);
        private Color m_scaleColor = Color.Black;
        /// <summary>
        /// Kept below ScaleAreaWidth by the ScaleTickMarkLength setter.
        /// </summary>
        private int m_scaleTickMarkLength = 3;
        private Color m_centerBarHighlightedRangeColor = Color.OrangeRed;
        private Color m_centerBarBackColor = Color.LightGray;
        /// <summary>
        /// With 0 the bar gets flat ends; a positive height draws rounded ends and also raises
        /// workingAreaMargin to at least this value in OnPaint.
        /// </summary>
        private int m_endCapHeight = 0;
        private int m_centerBarMargin = 0;
        private Color m_centerBarMarginLeftColor = Color.LightGray;
        private Color m_centerBarMarginRightColor = Color.White;

        /// <summary>
        /// Value range and the highlighted band. The setters keep LowerValue and UpperValue inside
        /// [Minimum, Maximum], and painting turns each value into a fraction of (Maximum -
        /// Minimum).
        /// </summary>
        private double m_minimum = 0;
        private double m_maximum = 100;
        public double m_upperValue = 0;
        private double m_lowerValue = 0;
        /// <summary>
        /// Holds MarkerItem objects. It is re-sorted in place on every paint, so callers see its
        /// order change.
        /// </summary>
        private ArrayList m_markerList = new ArrayList();
        /// <summary>
        /// Border thickness. It is subtracted twice from Height to get the drawable height, and it
        /// also sets the default BorderPen width.
        /// </summary>
        protected int borderWidth = 2;
        /// <summary>
        /// Vertical space above and below the drawable height; OnPaint replaces this value on every
        /// paint.
        /// </summary>
        protected int workingAreaMargin = 10;
        /// <summary>
        /// x where the scale area begins: either 0 or the centring offset computed in OnPaint.
        /// </summary>
        protected int m_leftMargin;

        private Pen _borderPen = new Pen(Color.Black, 1);
        private int _marginRight = 3;
        /// <summary>
        /// Horizontal gap from the bar's right edge to the marker tag boxes.
        /// </summary>
        private int m_markersOffset = 10;
        /// <summary>
        /// PaintRightMarkers replaces this with 8-point bold Arial on every call.
        /// </summary>
        private Font _labelTextFont = new Font("Arial", 6, FontStyle.Bold);

        /// <summary>
        /// Both arrays are rebuilt by GetRectangleAreas on each paint and are indexed like
        /// MarkerList after sorting. _graphicalPoints holds the point where a marker meets the bar,
        /// and _actualRects holds the tag box placed for that marker.
        /// </summary>
        private Point[] _graphicalPoints;
        private Rectangle[] _actualRects;
        MarkerItem _avgMarker;

        /// <summary>
        /// Only Width and Height matter for layout. PaintRightMarkers overwrites both with the odd
        /// label text height on each paint, and the 15x15 start is what DrawAvgMarker sees on the
        /// first paint.
        /// </summary>
        private Rectangle _markerRectangle = new Rectangle(0, 0, 15, 15);
        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public VolumeControlSettingsControl()
        {
            // BackColor may be transparent. Double buffering avoids flicker from the many fills,
            // and ResizeRedraw repaints the whole control on resize, since every position derives
            // from Height and Width.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            DoubleBuffered = true;
            ResizeRedraw = true;
            this.Enabled = true;
            this.Size = new Size(24, 72);
            // Gray pen as wide as borderWidth, used for the bar outline.
            BorderPen = new Pen(Color.Gray, this.borderWidth);
        }

        #endregion

        #region Public Proeprties
        /// <summary>
        /// Gets or Sets the property to center the thermometer horizontally
        /// </summary>
        [
        Description("Gets or Sets the property to center the thermometer horizontally"),
        Category("Appearance")
        ]
        public bool CenterThermometerHorizontally
        {
            get
            {
                return m_centerThermometerHorizontally;
            }
            set
            {
                // Takes effect in OnPaint, which recomputes m_leftMargin from it.
                m_centerThermometerHorizontally = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or Sets the property to display the minimum end of the spectrum at the top.  This only effects mapped values, not the scale tags.
        /// </summary>
        [
        Description("Gets or Sets the property to display the minimum end of the spectrum at the top.  This only effects mapped values, not the scale tags."),
        Category("Appearance")
        ]
        public bool DisplayMinimumAtTop
        {
            get
            {
                return m_displayMinimumAtTop;
            }
            // Read by PaintCenterBar, DrawAvgMarker and GetRectangleAreas, and by
            // PaintRightMarkers to pick the sort order. PaintScaleArea ignores it, so the first
            // label always sits at the bottom and the last at the top.
            set
            {
                m_displayMinimumAtTop = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or Sets the scale area width
        /// </summary>
        [
        Description("Gets or Sets the scale area width"),
        Category("Appearance")
        ]
        public int ScaleAreaWidth
        {
            get
            {
                return m_scaleAreaWidth;
            }
            set
            {
                // Negative widths are ignored, but a repaint is still requested.
                if (value >= 0)
                {
                    m_scaleAreaWidth = value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or Sets the displayed center bar width
        /// </summary>
        [
        Description("Gets or Sets the displayed center bar width"),
        Category("Appearance")
        ]
        public int CenterBarWidth
        {
            get
            {
                return m_centerBarWidth;
            }
            set
            {
                // Widths below MIN_CENTER_BAR_WIDTH are raised to it; for example, 1 becomes 4.
                if (value < MIN_CENTER_BAR_WIDTH)
                {
                    m_centerBarWidth = MIN_CENTER_BAR_WIDTH;
                }
                else
                {
                    m_centerBarWidth = value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or Sets the marker area width
        /// </summary>
        [
        Description("Gets or Sets the marker area width"),
        Category("Appearance")
        ]
        public int MarkerAreaWidth
        {
            get
            {
                return m_markerAreaWidth;
            }
            set
            {
                // Negative widths are ignored.
                if (value >= 0)
                {
                    m_markerAreaWidth = value;
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the style of the gradiant.
        /// </summary>
        [
        Description("Gets or sets the style of the gradiant."),
        Category("Appearance")
        ]
        public LinearGradientMode GradiantStyle
        {
            get
            {
                return m_linearGradiant;
            }
            set
            {
                m_linearGradiant = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets Or sets the product type of the device.
        /// </summary>
        public ProductType ProductTypeField
        {
            get
            {
                return _ProductType;
            }
            set
            {
                // Custom selects the five-entry fractional scale and any other type selects the
                // four numbered entries. Assigning through ScaleValues also requests the repaint.
                ScaleValues = (value == ProductType.Custom) ? m_scaleValuesCustom : m_scaleValuesStandard;
                _ProductType = value;
            }
        }

        /// <summary>
        /// Gets or sets the strings used to populate the scale.
        /// </summary>
        [
        Description("Gets or sets the strings used to populate the scale."),
        Category("Appearance")
        ]
        public String[] ScaleValues
        {
            get
            {
                return m_scaleValues;
            }
            set
            {
                // The array is kept by reference, so later edits to its elements show on the next
                // paint.
                m_scaleValues = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the font of the scale area.
        /// </summary>
        [
        Description("Gets or sets the font of the scale area."),
        Category("Appearance")
        ]
        public Font ScaleFont
        {
            get
            {
                return m_scaleFont;
            }
            set
            {
                m_scaleFont = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the color used to draw the scale area.
        /// </summary>
        [
        Description("Gets or sets the color used to draw the scale area."),
        Category("Appearance")
        ]
        public Color ScaleColor
        {
            get
            {
                return m_scaleColor;
            }
            set
            {
                m_scaleColor = value;
                // Label text uses this brush, while tick lines use a pen built from m_scaleColor
                // on each paint.
                m_scaleBrush = new SolidBrush(value);
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the length of the tick marks (in pixels) used on the scale.
        /// </summary>
        [
        Description("Gets or sets the length of the tick marks (in pixels) used on the scale."),
        Category("Appearance")
        ]
        public int ScaleTickMarkLength
        {
            get
            {
                return m_scaleTickMarkLength;
            }
            set
            {
                // Accepted only in [0, ScaleAreaWidth), judged against the current ScaleAreaWidth,
                // so set that first. For example, with a width of 8, a length of 8 is ignored.
                if ((value >= 0) && (value < ScaleAreaWidth))
                {
                    m_scaleTickMarkLength = value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// The Color of the Fill area for the center bar.
        /// </summary>
        [
        Description("The Color of the Fill area for the center bar."),
        Category("Appearance")
        ]
        public virtual Color CenterBarHighlightedRangeColor
        {
            get
            {
                return m_centerBarHighlightedRangeColor;
            }
            set
            {
                m_centerBarHighlightedRangeColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The Color of the empty bar
        /// </summary>
        [
        Description("The Color of the empty bar"),
        Category("Appearance")
        ]
        public Color CenterBarBackColor
        {
            get
            {
                return m_centerBarBackColor;
            }
            set
            {
                m_centerBarBackColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The height of the end cap in pixels
        /// </summary>
        [
        Description("The height of the end cap in pixels"),
        Category("Appearance")
        ]
        public int EndCapHeight
        {
            get
            {
                return m_endCapHeight;
            }
            set
            {
                // Also feeds workingAreaMargin in OnPaint, so larger caps shrink the drawable
                // height.
                m_endCapHeight = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The width of the margin on each side of the center bar
        /// </summary>
        [
        Description("The width of the margin on each side of the center bar"),
        Category("Appearance")
        ]
        public int CenterBarMargin
        {
            get
            {
                return m_centerBarMargin;
            }
            set
            {
                // Insets the fill rectangles on both sides: fill width is CenterBarWidth -
                // 2*borderWidth - 2*CenterBarMargin.
                m_centerBarMargin = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The left color of the center bar margin that will fade horizontally from the left color to the right color.
        /// </summary>
        [
        Description("The left color of the center bar margin that will fade horizontally from the left color to the right color."),
        Category("Appearance")
        ]
        public Color CenterBarMarginLeftColor
        {
            get
            {
                return m_centerBarMarginLeftColor;
            }
            set
            {
                m_centerBarMarginLeftColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The Right color of the center bar margin that will fade horizontally from the left color to the right color.
        /// </summary>
        [
        Description("The Right color of the center bar margin that will fade horizontally from the left color to the right color."),
        Category("Appearance")
        ]
        public Color CenterBarMarginRightColor
        {
            get
            {
                return m_centerBarMarginRightColor;
            }
            set
            {
                m_centerBarMarginRightColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The minimum value the control can represent.
        /// </summary>
        [
        Description("The minimum value the control can represent."),
        Category("Behavior"),
        DefaultValue(0)
        ]
        public virtual double Minimum
        {
            get
            {
                return m_minimum;
            }
            set
            {
                // The new minimum is stored first, and the LowerValue and UpperValue setters then
                // clamp against both bounds; Maximum is not adjusted.
                if (value != m_minimum)
                {
                    m_minimum = value;
                    // Pulls the band up to the new floor; for example, Minimum 10 with LowerValue
                    // 5 makes LowerValue 10.
                    if (LowerValue < m_minimum)
                    {
                        LowerValue = m_minimum;
                    }
                    if (UpperValue < m_minimum)
                    {
                        UpperValue = m_minimum;
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The maximum value the control can represent.
        /// </summary>
        [
        Description("The maximum value the control can represent."),
        Category("Behavior"),
        DefaultValue(100)
        ]
        public virtual double Maximum
        {
            get
            {
                return m_maximum;
            }
            set
            {
                if (value != m_maximum)
                {
                    m_maximum = value;
                    // Mirror of Minimum: setting Maximum to 50 while UpperValue is 70 makes
                    // UpperValue 50.
                    if (LowerValue > m_maximum)
                    {
                        LowerValue = m_maximum;
                    }
                    if (UpperValue > m_maximum)
                    {
                        UpperValue = m_maximum;
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The current upper value of the the control between Min and Max.
        /// </summary>
        [
        Description("The current upper value of the the control between Min and Max."),
        Category("Behavior"),
        DefaultValue(0)
        ]
        public virtual double UpperValue
        {
            get
            {
                return m_upperValue;
            }
            set
            {
                // Clamps to Maximum first and Minimum second. For example, 130 in a 0..100 range
                // becomes 100; if Minimum were above Maximum the result would be Minimum.
                if (value > Maximum)
                {
                    value = Maximum;
                }
                if (value < Minimum)
                {
                    value = Minimum;
                }

                // Repaints only when the value actually changes.
                if (value != m_upperValue)
                {
                    m_upperValue = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The current lower value of the the control between Min and Max.
        /// </summary>
        [
        Description("The current lower value of the the control between Min and Max."),
        Category("Behavior"),
        DefaultValue(0)
        ]
        public virtual double LowerValue
        {
            get
            {
                return m_lowerValue;
            }
            set
            {
                // Same clamping as UpperValue but independent of it. When LowerValue is not below
                // UpperValue, PaintCenterBar draws no highlight.
                if (value > Maximum)
                {
                    value = Maximum;
                }
                if (value < Minimum)
                {
                    value = Minimum;
                }

                if (value != m_lowerValue)
                {
                    m_lowerValue = value;
                    Invalidate();
                }
            }
        }        

        /// <summary>
        /// The list of the markers for the control.
        /// </summary>
        [
        Description("The list of the markers for the control."),
        Category("Behavior")
        ]
        public ArrayList MarkerList
        {
            // Get-only: callers add and remove entries on the returned list, and every entry is
            // cast to MarkerItem when painting.
            get
            {
                return m_markerList;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Resets the background color to the current color.
        /// </summary>
        public override void ResetBackColor()
        {
            // Only requests a repaint, without calling the base implementation.
            Invalidate();
        }
        #endregion //Methods

        /// <summary>
        /// Pen used to draw the outline of the center bar.
        /// </summary>
        public Pen BorderPen
        {
            get
            {
                return _borderPen;
            }
            set
            {
                // No Invalidate follows, so a new pen shows at the next repaint.
                _borderPen = value;
            }
        }

        /// <summary>
        /// Gets and sets the margin of the right on the control.
        /// </summary>
        public int MarginRight
        {
            get
            {
                return _marginRight;
            }
            set
            {
                _marginRight = value;
            }
        }

        #region Protected Methods

        /// <summary>
        /// The Paint call for the scale area.
        /// </summary>
        /// <param name="graphics">The graphics objects that the paint methods should have to paint</param>
        private void PaintScaleArea(Graphics graphics)
        {
            // A zero ScaleAreaWidth draws no labels or ticks.
            if (ScaleAreaWidth > 0)
            {
                // Drawable height shared with PaintCenterBar and the marker code: Height minus
                // both working margins and both borders. For example, 72 - 20 - 4 = 48.
                int paintingHeight = Height - (workingAreaMargin * 2) - (borderWidth * 2);
                int linePositionX = m_leftMargin + ScaleAreaWidth;
                // Spacing between entries, with the first entry at the bottom and the last at the
                // top. For example, 48 / (5 - 1) = 12 px for the custom scale.
                float deltaY = ((float)(paintingHeight)) / ((float)(ScaleValues.Length - 1));
                int paintingPositionY;
                SizeF sizeF;
                int halfTextHeight;
                // Ticks end at the scale area's right edge and reach back by ScaleTickMarkLength,
                // clamped at x 0.
                int tickMarkStart = m_leftMargin + ScaleAreaWidth - ScaleTickMarkLength;
                if (tickMarkStart < 0)
                {
                    tickMarkStart = 0;
                }
                for (int index = 0; index < ScaleValues.Length; index++)
                {
                    // Null or empty entries keep their slot in the spacing but draw nothing, which
                    // leaves the ends of the custom scale blank.
                    if ((ScaleValues[index] != null) && (ScaleValues[index].Length > 0))
                    {
                        // Counts upward from the bottom. For example, with a margin of 10 and a
                        // height of 48, index 1 lands at 10 + 48 - 12 = 46.
                        paintingPositionY = workingAreaMargin + paintingHeight - Convert.ToInt32(Math.Round((double)(index * deltaY), MidpointRounding.AwayFromZero));
                        sizeF = graphics.MeasureString(ScaleValues[index], ScaleFont);

                        // The label box is ScaleAreaWidth wide and centred vertically on the
                        // tick's y.
                        halfTextHeight = Convert.ToInt32(Math.Round((double)(sizeF.Height / 2), MidpointRounding.AwayFromZero));
                        Rectangle rectangel = new Rectangle(m_leftMargin, paintingPositionY - halfTextHeight, ScaleAreaWidth, (int)Math.Round((double)(sizeF.Height + 0.5f), MidpointRounding.AwayFromZero));
                        graphics.DrawString(ScaleValues[index], ScaleFont, m_scaleBrush, rectangel);

                        graphics.DrawLine(new Pen(m_scaleColor, 1f), tickMarkStart, paintingPositionY, linePositionX, paintingPositionY);
                    }
                }
            }
        }

        /// <summary>
        /// The paint call for the center bar area.
        /// </summary>
        /// <param name="graphics"></param>
        protected virtual void PaintCenterBar(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.None;

            // Same drawable height as PaintScaleArea, used as the full length of the value range.
            int paintingHeight = Height - (workingAreaMargin * 2) - (borderWidth * 2);
            float centerBarheight = paintingHeight;

            //The position the area starts painting.
            int paintingPositionY = borderWidth + workingAreaMargin;

            int leftCenterBarAreaX = m_leftMargin + ScaleAreaWidth;
            // The fill rectangles sit inside the border and the margin. For example,
            // CenterBarWidth 20, borderWidth 2 and margin 2 give an x offset of 4 and a width of
            // 12.
            int leftCenterFillX = leftCenterBarAreaX + borderWidth + CenterBarMargin;
            int centerBarFillWidth = CenterBarWidth - (2 * borderWidth) - (2 * CenterBarMargin);
            GraphicsPath borderPath = new GraphicsPath();

            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            
            int centerBarLeft = leftCenterBarAreaX;
            // The outline spans from the scale's right edge to CenterBarWidth - borderWidth
            // further right.
            int centerBarRight = leftCenterBarAreaX + CenterBarWidth - borderWidth;

            //Create the outer path for the centerBar
            if (EndCapHeight == 0)
            {
                // The path runs along the top, down the right side, along the bottom and up the
                // left side, forming one outline.
                borderPath.AddLine(centerBarLeft, workingAreaMargin, centerBarRight, workingAreaMargin); // top Line
            }
            else
            {
                // Upper half of an ellipse 2*EndCapHeight tall, swept from 180 to 360 degrees
                // (from the left, over the top, to the right), so it bulges EndCapHeight above the
                // flat edge.
                borderPath.AddArc(m_leftMargin + ScaleAreaWidth, workingAreaMargin - EndCapHeight + 1, CenterBarWidth - borderWidth, (EndCapHeight * 2), 180, 180);        //top arc
            }

            borderPath.AddLine(centerBarRight, workingAreaMargin, centerBarRight, (workingAreaMargin + paintingHeight));    //Right line

            if (EndCapHeight == 0)
            {
                borderPath.AddLine(centerBarRight, (workingAreaMargin + paintingHeight), centerBarLeft, (workingAreaMargin + paintingHeight));   //bottom line
            }
            else
            {
                // Lower half of the ellipse, swept from 0 to 180 degrees (from the right, through
                // the bottom, to the left), so it bulges below the bar's bottom edge.
                borderPath.AddArc(m_leftMargin + ScaleAreaWidth, (workingAreaMargin + paintingHeight) - EndCapHeight, CenterBarWidth - borderWidth, (EndCapHeight * 2), 0, 180);   //bottom arc
            }

            borderPath.AddLine(centerBarLeft, (workingAreaMargin + paintingHeight), centerBarLeft, workingAreaMargin);     //left line

            // The gradient runs horizontally from the left margin colour to the right one and
            // fills the whole outline, so it stays visible wherever the fills below do not reach.
            graphics.DrawPath(BorderPen, borderPath);   //draw outer outline

            Brush gradientBorderBrush = new LinearGradientBrush(new Point(centerBarLeft, 0), new Point(centerBarRight, 0), CenterBarMarginLeftColor, CenterBarMarginRightColor);    //define gradient fill brush.
            graphics.FillPath(gradientBorderBrush, borderPath); //Draw gradient fill for solid area.


            // Fractions of the range below LowerValue and above UpperValue; together with the
            // highlight fraction below they add up to 1 when LowerValue <= UpperValue. For
            // example, range 0..100 with Lower 20 and Upper 70 gives 0.2 and 0.3.
            float minHeight = (float)(this.LowerValue - this.Minimum) / (float)(this.Maximum - this.Minimum);
            float maxHeight = (float)(this.Maximum - this.UpperValue) / (float)(this.Maximum - this.Minimum);

            #region lower fill
            // Nothing is drawn for a zero fraction, such as when LowerValue equals Minimum.
            if (minHeight > 0)
            {
                // For example, 48 * 0.2 = 9.6, which rounds to 10 px.
                int lowerFillHeight = (int)Math.Round((double)(centerBarheight * minHeight), MidpointRounding.AwayFromZero);

                int lowerY;
                //Lower bar fill section.
                if (DisplayMinimumAtTop)
                {
                    lowerY = paintingPositionY;
                }
                else
                {
                    // Normally the lower part ends at the bottom: 12 + round(48 * 0.8) = 50, so it
                    // covers 50..60 with paintingPositionY at 12. With the minimum at the top it
                    // starts at paintingPositionY instead.
                    lowerY = paintingPositionY + (int)Math.Round(centerBarheight * (1 - minHeight), MidpointRounding.AwayFromZero);
                }

                graphics.FillRectangle(new SolidBrush(CenterBarBackColor), leftCenterFillX, lowerY, centerBarFillWidth, lowerFillHeight);
            }
            #endregion

            #region Upper Fill

            if (maxHeight > 0)
            {
                // For example, 48 * 0.3 = 14.4, which rounds to 14 px and covers 12..26 from the
                // top in the normal layout.
                int maxFillHeight = (int)Math.Round((double)(centerBarheight * maxHeight), MidpointRounding.AwayFromZero);

                int upperY;
                //Upper bar fill section
                if (DisplayMinimumAtTop)
                {
                    // With the minimum at the top, this part ends at the bottom: 12 + round(48 *
                    // 0.7) = 46.
                    upperY = paintingPositionY + (int)Math.Round((double)(centerBarheight * (1 - maxHeight)), MidpointRounding.AwayFromZero);
                }
                else
                {
                    upperY = paintingPositionY;
                }

                graphics.FillRectangle(new SolidBrush(CenterBarBackColor), leftCenterFillX, upperY, centerBarFillWidth, maxFillHeight);
            }
            #endregion

            // Fraction between the two values, drawn in the highlight colour between the two
            // back-colour parts. For example, (70 - 20) / 100 = 0.5 gives 24 px.
            float highlightHeight = (float)(this.UpperValue - this.LowerValue) / (float)(this.Maximum - this.Minimum);

            if (highlightHeight > 0)
            {
                int hightlightedFillHeight = (int)Math.Round((double)(centerBarheight * highlightHeight), MidpointRounding.AwayFromZero);
                int highlightedY;

                //Highlighted area fill
                if (DisplayMinimumAtTop)
                {
                    highlightedY = paintingPositionY + (int)Math.Round((double)(centerBarheight * (1 - highlightHeight - maxHeight)), MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Starts directly above the lower part: 12 + round(48 * (1 - 0.5 - 0.2)) = 26,
                    // so 26..50 meets the upper part at 26 and the lower part at 50. The
                    // minimum-at-top branch does the same from the top and gives 22.
                    highlightedY = paintingPositionY + (int)Math.Round((double)(centerBarheight * (1 - highlightHeight - minHeight)), MidpointRounding.AwayFromZero);
                }

                graphics.FillRectangle(new SolidBrush(CenterBarHighlightedRangeColor), leftCenterFillX, highlightedY, centerBarFillWidth, hightlightedFillHeight);
            }
        }
        
        /// <summary>
        /// The paint call for the marker area.
        /// </summary>
        /// <param name="graphics"></param>
        private void PaintMarkerArea(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The average arrow is drawn before PaintRightMarkers resizes MarkerRectangle, so the
            // arrow uses the size left from the previous paint.
            DrawAvgMarker(graphics, this.AvgMarker);
            PaintRightMarkers(graphics);
        }

        private void DrawAvgMarker(Graphics graphics, MarkerItem markerItem)
        {
            int paintingHeight = Height - (workingAreaMargin * 2) - (borderWidth * 2);

            // Position as a fraction of the range; for example, a value of 25 in 0..100 gives
            // 0.25.
            float arrowHeight = (float)(markerItem.Value - this.Minimum) / (float)(this.Maximum - this.Minimum);

            float centerBarheight = paintingHeight;

            int pos = 0;

            Point point = Point.Empty;

            // One pixel left of the bar's left edge, so the arrow tip meets the outline.
            pos = m_leftMargin + ScaleAreaWidth - 1;
            if (DisplayMinimumAtTop)
            {
                // With the minimum at the top, the example gives 10 + 48 - round(48 * 0.75) = 22,
                // measured down from the top margin.
                point = new Point(pos, (workingAreaMargin + paintingHeight - (int)Math.Round((double)(paintingHeight * (1 - arrowHeight)), MidpointRounding.AwayFromZero)));
            }
            else
            {
                // Normal layout: 10 + round(48 * 0.75) = 46, so higher values sit higher.
                point = new Point(pos, (workingAreaMargin + (int)Math.Round((double)(paintingHeight * (1 - arrowHeight)), MidpointRounding.AwayFromZero)));
            }
            Point[] points = new Point[3];
            points[0] = point;
            // The triangle's tip is on the point and its base lies MarkerRectangle.Width / 2 to
            // the left, spanning half the rectangle height above and below, so it points right at
            // the bar.
            points[1] = new Point(point.X - MarkerRectangle.Width / 2, point.Y - MarkerRectangle.Height / 2);
            points[2] = new Point(point.X - MarkerRectangle.Width / 2, point.Y + MarkerRectangle.Height / 2);
            graphics.FillPolygon(new SolidBrush(markerItem.MarkerColor), points);


        }

        private void PaintRightMarkers(Graphics graphics)
        {
            Color LABEL_TEXT_COLOR = Color.DimGray;
            int X_START_POLYGON = 10;           //tagBox beginning

            // Sorting puts markers in on-screen top-to-bottom order: ascending values when the
            // minimum is at the top, descending otherwise. GetRectangleAreas relies on this order
            // when it stacks tags downward.
            if (DisplayMinimumAtTop)
            {
                MarkerList.Sort(new MarkerGrowthComparer());
            }
            else
            {
                MarkerList.Sort(new MarkerFallingComparer());
            }
            // Overrides any font assigned through LabelTextFont.
            LabelTextFont = new Font("Arial", 8, FontStyle.Bold);

            // Tag height comes from a sample string's text height, bumped to an odd number so that
            // Height / 2 lands on the middle pixel row. For example, 12 becomes 13, and the
            // triangle tip sits at row 6 of rows 0..12.
            SizeF sizeFF = graphics.MeasureString(string.Format(CultureInfo.CurrentCulture, " {0} ", "123"), LabelTextFont);
            int textHeight = sizeFF.ToSize().Height;
            if (textHeight % 2 == 0)
            {
                textHeight++;
            }
            // Square tags: width and height both become that text height, and GetRectangleAreas
            // uses them.
            MarkerRectangle = new Rectangle(MarkerRectangle.X, MarkerRectangle.Y, textHeight, textHeight);
            // Fills ActualRects and _graphicalPoints, which the loop below reads by marker index.
            Rectangle[] arrayRects = GetRectangleAreas(MarkerList);
            for (int index = 0; index < MarkerList.Count; index++)
            {
                // First tag row of the marker's placed box, inset 1 px on the left and top.
                Rectangle actualRect = new Rectangle(ActualRects[index].X + 1, ActualRects[index].Y + 1, ActualRects[index].Width - 1, MarkerRectangle.Height);
                // One tag row per label, each placed MarkerRectangle.Height + 2 below the previous
                // one, which matches the tagHeight GetRectangleAreas reserved.
                for (int i = 0; i < ((MarkerItem)MarkerList[index]).LabelsList.Count; i++)
                {
                    Point[] points = new Point[3];
                    // Dim gray triangle pointing left toward the bar, with its tip at the row's
                    // vertical middle; the coloured label box starts X_START_POLYGON px to its
                    // right.
                    points[0] = new Point(actualRect.X, actualRect.Y + actualRect.Height / 2);
                    points[1] = new Point(actualRect.X + X_START_POLYGON, actualRect.Y);
                    points[2] = new Point(actualRect.X + X_START_POLYGON, actualRect.Y + actualRect.Height);

                    graphics.FillPolygon(new SolidBrush(LABEL_TEXT_COLOR), points);
                    Rectangle rect = new Rectangle(points[1].X, points[1].Y, actualRect.Width, actualRect.Height);
                    graphics.FillRectangle(new SolidBrush(((MarkerItem)MarkerList[index]).MarkerColor), rect);
                    // Leader line from just left of the marker's bar point to the triangle tip;
                    // each label row gets its own line from the same point.
                    graphics.DrawLine(new Pen(Color.Gray, 0.5f),
                                new Point(_graphicalPoints[index].X - 1, _graphicalPoints[index].Y),
                                new Point(actualRect.X, actualRect.Y + actualRect.Height / 2));
                    string labelString = string.Format(CultureInfo.CurrentCulture, "{0}", ((MarkerItem)MarkerList[index]).LabelsList[i]);
                    Size size = graphics.MeasureString(labelString, LabelTextFont).ToSize();
                    // White text centred horizontally in the coloured box.
                    graphics.DrawString(labelString, LabelTextFont, new SolidBrush(Color.White),
                                        new Rectangle(rect.X + ((rect.Width - size.Width) / 2),
                                                        rect.Y, size.Width, rect.Height));


                    actualRect.Y = actualRect.Y + (MarkerRectangle.Height + 2);

                }
            }
        }

        /// <summary>
        /// Gets and sets the markers the control.
        /// </summary>
        public int MarkersOffset
        {
            get
            {
                return m_markersOffset;
            }
            // Read by GetRectangleAreas on the next paint; no repaint is requested here.
            set
            {
                m_markersOffset = value;
            }
        }

        /// <summary>
        /// Gets and sets the actual rectangles that define the tag area of the markers
        /// </summary>
        protected Rectangle[] ActualRects
        {
            set 
            {
                _actualRects = value;
            }
            get 
            { 
                return _actualRects;
            }
        }

        /// <summary>
        /// Places one tag box per marker to the right of the bar, centred on the marker's value
        /// where possible. Neighbours are pushed apart when a box would start above the span taken
        /// by the one before, and boxes are kept between y 2 and Height - 2. Expects markerList
        /// sorted in top-to-bottom screen order.
        /// </summary>
        private Rectangle[] GetRectangleAreas(ArrayList markerList)
        {
            int markerListSize = markerList.Count;
            int paintingHeight = Height - (workingAreaMargin * 2) - (borderWidth * 2);

            int tagHeight = 0;

            // Marker points sit on the bar's right edge.
            int xposition = m_leftMargin + ScaleAreaWidth + CenterBarWidth;
            _graphicalPoints = new Point[markerListSize];
            int firstTagPosition;	//Position of the first tag in Y axis
            //The application draw real tags in its real position
            for (int index = 0; index < markerList.Count; index++)
            {
                float arrowHeight = (float)(((MarkerItem)markerList[index]).Value - this.Minimum) / (float)(this.Maximum - this.Minimum);
                if (DisplayMinimumAtTop)
                {
                    // Same value-to-y mapping as DrawAvgMarker.
                    _graphicalPoints[index] = new Point(xposition,
                                                    (workingAreaMargin + paintingHeight - (int)Math.Round((double)(paintingHeight * (1 - arrowHeight)), MidpointRounding.AwayFromZero)));
                }
                else
                {
                    _graphicalPoints[index] = new Point(xposition,
                                                (workingAreaMargin + (int)Math.Round((double)(paintingHeight * (1 - arrowHeight)), MidpointRounding.AwayFromZero)));
                }
            }
            // Tags stay between y 2 and Height - 2, and each label needs its square plus a 2 px
            // gap.
            firstTagPosition = 2;
            int elasticEnd = Height - 2;
            tagHeight = MarkerRectangle.Height + 2;

            int yTop = firstTagPosition;

            int areaHeight = 0;

            ActualRects = new Rectangle[markerListSize];
            // arrayRects tracks each marker's claimed vertical span, from where the previous span
            // ended to the bottom of its own box, and is used to detect overlap.
            Rectangle[] arrayRects = new Rectangle[markerListSize];
            if (markerListSize > 0)
            {
                areaHeight = ((MarkerItem)markerList[0]).LabelsList.Count;
                // The first box is centred on its point. For example, one label, tagHeight 15 and
                // point y 40 give a top of 40 - 7 = 33 and a bottom of 48.
                ActualRects[0] = new Rectangle(_graphicalPoints[0].X + this.MarkersOffset,
                                                             _graphicalPoints[0].Y - (areaHeight * tagHeight) / 2,
                                                             MarkerRectangle.Width,
                                                             areaHeight * tagHeight);

                // The box is then clamped to the top limit, or pulled up so it ends at the bottom
                // limit.
                if (ActualRects[0].Y < firstTagPosition)
                {
                    ActualRects[0].Y = firstTagPosition;
                }

                if (ActualRects[0].Bottom > elasticEnd)
                {
                    ActualRects[0].Y = elasticEnd - ActualRects[0].Height;
                }

                // The first span starts at the top limit and is ActualRects[0].Bottom tall, so the
                // next span starts at 2 + 48 = 50 in the example.
                arrayRects[0] = new Rectangle(_graphicalPoints[0].X + this.MarkersOffset, firstTagPosition, MarkerRectangle.Width, ActualRects[0].Bottom);

                if (markerListSize > 1)
                {
                    bool firstPass = true;
                    for (int index = 1; index < markerListSize; index++)
                    {
                        areaHeight = ((MarkerItem)markerList[index]).LabelsList.Count;
                        // The next span starts where the previous one ended; its height is set
                        // after placement.
                        arrayRects[index] = new Rectangle(_graphicalPoints[index].X + this.MarkersOffset,
                                                              arrayRects[index - 1].Bottom,
                                                              MarkerRectangle.Width, 0);
                        ActualRects[index] = new Rectangle(_graphicalPoints[index].X + this.MarkersOffset,
                                                           _graphicalPoints[index].Y - (areaHeight * tagHeight) / 2,
                                                           MarkerRectangle.Width,
                                                           areaHeight * tagHeight);

                        // The desired top lies above the span start, so the boxes must be pushed
                        // apart, with separation set to half the overlap. For example, a second
                        // one-label box at point y 45 wants a top of 38 against 50, giving a
                        // separation of 6.
                        if (ActualRects[index].Y < arrayRects[index].Y)
                        {
                            bool resolved = false;
                            int separation = (arrayRects[index].Y - ActualRects[index].Y) / 2;
                            int index1 = index - 1;
                            int affectedIndex = 0;
                            // Walks back for the nearest earlier box whose successor can rise by
                            // separation without reaching it. Boxes from that one through index -
                            // 1 will then move up.
                            while (index1 >= 0 && !resolved)
                            {
                                if ((ActualRects[index1 + 1].Y - separation) > ActualRects[index1].Bottom)
                                {
                                    affectedIndex = index1;
                                    resolved = true;
                                    break;
                                }
                                else
                                {
                                    index1--;
                                }
                            }
                            int displacement = 0;
                            if (!resolved)
                            {
                                // If no such box exists, box 0 itself may rise when it stays at or
                                // below yTop. In the example 33 - 6 = 27 >= 2, so all earlier
                                // boxes move.
                                resolved = ((ActualRects[0].Y - separation) >= yTop);
                                if (resolved)
                                {
                                    affectedIndex = 0;
                                }
                                else
                                {
                                    // Otherwise the earlier boxes shift up until box 0 reaches
                                    // yTop.
                                    displacement = (ActualRects[0].Y - yTop);
                                }
                            }

                            if (!resolved)
                            {
                                for (int j = 0; j < index; j++)
                                {
                                    ActualRects[j].Y = ActualRects[j].Y - displacement;
                                    arrayRects[j].Y = arrayRects[j].Y <= ActualRects[j].Y ? arrayRects[j].Y : ActualRects[j].Y;
                                }
                                // The current box then goes directly under the previous one.
                                ActualRects[index].Y = ActualRects[index - 1].Bottom;
                                arrayRects[index].Y = ActualRects[index].Y;
                            }
                            else
                            {
                                // The overlap is split: the current box moves down by separation
                                // (38 to 44) and the earlier boxes move up by it (33 to 27).
                                ActualRects[index].Y = ActualRects[index].Y + separation;
                                for (int j = index - 1; j >= affectedIndex; j--)
                                {
                                    ActualRects[j].Y -= separation;
                                    // Spans only grow upward, to follow a box that moved above
                                    // their start.
                                    arrayRects[j].Y = arrayRects[j].Y <= ActualRects[j].Y ? arrayRects[j].Y : ActualRects[j].Y;
                                }
                                arrayRects[index].Y = ActualRects[index - 1].Bottom;
                            }
                        }
                        // The span ends at the box's bottom.
                        arrayRects[index].Height = ActualRects[index].Bottom - arrayRects[index].Y;
                    }
                    firstPass = true;
                    // Bottom-up pass: trailing boxes past the bottom limit move up to end at it.
                    // The limit then becomes each box's top, so the box above moves to end there,
                    // and adjusting stops at the first box that already fits.
                    for (int index = markerListSize - 1; index >= 0; index--)
                    {
                        if (firstPass)
                        {
                            if (ActualRects[index].Bottom > elasticEnd)
                            {
                                ActualRects[index].Y = elasticEnd - ActualRects[index].Height;
                            }
                            else
                            {
                                firstPass = false;
                            }
                        }

                        elasticEnd = ActualRects[index].Y;
                    }

                }
            }

            // The same array is also stored in ActualRects.
            return ActualRects;
        }

        /// <summary>
        /// Gets and sets the font of the marker labels.
        /// </summary>
        public Font LabelTextFont
        {
            get
            {
                return _labelTextFont;
            }
            set
            {
                _labelTextFont = value;
            }
        }


        public MarkerItem AvgMarker
        {
            set { _avgMarker = value; }
            get { return _avgMarker; }
        }

        /// <summary>
        /// Gets and sets the marker's rectangle width.
        /// </summary>
        protected Rectangle MarkerRectangle
        {
            get
            {
                return _markerRectangle;
            }
            set
            {
                _markerRectangle = value;
            }
        }
        /// <summary>
        /// The main Paint Method for the control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {

            // The background is painted explicitly before the three drawing passes.
            OnPaintBackground(e);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            if (CenterThermometerHorizontally)
            {
                // Centres the scale, bar and a second scale-width span. For example, Width 60,
                // ScaleAreaWidth 8 and CenterBarWidth 4 give 0.5 * (60 - 16 - 4) = 20.
                this.m_leftMargin = (int)(0.5 * (Width - (2 * ScaleAreaWidth) - CenterBarWidth));
            }
            else
            {
                this.m_leftMargin = 0;
            }

            // The margin must be set before the painters run, because each one derives its
            // drawable height from workingAreaMargin. It is the larger of EndCapHeight and half
            // the scale font's text height, so end caps and labels centred on the outer ticks fit.
            // For example, a text height of 18.4 gives round(9.2) = 9.
            SizeF sizeF = e.Graphics.MeasureString("ABC123", ScaleFont);

            if (EndCapHeight > (sizeF.Height / 2))
            {
                workingAreaMargin = EndCapHeight;
            }
            else
            {
                workingAreaMargin = Convert.ToInt32(Math.Round((double)(sizeF.Height / 2), MidpointRounding.AwayFromZero));
            }

            // In this order the bar draws over the scale's edge and the arrow and tags draw over
            // the bar.
            PaintScaleArea(e.Graphics);

            PaintCenterBar(e.Graphics);

            PaintMarkerArea(e.Graphics);

            base.OnPaint(e);
        }
        #endregion

        /// <summary>
        /// Disposes the control, marshalling the call to the owning thread when needed.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Hook into the window messages to force the correct proper
            // disposing of the composite control. 
            if (InvokeRequired)
            {
                // When called off the owning thread, Dispose is re-entered on that thread through
                // Invoke. There InvokeRequired is false, so the base Dispose runs.
                DisposeDelegate dispose = delegate
                {
                    this.Dispose(disposing);
                };

                this.Invoke(dispose);
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Delegate to Dispose call
        /// </summary>
        private delegate void DisposeDelegate();


    }

    /// <summary>
    /// Represents a marker shown on the volume control scale.
    /// </summary>
    public sealed class MarkerItem
    {
        private Color _markerColor = Color.Black;
        private int _value;
        private ArrayList _labelsList;

        /// <summary>
        /// Initializes a new instance of the MarkerItem class.
        /// </summary>
        /// <param name="markerColor">Marker color.</param>
        /// <param name="value">Marker position value.</param>
        /// <param name="labelText">Label text</param>
        public MarkerItem(Color markerColor, int value, string labelText)
        {
            // Starts with exactly one label; callers add more through LabelsList, and each label
            // adds one tag row to the marker.
            _markerColor = markerColor;
            _value = value;
            _labelsList = new ArrayList();
            _labelsList.Add(labelText);
        }

        public Color MarkerColor
        {
            get { return _markerColor; }
            set { _markerColor = value; }
        }


        /// <summary>
        /// Placed against the control's Minimum and Maximum, and used as the sort key by the
        /// comparers.
        /// </summary>
        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public ArrayList LabelsList
        {
            get { return _labelsList; }
        }
    }

    /// <summary>
    /// Orders MarkerItem objects by ascending Value, with equal values comparing as 0; both
    /// arguments are cast to MarkerItem.
    /// </summary>
    internal class MarkerGrowthComparer : IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            if (((MarkerItem)x).Value == ((MarkerItem)y).Value)
            {
                return 0;
            }
            if (((MarkerItem)x).Value > ((MarkerItem)y).Value)
            {
                return 1;
            }
            return -1;
        }

        #endregion
    }

    /// <summary>
    /// Reverse of MarkerGrowthComparer: higher values sort first.
    /// </summary>
    internal class MarkerFallingComparer : IComparer
    {
        #region IComparer Members

        public int Compare(object x, object y)
        {
            if (((MarkerItem)x).Value == ((MarkerItem)y).Value)
            {
                return 0;
            }
            if (((MarkerItem)x).Value < ((MarkerItem)y).Value)
            {
                return 1;
            }
            return -1;
        }

        #endregion
    }

}

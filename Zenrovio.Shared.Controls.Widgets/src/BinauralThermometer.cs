/*
 * Draws a vertical bar split into two halves, and each half shows its own highlighted range
 * between Minimum and Maximum. The single-range members inherited from Thermometer are hidden. The
 * setters clamp the four range values into the current range, and the Minimum and Maximum setters
 * pull any value left outside a new range back through those same setters. PaintCenterBar turns
 * each side's lower and upper values into fractions of the bar height and paints them over a
 * gradient-filled outline. The ICustomTypeDescriptor members forward to TypeDescriptor and strip
 * the inherited single-range property names from both property lists they return.
 */
namespace Zenrovio.Shared.Controls.Widgets
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Collections;

    /// <summary>
    /// A bar-style graph that can represent a range.
    /// </summary>
    public class BinauralThermometer : Thermometer, ICustomTypeDescriptor
    {
        private Color m_centerBarRightSideHighlightedRangeColor = Color.OrangeRed;
        private Color m_centerBarLeftSideHighlightedRangeColor = Color.OrangeRed;
        /// <summary>
        /// The range starts as 0..100, matching the DefaultValue attributes on Minimum and Maximum,
        /// and all four range values start at 0.
        /// </summary>
        private double m_maximum = 100.0;
        private double m_rightSideUpperValue;
        private double m_rightSideLowerValue;
        private double m_leftSideUpperValue;
        private double m_leftSideLowerValue;
        private double m_minimum;
        /// <summary>
        /// FilterProperties drops descriptors with these names by exact, case-sensitive match, so
        /// GetProperties never returns the three inherited single-range members.
        /// </summary>
        private string[] NamesToRemove = new string[] { "CenterBarHighlightedRangeColor", "UpperValue", "LowerValue" };

        /// <summary>
        /// Initializes a new instance of the BinauralThermometer class.
        /// </summary>
        public BinauralThermometer()
        {
        }

        /// <summary>
        /// Not applicable to the BinauralThermometer.
        /// </summary>
        [Description("Not Applicable to the BinauralThermometer.")]
        [Category("Appearance")]
        public override Color CenterBarHighlightedRangeColor
        {
            // Both accessors throw, so any code that reads or writes this inherited member on this
            // class fails at run time; CenterBarRightSideHighlightedRangeColor and
            // CenterBarLeftSideHighlightedRangeColor take its place.
            get { throw new NotImplementedException("CenterBarHighlightedRangeColor is not implemented on the BinauralThermometer class"); }
            set { throw new NotImplementedException("CenterBarHighlightedRangeColor is not implemented on the BinauralThermometer class"); }
        }

        /// <summary>
        /// The current upper value of the the control between Min and Max.
        /// </summary>
        [Description("The current upper value of the the control between Min and Max.")]
        [Category("Behavior")]
        [DefaultValue(0.0)]
        public override double UpperValue
        {
            // Reading or writing throws; this class keeps two independent ranges in the RightSide*
            // and LeftSide* properties instead.
            get { throw new NotImplementedException("UpperValue is not implemented on the BinauralThermometer class"); }
            set { throw new NotImplementedException("UpperValue is not implemented on the BinauralThermometer class"); }
        }

        /// <summary>
        /// The current lower value of the the control between Min and Max.
        /// </summary>
        [Description("The current lower value of the the control between Min and Max.")]
        [Category("Behavior")]
        [DefaultValue(0.0)]
        public override double LowerValue
        {
            // Throws like UpperValue; callers must use LeftSideLowerValue or RightSideLowerValue.
            get { throw new NotImplementedException("LowerValue is not implemented on the BinauralThermometer class"); }
            set { throw new NotImplementedException("LowerValue is not implemented on the BinauralThermometer class"); }
        }

        /// <summary>
        /// Gets or sets the CenterBarRightSideHighlightedRangeColor property.
        /// The Color of the Fill area behind the bar and text.
        /// </summary>
        [Description("The Color of the Fill area behind the bar and text.")]
        [Category("Appearance")]
        public Color CenterBarRightSideHighlightedRangeColor
        {
            get { return this.m_centerBarRightSideHighlightedRangeColor; }
            set
            {
                // Unlike the value setters there is no equality test, so every assignment
                // repaints.
                this.m_centerBarRightSideHighlightedRangeColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the CenterBarLeftSideHighlightedRangeColor property.
        /// The Color of the Fill area behind the bar and text.
        /// </summary>
        [Description("The Color of the Fill area behind the bar and text.")]
        [Category("Appearance")]
        public Color CenterBarLeftSideHighlightedRangeColor
        {
            get { return this.m_centerBarLeftSideHighlightedRangeColor; }
            set
            {
                this.m_centerBarLeftSideHighlightedRangeColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The current right side upper value of the the control between Min and Max.
        /// </summary>
        [Description("The current right side upper value of the the control between Min and Max.")]
        [Category("Behavior")]
        [DefaultValue(0.0)]
        public double RightSideUpperValue
        {
            get { return m_rightSideUpperValue; }
            set
            {
                // The value is clamped against Maximum first, then against Minimum. With the range
                // 0..100, 150 becomes 100 and -5 becomes 0. If Minimum were above Maximum, the
                // second test wins and the value ends at Minimum.
                if (value > this.Maximum)
                {
                    value = this.Maximum;
                }
                if (value < this.Minimum)
                {
                    value = this.Minimum;
                }

                // The control repaints only on a real change, so assigning the same clamped value
                // again does nothing.
                if (value != this.m_rightSideUpperValue)
                {
                    this.m_rightSideUpperValue = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The current right side lower value of the the control between Min and Max.
        /// </summary>
        [Description("The current right side lower value of the the control between Min and Max.")]
        [Category("Behavior")]
        [DefaultValue(0.0)]
        public double RightSideLowerValue
        {
            get { return m_rightSideLowerValue; }
            set
            {
                // Clamped like RightSideUpperValue. Lower and upper are set independently, and
                // PaintCenterBar draws no highlight when the lower value is above the upper one.
                if (value > this.Maximum)
                {
                    value = this.Maximum;
                }
                if (value < this.Minimum)
                {
                    value = this.Minimum;
                }

                if (value != this.m_rightSideLowerValue)
                {
                    this.m_rightSideLowerValue = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The current left side upper value of the the control between Min and Max.
        /// </summary>
        [Description("The current left side upper value of the the control between Min and Max.")]
        [Category("Behavior")]
        [DefaultValue(0.0)]
        public double LeftSideUpperValue
        {
            get { return m_leftSideUpperValue; }
            set
            {
                // Same clamping and change test as the right side, applied to the left side's
                // upper bound.
                if (value > this.Maximum)
                {
                    value = this.Maximum;
                }
                if (value < this.Minimum)
                {
                    value = this.Minimum;
                }

                if (value != this.m_leftSideUpperValue)
                {
                    this.m_leftSideUpperValue = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The current left side lower value of the the control between Min and Max.
        /// </summary>
        [Description("The current left side lower value of the the control between Min and Max.")]
        [Category("Behavior")]
        [DefaultValue(0.0)]
        public double LeftSideLowerValue
        {
            get { return m_leftSideLowerValue; }
            set
            {
                // Same clamping and change test as the right side, applied to the left side's
                // lower bound.
                if (value > this.Maximum)
                {
                    value = this.Maximum;
                }
                if (value < this.Minimum)
                {
                    value = this.Minimum;
                }

                if (value != this.m_leftSideLowerValue)
                {
                    this.m_leftSideLowerValue = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The minimum value the control can represent.
        /// </summary>
        [Description("The minimum value the control can represent.")]
        [Category("Behavior")]
        [DefaultValue(0.0)]
        public override double Minimum
        {
            get
            {
                return this.m_minimum;
            }
            set
            {
                // After the new minimum is stored, each range value now below it is raised through
                // its own setter, which clamps again and repaints. For example, with values 10 and
                // 40, raising Minimum to 20 moves 10 to 20 and leaves 40. The final Invalidate
                // still repaints when no value moved, because the scale changed.
                if (value != this.m_minimum)
                {
                    //set new minimum and update the values accordingly
                    this.m_minimum = value;
                    if (this.RightSideLowerValue < this.m_minimum)
                    {
                        this.RightSideLowerValue = this.m_minimum;
                    }
                    if (this.LeftSideLowerValue < this.m_minimum)
                    {
                        this.LeftSideLowerValue = this.m_minimum;
                    }
                    if (this.RightSideUpperValue < this.m_minimum)
                    {
                        this.RightSideUpperValue = this.m_minimum;
                    }
                    if (this.LeftSideUpperValue < this.m_minimum)
                    {
                        this.LeftSideUpperValue = this.m_minimum;
                    }
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The maximum value the control can represent.
        /// </summary>
        [Description("The maximum value the control can represent.")]
        [Category("Behavior")]
        [DefaultValue(100.0)]
        public override double Maximum
        {
            get
            {
                return this.m_maximum;
            }
            set
            {
                // Mirror of Minimum: each value above the new maximum is lowered through its
                // setter. For example, with values 30 and 90, lowering Maximum to 60 moves 90 to
                // 60 and leaves 30. The control repaints in any case, because the scale changed.
                if (value != this.m_maximum)
                {
                    //set the new maximum and update the values accordingly
                    this.m_maximum = value;
                    if (this.RightSideLowerValue > this.m_maximum)
                    {
                        this.RightSideLowerValue = this.m_maximum;
                    }
                    if (this.LeftSideLowerValue > this.m_maximum)
                    {
                        this.LeftSideLowerValue = this.m_maximum;
                    }
                    if (this.RightSideUpperValue > this.m_maximum)
                    {
                        this.RightSideUpperValue = this.m_maximum;
                    }
                    if (this.LeftSideUpperValue > this.m_maximum)
                    {
                        this.LeftSideUpperValue = this.m_maximum;
                    }
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Paints the outline and both halves, and the order matters. First the gradient fills the
        /// whole outline. Then each half gets CenterBarBackColor below its lower value and above
        /// its upper value. Last, its highlight colour covers the span between them. The gradient
        /// stays visible in the border and CenterBarMargin strips beside the inner halves.
        /// </summary>
        protected override void PaintCenterBar(Graphics graphics)
        {
            //draw background
            using (Brush backgroundbrush = new SolidBrush(this.CenterBarBackColor))
            {
                graphics.SmoothingMode = SmoothingMode.None;
                // Every fill height is a fraction of this value; for example, 200 pixels with the
                // range 0..100 gives 2 pixels per unit.
                int availableHeight = this.Height - (workingAreaMargin * 2) - this.LegendAreaHeight - (borderWidth * 2);
                float floatAvailableHeight = availableHeight;
                int barTop = borderWidth + workingAreaMargin;
                int barStart = this.m_leftMargin + this.ScaleAreaWidth;
                // The inner fill area starts after the border and the CenterBarMargin gap, and the
                // fills never touch the outline.
                int rightDividerXPosition = barStart + borderWidth + CenterBarMargin;
                int innerLineWidth = this.CenterBarWidth - (2 * borderWidth) - (2 * CenterBarMargin);
                // Integer division gives any odd pixel to the second part: an inner width of 11
                // gives 5 pixels for the right-side values and 6 for the left-side values.
                int innerLineRightWidth = innerLineWidth / 2;
                int innerLineLeftWidth = innerLineWidth - innerLineRightWidth;

                //draw border
                using (Pen borderPen = new Pen(Color.Black, this.borderWidth))
                {
                    using (GraphicsPath gp = new GraphicsPath())
                    {
                        // One path, traced top edge or cap, right edge, bottom edge or cap, left
                        // edge, serves for both the border stroke and the gradient fill.
                        graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        int xPos1 = barStart;
                        int xPos2 = barStart + this.CenterBarWidth - this.borderWidth;
                        if (this.EndCapHeight == 0)
                        {
                            gp.AddLine(xPos1, this.workingAreaMargin, xPos2, this.workingAreaMargin);
                        }
                        else
                        {
                            // With a cap, the top edge is the upper half of an ellipse (start
                            // 180°, sweep 180°) centred on workingAreaMargin, so it bulges
                            // EndCapHeight pixels above that line.
                            gp.AddArc(barStart, this.workingAreaMargin - this.EndCapHeight, this.CenterBarWidth - this.borderWidth, this.EndCapHeight * 2, 180f, 180f);
                        }

                        gp.AddLine(xPos2, this.workingAreaMargin, xPos2, this.workingAreaMargin + availableHeight);
                        if (this.EndCapHeight == 0)
                        {
                            gp.AddLine(xPos2, this.workingAreaMargin + availableHeight, xPos1, this.workingAreaMargin + availableHeight);
                        }
                        else
                        {
                            // The bottom cap is the lower half (start 0°, sweep 180°) of an
                            // ellipse centred on the bottom edge, so it bulges below it.
                            gp.AddArc(barStart, this.workingAreaMargin + availableHeight - this.EndCapHeight, this.CenterBarWidth - this.borderWidth, this.EndCapHeight * 2, 0f, 180f);
                        }

                        gp.AddLine(xPos1, this.workingAreaMargin + availableHeight, xPos1, this.workingAreaMargin);

                        graphics.DrawPath(borderPen, gp);

                        // Both gradient points have y 0, so the colour blends only horizontally,
                        // from CenterBarMarginLeftColor at the left edge to
                        // CenterBarMarginRightColor at the right.
                        using (Brush centerLayoutBrush = new LinearGradientBrush(new Point(xPos1, 0), new Point(xPos2, 0), this.CenterBarMarginLeftColor, this.CenterBarMarginRightColor))
                        {
                            // The fill comes after the stroke, so it paints over the inner half of
                            // the border line.
                            graphics.FillPath(centerLayoutBrush, gp);
                        }
                    }
                }

                //draw right side bar

                //lower value
                float height = (float)(this.RightSideLowerValue - this.Minimum) / (float)(this.Maximum - this.Minimum);
                //set the height of the level and the drawing start to the bottom of chart
                if (height > 0)
                {
                    // Worked example: range 0..100, a 200-pixel height, RightSideLowerValue 20 and
                    // RightSideUpperValue 70. The lower ratio is 0.2, so this band is 40 pixels of
                    // background, rounded half away from zero. The band is skipped when the lower
                    // value equals Minimum, because the ratio is then 0.
                    int barHeight = (int)Math.Round(floatAvailableHeight * height, MidpointRounding.AwayFromZero);
                    int levelStart;
                    // With the minimum at the top, the band starts at barTop. Otherwise it sits at
                    // the foot of the bar, at barTop + round(200 × 0.8) = barTop + 160 in the
                    // example.
                    if (this.DisplayMinimumAtTop)
                    {
                        levelStart = barTop;
                    }
                    else
                    {
                        levelStart = barTop + (int)Math.Round(floatAvailableHeight * (1 - height), MidpointRounding.AwayFromZero);
                    }

                    graphics.FillRectangle(backgroundbrush, rightDividerXPosition, levelStart, innerLineRightWidth, barHeight);
                }

                // height is reused next for the upper ratio, but the highlight position needs both
                // ratios, so the lower one is kept here.
                float lowerHeight = height;

                //upper value
                height = (float)(this.Maximum - this.RightSideUpperValue) / (float)(this.Maximum - this.Minimum);
                //set the height of the level but keep the drawing start to top
                if (height > 0)
                {
                    // The upper band runs from Maximum down to the upper value: (100 - 70) / 100 =
                    // 0.3, so 60 pixels. It starts at barTop when the minimum is at the bottom, or
                    // at barTop + 140 when the minimum is at the top.
                    int barHeight = (int)Math.Round(floatAvailableHeight * height, MidpointRounding.AwayFromZero);
                    int levelStart;
                    if (this.DisplayMinimumAtTop)
                    {
                        levelStart = barTop + (int)Math.Round(floatAvailableHeight * (1 - height), MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        levelStart = barTop;
                    }

                    graphics.FillRectangle(backgroundbrush, rightDividerXPosition, levelStart, innerLineRightWidth, barHeight);
                }

                //middle highlight area
                float highlightheight = (float)(this.RightSideUpperValue - this.RightSideLowerValue) / (float)(this.Maximum - this.Minimum);
                // The highlight spans upper minus lower: 0.5, so 100 pixels. A lower value above
                // the upper one gives a negative ratio and no highlight. A zero-width range with
                // the values at that point gives 0/0 = NaN, which fails every > 0 test, so nothing
                // but the outline is drawn.
                if (highlightheight > 0)
                {
                    int barHeight = (int)Math.Round(floatAvailableHeight * highlightheight, MidpointRounding.AwayFromZero);
                    int levelStart;
                    if (this.DisplayMinimumAtTop)
                    {
                        // With the minimum at the top, the lower band fills 0..40, so the
                        // highlight starts at round(200 × (1 - 0.5 - 0.3)) = 40 and ends at 140,
                        // where the upper band begins.
                        levelStart = barTop + (int)Math.Round(floatAvailableHeight * (1 - highlightheight - height), MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        // With the minimum at the bottom, the highlight starts at round(200 × (1 -
                        // 0.5 - 0.2)) = 60, just below the upper band, and ends at 160, where the
                        // lower band begins.
                        levelStart = barTop + (int)Math.Round(floatAvailableHeight * (1 - highlightheight - lowerHeight), MidpointRounding.AwayFromZero);
                    }

                    using (Brush highlightBrush = new SolidBrush(this.CenterBarRightSideHighlightedRangeColor))
                    {
                        graphics.FillRectangle(highlightBrush, rightDividerXPosition, levelStart, innerLineRightWidth, barHeight);
                    }
                }

                //draw left side bar

                //lower value
                height = (float)(this.LeftSideLowerValue - this.Minimum) / (float)(this.Maximum - this.Minimum);
                //set the height of the level and the drawing start to the bottom of chart
                if (height > 0)
                {
                    // Same steps as the right side, using the left-side values and the second part
                    // of the inner width, which starts at rightDividerXPosition +
                    // innerLineRightWidth.
                    int barHeight = (int)Math.Round(floatAvailableHeight * height, MidpointRounding.AwayFromZero);
                    int levelStart;
                    if (this.DisplayMinimumAtTop)
                    {
                        levelStart = barTop;
                    }
                    else
                    {
                        levelStart = barTop + (int)Math.Round(floatAvailableHeight * (1 - height), MidpointRounding.AwayFromZero);
                    }

                    graphics.FillRectangle(backgroundbrush, rightDividerXPosition + innerLineRightWidth, levelStart, innerLineLeftWidth, barHeight);
                }

                // As on the right side, the lower ratio is saved before height is overwritten with
                // the upper ratio.
                lowerHeight = height;

                //upper value
                height = (float)(this.Maximum - this.LeftSideUpperValue) / (float)(this.Maximum - this.Minimum);
                //set the height of the level but keep the drawing start to top
                if (height > 0)
                {
                    int barHeight = (int)Math.Round(floatAvailableHeight * height, MidpointRounding.AwayFromZero);
                    int levelStart;
                    if (this.DisplayMinimumAtTop)
                    {
                        levelStart = barTop + (int)Math.Round(floatAvailableHeight * (1 - height), MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        levelStart = barTop;
                    }

                    graphics.FillRectangle(backgroundbrush, rightDividerXPosition + innerLineRightWidth, levelStart, innerLineLeftWidth, barHeight);
                }

                //middle highlight area
                highlightheight = (float)(this.LeftSideUpperValue - this.LeftSideLowerValue) / (float)(this.Maximum - this.Minimum);
                if (highlightheight > 0)
                {
                    int barHeight = (int)Math.Round(floatAvailableHeight * highlightheight, MidpointRounding.AwayFromZero);
                    int levelStart;
                    if (this.DisplayMinimumAtTop)
                    {
                        levelStart = barTop + (int)Math.Round(floatAvailableHeight * (1 - highlightheight - height), MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        levelStart = barTop + (int)Math.Round(floatAvailableHeight * (1 - highlightheight - lowerHeight), MidpointRounding.AwayFromZero);
                    }

                    // The left half uses its own highlight colour, so the two ranges can be told
                    // apart.
                    using (Brush highlightBrush = new SolidBrush(this.CenterBarLeftSideHighlightedRangeColor))
                    {
                        graphics.FillRectangle(highlightBrush, rightDividerXPosition + innerLineRightWidth, levelStart, innerLineLeftWidth, barHeight);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new collection that keeps, in input order, every descriptor whose Name is not
        /// in NamesToRemove. The input collection is left unchanged.
        /// </summary>
        private PropertyDescriptorCollection FilterProperties(PropertyDescriptorCollection pdc)
        {
            ArrayList props = new ArrayList();
            foreach (string n in NamesToRemove)
            {
                props.Add(n);
            }
            PropertyDescriptorCollection pdcOut = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            foreach (PropertyDescriptor pd in pdc)
            {
                if (!props.Contains(pd.Name))
                {
                    pdcOut.Add(pd);
                }
            }
            return pdcOut;
        }

        /// <summary>
        /// Each ICustomTypeDescriptor member forwards to TypeDescriptor with noCustomTypeDesc set
        /// to true, so TypeDescriptor uses the default reflection-based description. Without that
        /// flag, TypeDescriptor would call back into these same methods and recurse.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Both GetProperties overloads pass the result through FilterProperties; this is how the
        /// three inherited single-range members drop out of designer property lists.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection pdc;
            pdc = TypeDescriptor.GetProperties(this, attributes, true);
            return FilterProperties(pdc);
        }

        public PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection pdc;
            pdc = TypeDescriptor.GetProperties(this, true);
            return FilterProperties(pdc);
        }

        /// <summary>
        /// Property values are read and written on this instance itself.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }
}

/*
 * Paints an expanded two-channel gauge whose channels are called right and left, and turns mouse
 * clicks on the gauge panel into new right or left positions. The constructor hooks the panel's
 * MouseDown handler when the owning expanding control is found. Each paint override first lets the
 * base state paint. It then splits the gauge rectangle into halves, top and bottom when horizontal
 * or left and right when vertical, and layers background fills, position bars, optional blink
 * overlays, the border with its divider and centered performance text, in that order. Clicks are
 * sorted into halves with nearly the same split, then scaled from a pixel coordinate to a position
 * between zero and that channel's maximum.
 */
using System;
using Zenrovio.Shared.Controls.Widgets;
using System.Windows.Forms;
using InspireStringEnums;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;


namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// PaintState subclass for the expanded paint mode. It caches nothing: it fetches the control
    /// from GetExpandingBinauralAdjustmentControl again on each paint and click.
    /// </summary>
    internal class ExpandedPaintState : PaintState
    {
        public ExpandedPaintState(BinauralPaintMode paintMode, Control control)
            : base(paintMode, control)
        {
            ExpandingBinauralAdjustmentControl control1 = GetExpandingBinauralAdjustmentControl();
            if (control1 != null)
            {
                // The handler is hooked only when the control is found, so if the lookup returns
                // null this state never reacts to clicks.
                control1.panelGauge.MouseDown += new MouseEventHandler(panelGauge_MouseDown);
            }
        }

        /// <summary>
        /// Horizontal layout: the right channel takes the top half and the left channel the bottom
        /// half, and each bar grows from the gauge's left edge.
        /// </summary>
        protected override void DoHorizontalExpandedPaint(PaintEventArgs e)
        {
            // Base painting runs first, so everything below is drawn over it.
            base.DoHorizontalExpandedPaint(e);
            ExpandingBinauralAdjustmentControl control = GetExpandingBinauralAdjustmentControl();
            Rectangle gauageRectangle = control.GetGaugeRectangle();

            // These background fills go down before the bars, so a bar covers its fill wherever
            // its position gives it length. For example, a 200x40 gauge at (0,0) gets a 200x20 top
            // fill, and the bottom fill starts at y 20.
            Rectangle rightGaugeFillRectangle = new Rectangle(gauageRectangle.X, gauageRectangle.Y, gauageRectangle.Width, gauageRectangle.Height / 2);
            Rectangle leftGaugeFillRectangle = new Rectangle(gauageRectangle.X, gauageRectangle.Y + gauageRectangle.Height / 2, gauageRectangle.Width, gauageRectangle.Height);

            using (Brush rightGaugeFillBrush = new SolidBrush(control.CurrentRightGaugeFillColor))
            using (Brush leftGaugeFillBrush = new SolidBrush(control.CurrentLeftGaugeFillColor))
            using (Brush leftGaugeBrush = new SolidBrush(control.CurrentLeftGaugeColor))
            using (Brush rightGaugeBrush = new SolidBrush(control.CurrentRightGaugeColor))
            using (Pen borderPen = new Pen(control.GaugeBorderColor))
            using (Brush performanceStringTextBrush = new SolidBrush(control.PerformanceStringTextColor))
            using (System.Drawing.StringFormat format = new System.Drawing.StringFormat())
            {
                e.Graphics.FillRectangle(rightGaugeFillBrush, rightGaugeFillRectangle);
                e.Graphics.FillRectangle(leftGaugeFillBrush, leftGaugeFillRectangle);

                Rectangle borderRectangle = gauageRectangle;
                // GDI+ DrawRectangle strokes one pixel past Width and Height, so shrinking both by
                // one keeps the outline inside the gauge rectangle.
                borderRectangle.Height -= 1;
                borderRectangle.Width -= 1;
                // A dashed border is the focus cue; otherwise the pen stays solid.
                if (IndicateFocus)
                {
                    borderPen.DashStyle = DashStyle.Dash;
                }
                // Color in the left gauge.
                Rectangle leftAdjustmentRectangle = Rectangle.Empty;
                leftAdjustmentRectangle.Height = gauageRectangle.Height / 2 + 1; // + 1 to fill in the area between the two gauges. 
                // Bar length comes from GetGaugeSize, which scales LeftPosition against LeftMax
                // into the available width.
                leftAdjustmentRectangle.Width = GetGaugeSize(control.LeftMax, control.LeftPosition, gauageRectangle.Width);
                leftAdjustmentRectangle.Location = new Point(gauageRectangle.Left, gauageRectangle.Top + gauageRectangle.Height / 2);
                e.Graphics.FillRectangle(leftGaugeBrush, leftAdjustmentRectangle);

                // Full-width box over the bottom half, used only to place the left performance
                // string.
                Rectangle leftGaugeRectangle = Rectangle.Empty;
                leftGaugeRectangle.Height = gauageRectangle.Height / 2 + 1; // + 1 to fill in the area between the two gauges. 
                leftGaugeRectangle.Width = gauageRectangle.Width;
                leftGaugeRectangle.Location = leftAdjustmentRectangle.Location;

                // Next color in the right gauge.
                Rectangle rightAdjustmentRectangle = Rectangle.Empty;
                rightAdjustmentRectangle.Height = gauageRectangle.Height / 2 + 1; // + 1 to fill in the area between the two gauges. 
                // Same scaling for the right channel, using RightPosition against RightMax.
                rightAdjustmentRectangle.Width = GetGaugeSize(control.RightMax, control.RightPosition, gauageRectangle.Width);
                rightAdjustmentRectangle.Location = new Point(gauageRectangle.Left, gauageRectangle.Top);
                e.Graphics.FillRectangle(rightGaugeBrush, rightAdjustmentRectangle);

                // Full-width box over the top half, used only to place the right performance
                // string.
                Rectangle rightGaugeRectangle = Rectangle.Empty;
                rightGaugeRectangle.Height = gauageRectangle.Height / 2 + 1; // + 1 to fill in the area between the two gauges. 
                rightGaugeRectangle.Width = gauageRectangle.Width;
                rightGaugeRectangle.Location = rightAdjustmentRectangle.Location;

                // Blink.
                if (!control.CurrentRightGaugeBlinkColor.IsEmpty)
                {
                    // The blink overlay spans the whole half, not just the bar. It is painted
                    // after the bar, so it hides it; an empty blink color means no overlay.
                    Rectangle blinkRectangle = rightAdjustmentRectangle;
                    blinkRectangle.Width = gauageRectangle.Width;
                    using (Brush rightBlinkBrush = new SolidBrush(control.CurrentRightGaugeBlinkColor))
                    {
                        e.Graphics.FillRectangle(rightBlinkBrush, blinkRectangle);
                    }
                }
                // Blink.
                if (!control.CurrentLeftGaugeBlinkColor.IsEmpty)
                {
                    // Same overlay for the bottom half, keyed on the left blink color.
                    Rectangle blinkRectangle = leftAdjustmentRectangle;
                    blinkRectangle.Width = gauageRectangle.Width;
                    using (Brush rightBlinkBrush = new SolidBrush(control.CurrentLeftGaugeBlinkColor))
                    {
                        e.Graphics.FillRectangle(rightBlinkBrush, blinkRectangle);
                    }
                }

                // Border and divider are drawn after all fills, so no fill can cover them. The
                // divider sits at Top + Height/2, for example y 20 on a 40-high gauge.
                e.Graphics.DrawRectangle(borderPen, borderRectangle);
                e.Graphics.DrawLine(borderPen,
                    new Point(gauageRectangle.Left, gauageRectangle.Top + gauageRectangle.Height / 2),
                    new Point(gauageRectangle.Right, gauageRectangle.Top + gauageRectangle.Height / 2));
                // Centering on both axes puts each string in the middle of its half's box.
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                if (GetExpandingBinauralAdjustmentControl().ShowPerformanceString)
                {
                    // The hint is set on the shared Graphics, so it stays in effect for any later
                    // drawing in the same paint event.
                    e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                    e.Graphics.DrawString(control.RightAdjustmentPerformanceString,
                        control.PerformanceStringFont,
                        performanceStringTextBrush, rightGaugeRectangle, format);
                    e.Graphics.DrawString(control.LeftAdjustmentPerformanceString,
                        control.PerformanceStringFont,
                        performanceStringTextBrush, leftGaugeRectangle, format);
                }
            }
        }

        /// <summary>
        /// Vertical layout: the right channel takes the left half and the left channel the right
        /// half, with bars anchored to the gauge's bottom and growing upward.
        /// </summary>
        protected override void DoVerticalExpandedPaint(PaintEventArgs e)
        {
            base.DoVerticalExpandedPaint(e);
            ExpandingBinauralAdjustmentControl control = GetExpandingBinauralAdjustmentControl();
            Rectangle gauageRectangle = control.GetGaugeRectangle();

            // Example: a 40x200 gauge at (0,0) gets a 20x200 right fill at x 0 and a 20x200 left
            // fill at x 20. With an odd width such as 41, both halves are 20 wide, and the last
            // column gets neither fill.
            Rectangle rightGaugeFillRectangle = new Rectangle(gauageRectangle.X, gauageRectangle.Y, gauageRectangle.Width / 2, gauageRectangle.Height);
            Rectangle leftGaugeFillRectangle = new Rectangle(gauageRectangle.X + gauageRectangle.Width / 2, gauageRectangle.Y, gauageRectangle.Width / 2, gauageRectangle.Height);

            using (Brush rightGaugeFillBrush = new SolidBrush(control.CurrentRightGaugeFillColor))
            using (Brush leftGaugeFillBrush = new SolidBrush(control.CurrentLeftGaugeFillColor))
            using (Brush leftGaugeBrush = new SolidBrush(control.CurrentLeftGaugeColor))
            using (Brush rightGaugeBrush = new SolidBrush(control.CurrentRightGaugeColor))
            using (Pen borderPen = new Pen(control.GaugeBorderColor))
            using (Brush performanceStringTextBrush = new SolidBrush(control.PerformanceStringTextColor))
            using (System.Drawing.StringFormat format = new System.Drawing.StringFormat())
            {
                e.Graphics.FillRectangle(rightGaugeFillBrush, rightGaugeFillRectangle);
                e.Graphics.FillRectangle(leftGaugeFillBrush, leftGaugeFillRectangle);

                Rectangle borderRectangle = gauageRectangle;
                borderRectangle.Width -= 1;
                borderRectangle.Height -= 1;
                if (IndicateFocus)
                {
                    borderPen.DashStyle = DashStyle.Dash;
                }
                // Color in the left gauge.
                Rectangle leftAdjustmentRectangle = Rectangle.Empty;
                leftAdjustmentRectangle.Width = gauageRectangle.Width / 2 + 1; // + 1 to fill in the area between the two gauges.
                leftAdjustmentRectangle.Height = GetGaugeSize(control.LeftMax, control.LeftPosition, gauageRectangle.Height);
                // The top edge is Bottom minus the bar height, so the bar rises from the bottom; a
                // Bottom of 200 and a height of 50 put its top at 150.
                leftAdjustmentRectangle.Location = new Point(gauageRectangle.Left + gauageRectangle.Width / 2, gauageRectangle.Bottom - leftAdjustmentRectangle.Height);
                e.Graphics.FillRectangle(leftGaugeBrush, leftAdjustmentRectangle);

                Rectangle leftGaugeRectangle = Rectangle.Empty;
                leftGaugeRectangle.Width = gauageRectangle.Width / 2 + 1; // + 1 to fill in the area between the two gauges.
                leftGaugeRectangle.Height = gauageRectangle.Height;
                // Full-height text box for the left performance string, starting at half the gauge
                // width.
                leftGaugeRectangle.Location = new Point(gauageRectangle.Width / 2, gauageRectangle.Top);

                // Next color in the right gauge.
                Rectangle rightAdjustmentRectangle = Rectangle.Empty;
                rightAdjustmentRectangle.Width = gauageRectangle.Width / 2 + 1; // + 1 to fill in the area between the two gauges.
                rightAdjustmentRectangle.Height = GetGaugeSize(control.RightMax, control.RightPosition, gauageRectangle.Height);
                // Same bottom anchoring for the right bar in the left column.
                rightAdjustmentRectangle.Location = new Point(gauageRectangle.Left, gauageRectangle.Bottom - rightAdjustmentRectangle.Height);

                e.Graphics.FillRectangle(rightGaugeBrush, rightAdjustmentRectangle);

                Rectangle rightGaugeRectangle = Rectangle.Empty;
                rightGaugeRectangle.Width = gauageRectangle.Width / 2 + 1; // + 1 to fill in the area between the two gauges.
                rightGaugeRectangle.Height = gauageRectangle.Height;
                // Full-height text box over the left column, used only for the right performance
                // string.
                rightGaugeRectangle.Location = new Point(gauageRectangle.Left, gauageRectangle.Top);

                // Blink.
                if (!control.CurrentRightGaugeBlinkColor.IsEmpty)
                {
                    // The overlay covers the full column from y 0 whatever the bar's height, and
                    // is painted over the bar.
                    Rectangle blinkRectangle = Rectangle.Empty;
                    blinkRectangle.Width = gauageRectangle.Width / 2 + 1;
                    blinkRectangle.Height = gauageRectangle.Height;
                    blinkRectangle.Location = new Point(gauageRectangle.Left, 0);
                    using (Brush rightBlinkBrush = new SolidBrush(control.CurrentRightGaugeBlinkColor))
                    {
                        e.Graphics.FillRectangle(rightBlinkBrush, blinkRectangle);
                    }
                }
                // Blink.
                if (!control.CurrentLeftGaugeBlinkColor.IsEmpty)
                {
                    Rectangle blinkRectangle = Rectangle.Empty;
                    blinkRectangle.Width = gauageRectangle.Width / 2 + 1;
                    blinkRectangle.Height = gauageRectangle.Height;
                    // Left-channel overlay in the right column, starting at the midpoint.
                    blinkRectangle.Location = new Point(gauageRectangle.Left + gauageRectangle.Width / 2, 0);
                    using (Brush rightBlinkBrush = new SolidBrush(control.CurrentLeftGaugeBlinkColor))
                    {
                        e.Graphics.FillRectangle(rightBlinkBrush, blinkRectangle);
                    }
                }

                e.Graphics.DrawRectangle(borderPen, borderRectangle);
                // Vertical divider at Left + Width/2, drawn after all fills.
                e.Graphics.DrawLine(borderPen,
                    new Point(gauageRectangle.Left + gauageRectangle.Width / 2, gauageRectangle.Top),
                    new Point(gauageRectangle.Left + gauageRectangle.Width / 2, gauageRectangle.Bottom));
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                if (GetExpandingBinauralAdjustmentControl().ShowPerformanceString)
                {
                    e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                    e.Graphics.DrawString(control.RightAdjustmentPerformanceString,
                        control.PerformanceStringFont,
                        performanceStringTextBrush, rightGaugeRectangle, format);
                    e.Graphics.DrawString(control.LeftAdjustmentPerformanceString,
                        control.PerformanceStringFont,
                        performanceStringTextBrush, leftGaugeRectangle, format);
                }
            }
        }

        /// <summary>
        /// Picks the channel from which half of the panel was hit, then converts the coordinate
        /// along the gauge into a position. Coordinates are relative to the panel, and the panel's
        /// own size, not the gauge rectangle, sets the scale.
        /// </summary>
        private void panelGauge_MouseDown(object sender, MouseEventArgs e)
        {
            Panel panelGauge = sender as Panel;

            int gaugeSize = 0;
            int cursorLocation = 0;
            bool rightClick = false;

            // Orientation comes from the base state. For a value outside these two cases,
            // gaugeSize and cursorLocation stay 0, and the click goes to the left channel.
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    gaugeSize = panelGauge.Width;
                    cursorLocation = e.X;
                    // The +1 counts the middle row as the top, right half. For a 40-high panel,
                    // e.Y from 0 to 20 selects right, and 21 or more selects left.
                    if (e.Y < panelGauge.Height / 2 + 1)
                    {
                        rightClick = true;
                    }
                    break;

                case Orientation.Vertical:
                    gaugeSize = panelGauge.Height;
                    cursorLocation = e.Y;
                    // Same split across the width: for a 40-wide panel, e.X from 0 to 20 picks the
                    // right channel, in the left column.
                    if (e.X < panelGauge.Width / 2 + 1)
                    {
                        rightClick = true;
                    }
                    break;
            }

            if (rightClick)
            {
                // The control is looked up again here; if the lookup returns null, the click is
                // ignored.
                ExpandingBinauralAdjustmentControl control = GetExpandingBinauralAdjustmentControl();
                if (control != null)
                {
                    control.SetRightPosition(GetAdjustmentPositionByClickCoordinate(control.RightMax, gaugeSize, cursorLocation));
                }
            }
            else
            {
                ExpandingBinauralAdjustmentControl control = GetExpandingBinauralAdjustmentControl();
                if (control != null)
                {
                    // Left-channel clicks scale against LeftMax instead of RightMax.
                    control.SetLeftPosition(GetAdjustmentPositionByClickCoordinate(control.LeftMax, gaugeSize, cursorLocation));
                }
            }
        }

        /// <summary>
        /// Maps a pixel offset to a position from 0 to the maximum. Vertical runs from 0 at the top
        /// to the maximum at the bottom. Horizontal is reversed: the left edge gives the maximum
        /// and the right edge gives 0. Offsets of 0 or less, and offsets at or past size - 1, snap
        /// to the ends.
        /// </summary>
        private int GetAdjustmentPositionByClickCoordinate(int adjustmentPositionMax, int panelGaugeWidthOrHeight, int cursorLocation)
        {

            if (Orientation == Orientation.Vertical)
            {
                if (cursorLocation <= 0)
                {
                    return 0;
                }
            // - 1 to account for the border.  
                else if (cursorLocation >= panelGaugeWidthOrHeight - 1)
                {
                    return adjustmentPositionMax;
                }
                else
                {
                    // Convert.ToInt32 on a double rounds to nearest, with ties going to the even
                    // number. With max 10 and height 100, y 25 gives 2.5, which becomes 2, and y
                    // 35 gives 3.5, which becomes 4.
                    return Convert.ToInt32(((Double)cursorLocation / (Double)panelGaugeWidthOrHeight) * adjustmentPositionMax);
                }
            }
            else
            {
                if (cursorLocation <= 0)
                {
                    return adjustmentPositionMax;
                }
                // - 1 to account for the border.  
                else if (cursorLocation >= panelGaugeWidthOrHeight - 1)
                {
                    return 0;
                }
                else
                {
                    // Reversed scale: with max 10 and width 200, x 50 gives 10 - round(2.5) = 8,
                    // and x 150 gives 10 - round(7.5) = 2.
                    return (adjustmentPositionMax - Convert.ToInt32((((Double)cursorLocation / (Double)panelGaugeWidthOrHeight) * adjustmentPositionMax)));
                }
            }
        }
    }
}

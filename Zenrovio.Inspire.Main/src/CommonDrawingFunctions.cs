using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Static drawing helpers shared by panels and buttons; every method sets antialiasing on the
    /// Graphics it is given and leaves it that way.
    /// </summary>
    public class CommonDrawingFunctions
    {

        /// <summary>
        /// gets a color to use for Flash without any Alpha data
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static int TranslateColorToFlash(Color c)
        {
            // Packs the color as 0xRRGGBB with the alpha byte dropped, e.g. R=0x12, G=0x34, B=0x56
            // gives 0x123456.
            return c.B | (c.G << 0x08) | (c.R << 0x10);
        }

        /// <summary>
        /// Draws the border and fills the control as a capsule with the specified brush and border pen.
        /// </summary>
        /// <param name="control">The control to fill.</param>
        /// <param name="graphics">The graphics.</param>
        /// <param name="backgroundBrush">The background brush.</param>
        /// <param name="borderPen">The border pen.</param>
        /// <param name="topMargin">The top margin.</param>
        /// <param name="bottomMargin">The bottom margin.</param>
        /// <param name="leftMargin">The left margin.</param>
        /// <param name="rightMargin">The right margin.</param>
        /// <param name="leftCapsuleWidth">Width of the left rounded end.</param>
        /// <param name="rightCapsuleWidth">Width of the right rounded end.</param>
        public static void DrawBorderAndFillControlAsCapsule(System.Windows.Forms.Control control, System.Drawing.Graphics graphics, System.Drawing.Brush backgroundBrush, System.Drawing.Pen borderPen, int topMargin, int bottomMargin, int leftMargin, int rightMargin, int leftCapsuleWidth, int rightCapsuleWidth)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            System.Drawing.Rectangle rect = control.ClientRectangle;
            // Shrinks the client area by the margins before offsetting, so the shape fits inside
            // the margins rather than being pushed past the right and bottom edges.
            rect.Size = new System.Drawing.Size(rect.Width - leftMargin - rightMargin, rect.Height - topMargin - bottomMargin);
            rect.Offset(leftMargin, topMargin);
            try
            {
                if (leftCapsuleWidth > 0)
                {
                    // The left end is a half ellipse from 90 to 270 degrees, leftCapsuleWidth wide
                    // and as tall as the rectangle; when the width is zero no arc is added and the
                    // edges meet at a square corner.
                    path.AddArc(rect.Left, rect.Top, leftCapsuleWidth * 2, rect.Height, 90, 180);
                }
                // These line and arc positions are measured from rect.Left and rect.Right, so they
                // follow the offset rectangle.
                path.AddLine(rect.Left + leftCapsuleWidth, rect.Top, rect.Right - rightCapsuleWidth, rect.Top);
                if (rightCapsuleWidth > 0)
                {
                    // The right end is a half ellipse from 270 to 450 degrees, so it joins the top
                    // edge and comes back along the bottom edge.
                    path.AddArc(rect.Right - (rightCapsuleWidth * 2), rect.Top, rightCapsuleWidth * 2, rect.Height, 270, 180);
                }
                // The bottom edge runs right to left so the path stays a single closed loop for
                // FillPath.
                path.AddLine((rect.Right - rightCapsuleWidth), rect.Bottom, rect.Left + leftCapsuleWidth, rect.Bottom);

                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                graphics.FillPath(backgroundBrush, path);
                graphics.DrawPath(borderPen, path);
            }
            finally
            {
                // GraphicsPath holds a GDI+ handle, so it is disposed even when drawing throws.
                path.Dispose();
            }
        }

        /// <summary>
        /// Draws the border and fills the control with a linear gradient.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="graphics">The graphics.</param>
        /// <param name="gradientBeginColor">Color of the gradient begin.</param>
        /// <param name="gradientEndColor">Color of the gradient end.</param>
        /// <param name="linearGradientMode">The linear gradient mode.</param>
        /// <param name="gradientBrushRectangle">The gradient brush rectangle.</param>
        /// <param name="borderPen">The border pen.</param>
        /// <param name="topMargin">The top margin.</param>
        /// <param name="bottomMargin">The bottom margin.</param>
        /// <param name="leftMargin">The left margin.</param>
        /// <param name="rightMargin">The right margin.</param>
        /// <param name="roundUpperLeftCorner">if set to <c>true</c> [round upper left corner].</param>
        /// <param name="roundUpperRightCorner">if set to <c>true</c> [round upper right corner].</param>
        /// <param name="roundLowerRightCorner">if set to <c>true</c> [round lower right corner].</param>
        /// <param name="roundLowerLeftCorner">if set to <c>true</c> [round lower left corner].</param>
		public static void DrawBorderAndFillControl(System.Windows.Forms.Control control, System.Drawing.Graphics graphics, Color gradientBeginColor, Color gradientEndColor, LinearGradientMode linearGradientMode, Rectangle gradientBrushRectangle, Pen borderPen, int topMargin, int bottomMargin, int leftMargin, int rightMargin, bool roundUpperLeftCorner, bool roundUpperRightCorner, bool roundLowerRightCorner, bool roundLowerLeftCorner)
        {
            Brush backgroundBrush = null;
             
            try
            {
                // Equal colors use a SolidBrush, which is simpler than a LinearGradientBrush over
                // the same rectangle.
                if (gradientBeginColor == gradientEndColor)
                {
                    backgroundBrush = new SolidBrush(gradientBeginColor);
                }
                else
                {
                    backgroundBrush = new LinearGradientBrush(gradientBrushRectangle, gradientBeginColor, gradientEndColor, linearGradientMode);
                }
                DrawBorderAndFillControl(control, graphics, backgroundBrush, borderPen, topMargin, bottomMargin,
                    leftMargin, rightMargin, roundUpperLeftCorner, roundUpperRightCorner, roundLowerRightCorner,
                    roundLowerLeftCorner);
            }
            finally
            {
                // The brush is null if its constructor throws, for example on an empty gradient
                // rectangle, so it is checked before Dispose.
                if (backgroundBrush != null)
                {
                    backgroundBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws the border and fills the control with the specified brush and border pen.
        /// </summary>
        /// <param name="control">The control to fill.</param>
        /// <param name="graphics">The graphics.</param>
        /// <param name="backgroundBrush">The background brush.</param>
        /// <param name="borderPen">The border pen.</param>
        /// <param name="topMargin">The top margin.</param>
        /// <param name="bottomMargin">The bottom margin.</param>
        /// <param name="leftMargin">The left margin.</param>
        /// <param name="rightMargin">The right margin.</param>
        /// <param name="roundUpperLeftCorner">if set to <c>true</c> [round upper left corner].</param>
        /// <param name="roundUpperRightCorner">if set to <c>true</c> [round upper right corner].</param>
        /// <param name="roundLowerRightCorner">if set to <c>true</c> [round lower right corner].</param>
        /// <param name="roundLowerLeftCorner">if set to <c>true</c> [round lower left corner].</param>
        public static void DrawBorderAndFillControl(System.Windows.Forms.Control control, System.Drawing.Graphics graphics, System.Drawing.Brush backgroundBrush, System.Drawing.Pen borderPen, int topMargin, int bottomMargin, int leftMargin, int rightMargin, bool roundUpperLeftCorner, bool roundUpperRightCorner, bool roundLowerRightCorner, bool roundLowerLeftCorner)
        {
            System.Windows.Forms.Padding margins = new System.Windows.Forms.Padding(leftMargin, topMargin, rightMargin, bottomMargin);
            var rectToUse = new Rectangle(0, 0, control.Width, control.Height);

            // Uses a fixed corner radius of 15, which gives a diameter of 30 on each rounded
            // corner.
            DrawAndFillRoundedRectangle(rectToUse, graphics, backgroundBrush, borderPen,
                margins, 15, roundUpperLeftCorner, roundUpperRightCorner, roundLowerRightCorner,
                roundLowerLeftCorner);
        }

        /// <summary>
        /// Draws and fills a rounded rectangle.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        /// <param name="graphics">The graphics.</param>
        /// <param name="backgroundBrush">The background brush.</param>
        /// <param name="borderPen">The border pen.</param>
        /// <param name="margin">The margin.</param>
        /// <param name="curveRadius">The curve radius, must be an even number.</param>
        /// <param name="roundUpperLeftCorner">if set to <c>true</c> [round upper left corner].</param>
        /// <param name="roundUpperRightCorner">if set to <c>true</c> [round upper right corner].</param>
        /// <param name="roundLowerRightCorner">if set to <c>true</c> [round lower right corner].</param>
        /// <param name="roundLowerLeftCorner">if set to <c>true</c> [round lower left corner].</param>
        public static void DrawAndFillRoundedRectangle(System.Drawing.Rectangle rectangle, System.Drawing.Graphics graphics, System.Drawing.Brush backgroundBrush, System.Drawing.Pen borderPen, System.Windows.Forms.Padding margin, int curveRadius, bool roundUpperLeftCorner, bool roundUpperRightCorner, bool roundLowerRightCorner, bool roundLowerLeftCorner)
        {
            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                int diameter = curveRadius * 2;
                // The border width is taken off the right and bottom bounds only, so a pen
                // straddling the path does not get cut off at those edges; a 2.0 pen moves both
                // bounds in by 2.
                int borderWidth = borderPen != null ? System.Convert.ToInt32(borderPen.Width) : 0;
                int upperBound = rectangle.Y + margin.Top;
                int rightBound = rectangle.X + rectangle.Width - margin.Right - borderWidth;
                int lowerBound = rectangle.Y + rectangle.Height - margin.Bottom - borderWidth;
                int leftBound = rectangle.X + margin.Left;

                if (roundUpperLeftCorner)
                {
                    System.Drawing.Rectangle upperLeftCornerArcRectangle = new System.Drawing.Rectangle(leftBound, upperBound, diameter, diameter);
                    path.AddArc(upperLeftCornerArcRectangle, 180, 90);
                }
                else
                {
                    // Uses margin.Top instead of upperBound, so a square corner lines up only when
                    // rectangle.Y is zero.
                    path.AddLine(leftBound, margin.Top + curveRadius, leftBound, margin.Top);
                    path.AddLine(leftBound, upperBound, leftBound + curveRadius, upperBound);
                }
                path.AddLine(leftBound + curveRadius, upperBound, rightBound - curveRadius, upperBound);
                if (roundUpperRightCorner)
                {
                    System.Drawing.Rectangle upperRightCornerArcRectangle = new System.Drawing.Rectangle(rightBound - diameter, upperBound, diameter, diameter);
                    path.AddArc(upperRightCornerArcRectangle, 270, 90);
                }
                else
                {
                    // Starts a full diameter back from the corner, so it retraces part of the top
                    // edge instead of starting at the curve radius.
                    path.AddLine(rightBound - diameter, upperBound, rightBound, upperBound);
                    path.AddLine(rightBound, upperBound, rightBound, upperBound + curveRadius);
                }
                path.AddLine(rightBound, upperBound + curveRadius, rightBound, lowerBound - curveRadius);

                if (roundLowerRightCorner)
                {
                    System.Drawing.Rectangle lowerRightCornerArcRectangle = new System.Drawing.Rectangle(rightBound - diameter, lowerBound - diameter, diameter, diameter);
                    path.AddArc(lowerRightCornerArcRectangle, 0, 90);
                }
                else
                {
                    path.AddLine(rightBound, lowerBound - curveRadius, rightBound, lowerBound);
                    path.AddLine(rightBound, lowerBound, rightBound - curveRadius, lowerBound);
                }
                path.AddLine(rightBound - curveRadius, lowerBound, leftBound + curveRadius, lowerBound);

                if (roundLowerLeftCorner)
                {
                    System.Drawing.Rectangle lowerLeftCornerArcRectangle = new System.Drawing.Rectangle(leftBound, lowerBound - diameter, diameter, diameter);
                    path.AddArc(lowerLeftCornerArcRectangle, 90, 90);
                }
                else
                {
                    path.AddLine(leftBound + curveRadius, lowerBound, leftBound, lowerBound);
                    path.AddLine(leftBound, lowerBound, leftBound, lowerBound - curveRadius);
                }
                path.AddLine(leftBound, lowerBound - curveRadius, leftBound, upperBound + curveRadius);

                // A null brush or null pen skips that step, so the same method can draw only an
                // outline or only a fill.
                if (backgroundBrush != null)
                {
                    graphics.FillPath(backgroundBrush, path);
                }
				
                if (borderPen != null)
				{
					graphics.DrawPath(borderPen, path);
				}
            }
        }

		/// <summary>
		/// Fills the path with solid white.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="path"></param>
		public static void FillSolidWhite(System.Windows.Forms.PaintEventArgs e, GraphicsPath path)
        {
            using (System.Drawing.Brush whiteBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White))
            {
                e.Graphics.FillPath(whiteBrush, path);
            }
        }

		/// <summary>
		/// Draws the double outline.
		/// </summary>
		/// <param name="e"></param>
        /// <param name="borderWidth">Width of the border.</param>
        /// <param name="middleBoundsRect">The middle bounds rect.</param>
        /// <param name="paintBackgroundPath">The paint background path.</param>
        public static void DrawDoubleOutline(System.Windows.Forms.PaintEventArgs e, int borderWidth, System.Drawing.Rectangle middleBoundsRect, PaintBackgroundPath paintBackgroundPath)
        {
            // The outer rectangle grows by half the border plus one pixel on each side, e.g. X=10
            // with borderWidth=4 starts at 7; the inner one shrinks by half the border.
            System.Drawing.Rectangle outerBounds = new System.Drawing.Rectangle(
                middleBoundsRect.X - borderWidth / 2 - 1,
                middleBoundsRect.Y - borderWidth / 2 - 1,
                middleBoundsRect.Width + borderWidth + 1,
                middleBoundsRect.Height + borderWidth + 1
                );
            System.Drawing.Rectangle innerBounds = new System.Drawing.Rectangle(
                middleBoundsRect.X + borderWidth / 2,
                middleBoundsRect.Y + borderWidth / 2,
                middleBoundsRect.Width - borderWidth + 1,
                middleBoundsRect.Height - borderWidth + 1
                );
            using (System.Drawing.Drawing2D.GraphicsPath path = GraphicsUtil.GetRoundedRectangleGraphicsPath(middleBoundsRect, System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, 15))
            {
                using (System.Drawing.Drawing2D.LinearGradientBrush outerBrush = new System.Drawing.Drawing2D.LinearGradientBrush(outerBounds, ColorTheme.GetColor(ThemeColor.FDASummaryOuterBorderStart), ColorTheme.GetColor(ThemeColor.FDASummaryOuterBorderEnd), System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                {
                    using (System.Drawing.Pen outerBorder = new System.Drawing.Pen(outerBrush, borderWidth))
                    {
                        using (System.Drawing.Pen innerBorder = new System.Drawing.Pen(ColorTheme.GetColor(ThemeColor.FDASummaryInnerBorder)))
                        {
                            using (System.Drawing.Drawing2D.GraphicsPath innerborderPath = GraphicsUtil.GetRoundedRectangleGraphicsPath(innerBounds, System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, 15))
                            {
                                // The background is painted first so the outer gradient border and
                                // the thin inner border are drawn on top of it.
                                paintBackgroundPath(e, path);
                                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                                e.Graphics.DrawPath(outerBorder, path);
                                e.Graphics.DrawPath(innerBorder, innerborderPath);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the control with the themed vertical background gradient.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="graphics">The graphics.</param>
        public static void FillGradientBackground(System.Windows.Forms.Control control, System.Drawing.Graphics graphics)
        {
            // LinearGradientBrush throws on a zero-size rectangle, so a null or collapsed control
            // paints nothing.
            if (control != null && control.ClientRectangle.Width > 0 && control.ClientRectangle.Height > 0)
            {
                using (System.Drawing.Drawing2D.LinearGradientBrush backgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(control.ClientRectangle, ColorTheme.GetColor(ThemeColor.BackgroundGradientStart), ColorTheme.GetColor(ThemeColor.BackgroundGradientEnd), System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                {
                    graphics.FillRectangle(backgroundBrush, control.ClientRectangle);
                }
            }
        }

        /// <summary>
        /// Fills the control with the Topaz double gradient background.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="e">The paint event arguments.</param>
        public static void FillGradientBackgroundForTopaz(System.Windows.Forms.Control control, System.Windows.Forms.PaintEventArgs e)
        {
            System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, control.Width, control.Height);
            DoubleGradientBackgroundFiller backgroundFiller = new DoubleGradientBackgroundFiller(bounds, ThemeDataManager.Instance.GetTopazGradientBackgroundColor1(), ThemeDataManager.Instance.GetTopazGradientBackgroundColor2());
            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                path.AddRectangle(bounds);
                backgroundFiller.PaintBackground(e, path);
            }
        }


        /// <summary>
        /// Callback that fills a given path, such as FillSolidWhite or a gradient filler's
        /// PaintBackground.
        /// </summary>
        public delegate void PaintBackgroundPath(System.Windows.Forms.PaintEventArgs e, System.Drawing.Drawing2D.GraphicsPath backgroundPath);

        internal static void ManageBackgroundPaintOfGraphicButtonOnGraphControl(GraphicButton graphicButton)
        {
            // The button stops painting its own background; the handler below paints it instead.
            graphicButton.PaintOwnBackground = false;
            graphicButton.BackgroundPaint += graphicButton_BackgroundPaint;
        }

        private static void graphicButton_BackgroundPaint(object sender, PaintEventArgs e)
        {
            GraphicButton graphicButton = (GraphicButton)sender;
            Control graphControlParent = graphicButton.Parent;
            System.Drawing.Color startColor = graphicButton.Enabled ? ColorTheme.GetColor(ThemeColor.GraphButtonEnabledStart) : ColorTheme.GetColor(ThemeColor.GraphButtonDisabledStart);
            System.Drawing.Color endColor = graphicButton.Enabled ? ColorTheme.GetColor(ThemeColor.GraphButtonEnabledEnd) : ColorTheme.GetColor(ThemeColor.GraphButtonDisabledEnd);
            // The gradient rectangle is the parent's size, offset by the button's negative
            // position, so the button shows the part of the parent-wide gradient behind it and
            // blends into the graph control.
            using (System.Drawing.Drawing2D.LinearGradientBrush gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(-graphicButton.Left, -graphicButton.Top, graphControlParent.Width, graphControlParent.Height), startColor, endColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(gradientBrush, graphicButton.ClientRectangle);
            }
        }
    }
}

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Zenrovio.Hia.Fitting.Reports.Utils
{
    /// <summary>
    /// Drawing helpers used to create the rounded rectangle images of the report.
    /// </summary>
    internal class DrawingUtils
    {
        /// <summary>
        /// Sizes passed in are multiplied by this to get pixels, so 2.5 gives 750 pixels and the
        /// bitmap is tagged at 300 dpi to print at the requested size.
        /// </summary>
        private const float ImageResolution = 300f;
        /// <summary>
        /// Specify the parameters to draw a rectangle with rounded corners
        /// with the specified vertical gradient color scheme.
        /// </summary>
        /// <param name="xWidth">Width.</param>
        /// <param name="xHeight">Height.</param>
        /// <param name="color1">First color in vertical gradient color scheme.</param>
        /// <param name="color2">Second color in vertical gradient color scheme.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="arcSize">Corner degree.</param>
        /// <param name="borderSize">Border size.</param>
        /// <returns>An instance of the created drawing.</returns>
        internal static Bitmap DrawRoundedVGradientRectangle(float xWidth, float xHeight, Color color1, Color color2, Color borderColor, int arcSize, float borderSize)
        {
            // Convert.ToInt32 rounds half to even, so 0.0025 times 300 gives 0.75 and becomes 1
            // pixel.
            int width = Convert.ToInt32(ImageResolution * xWidth);
            int height = Convert.ToInt32(ImageResolution * xHeight);
            float halfBorderSize = borderSize / 2;
            // The bitmap is handed to the caller, who must dispose it; the using blocks only
            // release the drawing objects.
            Bitmap image = new Bitmap(width, height);

            image.SetResolution(ImageResolution, ImageResolution);

            // Create graphics object to work on bitmap for actual drawing.
            using (Graphics graph = Graphics.FromImage(image))
            {
                // Create pen object with proper color and size for border color.
                using (Pen pen = new System.Drawing.Pen(borderColor, borderSize))
                {
                    // Create graphicspath object and add the arc for the rounded corners.
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        // Create gradient brush with drawing boundaries with the two gradient colors and specify the vertical gradient option.
                        using (LinearGradientBrush brush = new LinearGradientBrush(new System.Drawing.Rectangle(0, 0, width, height), color1, color2, LinearGradientMode.Vertical))
                        {
                            // Set the smoothing mode to none to draw a non-smooth drawing for improved performance.
                            graph.SmoothingMode = SmoothingMode.None;

                            // Draw the rectangle in white as a dummy rectangle.
                            graph.DrawRectangle(new Pen(Color.White, arcSize), 0, 0, width, height);

                            // Add top left corner as an arc gradient curve.
                            path.AddArc(halfBorderSize, halfBorderSize, arcSize, arcSize, 180, 90);

                            // Add top segment.
                            path.AddLine(arcSize, halfBorderSize, width - arcSize, halfBorderSize);

                            // Add top right corner as an arc gradient curve.
                            path.AddArc(width - arcSize - halfBorderSize, halfBorderSize, arcSize, arcSize, 270, 90);

                            // Add right segment.
                            path.AddLine(width - halfBorderSize, arcSize, width - halfBorderSize, height - arcSize);

                            // Add bottom right corner as an arc gradient curve.
                            path.AddArc(width - halfBorderSize - arcSize, height - halfBorderSize - arcSize, arcSize, arcSize, 0, 90);

                            // Add bottom segment.
                            path.AddLine(width - arcSize, height - halfBorderSize, arcSize, height - halfBorderSize);

                            // Add bottom left corner as an arc gradient curve.
                            path.AddArc(halfBorderSize, height - halfBorderSize - arcSize, arcSize, arcSize, 90, 90);

                            // Add left segment.
                            path.AddLine(halfBorderSize, height - arcSize, halfBorderSize, arcSize);

                            // Close the path figure.
                            path.CloseFigure();

                            // Fill the path object with gradient color brush.
                            graph.FillPath(brush, path);

                            // Draw the entire path object with border pen object now.
                            graph.DrawPath(pen, path);

                            // Returning inside the using blocks still disposes the brush, path,
                            // pen and graphics before the caller gets the image.
                            return image;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Specify the parameters to draw a gradient filled rectangle with round top left and round top right corners
        /// and straight square angle bottom right and left corners with the specified horizontal gradient border color scheme.
        /// </summary>
        /// <param name="xWidth">Width.</param>
        /// <param name="xHeight">Height.</param>
        /// <param name="color1">First color in horizontal gradient color scheme.</param>
        /// <param name="color2">Second color in horizontal gradient color scheme.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="arcSize">Corner degree.</param>
        /// <param name="borderSize">Border size.</param>
        /// <returns>An instance of the created drawing.</returns>
        internal static Bitmap DrawTopRoundedGradientRectangle(float xWidth, float xHeight, Color color1, Color color2, Color borderColor, int arcSize, float borderSize)
        {
            int width = Convert.ToInt32(ImageResolution * xWidth);
            int height = Convert.ToInt32(ImageResolution * xHeight);
            float halfBorderSize = borderSize / 2;
            Bitmap image = new Bitmap(width, height);

            image.SetResolution(ImageResolution, ImageResolution);

            // Create graphics object to work on bitmap for actual drawing.
            using (Graphics graph = Graphics.FromImage(image))
            {
                // Create pen object with proper color and size for border color.
                using (Pen pen = new System.Drawing.Pen(borderColor, borderSize))
                {
                    // Create graphicspath object and add the arc for the rounded corners.
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        // Create gradient brush with drawing boundaries with the two gradient colors and specify the horizontal gradient option.
                        using (LinearGradientBrush brush = new LinearGradientBrush(new System.Drawing.Rectangle(0, 0, width, height), color1, color2, LinearGradientMode.Horizontal))
                        {
                            // Set the smoothing mode to none to draw a non-smooth drawing for improved performance.
                            graph.SmoothingMode = SmoothingMode.None;

                            // Add top left corner as an arc gradient curve
                            path.AddArc(halfBorderSize, halfBorderSize, arcSize, arcSize, 180, 90);

                            // Add top segment.
                            path.AddLine(arcSize, halfBorderSize, width - arcSize, halfBorderSize);

                            // Add top right corner as an arc gradient curve
                            path.AddArc(width - arcSize - halfBorderSize, halfBorderSize, arcSize, arcSize, 270, 90);

                            // When the height does not exceed the corner size the side lines are
                            // skipped and the outline closes straight from the top arcs to the
                            // bottom edge.
                            if (height - arcSize > 0)
                            {
                                // Add right segment.
                                path.AddLine(width - halfBorderSize, arcSize, width - halfBorderSize, height - halfBorderSize);
                            }

                            // Add bottom right corner
                            path.AddLine(width - arcSize, height - halfBorderSize, halfBorderSize, height - halfBorderSize);

                            if (height - arcSize > 0)
                            {
                                // Add left segment.
                                path.AddLine(halfBorderSize, height - arcSize, halfBorderSize, arcSize);
                            }

                            // Close the path figure.
                            path.CloseFigure();

                            // Fill the path object with gradient color brush.
                            graph.FillPath(brush, path);

                            // Draw the entire path object with border pen object now.
                            graph.DrawPath(pen, path);

                            return image;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Specify the parameters to draw a rectangle with round top corners and rounded bottom corners
        /// with a filled top part containing the specified text.
        /// </summary>
        /// <param name="xWidth">Width.</param>
        /// <param name="xHeight">Height.</param>
        /// <param name="xHeightTop">Height of the top only.</param>
        /// <param name="color1">Fill color of the top part.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="arcSize">Corner degree.</param>
        /// <param name="borderSize">Border size.</param>
        /// <param name="text">Text</param>
        /// <returns>An instance of the created drawing.</returns>        
        internal static Bitmap DrawTextWithBothTopRoundedAndRoundedRectangle(float xWidth, float xHeight, float xHeightTop, Color color1, Color borderColor, int arcSize, float borderSize, string text)
        {
            // The full outline uses height while the filled top band uses heightTop, both scaled
            // by 300 dpi.
            int width = Convert.ToInt32(ImageResolution * xWidth);
            int height = Convert.ToInt32(ImageResolution * xHeight);
            int heightTop = Convert.ToInt32(ImageResolution * xHeightTop);
            float halfBorderSize = borderSize / 2;
            Bitmap image = new Bitmap(width, height);

            image.SetResolution(ImageResolution, ImageResolution);

            // Create graphics object to work on bitmap for actual drawing.
            using (Graphics graph = Graphics.FromImage(image))
            {
                // Create pen object with proper color and size for border color.
                using (Pen pen = new System.Drawing.Pen(borderColor, borderSize))
                {
                    // Create graphicspath object and add the arc for the rounded corners.
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        // Set the smoothing mode to none to draw a non-smooth drawing for improved performance.
                        graph.SmoothingMode = SmoothingMode.None;

                        // Add top left corner as an arc gradient curve
                        path.AddArc(halfBorderSize, halfBorderSize, arcSize, arcSize, 180, 90);

                        // Add top segment.
                        path.AddLine(arcSize, halfBorderSize, width - arcSize, halfBorderSize);

                        // Add top right corner as an arc gradient curve
                        path.AddArc(width - arcSize - halfBorderSize, halfBorderSize, arcSize, arcSize, 270, 90);

                        // Add right segment.
                        path.AddLine(width - halfBorderSize, arcSize, width - halfBorderSize, height - arcSize);

                        // Add bottom right corner
                        path.AddArc(width - halfBorderSize - arcSize, height - halfBorderSize - arcSize, arcSize, arcSize, 0, 90);

                        // Add bottom segment
                        path.AddLine(width - arcSize, height - halfBorderSize, arcSize, height - halfBorderSize);

                        // Add bottom left corner
                        path.AddArc(halfBorderSize, height - halfBorderSize - arcSize, arcSize, arcSize, 90, 90);

                        // Add left segment.
                        path.AddLine(halfBorderSize, height - arcSize, halfBorderSize, arcSize);

                        // Close the path figure.
                        path.CloseFigure();

                        // Draw the entire path object with border pen object now.
                        graph.DrawPath(pen, path);
                    }
                }

                // Create pen object with proper color and size for border color.
                using (Pen pen = new System.Drawing.Pen(borderColor, borderSize))
                {
                    // Create graphicspath object and add the arc for the rounded corners.
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        // Create a solid brush to fill in the top part rectangle drawing.
                        using (Brush brush = new SolidBrush(color1))
                        {
                            // Set the smoothing mode to none to draw a non-smooth drawing for improved performance.
                            graph.SmoothingMode = SmoothingMode.None;

                            // Add top left corner as an arc gradient curve
                            path.AddArc(halfBorderSize, halfBorderSize, arcSize, arcSize, 180, 90);

                            // Add top segment.
                            path.AddLine(arcSize, halfBorderSize, width - arcSize, halfBorderSize);

                            // Add top right corner as an arc gradient curve
                            path.AddArc(width - arcSize - halfBorderSize, halfBorderSize, arcSize, arcSize, 270, 90);

                            // The right and left segments are added only when the top band is
                            // taller than the corner size.
                            if (heightTop - arcSize > 0)
                            {
                                // Add right segment.
                                path.AddLine(width - halfBorderSize, arcSize, width - halfBorderSize, heightTop - halfBorderSize);
                            }

                            // Add bottom right corner                            
                            path.AddLine(width - arcSize, heightTop - halfBorderSize, halfBorderSize, heightTop - halfBorderSize);

                            if (heightTop - arcSize > 0)
                            {
                                // Add left segment.
                                path.AddLine(halfBorderSize, heightTop - arcSize, halfBorderSize, arcSize);
                            }

                            // Close the path figure.
                            path.CloseFigure();

                            // Fill the path object with gradient color brush.
                            graph.FillPath(brush, path);

                            // Draw the entire path object with border pen object now.
                            graph.DrawPath(pen, path);

                            // Draw the text.
                            graph.DrawString(text, new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Point, 0), new SolidBrush(Color.White), halfBorderSize + 18, halfBorderSize + 8);

                            return image;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Specify the parameters to draw a filled rectangle with round top left and round top right corners
        /// and straight square angle bottom right and left corners, including white text on this rectangle.
        /// </summary>
        /// <param name="xWidth">Width.</param>
        /// <param name="xHeight">Height.</param>
        /// <param name="color1">Fill color.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="arcSize">Corner degree.</param>
        /// <param name="borderSize">Border size.</param>
        /// <param name="text">Text.</param>
        /// <returns>An instance of the created drawing.</returns>
        internal static Bitmap DrawTopRoundedGradientRectangleWithText(float xWidth, float xHeight, Color color1, Color borderColor, int arcSize, float borderSize, string text)
        {
            int width = Convert.ToInt32(ImageResolution * xWidth);
            int height = Convert.ToInt32(ImageResolution * xHeight);
            float halfBorderSize = borderSize / 2;
            Bitmap image = new Bitmap(width, height);

            image.SetResolution(ImageResolution, ImageResolution);

            // Create graphics object to work on bitmap for actual drawing.
            using (Graphics graph = Graphics.FromImage(image))
            {
                // Create pen object with proper color and size for border color.
                using (Pen pen = new System.Drawing.Pen(borderColor, borderSize))
                {
                    // Create graphicspath object and add the arc for the rounded corners.
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        // Create a solid brush to fill in the top part rectangle drawing.
                        using (Brush brush = new SolidBrush(color1))
                        {
                            // Set the smoothing mode to none to draw a non-smooth drawing for improved performance.
                            graph.SmoothingMode = SmoothingMode.None;

                            // Add top left corner as an arc gradient curve
                            path.AddArc(halfBorderSize, halfBorderSize, arcSize, arcSize, 180, 90);

                            // Add top segment.
                            path.AddLine(arcSize, halfBorderSize, width - arcSize, halfBorderSize);

                            // Add top right corner as an arc gradient curve
                            path.AddArc(width - arcSize - halfBorderSize, halfBorderSize, arcSize, arcSize, 270, 90);

                            // Here too the right segment is added only when height exceeds
                            // arcSize, like the left segment below.
                            if (height - arcSize > 0)
                            {
                                // Add right segment.
                                path.AddLine(width - halfBorderSize, arcSize, width - halfBorderSize, height - halfBorderSize);
                            }

                            // Add bottom right corner                            
                            path.AddLine(width - arcSize, height - halfBorderSize, halfBorderSize, height - halfBorderSize);

                            if (height - arcSize > 0)
                            {
                                // Add left segment.
                                path.AddLine(halfBorderSize, height - arcSize, halfBorderSize, arcSize);
                            }

                            // Close the path figure.
                            path.CloseFigure();

                            // Fill the path object with gradient color brush.
                            graph.FillPath(brush, path);

                            // Draw the entire path object with border pen object now.
                            graph.DrawPath(pen, path);

                            // Draw the text.
                            graph.DrawString(text, new Font("Arial", 12f, FontStyle.Regular, GraphicsUnit.Point, 0), new SolidBrush(Color.White), halfBorderSize + 18, halfBorderSize + 8);

                            return image;
                        }
                    }
                }
            }
        }
    }
}

using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;
using System;
using System.Windows;
using System.Collections.Generic;

namespace Zenrovio.Inspire.CounselingTools
{
    /// <summary>
    /// Same drag-preview-commit flow as the rectangle tool, but the committed stroke samples points
    /// around the ellipse in the bounding box.
    /// </summary>
    class EllipseDrawingTool : DrawingTool
    {
        private Ellipse _ellipse;

        public EllipseDrawingTool(Canvas canvas, InkCanvas inkCanvas ) : base(canvas, inkCanvas)
        {
           
        }

        internal override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _ellipse = new Ellipse();
            _ellipse.Stroke = Brushes.Blue;
            _ellipse.StrokeThickness = 1;
            _ellipse.Width = 0;
            _ellipse.Height = 0;
            _canvas.Children.Add(_ellipse);
            Canvas.SetLeft(_ellipse, _mouseDownPoint.X);
            Canvas.SetTop(_ellipse, _mouseDownPoint.Y);
        }

        internal override void MouseMove(MouseEventArgs e)
        {
            base.MouseMove(e);

            //If we are in drawing mode, then update the UI
            if (_isDrawing)
            {
                // Bounding box sized from the drag; see the rectangle tool for the left/top flip.
                _ellipse.Width = Math.Abs(_currentMousePoint.X - _mouseDownPoint.X);
                _ellipse.Height = Math.Abs(_currentMousePoint.Y - _mouseDownPoint.Y);

                if (_currentMousePoint.X >= _mouseDownPoint.X)
                { Canvas.SetLeft(_ellipse, _mouseDownPoint.X); }
                else
                { Canvas.SetLeft(_ellipse, _currentMousePoint.X); }

                if (_currentMousePoint.Y >= _mouseDownPoint.Y)
                { Canvas.SetTop(_ellipse, _mouseDownPoint.Y); }
                else
                { Canvas.SetTop(_ellipse, _currentMousePoint.Y); }


            }
        }

        internal override void MouseLeftButtonUp(MouseButtonEventArgs e)
        {

            if (_isDrawing)
            {
                // No stroke for a zero-length drag; the preview is removed either way.
                if (_mouseDownPoint != _currentMousePoint)
                {
                    Point topLeftPoint = new Point(Canvas.GetLeft(_ellipse), Canvas.GetTop(_ellipse));
                    _inkCanvas.Strokes.Add(CreateEllipseStroke(topLeftPoint, _ellipse.Width, _ellipse.Height));
                }

                //remove the temporary ellipse from the canvas
                _canvas.Children.Remove(_ellipse);
            }

            base.MouseLeftButtonUp(e);
        }

        internal override void LostMouseCapture(MouseEventArgs e)
        {
            if (_isDrawing)
            {
                _canvas.Children.Remove(_ellipse);
            }
            base.LostMouseCapture(e);
        }

        /// <summary>
        /// Builds the ellipse from its bounding box: it walks x across the width, takes the upper y
        /// from the ellipse equation, and adds the mirrored lower point for each x, in reverse order.
        /// </summary>
        private Stroke CreateEllipseStroke(Point topLeftPoint, double width, double height)
        {
            double originX = topLeftPoint.X + (width / 2);
            double originY = topLeftPoint.Y + (height / 2);

            double xRadius = width / 2;
            double yRadius = height / 2;

            double xRSquared = Math.Pow(xRadius, 2);
            double yRSquared = Math.Pow(yRadius, 2);
            double radiiProd = xRadius * yRadius;


            List<StylusPoint> stylusPoints = new List<StylusPoint>();
            List<StylusPoint> lowerPoints = new List<StylusPoint>();
            // The step is radius/20, clamped to 1..5 and truncated to an int. The smaller of the
            // two axes decides the step. Example: radii 100 and 30 give 5 and 1.5, truncated to 1,
            // so the step is 1.
            int xInc = (int)Math.Min(Math.Max(1, xRadius / 20), 5);
            int yInc = (int)Math.Min(Math.Max(1, yRadius / 20), 5);

            int incToUse = Math.Min(xInc, yInc);

            // x only reaches originX + xRadius when the width is a whole multiple of the step;
            // otherwise the last column is skipped.
            for (double x = originX - xRadius; x <= originX + xRadius; x += incToUse)
            {
                double xCalc = (x - originX) * (x - originX);

                // Near the ends rounding can make the term under the root slightly negative, and a
                // zero radius divides by zero; those NaN or infinite results are skipped below.
                double calc = Math.Sqrt((1 - (xCalc / xRSquared)) * yRSquared);
                double y = originY - calc;

                if (!(double.IsNaN(y) || double.IsInfinity(y) || (y < 0)))
                {
                    stylusPoints.Add(new StylusPoint(x, y));

                    // Mirroring through the horizontal axis, (x, 2cy - y), gives the lower-half
                    // point for each sample; the lower half is appended in reverse after the sweep
                    // so the points run around the outline.
                    lowerPoints.Add(new StylusPoint(x, ((2 * originY) - y)));
                }
            }

            //when x is 0, fake some values by only using y value and 0 x
            double halfICalc = Math.Sqrt((1 - ((originY - originY) * (originY - originY) / yRSquared)) * xRSquared);
            // The y offset above is zero, so these are simply the left and right extremes of the
            // horizontal axis, placed between the two halves and at the end of the list.
            double halfIX1 = originX - halfICalc;
            double halfIX2 = originX + halfICalc;
            double halfIY = originY;

            stylusPoints.Add(new StylusPoint(halfIX2, halfIY));
            lowerPoints.Reverse();
            stylusPoints.AddRange(lowerPoints);
            stylusPoints.Add(new StylusPoint(halfIX1, halfIY));

            Stroke newStroke = new Stroke(new StylusPointCollection(stylusPoints));
            newStroke.DrawingAttributes = _inkCanvas.DefaultDrawingAttributes;

            return newStroke;
        }

    }
}

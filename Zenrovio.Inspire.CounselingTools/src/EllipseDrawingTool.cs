/*
 * Draws an ellipse by dragging: a blue outline Ellipse on the shape canvas previews the drag, and
 * on release it is replaced by an ink stroke that traces the same ellipse with stylus points. The
 * press, move and release handlers all work on the base tool's _mouseDownPoint, _currentMousePoint
 * and _isDrawing state, and the preview is removed on release or when mouse capture is lost.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Zenrovio.Inspire.CounselingTools
{
    public class EllipseDrawingTool : DrawingTool
    {
        private Ellipse _ellipse = null;

        public EllipseDrawingTool(Canvas canvas, InkCanvas inkCanvas) : base(canvas, inkCanvas)
        {
        }

        internal override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // Starts as a zero-size ellipse at the press point and grows as the mouse moves.
            _ellipse = new Ellipse();
            _ellipse.Stroke = System.Windows.Media.Brushes.Blue;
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

            if (_isDrawing)
            {
                _ellipse.Width = Math.Abs(_currentMousePoint.X - _mouseDownPoint.X);
                _ellipse.Height = Math.Abs(_currentMousePoint.Y - _mouseDownPoint.Y);

                // The corner nearer the origin becomes Left and Top, so dragging up or left still
                // gives a positive size. Example: press at (100,100) and move to (60,140) gives
                // width 40, height 40, left 60, top 100.
                if (_currentMousePoint.X >= _mouseDownPoint.X)
                {
                    Canvas.SetLeft(_ellipse, _mouseDownPoint.X);
                }
                else
                {
                    Canvas.SetLeft(_ellipse, _currentMousePoint.X);
                }

                if (_currentMousePoint.Y >= _mouseDownPoint.Y)
                {
                    Canvas.SetTop(_ellipse, _mouseDownPoint.Y);
                }
                else
                {
                    Canvas.SetTop(_ellipse, _currentMousePoint.Y);
                }
            }
        }

        internal override void MouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (_isDrawing)
            {
                // A click without movement leaves no stroke, only the removed preview.
                if (_mouseDownPoint != _currentMousePoint)
                {
                    Point drawingPoint = new Point(Canvas.GetLeft(_ellipse), Canvas.GetTop(_ellipse));
                    double radiusX = _ellipse.Width / 2;
                    double radiusY = _ellipse.Height / 2;
                    double centerX = drawingPoint.X + _ellipse.Width / 2;
                    double centerY = drawingPoint.Y + _ellipse.Height / 2;
                    // At least 60 points, more for large ellipses: a largest radius of 400 gives
                    // 100.
                    int numberOfSteps = Math.Max(60, (int)(Math.Max(radiusX, radiusY) * 0.25));
                    _inkCanvas.Strokes.Add(CreateEllipseStroke(centerX, centerY, radiusX, radiusY, 0, numberOfSteps));
                }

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
        
        private Stroke CreateEllipseStroke(double centerX, double centerY, double radiusX, double radiusY, double angle, int numberOfSteps)
        {
            StylusPointCollection stylusPoints = new StylusPointCollection();
            // Angle is in degrees and rotates the ellipse about its center; the only caller passes
            // 0.
            double radianAngle = -angle / 180.0 * Math.PI;
            double sinAngle = Math.Sin(radianAngle);
            double cosAngle = Math.Cos(radianAngle);
            
            // The loop runs numberOfSteps + 1 times, so the last point repeats the first and
            // closes the outline.
            for (int i = 0; i <= numberOfSteps; i++)
            {
                double radianStep = 2.0 * Math.PI * i / numberOfSteps;
                double sinStep = Math.Sin(radianStep);
                double cosStep = Math.Cos(radianStep);
                double x = centerX + (radiusX * cosStep * cosAngle) - (radiusY * sinStep * sinAngle);
                double y = centerY + (radiusX * cosStep * sinAngle) + (radiusY * sinStep * cosAngle);
                stylusPoints.Add(new StylusPoint(x, y));
            }
            
            Stroke stroke = new Stroke(stylusPoints);
            // The stroke shares the ink canvas's current attributes object, which the control
            // replaces rather than edits when color or mode changes.
            stroke.DrawingAttributes = _inkCanvas.DefaultDrawingAttributes;
            return (stroke);
        }
    }
}

/*
 * Draws a straight line by dragging: a blue Line on the shape canvas previews from the press point
 * to the current mouse point, and on release it becomes a two-point ink stroke. State comes from
 * the base tool's press point, current point and drawing flag; the preview is removed on release
 * or when capture is lost.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Zenrovio.Inspire.CounselingTools
{
    public class LineDrawingTool : DrawingTool
    {
        private Line _line = null;

        public LineDrawingTool(Canvas canvas, InkCanvas inkCanvas) : base(canvas, inkCanvas)
        {
        }

        internal override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // Both ends start at the press point, so the preview shows nothing until the mouse
            // moves.
            _line = new Line();
            _line.Stroke = System.Windows.Media.Brushes.Blue;
            _line.StrokeThickness = 1;
            _line.X1 = _mouseDownPoint.X;
            _line.Y1 = _mouseDownPoint.Y;
            _line.X2 = _mouseDownPoint.X;
            _line.Y2 = _mouseDownPoint.Y;

            _canvas.Children.Add(_line);
        }

        internal override void MouseMove(MouseEventArgs e)
        {
            base.MouseMove(e);

            if (_isDrawing)
            {
                _line.X2 = _currentMousePoint.X;
                _line.Y2 = _currentMousePoint.Y;
            }
        }

        internal override void MouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (_isDrawing)
            {
                // A click with no movement adds no stroke.
                if (_mouseDownPoint != _currentMousePoint)
                {
                    _inkCanvas.Strokes.Add(CreateLineStroke(_line.X1, _line.Y1, _line.X2, _line.Y2));
                }

                _canvas.Children.Remove(_line);
            }

            base.MouseLeftButtonUp(e);
        }

        internal override void LostMouseCapture(MouseEventArgs e)
        {
            if (_isDrawing)
            {
                _canvas.Children.Remove(_line);
            }

            base.LostMouseCapture(e);
        }
        
        private Stroke CreateLineStroke(double x1, double y1, double x2, double y2)
        {
            StylusPointCollection stylusPoints = new StylusPointCollection();
            stylusPoints.Add(new StylusPoint(x1, y1));
            stylusPoints.Add(new StylusPoint(x2, y2));
            Stroke stroke = new Stroke(stylusPoints);
            // Shares the ink canvas's current default attributes object, so the line takes the
            // selected color.
            stroke.DrawingAttributes = _inkCanvas.DefaultDrawingAttributes;
            return (stroke);
        }
    }
}

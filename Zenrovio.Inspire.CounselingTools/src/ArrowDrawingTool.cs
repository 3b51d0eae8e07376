using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Zenrovio.Inspire.CounselingTools
{
    /// <summary>
    /// Drags a blue preview line from the press point like the line tool, then adds one ink stroke on
    /// release: the shaft from the press point to the release point and a two-armed head at the release
    /// point, with the InkCanvas default attributes.
    /// </summary>
    public class ArrowDrawingTool : DrawingTool
    {
        // Head arms: 30 degrees off the shaft, a third of the shaft long but at most 15 units.
        private const double HeadAngleDegrees = 30.0;
        private const double MaxHeadLength = 15.0;

        private Line _line;

        public ArrowDrawingTool(Canvas canvas, InkCanvas inkCanvas) : base(canvas, inkCanvas)
        {
        }

        internal override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _line = new Line();
            _line.Stroke = Brushes.Blue;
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
                // No stroke for a zero-length drag; the preview is removed either way.
                if (_mouseDownPoint != _currentMousePoint)
                {
                    _inkCanvas.Strokes.Add(CreateArrowStroke(new Point(_line.X1, _line.Y1), new Point(_line.X2, _line.Y2)));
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

        /// <summary>
        /// One stroke: start, tip, first arm end, back to the tip, second arm end.
        /// </summary>
        private Stroke CreateArrowStroke(Point start, Point end)
        {
            double dx = end.X - start.X;
            double dy = end.Y - start.Y;
            double length = Math.Sqrt((dx * dx) + (dy * dy));
            double headLength = Math.Min(MaxHeadLength, length / 3);
            double shaftAngle = Math.Atan2(dy, dx);
            double headAngle = HeadAngleDegrees / 180.0 * Math.PI;

            StylusPointCollection stylusPoints = new StylusPointCollection();
            stylusPoints.Add(new StylusPoint(start.X, start.Y));
            stylusPoints.Add(new StylusPoint(end.X, end.Y));
            stylusPoints.Add(new StylusPoint(end.X - (headLength * Math.Cos(shaftAngle - headAngle)), end.Y - (headLength * Math.Sin(shaftAngle - headAngle))));
            stylusPoints.Add(new StylusPoint(end.X, end.Y));
            stylusPoints.Add(new StylusPoint(end.X - (headLength * Math.Cos(shaftAngle + headAngle)), end.Y - (headLength * Math.Sin(shaftAngle + headAngle))));

            Stroke stroke = new Stroke(stylusPoints);
            stroke.DrawingAttributes = _inkCanvas.DefaultDrawingAttributes;
            return stroke;
        }
    }
}

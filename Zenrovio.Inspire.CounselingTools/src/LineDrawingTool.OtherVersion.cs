/*
 * Draws a straight line with the mouse. A press places a thin blue preview Line on the canvas.
 * Moves stretch its end to the cursor. A release turns it into a two-point ink stroke on the
 * InkCanvas. Losing capture only discards the preview. The base class keeps the points and the
 * drawing flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;


namespace Zenrovio.Inspire.CounselingTools
{
    class LineDrawingTool : DrawingTool
    {
        private Line _line;
        public LineDrawingTool(Canvas canvas, InkCanvas inkCanvas) : base(canvas, inkCanvas)
        {
        }

        internal override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // A new preview line is created on every press, so a stale line from an earlier drag
            // is never reused.
            _line = new Line();
            _line.Stroke = Brushes.Blue;
            _line.StrokeThickness = 1;
            _line.X1 = 0;
            _line.Y1 = 0;
            _line.X2 = 0;
            _line.Y2 = 0;
            _canvas.Children.Add(_line);
            // The start is fixed here at the press point. Only X2 and Y2 change during the drag.
            _line.X1 = _mouseDownPoint.X;
            _line.Y1 = _mouseDownPoint.Y; 
        }

        internal override void MouseMove(MouseEventArgs e)
        {
            base.MouseMove(e);

            //If we are in drawing mode, then update the UI
            if (_isDrawing)
            {
                // Updated only while drawing, so moves after release leave the removed line
                // untouched.
                _line.X2 = _currentMousePoint.X;
                _line.Y2 = _currentMousePoint.Y;             
            }
        }

        internal override void MouseLeftButtonUp(MouseButtonEventArgs e)
        {

            if (_isDrawing)
            {
                // A press and release at the same point commit nothing. The preview is still
                // removed below.
                if (_mouseDownPoint != _currentMousePoint)
                {
                    // The stroke uses the preview's own endpoints, which match the press point and
                    // the last move.
                    Point start = new Point(_line.X1, _line.Y1);
                    Point end = new Point(_line.X2, _line.Y2);
                    _inkCanvas.Strokes.Add(CreateLineStroke(start, end));
                }

                //remove the temporary line from the canvas
                _canvas.Children.Remove(_line);
            }

            // The base call comes last because it clears the drawing flag that the check above
            // depends on.
            base.MouseLeftButtonUp(e);
        }

        internal override void LostMouseCapture(MouseEventArgs e)
        {
            if (_isDrawing)
            {
                // When capture is lost, the preview is discarded and no stroke is kept.
                _canvas.Children.Remove(_line);
            }
            base.LostMouseCapture(e);
        }

        private Stroke CreateLineStroke(Point start, Point end)
        {
            
            List<StylusPoint> myStylusPoints = new List<StylusPoint>(); //currently empty
            myStylusPoints.Add(new StylusPoint(start.X, start.Y));
            myStylusPoints.Add(new StylusPoint(end.X, end.Y));

            StylusPointCollection _stylusPoints = new StylusPointCollection(myStylusPoints);
            
            Stroke newStroke = new Stroke(_stylusPoints);
            // The stroke takes its look from the InkCanvas defaults, not from the preview's blue
            // 1-pixel pen.
            newStroke.DrawingAttributes = _inkCanvas.DefaultDrawingAttributes;
            return newStroke;
        }

    }
}

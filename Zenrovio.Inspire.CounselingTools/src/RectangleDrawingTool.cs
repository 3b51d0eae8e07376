/*
 * Draws an axis-aligned rectangle with the mouse. A press places a zero-size blue preview
 * Rectangle at the press point. Each move resizes it to span the press point and the cursor in any
 * drag direction. A release converts it into a closed five-point ink stroke on the InkCanvas.
 * Losing capture only removes the preview. The base class supplies the press and current points
 * and the drawing flag that gates each step.
 */
using System;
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
    public class RectangleDrawingTool : DrawingTool
    {
        private Rectangle _rectangle;

        public RectangleDrawingTool(Canvas canvas, InkCanvas inkCanvas) : base(canvas, inkCanvas)
        {
            
        }

        internal override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _rectangle = new Rectangle();
            _rectangle.Stroke = Brushes.Blue;
            _rectangle.StrokeThickness = 1;
            // Zero size keeps the preview invisible until the first move.
            _rectangle.Width = 0;
            _rectangle.Height = 0;
            _canvas.Children.Add(_rectangle);
            Canvas.SetLeft(_rectangle, _mouseDownPoint.X);
            Canvas.SetTop(_rectangle, _mouseDownPoint.Y);
        }

        internal override void MouseMove(MouseEventArgs e)
        {
            base.MouseMove(e);

            //If we are in drawing mode, then update the UI
            if (_isDrawing)
            {
                // Absolute differences keep the size non-negative when dragging up or left.
                _rectangle.Width = Math.Abs(_currentMousePoint.X - _mouseDownPoint.X);
                _rectangle.Height = Math.Abs(_currentMousePoint.Y - _mouseDownPoint.Y);
                
                // The left edge is the smaller X, and the top edge below is the smaller Y.
                // Pressing at (100,80) and moving to (60,120) gives left 60, top 80, width 40,
                // height 40.
                if (_currentMousePoint.X >= _mouseDownPoint.X)
                { Canvas.SetLeft(_rectangle, _mouseDownPoint.X); }
                else
                { Canvas.SetLeft(_rectangle, _currentMousePoint.X); }

                if (_currentMousePoint.Y >= _mouseDownPoint.Y)
                { Canvas.SetTop(_rectangle, _mouseDownPoint.Y); }
                else
                { Canvas.SetTop(_rectangle, _currentMousePoint.Y); }

                
            }
        }

        internal override void MouseLeftButtonUp(MouseButtonEventArgs e)
        {
          
            if (_isDrawing)
            {
                // A click without movement commits nothing, but the preview is still removed.
                if (_mouseDownPoint != _currentMousePoint)
                {
                    // The top-left corner is read back from the preview's Canvas position, which
                    // MouseMove kept at the smaller coordinates.
                    Point topLeftPoint = new Point(Canvas.GetLeft(_rectangle), Canvas.GetTop(_rectangle));
                    _inkCanvas.Strokes.Add(CreateRectangleStroke(topLeftPoint, _rectangle.Width, _rectangle.Height));
                }

                //remove the temporary rectangle from the canvas
                _canvas.Children.Remove(_rectangle);
            }

            // The base call comes last because it clears the flag checked above.
            base.MouseLeftButtonUp(e);
        }

        internal override void LostMouseCapture(MouseEventArgs e)
        {
            if (_isDrawing)
            {
                // When capture is lost, the preview is discarded without creating a stroke.
                _canvas.Children.Remove(_rectangle);
            }
            base.LostMouseCapture(e);
        }

        /// <summary>
        /// Walks the corners clockwise and repeats the first to close the outline. A corner of
        /// (60,80) with size 40x40 gives (60,80), (100,80), (100,120), (60,120), (60,80).
        /// </summary>
        private Stroke CreateRectangleStroke(Point topLeftPoint, double width, double height)
        {
            StylusPointCollection _stylusPoints = new StylusPointCollection();
            _stylusPoints.Add(new StylusPoint(topLeftPoint.X, topLeftPoint.Y ));
            _stylusPoints.Add(new StylusPoint((topLeftPoint.X + width), topLeftPoint.Y ));
            _stylusPoints.Add(new StylusPoint((topLeftPoint.X + width), (topLeftPoint.Y + height)));
            _stylusPoints.Add(new StylusPoint(topLeftPoint.X, topLeftPoint.Y + height));
            _stylusPoints.Add(new StylusPoint(topLeftPoint.X, topLeftPoint.Y));

            Stroke newStroke = new Stroke(_stylusPoints);
            // The stroke uses the InkCanvas default drawing attributes, not the preview's blue
            // pen.
            newStroke.DrawingAttributes = _inkCanvas.DefaultDrawingAttributes;
            return newStroke;
        }



    }
}

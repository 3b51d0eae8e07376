/*
 * Provides the shared mouse handling for the shape tools, which draw a temporary shape on one
 * canvas and commit ink to an InkCanvas. A press records the start point in InkCanvas coordinates
 * and sets the drawing flag. Moves refresh the current point. A release or lost capture clears the
 * flag. Subclasses override these steps and read the protected fields.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.CounselingTools
{
    public class DrawingTool
    {
        protected readonly Canvas _canvas;
        protected readonly InkCanvas _inkCanvas;
        /// <summary>
        /// True only between a single-click press and the next release or capture loss; subclasses
        /// check it before touching their preview shape.
        /// </summary>
        protected bool _isDrawing;
        protected Point _mouseDownPoint;
        protected Point _currentMousePoint;

        public DrawingTool(Canvas canvas, InkCanvas inkCanvas)
        {
            _canvas = canvas;
            _inkCanvas = inkCanvas;
            _isDrawing = false;
        }

        internal virtual void ProcessMouseDown(MouseButtonEventArgs e)
        {
            // Only a single click starts a shape; a press with ClickCount 2 or more is left
            // unhandled.
            if (e.ClickCount == 1)
            {
                OnMouseLeftButtonDown(e);
                // Marking the press handled stops it from routing on to handlers that ignore
                // handled events.
                e.Handled = true;
            }
            
        }

        internal virtual void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Both points are taken relative to the InkCanvas, so committed strokes land where the
            // preview was drawn.
            _mouseDownPoint = e.GetPosition(_inkCanvas);
            _isDrawing = true;
        }

        internal virtual void MouseMove(MouseEventArgs e)
        {
            _currentMousePoint = e.GetPosition(_inkCanvas);
        }

        internal virtual void MouseLeftButtonUp(MouseButtonEventArgs e)
        {
            _isDrawing = false;
        }

        internal virtual void LostMouseCapture(MouseEventArgs e)
        {
            _isDrawing = false;
        }

        /// <summary>
        /// Typed text reaching the canvas; none of the shape tools takes text, so the base ignores it.
        /// </summary>
        internal virtual void TextInput(TextCompositionEventArgs e)
        {
        }
    }
}

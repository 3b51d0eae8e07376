/*
 * Hosts a shape canvas over an ink canvas, scales both from a fixed native size to the rendered
 * size, and routes mouse and text input to a drawing tool chosen by DrawingMode. Changing
 * DrawingMode or Color rebuilds the ink canvas's default drawing attributes, which strokes built
 * by the ellipse and line tools take on. Changes to NativeWidth, NativeHeight, Scale or the render
 * size all recompute one shared ScaleTransform. Stroke collection changes keep the read-only
 * CanUndo property in step and are reported to data tracking.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Zenrovio.Inspire.CounselingTools
{
    public partial class DrawingUserControl : UserControl
    {
        /// <summary>
        /// Defaults to None, so no shape tool is active until the mode is set.
        /// </summary>
        public static readonly DependencyProperty DrawingModeProperty = DependencyProperty.Register("DrawingMode", typeof(DrawingMode), typeof(DrawingUserControl), new FrameworkPropertyMetadata(DrawingMode.None, OnDrawingModeChanged));
        /// <summary>
        /// Native size is the coordinate space drawings are laid out in; the coerce callback keeps
        /// it above zero.
        /// </summary>
        public static readonly DependencyProperty NativeWidthProperty = DependencyProperty.Register("NativeWidth", typeof(double), typeof(DrawingUserControl), new FrameworkPropertyMetadata(500.0, FrameworkPropertyMetadataOptions.None, OnNativeWidthChanged, CoerceNativeWidthValue));
        public static readonly DependencyProperty NativeHeightProperty = DependencyProperty.Register("NativeHeight", typeof(double), typeof(DrawingUserControl), new FrameworkPropertyMetadata(500.0, FrameworkPropertyMetadataOptions.None, OnNativeHeightChanged, CoerceNativeHeightValue));
        /// <summary>
        /// Extra zoom factor multiplied into both axes of the layout transform.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(DrawingUserControl), new FrameworkPropertyMetadata(1.0, OnScaleChanged));
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(DrawingUserControl), new FrameworkPropertyMetadata(Colors.Black, OnColorChanged));
        
        /// <summary>
        /// Private key so only this control can set CanUndo, while CanUndoProperty exposes it
        /// read-only for binding.
        /// </summary>
        private static readonly DependencyPropertyKey CanUndoPropertyKey = DependencyProperty.RegisterReadOnly("CanUndo", typeof(bool), typeof(DrawingUserControl), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty CanUndoProperty = CanUndoPropertyKey.DependencyProperty;
        /// <summary>
        /// Null in None and Freehand modes, which turns every canvas input handler below into a
        /// no-op.
        /// </summary>
        private DrawingTool _currentDrawingTool;
        
        public DrawingUserControl() 
        {
            InitializeComponent();
            // Keeps CanUndo in step with the ink canvas's stroke collection from construction on.
            _inkCanvas.Strokes.StrokesChanged += Strokes_StrokesChanged;
        }
        
        public DrawingMode DrawingMode
        {
            get { return (DrawingMode)GetValue(DrawingModeProperty); }
            set { SetValue(DrawingModeProperty, value); }
        }
        
        private static void OnDrawingModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DrawingUserControl)d).OnDrawingModeChanged(e);
        }

        /// <summary>
        /// Each change builds a new tool object in place of the previous one, then resets the
        /// drawing attributes because FitToCurve depends on the mode.
        /// </summary>
        protected virtual void OnDrawingModeChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (DrawingMode)
            {
                case DrawingMode.None:
                case DrawingMode.Freehand:
                    _currentDrawingTool = null;
                    break;
                case DrawingMode.Ellipse:
                    _currentDrawingTool = new EllipseDrawingTool(_canvas, _inkCanvas);
                    break;
                case DrawingMode.Rectangle:
                    _currentDrawingTool = new RectangleDrawingTool(_canvas, _inkCanvas);
                    break;
                case DrawingMode.Line:
                    _currentDrawingTool = new LineDrawingTool(_canvas, _inkCanvas);
                    break;
                case DrawingMode.Arrow:
                    _currentDrawingTool = new ArrowDrawingTool(_canvas, _inkCanvas);
                    break;
            }

            ResetDefaultDrawingAttributes();
        }
        
        public double NativeWidth
        {
            get { return (double)GetValue(NativeWidthProperty); }
            set { SetValue(NativeWidthProperty, value); }
        }
        
        private static void OnNativeWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DrawingUserControl)d).OnNativeWidthChanged(e);
        }

        protected virtual void OnNativeWidthChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateCanvasLayoutTransforms(RenderSize);
        }

        /// <summary>
        /// Coerces zero or negative widths to double.Epsilon so the divisor in
        /// UpdateCanvasLayoutTransforms stays above zero.
        /// </summary>
        private static object CoerceNativeWidthValue(DependencyObject d, object value)
        {
            double nativeWidth = (double)value;
            
            if (nativeWidth <= 0)
            {
                nativeWidth = double.Epsilon;
            }
            
            return (nativeWidth);
        }
        
        public double NativeHeight
        {
            get { return (double)GetValue(NativeHeightProperty); }
            set { SetValue(NativeHeightProperty, value); }
        }
        
        private static void OnNativeHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DrawingUserControl)d).OnNativeHeightChanged(e);
        }

        protected virtual void OnNativeHeightChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateCanvasLayoutTransforms(RenderSize);
        }

        /// <summary>
        /// Same rule as CoerceNativeWidthValue, applied to the vertical divisor.
        /// </summary>
        private static object CoerceNativeHeightValue(DependencyObject d, object value)
        {
            double nativeHeight = (double)value;
            
            if (nativeHeight <= 0)
            {
                nativeHeight = double.Epsilon;
            }
            
            return (nativeHeight);
        }
        
        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }
        
        private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DrawingUserControl)d).OnScaleChanged(e);
        }

        protected virtual void OnScaleChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateCanvasLayoutTransforms(RenderSize);
        }
        
        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
        
        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DrawingUserControl)d).OnColorChanged(e);
        }

        protected virtual void OnColorChanged(DependencyPropertyChangedEventArgs e)
        {
            ResetDefaultDrawingAttributes();
        }
        
        public bool CanUndo
        {
            get { return (bool)GetValue(CanUndoProperty); }
        }

        /// <summary>
        /// Writes through the private key, since the public CanUndo has no setter.
        /// </summary>
        protected void SetCanUndo(bool value)
        {
            SetValue(CanUndoPropertyKey, value);
        }
        
        /// <summary>
        /// Removes the most recently added stroke, whichever tool drew it; with no strokes it does
        /// nothing.
        /// </summary>
        public void Undo()
        {
            int last = _inkCanvas.Strokes.Count;
            
            if (last > 0)
            {
                _inkCanvas.Strokes.RemoveAt(last - 1);
            }
        }
        
        public void Clear()
        {
            _inkCanvas.Strokes.Clear();
        }
        
        /// <summary>
        /// Uses the new size from the event, while the property-change handlers use RenderSize from
        /// the last layout.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            UpdateCanvasLayoutTransforms(sizeInfo.NewSize);
        }
        
        private void _canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_currentDrawingTool != null)
            {
                // Only presses while a shape tool is active move focus to the canvas, where the
                // text input handler listens.
                _canvas.Focus();
                _currentDrawingTool.OnMouseLeftButtonDown(e);
            }
        }
        
        private void _canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (_currentDrawingTool != null)
            {
                _currentDrawingTool.MouseMove(e);
            }
        }
        
        private void _canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_currentDrawingTool != null)
            {
                _currentDrawingTool.MouseLeftButtonUp(e);
            }
        }
        
        private void _canvas_TextInput(object sender, TextCompositionEventArgs e)
        {
            if (_currentDrawingTool != null)
            {
                _currentDrawingTool.TextInput(e);
            }
        }
        
        /// <summary>
        /// Forwarded so a tool can drop its preview when capture ends without a button release.
        /// </summary>
        private void _canvas_LostMouseCapture(object sender, MouseEventArgs e)
        {
            if (_currentDrawingTool != null)
            {
                _currentDrawingTool.LostMouseCapture(e);
            }
        }
        
        private void _grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Clips to the grid's own bounds so scaled canvas content is not drawn outside the
            // control.
            _grid.Clip = new RectangleGeometry(new Rect(e.NewSize));
        }
        
        private void Strokes_StrokesChanged(object sender, System.Windows.Ink.StrokeCollectionChangedEventArgs e)
        {
            // Every stroke change, including those from Undo and Clear, is reported under the same
            // action name.
            DataTracking.TrackData.HLSActionTaken("Drawing Tools Used");
            SetCanUndo(_inkCanvas.Strokes.Count > 0);
        }
        
        private void ResetDefaultDrawingAttributes()
        {
            // A new object each time, so strokes already holding the previous attributes keep
            // their old color and smoothing.
            System.Windows.Ink.DrawingAttributes defaultDrawingAttributes = new System.Windows.Ink.DrawingAttributes();
            defaultDrawingAttributes.Color = Color;
            // Curve fitting is on only for freehand ink, so shape strokes keep their exact
            // computed points.
            defaultDrawingAttributes.FitToCurve = DrawingMode == DrawingMode.Freehand;
            _inkCanvas.DefaultDrawingAttributes = defaultDrawingAttributes;
        }
        
        private void UpdateCanvasLayoutTransforms(Size renderSize)
        {
            // Example: a 1000x500 render size with the default 500x500 native size and Scale 1
            // gives factors 2 and 1; Scale 2 doubles both.
            ScaleTransform transform = new ScaleTransform((renderSize.Width / NativeWidth) * Scale, (renderSize.Height / NativeHeight) * Scale);
            _canvas.LayoutTransform = transform;
            // Both layers share the one transform so shapes and ink stay aligned.
            _inkCanvas.LayoutTransform = transform;
        }
    }
}

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing {
	using Zenrovio.Inspire.Framework.FittingLogicCore;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Automation;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Media.Animation;
	using System.Windows.Media.Imaging;

	public partial class GraphCurveControl : UserControl, INotifyPropertyChanged {
		public static readonly DependencyProperty HoverCursorProperty;
		static GraphCurveControl() {
			HoverCursorProperty = DependencyProperty.Register("HoverCursor", typeof(Cursor), typeof(GraphCurveControl), new FrameworkPropertyMetadata(Cursors.Arrow));
		}		// Cursor HoverCursor

		/// <summary>
		/// Get/sets the Cursor applied to this control.
		/// </summary>
		public Cursor HoverCursor
		{
			get { return ((Cursor)GetValue(HoverCursorProperty)); }
			set { SetValue(HoverCursorProperty, value); }
		}

		#region Values contingent upon graph size

		private GraphControl _graphControl;
		/// <summary>
		/// Gets the associated GraphControl.
		/// </summary>
		internal GraphControl GraphControl
		{
			get
			{
				return _graphControl;
			}
		}

		#endregion		// Values contingent upon graph size


		public GraphCurveControl() {
            //May want to turn this false to prevent mousing onto things
			IsHitTestVisible = true;

			// Initialize the WPF control, loading the .xaml
			InitializeComponent();

			// ----------------------------------------------
			// Event subscription
			// ----------------------------------------------
			IsEnabledChanged += GraphCurveControl_IsEnabledChanged;
			Loaded += GraphCurveControl_Loaded;
			LayoutUpdated += GraphCurveControl_LayoutUpdated;
			// ----------------------------------------------

			Focusable = true;
			LostFocus += GraphCurveControl_LostFocus;
			// Key events are handled here rather than on the handles, so the curve reacts
			// whichever of its parts has focus.
			KeyDown += GraphCurveControl_KeyDown;   //We're going to receive the key event directly, even if hidden behind an adjustment handle.
		}		// ()


        internal void GraphCurveControl_KeyDown(object sender, KeyEventArgs e)
		{
            if (CurveAdjustmentCallback == null)
            {
                return;
            }

            if (SuppressMouseAdjustment)
			{
				return;
			}

			// The key is marked handled even when it is ignored below, so arrow and tab keys never
			// move focus away from the curve.
			e.Handled = true;

			if (_isDraggingHandle || _isDraggingCurve)
			{
				//Ignore keystrokes during mouse drag
				return;
			}

			if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
			{
				//Ignore system keyboard shortcuts and keys we don't use.
				return;
			}

			var shiftKeyIsPressed = false;
			if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
			{
				shiftKeyIsPressed = true;
				// With Shift held, only Tab continues, as Shift+Tab selects the previous handle.
				// All other shifted keys are dropped.
				if ((e.Key != Key.Tab))
				{
					return;
				}
			}

			var positionDelta = 0;
			if ((e.Key == Key.Up) || (e.Key == Key.PageUp))
			{
				// Up means a negative delta, the same sign the mouse handlers use for upward pixel
				// motion.
				positionDelta = -1;
			}
			else if ((e.Key == Key.Down) || (e.Key == Key.PageDown))
			{
				positionDelta = 1;
			}

			// A single keypress is wrapped in its own Begin/End pair. It is never merged into a
			// mouse sequence, because keys are ignored during drags.
			if ((positionDelta != 0) && (CurveAdjustmentCallback != null))
			{
				CurveAdjustmentCallback.OnAdjustmentSequenceBegin();
				CurveAdjustmentCallback.OnAdjustmentChange_Keypress(positionDelta);
				CurveAdjustmentCallback.OnAdjustmentSequenceEnd();
			}
			else if ((e.Key == Key.Right) || ((e.Key == Key.Tab) && (!shiftKeyIsPressed)))
			{
				CurveAdjustmentCallback.OnKeyboardSelectNextAdjustment(true);
			}
			else if ((e.Key == Key.Left) || ((e.Key == Key.Tab) && shiftKeyIsPressed))
			{
				CurveAdjustmentCallback.OnKeyboardSelectNextAdjustment(false);
			}
		}

		private bool JustLoaded = true;
		private void GraphCurveControl_LayoutUpdated(object sender, EventArgs e)
		{
			// This runs once after each Loaded. The outer GraphControl and its axes are needed
			// before any pixel conversion, so the point lists are built only from this point on.
			if (JustLoaded)
			{
				JustLoaded = false;

				// Find the parent GraphControl
				_graphControl = GraphControl.FindOuterGraphControl(this);

				// Bind our children elements to the ArrangeCompleted property of the base graph control.
				Binding binding = new Binding("ArrangeCompletedBindingObject");
				binding.Source = _graphControl;
				// Binding PerformLayout to the graph's arrange notification makes each change of
				// that value rebuild the pixel points through the property callback.
				SetBinding(PerformLayoutProperty, binding);
				UpdateAllPointsDictionary();
				UpdateHiddenPointsDictionary();
			}
		}

		private void GraphCurveControl_Loaded(object sender, RoutedEventArgs e)
		{
			JustLoaded = true;
		}


		#region Event Handlers

		//---------------------------------------------------------------
		//	Event PropertyChanged
		//---------------------------------------------------------------
		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string property)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}

		private void GraphCurveControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			UpdateAdjustableSegmentVisibility();
			UpdateHighlightSegmentsAppearance();
			OnPropertyChanged("RegionPathVisibility");
		}

		/// <summary>
		/// This property exists only as a binding target whose change callback recomputes pixel
		/// points after the graph re-arranges.
		/// </summary>
		private static readonly DependencyProperty PerformLayoutProperty = DependencyProperty.Register(
			 "PerformLayout",
			 typeof(int),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurve = (GraphCurveControl)o;
				 graphCurve.UpdateAllPointsDictionary();
			 }));
		private int PerformLayout
		{
			get { return ((int)GetValue(PerformLayoutProperty)); }
			set { SetValue(PerformLayoutProperty, value); }
		}
		#endregion // Event Handlers


		#region Drawing Properties
		//---------------------------------------------------------------
		//	Property StrokeThickness
		//---------------------------------------------------------------
		public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
			 "StrokeThickness",
			 typeof(double),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(1.0, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurve = (GraphCurveControl)o;
				 graphCurve.UpdateHighlightSegmentsAppearance();  // When this changes, recreate the portions of the curve that make up the highlighted curve segments.
			 }));							// StrokeThickness

		/// <summary>
		/// Get/sets the thickness of the unselected portions of the graph curve.
		/// </summary>
		public double StrokeThickness
		{
			get { return ((double)GetValue(StrokeThicknessProperty)); }
			set { SetValue(StrokeThicknessProperty, value); }
		}

		//---------------------------------------------------------------
		//	Property HighlightedStrokeThickness
		//---------------------------------------------------------------
		public static readonly DependencyProperty HighlightedStrokeThicknessProperty = DependencyProperty.Register(
			 "HighlightedStrokeThickness",
			 typeof(double),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(0.0, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurve = (GraphCurveControl)o;
				 graphCurve.UpdateHighlightSegmentsAppearance();  // When this changes, recreate the portions of the curve that make up the highlighted curve segments.
			 }));							// HighlightedStrokeThickness

		/// <summary>
		/// Get/sets the thickness of the highlighted portions of the graph curve.
		/// </summary>
		public double HighlightedStrokeThickness
		{
			get { return ((double)GetValue(HighlightedStrokeThicknessProperty)); }
			set { SetValue(HighlightedStrokeThicknessProperty, value); }
		}

		//---------------------------------------------------------------
		//	Property StrokeDashArray
		//---------------------------------------------------------------
		public static readonly DependencyProperty StrokeDashArrayProperty = DependencyProperty.Register(
			 "StrokeDashArray",
			 typeof(DoubleCollection),
			 typeof(GraphCurveControl));									// StrokeDashArray

		/// <summary>
		/// Get/sets the dash array to use for the non-highlighted portions of the curve.
		/// </summary>
		public DoubleCollection StrokeDashArray
		{
			get { return ((DoubleCollection)GetValue(StrokeDashArrayProperty)); }
			set { SetValue(StrokeDashArrayProperty, value); }
		}

		//---------------------------------------------------------------
		//	Property HideAdjustableRegion
		//---------------------------------------------------------------
		public static readonly DependencyProperty HideAdjustableRegionProperty = DependencyProperty.Register(
			 "HideAdjustableRegion",
			 typeof(bool),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(false, delegate(DependencyObject o, DependencyPropertyChangedEventArgs args) {
				 GraphCurveControl graphCurve = (GraphCurveControl)o;
				 graphCurve.OnPropertyChanged("RegionPathVisibility");
			 }));								// HideAdjustableRegion

		/// <summary>
		/// Get/sets whether to draw the shaded adjustable region.
		/// </summary>
		public bool HideAdjustableRegion
		{
			get { return ((bool)GetValue(HideAdjustableRegionProperty)); }
			set { SetValue(HideAdjustableRegionProperty, value); }
		}

		//---------------------------------------------------------------
		//	Property BaseColor
		//---------------------------------------------------------------
		public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register(
			 "BaseColor",
			 typeof(Color),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurve = (GraphCurveControl)o;
				 graphCurve.UpdateHighlightSegmentsAppearance();
				 graphCurve.OnPropertyChanged("ActualMainCurveStroke");
			 }));						// BaseColor

		/// <summary>
		/// Get/sets the color for unselected portions of the graph curve.
		/// </summary>
		public Color BaseColor
		{
			get { return ((Color)GetValue(BaseColorProperty)); }
			set { SetValue(BaseColorProperty, value); }
		}

		//---------------------------------------------------------------
		//	Property HighlightColor
		//---------------------------------------------------------------
		public static readonly DependencyProperty HighlightColorProperty = DependencyProperty.Register(
			 "HighlightColor",
			 typeof(Color),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(Colors.Transparent, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurve = (GraphCurveControl)o;
				 graphCurve.UpdateHighlightSegmentsAppearance();									// When this changes, recreate the portions of the curve that make up the highlighted curve segments.
			 }));						// HighlightColor

		/// <summary>
		/// Get/sets the color that should be used for highlighted segments of the curve.
		/// </summary>
		public Color HighlightColor
		{
			get { return ((Color)GetValue(HighlightColorProperty)); }
			set { SetValue(HighlightColorProperty, value); }
		}

		public Brush ActualMainCurveStroke
		{
			get
			{
				if (IsEnabled)
				{
					return GetBaseColorBrush();
				}
				else
				{
					// A disabled control draws the curve, region fill and handles in the gray
					// resource brush, whatever BaseColor is.
					return (Brush)Resources["_disabledBrush"];
				}
			}
		}


		internal Brush GetBaseColorBrush()
		{
			return new SolidColorBrush(BaseColor);
		}

		internal Brush GetFadedBrush()
		{
			double opacity = 1;
			if (GraphControl != null)
			{
				opacity = GraphControl.NonHighlightedCurveSegmentOpacity;
			}
			// Only alpha is scaled. Example: A 255 with opacity 0.4 gives 102. Without a
			// GraphControl the colour stays fully opaque.
			return new SolidColorBrush(Color.FromArgb((byte)(BaseColor.A * opacity), BaseColor.R, BaseColor.G, BaseColor.B));
		}

		//---------------------------------------------------------------
		//	Property ShimmerAnimation
		//---------------------------------------------------------------
		private ObjectAnimationUsingKeyFrames _shimmerAnimation;
		public ObjectAnimationUsingKeyFrames ShimmerAnimation
		{
			get { return _shimmerAnimation; }
		}

		//---------------------------------------------------------------
		//	Property SingleFrameShimmerBrush
		//---------------------------------------------------------------
		private Brush _singleFrameShimmerBrush;
		public Brush SingleFrameShimmerBrush
		{
			get { return _singleFrameShimmerBrush; }
		}

		//---------------------------------------------------------------
		//	Function SetupShimmerAnimation
		//---------------------------------------------------------------
		private void SetupShimmerAnimation()
		{
			// 22 frames of 22 by 22 px tiles are built. Frame i is stored at index 21 - i, so the
			// animation plays the bright band moving from the last column toward the first.
			int qtyBrushes = 22;
			Brush[] brushes = new Brush[qtyBrushes];
			for (int i = 0; i < qtyBrushes; i++) {
				// 12 levels cover distances 0 to 11, and 11 is exactly 22 / 2, the largest wrapped
				// distance a pixel can have.
				List<byte> opacities = CreateOpacities(12, 200, 0);
				List<int> brightnessModifiers = CreateBrightnessModifiers(12, -40, 0);
				brushes[qtyBrushes - 1 - i] = CreateShimmeringBmpBrush(BaseColor, qtyBrushes, opacities, brightnessModifiers, i);
			}

			_singleFrameShimmerBrush = brushes[0];

			// Create opacity mask animation
			_shimmerAnimation = new ObjectAnimationUsingKeyFrames();
			_shimmerAnimation.RepeatBehavior = RepeatBehavior.Forever;
			_shimmerAnimation.Duration = new Duration(TimeSpan.FromSeconds(1.0));
			_shimmerAnimation.FillBehavior = FillBehavior.HoldEnd;

			foreach (Brush brush in brushes) {
				DiscreteObjectKeyFrame keyFrame = new DiscreteObjectKeyFrame(brush);
				_shimmerAnimation.KeyFrames.Add(keyFrame);
			}
		}

		private List<byte> CreateOpacities(int qtyBrushes, byte startVal, byte endVal)
		{
			List<byte> result = new List<byte>();
			// Negative steps rely on byte wraparound. Example: (0 - 200) / 11 = -18 becomes 238 as
			// a byte, and adding it wraps to 182, 164 and so on, down to 2.
			byte diff = (byte)((endVal - startVal) / (qtyBrushes - 1));
			for (int i = 0; i < qtyBrushes; i++) {
				result.Add(startVal);
				startVal += diff;
			}
			return result;
		}

		private List<int> CreateBrightnessModifiers(int qtyBrushes, int startVal, int endVal)
		{
			List<int> result = new List<int>();
			// Integer division truncates. Example: -40 to 0 over 12 levels gives a step of 3, so
			// the levels end at -7, not at 0.
			int diff = (endVal - startVal) / (qtyBrushes - 1);
			for (int i = 0; i < qtyBrushes; i++) {
				result.Add(startVal);
				startVal += diff;
			}
			return result;
		}

		private Brush CreateShimmeringBmpBrush(Color baseColor, int qtyBrushes, List<byte> opacities, List<int> brightnessModifiers, int idxBrush)
		{
			int width = qtyBrushes;
			int height = qtyBrushes;


			PixelFormat pf = PixelFormats.Bgra32;
			int stride = (width * pf.BitsPerPixel + 7) / 8;
			byte[] pixels = new byte[stride * height];
			int maxDiff = qtyBrushes / 2;
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					// The distance wraps around the tile width, so the band is continuous across
					// tile seams. Example: x = 20 and frame 1 give 19, which becomes 22 - 19 = 3.
					int diff = Math.Abs(x - idxBrush);
					if (diff > maxDiff) {
						diff = qtyBrushes - diff;
					}
					int diff2 = Math.Abs(y - idxBrush);
					if (diff2 > maxDiff) {
						diff2 = qtyBrushes - diff2;
					}
					// The pixel takes the nearer of its column and row distances, giving a
					// cross-shaped band.
					int minDiff = Math.Min(diff, diff2);
					int index = y * stride + x * ((pf.BitsPerPixel + 7) / 8);
					// Each channel is clamped to 0..255 after the brightness offset, so dark base
					// colours stay at 0 instead of wrapping.
					pixels[index] = (byte)Math.Min(255, Math.Max(0, baseColor.B + brightnessModifiers[minDiff]));       // Blue
					pixels[index + 1] = (byte)Math.Min(255, Math.Max(0, baseColor.G + brightnessModifiers[minDiff]));   // Green
					pixels[index + 2] = (byte)Math.Min(255, Math.Max(0, baseColor.R + brightnessModifiers[minDiff]));     // Red
					pixels[index + 3] = opacities[minDiff];     // Alpha
				}
			}

			// Absolute viewport units with Tile repeat the 22 px bitmap at its true size across
			// the stroke.
			return new ImageBrush(BitmapSource.Create(width, height, 96, 96, pf, null, pixels, stride)) {
				Viewport = new Rect(0, 0, width, height),
				ViewportUnits = BrushMappingMode.Absolute,
				TileMode = TileMode.Tile,
				Stretch = Stretch.None
			};
		}
		#endregion // Drawing Properties


		#region Curve visibility properties
		//---------------------------------------------------------------
		//	Property DefaultVisibility
		//---------------------------------------------------------------
		public static readonly DependencyProperty DefaultVisibilityProperty = DependencyProperty.Register(
			 "DefaultVisibility",
			 typeof(bool),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(true, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.OnPropertyChanged("ActualCurveVisibility");
			 }));						// DefaultVisibility

		/// <summary>
		/// Gets/sets whether the graph curve should be shown (if true) or hidden (if false), with all the possible combinations of
		/// DefaultVisibility and VisibilityOverride.
		/// </summary>
		public bool DefaultVisibility
		{
			get { return ((bool)GetValue(DefaultVisibilityProperty)); }
			set { SetValue(DefaultVisibilityProperty, value); }
		}

		//---------------------------------------------------------------
		//	Property VisibilityOverride
		//---------------------------------------------------------------
		public static readonly DependencyProperty VisibilityOverrideProperty = DependencyProperty.Register(
			 "VisibilityOverride",
			 typeof(bool?),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(null, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.OnPropertyChanged("ActualCurveVisibility");
			 }));						// VisibilityOverride

		/// <summary>
		/// Gets/sets whether the graph curve should be shown (if true) or hidden (if false), overriding the DefaultVisibility.  (The bool is nullable,
		/// so that the override can be met with "no override".)
		/// </summary>
		public bool? VisibilityOverride
		{
			get { return ((bool?)GetValue(VisibilityOverrideProperty)); }
			set { SetValue(VisibilityOverrideProperty, value); }
		}

		//---------------------------------------------------------------
		//	Property DotsShouldShowAtEndOfCurve
		//---------------------------------------------------------------
		public static readonly DependencyProperty DotsShouldShowAtEndOfCurveProperty = DependencyProperty.Register(
			 "DotsShouldShowAtEndOfCurve",
			 typeof(bool),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(false, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.CreateHighlightSegments();
			 }));   // DotsShouldShowAtEndOfCurve

		/// <summary>
		/// Get/sets whether the part of the curve above DotsStartFrequency should be drawn dotted.
		/// </summary>
		public bool DotsShouldShowAtEndOfCurve
		{
			get { return ((bool)GetValue(DotsShouldShowAtEndOfCurveProperty)); }
			set { SetValue(DotsShouldShowAtEndOfCurveProperty, value); }
		}

		//---------------------------------------------------------------
		//	Property DotsStartFrequency
		//---------------------------------------------------------------
		public static readonly DependencyProperty DotsStartFrequencyProperty = DependencyProperty.Register(
			 "DotsStartFrequency",
			 typeof(int),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(100000, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 // The default of 100000 lies above the 10000 Hz extension bound, so dots never
				 // appear unless this is lowered.
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.CreateHighlightSegments();
			 }));  // DotsStartFrequency

		/// <summary>
		/// Get/sets the frequency which determines which part of the curve should be solid before transitioning to dotted.
		/// </summary>
		public int DotsStartFrequency
		{
			get { return ((int)GetValue(DotsStartFrequencyProperty)); }
			set { SetValue(DotsStartFrequencyProperty, value); }
		}

		/// <summary>
		/// Get/sets whether the curve should be dropped by a drop shadow.
		/// </summary>
		private bool _showDropShadow;
		public bool ShowDropShadow
		{
			get { return _showDropShadow; }
			set
			{
				_showDropShadow = value;
				// This is a plain field with no binding notification. Only segment appearance is
				// refreshed.
				UpdateHighlightSegmentsAppearance();
			}
		}


		#endregion // Curve visibility


		#region Curve geometry

		//---------------------------------------------------------------
		//	Property Tension
		//---------------------------------------------------------------
		public static readonly DependencyProperty TensionProperty = DependencyProperty.Register(
			"Tension",
			typeof(double),
			typeof(GraphCurveControl),
			new FrameworkPropertyMetadata(0.0, 
				delegate (DependencyObject o, DependencyPropertyChangedEventArgs e) {
					GraphCurveControl control = o as GraphCurveControl;
					control.UpdateAllPointsDictionary();
				}));                        // Tension

		/// <summary>
		/// Gets/Sets the tension for the curve.
		/// </summary>
		public double Tension
		{
			get { return ((double)GetValue(TensionProperty)); }
			// Tension is a dependency property, yet it also raises PropertyChanged for bindings
			// that use INotifyPropertyChanged.
			set { SetValue(TensionProperty, value); OnPropertyChanged("Tension"); }
		}   // Tension

		//---------------------------------------------------------------
		//	Property ExtendCurveToBounds
		//---------------------------------------------------------------
		public static readonly DependencyProperty ExtendCurveToBoundsProperty = DependencyProperty.Register(
			"ExtendCurveToBounds",
			typeof(bool),
			typeof(GraphCurveControl),
			new FrameworkPropertyMetadata(false, 
				delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
					GraphCurveControl control = o as GraphCurveControl;
					control.UpdateAllPointsDictionary();
				}));                        // ExtendCurveToBounds

		/// <summary>
		/// Gets/Sets whether the curve is extended to 100 Hz and 10000 Hz using its first and last values.
		/// </summary>
		public bool ExtendCurveToBounds
		{
			get { return ((bool)GetValue(ExtendCurveToBoundsProperty)); }
			set { SetValue(ExtendCurveToBoundsProperty, value); OnPropertyChanged("ExtendCurveToBounds"); }
		}   // ExtendCurveToBounds

		//---------------------------------------------------------------
		//	Property OpacityMaskRadius
		//---------------------------------------------------------------
		public static readonly DependencyProperty OpacityMaskRadiusProperty = DependencyProperty.Register(
			"OpacityMaskRadius",
			typeof(int),
			typeof(GraphCurveControl),
			new FrameworkPropertyMetadata(0));   // OpacityMaskRadius

		/// <summary>
		/// Gets/Sets the opacity mask radius for the curve.  When 0 (default), the opacity mask is disabled.
		/// </summary>
		public int OpacityMaskRadius
		{
			get { return ((int)GetValue(OpacityMaskRadiusProperty)); }
			// OpacityMaskBrush is computed, so only direct assignment through this setter raises
			// its change notice. Bindings that set the property bypass the setter.
			set { SetValue(OpacityMaskRadiusProperty, value); OnPropertyChanged("OpacityMaskBrush"); }
		}   // OpacityMaskRadius

		//---------------------------------------------------------------
		//	Property OpacityMaskBrush
		//---------------------------------------------------------------
		public DrawingBrush OpacityMaskBrush
		{
			get
			{
				if (_graphControl == null)
				{
					return null;
				}

				// A radius of 0 or less disables the mask. Binding a null OpacityMask leaves the
				// curve fully drawn.
				int radius = OpacityMaskRadius;
				if (radius <= 0)
				{
					return null;
				}


				int actualFreqEnd;
				PointCollection allPoints = GetPointCollectionForSection(_freqMin, _freqMax, false, out actualFreqEnd);
				if (allPoints.Count <= 0)
				{
					return null;
				}

				Pen drawingPen = new Pen(Brushes.Yellow, 1.0);
				double width = _graphControl.GraphWidthPix;
				double height = _graphControl.GraphHeightPix;
				// The mask starts as a filled rectangle over the whole graph. Areas removed from
				// it become transparent, hiding the curve there.
				GeometryDrawing geoDrawing = new GeometryDrawing(Brushes.LightSalmon, drawingPen, new RectangleGeometry(new Rect(0, 0, _graphControl.GraphWidthPix, _graphControl.GraphHeightPix)));
				Geometry geometry = geoDrawing.Geometry;

				for (int i = 0; i < allPoints.Count; i++)
				{
					// With ExtendCurveToBounds, the first and last points are only the 100 and
					// 10000 Hz pads, so they get no hole.
					if ((!ExtendCurveToBounds) || ((i != 0) && (i != (allPoints.Count - 1))))
					{
						EllipseGeometry ellipseGeometry = new EllipseGeometry(allPoints[i], radius, radius);
						// Each curve point cuts a circle of the given radius out of the mask.
						geometry = Geometry.Combine(geometry, ellipseGeometry, GeometryCombineMode.Exclude, null);
					}
				}

				if ((HiddenPoints != null) && (HiddenPoints.Count > 0))
				{
					// For every hidden point, the band between the nearest curve points on either
					// side is cut out. The band is skipped when the hidden point lies before the
					// first point or after the last.
					foreach(KeyValuePair<int,Point> hiddenPair in _hiddenPointsDictionary)
					{
						double prevX = 0;
						double nextX = _graphControl.GraphWidthPix;
						foreach (var point in allPoints)
						{
							if (point.X < hiddenPair.Value.X)
							{
								prevX = point.X;
							}
							else if (point.X > hiddenPair.Value.X)
							{
								nextX = point.X;
								break;
							}
						}

						if ((prevX > 0) && (nextX < _graphControl.GraphWidthPix))
						{
							RectangleGeometry rectGeom = new RectangleGeometry(new Rect(prevX, 0, nextX - prevX, _graphControl.GraphHeightPix));
							geometry = Geometry.Combine(geometry, rectGeom, GeometryCombineMode.Exclude, null);
						}
					}
				}

				geoDrawing.Geometry = geometry;

				DrawingBrush brush = new DrawingBrush(geoDrawing);
				brush.ViewportUnits = BrushMappingMode.Absolute;
				brush.Viewport = new Rect(0, 0, _graphControl.GraphWidthPix, _graphControl.GraphHeightPix);
				brush.Stretch = Stretch.None;
				brush.AlignmentX = AlignmentX.Center;
				brush.AlignmentY = AlignmentY.Center;
				return brush;
			}
		}   // OpacityMaskBrush
		#endregion // Curve geometry


		#region Curve points
		//---------------------------------------------------------------
		//	Property ActualCurveVisibility
		//---------------------------------------------------------------
		public Visibility ActualCurveVisibility
		{
			get
			{
				// A non-null override wins over DefaultVisibility. Both map false to Collapsed, so
				// a hidden curve takes no layout space and gets no mouse input.
				if (VisibilityOverride != null)
				{
					return VisibilityOverride.Value ? Visibility.Visible : Visibility.Collapsed;
				}
				return DefaultVisibility ? Visibility.Visible : Visibility.Collapsed;
			}
		}												// ActualCurveVisibility


		#region Main points list

		private int _freqMin;
		private int _freqMax;
		private const int _freqStep = 25;

		//---------------------------------------------------------------
		//	Property AllPoints
		//---------------------------------------------------------------
		public static readonly DependencyProperty AllPointsProperty = DependencyProperty.Register(
			 "AllPoints",
			 typeof(SortedList<int, double>),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(null, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurve = (GraphCurveControl)o;
				 graphCurve.UpdateAllPointsDictionary();
			 }));								// AllPoints

		/// <summary>
		/// Contains the datapoints for the displayed portion of the curve, in dB.  Key = freq, Value = dB.
		/// </summary>
		public SortedList<int, double> AllPoints
		{
			get { return (SortedList<int, double>)GetValue(AllPointsProperty); }
			set { SetValue(AllPointsProperty, value); }
		}

		internal SortedList<int, Point> AllPointsDictionary
		{
			get { return _allPointsDictionary; }
		}

		private SortedList<int, Point> _allPointsDictionary = new SortedList<int, Point>();
		private void UpdateAllPointsDictionary()
		{
			// A new list is built every time. Anything holding the old one through
			// AllPointsDictionary keeps stale points.
			_allPointsDictionary = new SortedList<int, Point>();

			// With no data or no graph yet, the range collapses to 0..0. Highlight segments are
			// then rebuilt empty and handles keep their last positions.
			if ((AllPoints == null) || (AllPoints.Count == 0) || (_graphControl == null))
			{
				_freqMin = _freqMax = 0;
				CreateHighlightSegments();
				UpdateAdjustableSegmentPositions();
				return;
			}

			IAxis axisX = _graphControl.XAxis;
			IAxis axisY = _graphControl.YAxis;
			SortedList<int, double> pointsDict = new SortedList<int, double>();

			if (ExtendCurveToBounds)
			{
				// The pads at 100 and 10000 Hz repeat the first and last values. Add throws if
				// AllPoints already has a key at either frequency.
				pointsDict.Add(100, AllPoints.First().Value);
			}

			foreach (KeyValuePair<int, double> pair in AllPoints)
			{
				pointsDict.Add(pair.Key, pair.Value);
			}

			if (ExtendCurveToBounds)
			{
				pointsDict.Add(10000, AllPoints.Last().Value);
			}

			// A tension of 0 returns pointsDict itself unchanged. Otherwise the result holds
			// interpolated points spaced by the tolerance of 25.
			pointsDict = CreateSpline(pointsDict, this.Tension, 25.0);
			foreach (KeyValuePair<int, double> pair in pointsDict)
			{
				_allPointsDictionary.Add(pair.Key, new Point(axisX.ToPix(pair.Key), axisY.ToPix(pair.Value)));
			}

			// _freqMin and _freqMax bound every section lookup and highlight walk, so they must be
			// set before CreateHighlightSegments runs.
			_freqMin = pointsDict.First().Key;
			_freqMax = pointsDict.Last().Key;

			CreateHighlightSegments();
			UpdateAdjustableSegmentPositions();
			UpdateRegionGeometry();
			OnPropertyChanged("OpacityMaskBrush");
		}

		/// <summary>
		/// Builds a cardinal-style spline in frequency/dB space. Each span pt1 to pt2 uses pt0 and
		/// pt3 as neighbours, and the end spans repeat their end point as the missing neighbour.
		/// Null or empty input returns null, and one point returns just that point.
		/// </summary>
		public static SortedList<int, double> CreateSpline(SortedList<int, double> pts, double tension, double tolerance)
		{
			if (tension == 0)
			{
				return pts;
			}

			if (pts == null)
			{
				return null;
			}
			if (pts.Count < 1)
			{
				return null;
			}
			SortedList<int, double> rv = new SortedList<int, double>();
			rv.Add(pts.ElementAt(0).Key, pts.ElementAt(0).Value);
			if (pts.Count < 2)
			{
				return rv;
			}

			if (pts.Count == 2) // just straight line
			{
				// Two points: both neighbours repeat the ends, so the span is drawn using the ends
				// alone.
				Segment(rv, pts.ElementAt(0), pts.ElementAt(0), pts.ElementAt(1), pts.ElementAt(1), tension, tolerance);
				return rv;
			}

			// The loop stops at Count - 2, which draws the last span. The branch for Count - 1 is
			// never reached.
			for (int i = 0; i < pts.Count; i++)	// regular case where pt0pt1pt2pt3 are meaningful
			{
				if (i == 0)
				{
					Segment(rv, pts.ElementAt(0), pts.ElementAt(0), pts.ElementAt(1), pts.ElementAt(2), tension, tolerance);
				}
				else if (i == pts.Count - 2)
				{
					Segment(rv, pts.ElementAt(i - 1), pts.ElementAt(i), pts.ElementAt(i + 1), pts.ElementAt(i + 1), tension, tolerance);
					break;
				}
				else if (i == pts.Count - 1)
				{
				}
				else
				{
					Segment(rv, pts.ElementAt(i - 1), pts.ElementAt(i), pts.ElementAt(i + 1), pts.ElementAt(i + 2), tension, tolerance);
				}
			}

			return rv;
		}

		private static void Segment(SortedList<int, double> points, KeyValuePair<int, double> pt0, KeyValuePair<int, double> pt1, KeyValuePair<int, double> pt2, KeyValuePair<int, double> pt3, double tension, double tolerance)
		{
			// The a, b, c and d terms are the cubic coefficients in t for x and y. They give pt1
			// at t = 0 and pt2 at t = 1.
			double ax = tension * (pt2.Key - pt0.Key);
			double ay = tension * (pt2.Value - pt0.Value);
			double bx = tension * (pt3.Key - pt1.Key);
			double by = tension * (pt3.Value - pt1.Value);

			double cx = (ax + bx) + 2 * (pt1.Key - pt2.Key);
			double cy = (ay + by) + 2 * (pt1.Value - pt2.Value);
			double dx = ((-2 * ax) - bx) + (3 * (pt2.Key - pt1.Key));
			double dy = ((-2 * ay) - by) + (3 * (pt2.Value - pt1.Value));

			double xCoeff0 = ax;
			double yCoeff0 = ay;
			double xCoeff3 = pt1.Key;
			double yCoeff3 = pt1.Value;


			//Bring it in as an int to save time in our division
			int lengthSegment = (int)((Math.Abs((int)(pt1.Key) - pt2.Key) + Math.Abs(pt1.Value - pt2.Value)) / tolerance);
			for (int i = 1; i < lengthSegment; i++)
			{
				// t runs from 1/(n-1) up to exactly 1, so each span ends on pt2. pt1 comes from
				// the previous span or from the first point added by the caller.
				double t = (double)(i) / (lengthSegment - 1);
				// x is truncated to whole Hz. Samples landing on an existing key are dropped, so
				// the first value at a frequency wins.
				int xVal = (int)(cx * t * t * t + dx * t * t + xCoeff0 * t + xCoeff3);
				double yVal = cy * t * t * t + dy * t * t + yCoeff0 * t + yCoeff3;
				if (!points.ContainsKey(xVal))
				{
					points.Add(xVal, yVal);
				}
			}
		}

		#endregion // Main points list



		#region Hidden points list

		//---------------------------------------------------------------
		//	Property HiddenPoints
		//---------------------------------------------------------------
		public static readonly DependencyProperty HiddenPointsProperty = DependencyProperty.Register(
			 "HiddenPoints",
			 typeof(SortedList<int, double>),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(null, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurve = (GraphCurveControl)o;
				 graphCurve.UpdateHiddenPointsDictionary();
			 }));  // HiddenPoints

		/// <summary>
		/// Contains the datapoints for the displayed portion of the curve, in dB.  Key = freq, Value = dB.
		/// </summary>
		public SortedList<int, double> HiddenPoints
		{
			get { return (SortedList<int, double>)GetValue(HiddenPointsProperty); }
			set { SetValue(HiddenPointsProperty, value); }
		}   // HiddenPoints

		internal SortedList<int, Point> HiddenPointsDictionary
		{
			get { return _allPointsDictionary; }
		}

		private SortedList<int, Point> _hiddenPointsDictionary = new SortedList<int, Point>();
		private void UpdateHiddenPointsDictionary()
		{
			_hiddenPointsDictionary = new SortedList<int, Point>();

			if ((HiddenPoints == null) || (HiddenPoints.Count == 0) || (_graphControl == null))
			{
				// The mask is re-evaluated even when the hidden points are cleared, so any bands
				// cut earlier disappear.
				OnPropertyChanged("OpacityMaskBrush");
				return;
			}

			IAxis axisX = _graphControl.XAxis;
			IAxis axisY = _graphControl.YAxis;

			foreach (KeyValuePair<int, double> pair in HiddenPoints)
			{
				_hiddenPointsDictionary.Add(pair.Key, new Point(axisX.ToPix(pair.Key), axisY.ToPix(pair.Value)));
			}

			OnPropertyChanged("OpacityMaskBrush");
		}
		#endregion // Hidden points list



		#region Region points list

		//---------------------------------------------------------------
		//	Property RegionUpper
		//---------------------------------------------------------------
		public static readonly DependencyProperty RegionUpperProperty = DependencyProperty.Register(
			 "RegionUpper",
			 typeof(SortedList<int, double>),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(null, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurve = (GraphCurveControl)o;
				 graphCurve.UpdateRegionGeometry();
			 }));									// RegionUpper

		/// <summary>
		/// Contains the datapoints for the upper boundary of the region which will be shaded.
		/// </summary>
		public SortedList<int, double> RegionUpper
		{
			get { return (SortedList<int, double>)GetValue(RegionUpperProperty); }
			set { SetValue(RegionUpperProperty, value); }
		}

		//---------------------------------------------------------------
		//	Property RegionLower
		//---------------------------------------------------------------
		public static readonly DependencyProperty RegionLowerProperty = DependencyProperty.Register(
			 "RegionLower",
			 typeof(SortedList<int, double>),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(null, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurve = (GraphCurveControl)o;
				 graphCurve.UpdateRegionGeometry();
			 }));									// RegionLower

		/// <summary>
		/// Contains the datapoints for the lower boundary of the region which will be shaded.
		/// </summary>
		public SortedList<int, double> RegionLower
		{
			get { return (SortedList<int, double>)GetValue(RegionLowerProperty); }
			set { SetValue(RegionLowerProperty, value); }
		}
		#endregion // Region points list
		#endregion // Curve points


		#region Adjustable region geometry
		//---------------------------------------------------------------
		//	Property RegionPathGeometry
		//---------------------------------------------------------------
		private PathGeometry _regionPathGeometry;
		public PathGeometry RegionPathGeometry
		{
			get { return _regionPathGeometry; }
			private set
			{
				_regionPathGeometry = value;
				OnPropertyChanged("RegionPathGeometry");
				OnPropertyChanged("RegionPathVisibility");
			}
		}		// RegionPathGeometry

		//---------------------------------------------------------------
		//	Property RegionPathVisibility
		//---------------------------------------------------------------
		public Visibility RegionPathVisibility
		{
			get
			{
				// The region is hidden when the control is disabled, has no geometry or is
				// explicitly suppressed.
				if (!IsEnabled || RegionPathGeometry == null || HideAdjustableRegion)
				{
					return Visibility.Collapsed;
				}
				return Visibility.Visible;
			}
		}													// RegionPathVisibility


		//---------------------------------------------------------------
		//	Function UpdateRegionGeometry
		//---------------------------------------------------------------
		private void UpdateRegionGeometry()
		{
			if (_graphControl == null || RegionUpper == null || RegionLower == null)
			{
				RegionPathGeometry = null;
				return;
			}

			PathSegmentCollection psSegments = new PathSegmentCollection();
			PathFigure pFigure = new PathFigure() { Segments = psSegments, };
			PathGeometry pGeo = new PathGeometry() { Figures = new PathFigureCollection() { pFigure } };

			IAxis axisX = _graphControl.XAxis;
			IAxis axisY = _graphControl.YAxis;

			// Draw the top-most portion of the geometry
			bool first = true;
			// The outline runs along the upper boundary from left to right.
			foreach (KeyValuePair<int, double> pair in RegionUpper)
			{
				Point p = new Point(axisX.ToPix(pair.Key), axisY.ToPix(pair.Value));
				if (first)
				{
					first = false;
					pFigure.StartPoint = p;
					pFigure.IsClosed = true;
				}
				else
				{
					psSegments.Add(new LineSegment(p, true));
				}
			}

			// Draw the bottom-most portion of the geometry in reverse
			int idxStart = psSegments.Count;
			foreach (KeyValuePair<int, double> pair in RegionLower)
			{
				Point p = new Point(axisX.ToPix(pair.Key), axisY.ToPix(pair.Value));
				// Inserting every lower point at the same index reverses their order. The outline
				// returns right to left and IsClosed joins it back to the start. Example: upper A
				// B C and lower D E F give the path A B C F E D.
				psSegments.Insert(idxStart, new LineSegment(p, true));
			}

			RegionPathGeometry = pGeo;
		}		// UpdateRegionGeometry()

		/// <summary>
		/// Creates a closed path geometry through the given points, each scaled by the given multiplier.
		/// </summary>
		public PathGeometry CreatePathGeoFromPoints(Point[] thePoints, double dimensionMultiplier)
		{
			PathSegmentCollection psSegments = new PathSegmentCollection();
			PathFigure pFigure = new PathFigure() { Segments = psSegments, };
			PathGeometry pGeo = new PathGeometry() { Figures = new PathFigureCollection() { pFigure } };

			bool first = true;
			foreach (Point point in thePoints)
			{
				Point p = new Point(point.X * dimensionMultiplier, point.Y * dimensionMultiplier);
				if (first)
				{
					first = false;
					pFigure.StartPoint = p;
					pFigure.IsClosed = true;
				}
				else
				{
					psSegments.Add(new LineSegment(p, true));
				}
			}

			return pGeo;
		}		// CreatePathGeoFromPoints()
		#endregion // Adjustable region geometry



		#region Adjustable segments points (for where to place the adjustment handles)
		//---------------------------------------------------------------
		//	Property AdjustableFrequencies
		//---------------------------------------------------------------
		public static readonly DependencyProperty AdjustableFrequenciesProperty = DependencyProperty.Register(
			 "AdjustableFrequencies",
			 typeof(List<int>),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(null, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurve = (GraphCurveControl)o;
				 graphCurve.CreateAdjustableSegmentList();
			 }));						// AdjustableFrequencies

		/// <summary>
		/// Get/sets list of the frequencies for the adjustable sections.  You must blow away all selections/highlights when you
		/// change the frequencies!
		/// </summary>
		public List<int> AdjustableFrequencies
		{
			get { return ((List<int>)GetValue(AdjustableFrequenciesProperty)); }
			set { SetValue(AdjustableFrequenciesProperty, value); }
		}												// AdjustableFrequencies

		/// <summary>
		/// Builds the list of AdjustableSegmentData objects.  Should be called when CurveAdjustmentCallback or AdjustableFrequencies are changed.
		/// </summary>
		private void CreateAdjustableSegmentList()
		{
			List<AdjustableSegmentData> segmentList = new List<AdjustableSegmentData>();
			if (AdjustableFrequencies != null)
			{
				int i = 0;
				foreach (int x in AdjustableFrequencies)
				{
					// Each segment's Index is its position in AdjustableFrequencies, and that
					// index is the value passed to every callback method.
					segmentList.Add(new AdjustableSegmentData(this, x, i));
					i++;
				}
			}
			// Replacing the list drops all per-segment selection and hover state, which is why
			// selections must be reset after the frequencies change.
			AdjustableSegments = segmentList;	// Fires OnPropertyChanged
		}	// CreateAdjustableSegmentList()

		//---------------------------------------------------------------
		//	Property AdjustableSegments
		//---------------------------------------------------------------
		private List<AdjustableSegmentData> _adjustableSegments;
		public List<AdjustableSegmentData> AdjustableSegments
		{
			get { return _adjustableSegments; }
			set
			{
				_adjustableSegments = value;
				// Positions are set before notifying, so newly templated handles bind to final
				// coordinates.
				UpdateAdjustableSegmentPositions();	// Sets Diameter, StrokeThickness, X, Y, EllipseOffsetX, EllipseOffsetY
				OnPropertyChanged("AdjustableSegments");
			}
		}

		//---------------------------------------------------------------
		//	Property AlwaysShowHandles
		//---------------------------------------------------------------
		public static readonly DependencyProperty AlwaysShowHandlesProperty = DependencyProperty.Register(
			 "AlwaysShowHandles",
			 typeof(bool),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(false, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.UpdateAdjustableSegmentVisibility();
			 }));						// AlwaysShowHandles

		/// <summary>
		/// Gets/sets whether adjustment handles should be shown, as a convenience instead of using ShowHandlesIfSelected
		/// with a bunch of selected indices.
		/// </summary>
		public bool AlwaysShowHandles
		{
			get { return ((bool)GetValue(AlwaysShowHandlesProperty)); }
			set { SetValue(AlwaysShowHandlesProperty, value); }
		}		// AlwaysShowHandles

		//---------------------------------------------------------------
		//	Property ShowHandles
		//---------------------------------------------------------------
		public static readonly DependencyProperty ShowHandlesProperty = DependencyProperty.Register(
			 "ShowHandles",
			 typeof(bool),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(false, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.UpdateAdjustableSegmentVisibility();
			 }));						// ShowHandles

		/// <summary>
		/// Get/sets whether adjustment handles should be shown, as a convenience instead of using AlwaysShowHandles
		/// to override ShowHandlesIfSelected.
		/// </summary>
		public bool ShowHandles
		{
			get { return ((bool)GetValue(ShowHandlesProperty)); }
			set { SetValue(ShowHandlesProperty, value); }
		}		// ShowHandles

		//---------------------------------------------------------------
		//	Property ShowHandlesIfSelected
		//---------------------------------------------------------------
		public static readonly DependencyProperty ShowHandlesIfSelectedProperty = DependencyProperty.Register(
			 "ShowHandlesIfSelected",
			 typeof(bool),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(false, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.UpdateAdjustableSegmentVisibility();
			 }));						// ShowHandlesIfSelected

		/// <summary>
		/// Gets/sets whether adjustment handles should be shown or not, as controlled by SelectedIndices, HoverIndices, and
		/// WeakSelectedIndices. If AlwaysShowHandles == true, they're shown regardless.  Any adjustment in progress overrides
		/// other settings and shows handles while dragging. If true, all values must not be nullptr.
		/// </summary>
		public bool ShowHandlesIfSelected
		{
			get { return ((bool)GetValue(ShowHandlesIfSelectedProperty)); }
			set { SetValue(ShowHandlesIfSelectedProperty, value); }
		}		// ShowHandlesIfSelected

		//---------------------------------------------------------------
		//	Property SelectedIndices
		//---------------------------------------------------------------
		public static readonly DependencyProperty SelectedIndicesProperty = DependencyProperty.Register(
			 "SelectedIndices",
			 typeof(List<int>),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(null, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.UpdateAdjustableSegmentSelection();
				 graphCurveControl.UpdateAdjustableSegmentVisibility();
			 }));						// SelectedIndices

		/// <summary>
		/// Gets/sets the list of currently selected indices (corresponding to the indices within the AdjustableFrequencies list),
		/// used for ShowHandlesIfSelected.
		/// </summary>
		public List<int> SelectedIndices
		{
			get { return ((List<int>)GetValue(SelectedIndicesProperty)); }
			set { SetValue(SelectedIndicesProperty, value); }
		}												// SelectedIndices

		//---------------------------------------------------------------
		//	Property HoveredIndices
		//---------------------------------------------------------------
		public static readonly DependencyProperty HoveredIndicesProperty = DependencyProperty.Register(
			 "HoveredIndices",
			 typeof(List<int>),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(null, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.UpdateAdjustableSegmentSelection();
				 graphCurveControl.UpdateAdjustableSegmentVisibility();
			 }));								// HoveredIndices

		/// <summary>
		/// Gets/sets the list of indices (corresponding to the indices within the AdjustableFrequencies list) which are currently 
		/// hovered over, used for ShowHandlesIfSelected.
		/// </summary>
		public List<int> HoveredIndices
		{
			get { return ((List<int>)GetValue(HoveredIndicesProperty)); }
			set { SetValue(HoveredIndicesProperty, value); }
		}								// HoveredIndices

		//---------------------------------------------------------------
		//	Property WeakSelectedIndices
		//---------------------------------------------------------------
		public static readonly DependencyProperty WeakSelectedIndicesProperty = DependencyProperty.Register(
			 "WeakSelectedIndices",
			 typeof(List<int>),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(null, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.UpdateAdjustableSegmentSelection();
				 graphCurveControl.UpdateAdjustableSegmentVisibility();
			 }));                    // WeakSelectedIndices

		/// <summary>
		/// Gets/sets the list of indices (corresponding to the indices within the AdjustableFrequencies list) which are currently 
		/// weakly selected, used for ShowHandlesIfSelected.
		/// </summary>
		public List<int> WeakSelectedIndices
		{
			get { return ((List<int>)GetValue(WeakSelectedIndicesProperty)); }
			set { SetValue(WeakSelectedIndicesProperty, value); }
		}                               // WeakSelectedIndices

		/// <summary>
		/// Changes the state of the individual AdjustableSegmentData objects, based on SelectedIndices; should be called
		/// when CurveAdjustmentCallback or SelectedIndices property changes.
		/// </summary>
		private void UpdateAdjustableSegmentSelection()
		{
			if (AdjustableSegments != null)
			{
				foreach (AdjustableSegmentData segment in AdjustableSegments)
				{
					// A segment's three flags are recomputed from scratch. A null list means no
					// segment is in that state.
					segment.Selected = ((SelectedIndices != null) && SelectedIndices.Contains(segment.Index));
					segment.Highlighted = ((HoveredIndices != null) && HoveredIndices.Contains(segment.Index));
					segment.WeakSelected = ((WeakSelectedIndices != null) && WeakSelectedIndices.Contains(segment.Index));
				}
			}
		}	// UpdateAdjustableSegmentSelection()

		/// <summary>
		/// Makes each AdjustableSegmentData fire all change events, format refresh etc.
		/// </summary>
		private void UpdateAdjustableSegmentVisibility()
		{
			if (AdjustableSegments != null)
			{
				foreach (AdjustableSegmentData segment in AdjustableSegments)
				{
					segment.FirePropertyChanged_Visibility();
				}
			}
		}	// UpdateAdjustableSegmentVisibility


		/// <summary>
		/// Update the screen coordinates of the adjustable segments, as a result of the curves changing.
		/// </summary>
		private void UpdateAdjustableSegmentPositions()
		{
			// Positions can only be computed once the pixel points exist. Until then the handles
			// keep their old values.
			if ((AdjustableSegments == null) || (_allPointsDictionary == null) || (_allPointsDictionary.Count == 0))
			{
				return;
			}

			// The layout keeps the ellipse centred on the curve point. Example: a stroke of 2
			// gives diameter 8, canvas 12 and offset 6. X - 6 + 2 + 4 lands on the point's X, and
			// Y - 28 + 24 + 4 lands on its Y. The taller 56 px canvas widens the vertical mouse
			// target.
			double ellipseDiameter = _graphControl.CurveStrokeThickness * 4.0;
			double canvasSize = ellipseDiameter * 1.5;
			double posOffsetPix = canvasSize / 2;
			double canvasOffsetSize = ellipseDiameter * 7;
			double canvasPosOffsetPix = canvasOffsetSize / 2;
			double ellipseOffset = (canvasSize - ellipseDiameter) / 2;
			double canvasOffset = (canvasOffsetSize - ellipseDiameter) / 2;

			foreach (AdjustableSegmentData segment in AdjustableSegments)
			{
				segment.Diameter = ellipseDiameter;
				segment.StrokeThickness = _graphControl.CurveStrokeThickness / 2;
				// GraphX must be a key in the pixel point list, or the indexer throws
				// KeyNotFoundException.
				segment.X = _allPointsDictionary[segment.GraphX].X - posOffsetPix;
				segment.Y = _allPointsDictionary[segment.GraphX].Y - canvasPosOffsetPix;
				segment.EllipseOffsetX = ellipseOffset;
				segment.EllipseOffsetY = canvasOffset;
			}
		}		// UpdateAdjustableSegmentPositions()
		#endregion // Adjustable segments points


		#region highlightable and adjustable objects, callback interface
		//---------------------------------------------------------------
		//	Property CurveAdjustmentCallback
		//---------------------------------------------------------------
		public interface ICurveAdjustmentCallback
		{
			bool InstrumentSupportsDualCompression();

			CurveInputLevel GetCurveInputLevel();

			bool OnMouseDownOverHandle(int index, bool shift, bool ctrl, out int curPos, out int maxPos, out int minPos);

			void OnKeyboardSelectNextAdjustment(bool rightward);

			void MouseEnterCurve();

			void MouseLeaveCurve();

			bool OnMouseDownOverCurve(int leftIdx, int rightIndex);

			void OnMouseDoubleClickOverHandle(int idx);

			void OnAdjustmentSequenceBegin();

			void OnAdjustmentChange_MouseOnHandle(int idxPrimaryHandle, int positionDelta, out int actualNewPrimaryPos, out bool atLeastOneAdjustmentChanged);

			void OnAdjustmentChange_MouseOnCurve(int positionDelta, out bool atLeastOneAdjustmentChanged);

			void OnAdjustmentChange_Keypress(int positionDelta);

			void OnAdjustmentSequenceEnd();

			string GetTooltipText(int index);

			void OnCurveLostFocus(bool otherCurveGainedFocus);
		}   // ICurveAdjustmentCallback

		public static readonly DependencyProperty CurveAdjustmentCallbackProperty = DependencyProperty.Register(
			 "CurveAdjustmentCallback",
			 typeof(ICurveAdjustmentCallback),
			 typeof(GraphCurveControl));										// CurveAdjustmentCallback

		/// <summary>
		/// Gets/sets the callback interface that must be implemented by a fitting screen in order to handle mouse & keyboard events that trigger
		/// adjustments and highlights.
		/// </summary>
		public ICurveAdjustmentCallback CurveAdjustmentCallback
		{
			get { return ((ICurveAdjustmentCallback)GetValue(CurveAdjustmentCallbackProperty)); }
			set { SetValue(CurveAdjustmentCallbackProperty, value); }
		}		// CurveAdjustmentCallback

		//---------------------------------------------------------------
		//	Event OnMouseEnter_AdjustableSegment
		//---------------------------------------------------------------
		private void OnMouseEnter_AdjustmentHandle(object sender, MouseEventArgs e)
		{
			FrameworkElement child = (FrameworkElement)sender;
			AdjustableSegmentData segment = (AdjustableSegmentData)child.DataContext;

			//The DataContext points to the child of the TYPE GraphCurveControl.ControlTemplate, but it's a Canvas on any TYPE SegmentShape, & UserControl within the DataTemplate. 
			for (; VisualTreeHelper.GetParent(child) != null && VisualTreeHelper.GetParent(child).GetType() != typeof(Canvas); child = (FrameworkElement)VisualTreeHelper.GetParent(child))
			{ }
			// If no Canvas parent is found, the handle is not hosted in the panel and nothing
			// changes.
			if (VisualTreeHelper.GetParent(child) == null)
			{
				return;
			}

			Canvas.SetZIndex(child, 1);
			segment.IsMouseOver = true;
		}		// OnMouseEnter_AdjustableSegment()

		//---------------------------------------------------------------
		//	Event OnMouseLeave_AdjustableSegment
		//---------------------------------------------------------------
		private void OnMouseLeave_AdjustmentHandle(object sender, MouseEventArgs e)
		{
			FrameworkElement child = (FrameworkElement)sender;
			AdjustableSegmentData segment = (AdjustableSegmentData)child.DataContext;

			//The DataContext points to the child of the TYPE GraphCurveControl.ControlTemplate, but it's a Canvas on any TYPE SegmentShape, & UserControl within the DataTemplate. 
			for (; VisualTreeHelper.GetParent(child) != null && VisualTreeHelper.GetParent(child).GetType() != typeof(Canvas); child = (FrameworkElement)VisualTreeHelper.GetParent(child))
			{ }
			if (VisualTreeHelper.GetParent(child) == null)
			{
				return;
			}

			Canvas.SetZIndex(child, 0);
			segment.IsMouseOver = false;
		}		// OnMouseLeave_AdjustableSegment()

        internal void AutomatedTestFunc_SelectLeftmostHandle()
        {
            int curPos, maxPos, minPos;
			CurveAdjustmentCallback.OnMouseDownOverHandle(0, false, false, out curPos, out maxPos, out minPos);
            // This mirrors a real handle click without starting a drag, then focuses the curve
            // with the flag raised.
            _curveAttemptedToGainFocus = true;
            this.Focus();// instead of ClickedChildElement.Focus();
            _curveAttemptedToGainFocus = false;
        }



        /// <summary>
        /// Static, so it is shared by every curve instance. While one curve calls Focus(), another
        /// curve's LostFocus handler sees true and can pass otherGainedFocus to its callback. It is
        /// set just before Focus() and cleared right after, so it reads true only inside that call.
        /// </summary>
        private static bool _curveAttemptedToGainFocus = false;
		//---------------------------------------------------------------
		//	Event OnMouseDown_AdjustableSegment
		//---------------------------------------------------------------
		private void OnMouseDown_AdjustmentHandle(object sender, MouseButtonEventArgs e)
		{
			if (SuppressMouseAdjustment)
			{
				return;
			}

			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			AdjustableSegmentData segment = (AdjustableSegmentData)(sender as FrameworkElement).DataContext;
			if (CurveAdjustmentCallback != null)
			{
				var shiftKeyIsPressed = ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift);
				var ctrlKeyIsDown = ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control);
				int curPos;
				int maxPos;       // inclusive bound
				int minPos;       // inclusive bound
				// The callback decides whether a drag starts and supplies the current position and
				// inclusive limits. A false return only marks the click handled.
				if (CurveAdjustmentCallback.OnMouseDownOverHandle(segment.Index, shiftKeyIsPressed, ctrlKeyIsDown, out curPos, out maxPos, out minPos))
				{
					double beginPixelY = e.GetPosition(this).Y;
					// The start Y is taken relative to this control, the same frame the move
					// handlers use.
					BeginDragOnAdjustment((FrameworkElement)sender, beginPixelY, segment, curPos, maxPos, minPos);
                    _curveAttemptedToGainFocus = true;
                    this.Focus();// instead of ClickedChildElement.Focus();
                    _curveAttemptedToGainFocus = false;
                }
			}
			// Handled stops the click from bubbling to the curve canvas, so a handle press does
			// not also start a curve drag.
			e.Handled = true;
		}   // OnMouseDown_AdjustableSegment()

		//---------------------------------------------------------------
		//	Event OnMouseUp_AdjustableSegment
		//---------------------------------------------------------------
		private void OnMouseUp_AdjustmentHandle(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
			if (_isDraggingHandle)
			{
				// Releasing capture raises OnLostMouseCapture, which ends the sequence and resets
				// the drag state.
				_clickedChildElement.ReleaseMouseCapture();
			}
		}		// OnMouseUp_AdjustableSegment()

		//---------------------------------------------------------------
		//	Event OnMouseDoubleClick_AdjustableSegment
		//---------------------------------------------------------------
		private void OnMouseDoubleClick_AdjustmentHandle(object sender, MouseButtonEventArgs e)
		{
			AdjustableSegmentData segment = (AdjustableSegmentData)(sender as FrameworkElement).DataContext;
			if (CurveAdjustmentCallback != null)
			{
				CurveAdjustmentCallback.OnMouseDoubleClickOverHandle(segment.Index);
			}
		}		// OnMouseDoubleClick_AdjustableSegment()

		//---------------------------------------------------------------
		//	Property IsPlayingIndex
		//---------------------------------------------------------------
		public static readonly DependencyProperty IsPlayingIndexProperty = DependencyProperty.Register(
			 "IsPlayingIndex",
			 typeof(int),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(-1, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl control = o as GraphCurveControl;
				 // Segments are only refreshed when the index actually changes.
				 if ((int)e.OldValue != (int)e.NewValue)
				 {
					 control.UpdateIsPlayingSegments();
				 }
			 }));						// IsPlayingIndex

		/// <summary>
		/// Gets/sets the index for the adjustment handle that is currently playing.
		/// </summary>
		public int IsPlayingIndex
		{
			get { return ((int)GetValue(IsPlayingIndexProperty)); }
			set { SetValue(IsPlayingIndexProperty, value); }
		}												// IsPlayingIndex

		/// <summary>
		/// Change the states of each of the AdjustmentSegments, based on the index currently playing.  Should be called when CurveAdjustmentCallback or IsPlayingIndex
		/// is changed.
		/// </summary>
		private void UpdateIsPlayingSegments()
		{
			// Nothing is updated until AdjustableSegments exists.
			if (AdjustableSegments == null)
			{
				return;
			}
			foreach (AdjustableSegmentData segment in AdjustableSegments)
			{
				int idx = segment.Index;
				bool isPlaying = (IsPlayingIndex == idx);
				segment.IsPlayingVerifyComfort = isPlaying;
			}
		}		// UpdateIsPlayingSegments()

		//---------------------------------------------------------------
		//	Property SuppressMouseAdjustment
		//---------------------------------------------------------------
		public static readonly DependencyProperty SuppressMouseAdjustmentProperty = DependencyProperty.Register(
			 "SuppressMouseAdjustment",
			 typeof(bool),
			 typeof(GraphCurveControl));					// SuppressMouseAdjustment

		/// <summary>
		/// Gets/sets whether mouse-down and key events on this curve should be ignored, because some other curve has control of the mouse through a drag operation
		/// that's beginning on the other curve.
		/// </summary>
		public bool SuppressMouseAdjustment
		{
			get { return ((bool)GetValue(SuppressMouseAdjustmentProperty)); }
			set { SetValue(SuppressMouseAdjustmentProperty, value); }
		}												// SuppressMouseAdjustment
		#endregion // highlightable and adjustable objects


		#region Mouse curve/segment adjusting logic
		private bool _isDraggingHandle = false;			// Remembers whether the control is currently modifying a curve adjustment by dragging with the mouse.
		private bool _isDraggingCurve = false;			// Remembers whether the control is currently modifying all curve adjustments by dragging with the mouse.
		private bool _isInAdjustmentSequence = false;	// Remembers whether there are mouse-drag and/or keypress changes that are being bundled together.
		private FrameworkElement _clickedChildElement = null;	// The element being dragged with the mouse on either an IsDraggingHandle or a IsDraggingCurve drag operation.
		private AdjustableSegmentData _draggedSegment = null;	// If draggingSegment == true, this is set to the AdjustableSegment being dragged via the callback.
		private const double MinPixPerPos = 2.0;        // Curves won't adjust until we've drug the mouse at least this much from our detected starting point.
		private double _upwardBaseY = double.NaN;		// Pixel Y from which upward mouse movement is measured.
		private double _upwardPixPerPos = double.NaN;	// Pixels per adjustment step when moving upward.
		private double _downwardBaseY = double.NaN;		// Pixel Y from which downward mouse movement is measured.
		private double _downwardPixPerPos = double.NaN;	// Pixels per adjustment step when moving downward.
		private int _baseAdjustmentPosition = -1;		// Adjustment position at the current base.
		private int _minPos = -1;						// Hard stop bound.
		private int _maxPos = -1;						// Hard stop bound.
		private double _prevMouseY = double.NaN;		// Last seen mouse Y during a drag.

		/// <summary>
		/// Enables mouse-dragging of the Adjustment Handles.
		/// </summary>
		private void BeginDragOnAdjustment(FrameworkElement clickedElement, double beginPixelY, AdjustableSegmentData segment, int curPos, int maxPos, int minPos)
		{
			if (_isDraggingHandle)
			{
				// A second drag cannot start until OnLostMouseCapture has reset the state.
				throw new InvalidOperationException("Error: Mouse drag already in process.");
			}

			IAxis axisY = _graphControl.YAxis;
			int graphX = segment.GraphX;
			// If capture fails, no drag state is set, so move events are ignored and no sequence
			// starts.
			if (!Mouse.Capture(clickedElement))
			{
				return;
			}

			_isDraggingHandle = true;
			_isDraggingCurve = false;
			_isInAdjustmentSequence = false;
			_clickedChildElement = clickedElement;
			_draggedSegment = segment;
			_upwardBaseY = beginPixelY;
			_upwardPixPerPos = CalcPixPerPos(true, graphX, curPos, minPos, _upwardBaseY);
			_downwardBaseY = beginPixelY;
			_downwardPixPerPos = CalcPixPerPos(false, graphX, curPos, maxPos, _downwardBaseY);
			_baseAdjustmentPosition = curPos;		// Store the adjustment position at starting drag
			_minPos = minPos;                       // Store hard stop bounds
			_maxPos = maxPos;                       // Store hard stop bounds
			_prevMouseY = beginPixelY;
		}		// BeginDragOnAdjustment()

		/// <summary>
		/// Enables mouse-dragging of the Adjustment Curve.
		/// </summary>
		private void BeginDragOnCurve(FrameworkElement clickedElement, double beginPixelY)
		{
			if (_isDraggingCurve)
			{
				// A second drag cannot start until OnLostMouseCapture has reset the state.
				throw new InvalidOperationException("Error: Mouse drag already in process.");
			}

			IAxis axisY = _graphControl.YAxis;
			// One curve step is the pixel height of 2 dB on the Y axis, which assumes the axis is
			// linear in dB.
			double pixPerPos = Math.Abs(axisY.ToPix(50) - axisY.ToPix(52));        // We know it's +-2dB being adjusted.

			if (!Mouse.Capture(clickedElement))
			{
				return;
			}

			_isDraggingHandle = false;
			_isDraggingCurve = true;
			_isInAdjustmentSequence = false;
			_clickedChildElement = clickedElement;
			_draggedSegment = null;
			_upwardBaseY = beginPixelY;
			_upwardPixPerPos = pixPerPos;
			_downwardBaseY = beginPixelY;
			_downwardPixPerPos = pixPerPos;
			_baseAdjustmentPosition = -1;		// Store the adjustment position at starting drag
			_minPos = -1;                       // Store hard stop bounds
			_maxPos = -1;                       // Store hard stop bounds
			_prevMouseY = beginPixelY;
		}		// BeginDragOnCurve()

		/// <summary>
		/// Calculates the dB-to-Pixel conversion of the given point for the given direction.
		/// </summary>
		private double CalcPixPerPos(bool upward, int graphX, int curPos, int minOrMaxPos, double baseY)
		{
			// This applies only when there is room to move in that direction and a region list
			// exists. RegionUpper/RegionLower must then contain a key equal to graphX, or the
			// indexer throws.
			if ((upward && (curPos > minOrMaxPos) && (RegionUpper != null))
				|| (!upward && (curPos < minOrMaxPos) && (RegionLower != null)))
			{
				SortedList<int, double> region = upward ? RegionUpper : RegionLower;
				// Pixels per step are set so that reaching the region boundary at this frequency
				// lands on the hard stop. Example: base 180 px, boundary at 100 px, curPos 20,
				// minPos 0 gives |(100 - 180) / (0 - 20)| = 4 px per step. The result is never
				// below MinPixPerPos.
				double maxOrMinBasedDelta = Math.Abs(((_graphControl.YAxis.ToPix(region[graphX])) - baseY) / (minOrMaxPos - curPos));
				return Math.Max(MinPixPerPos, maxOrMinBasedDelta);
			}
			return MinPixPerPos;
		}

		/// <summary>
		/// Resets all flags related to mouse activity.
		/// </summary>
		private void ResetMouseDragStatus()
		{
			_isDraggingHandle = false;
			_isDraggingCurve = false;
			_isInAdjustmentSequence = false;
			_clickedChildElement = null;
			_draggedSegment = null;
			_upwardBaseY = double.NaN;
			_upwardPixPerPos = double.NaN;
			_downwardBaseY = double.NaN;
			_downwardPixPerPos = double.NaN;
			_baseAdjustmentPosition = -1;
			_minPos = -1;
			_maxPos = -1;
			_prevMouseY = double.NaN;
		}		// ResetMouseDragStatus()

		/// <summary>
		/// Resets the dragging mechanism if mouse capture is lost somehow.
		/// </summary>
		protected override void OnLostMouseCapture(MouseEventArgs e)
		{
			base.OnLostMouseCapture(e);
			if (_isInAdjustmentSequence)
			{
				// Pairs with the lazy OnAdjustmentSequenceBegin in the move handlers. End is sent
				// only if Begin was sent, and every drag ends here once capture is released.
				CurveAdjustmentCallback.OnAdjustmentSequenceEnd();
			}
			ResetMouseDragStatus();
		}		// OnLostMouseCapture()

		/// <summary>
		/// Handles mouse movement during an adjustment drag operation for the Segment Handles.
		/// </summary>
		private void OnMouseMove_AdjustmentHandle(object sender, MouseEventArgs e)
		{
			e.Handled = true;
			if (_isDraggingHandle)
			{
				double newY = e.GetPosition(this).Y;
				bool movedUp = (newY < _prevMouseY);
				bool movedDown = (newY > _prevMouseY);
				_prevMouseY = newY;
				if (!movedDown && !movedUp)
				{
					return;
				}

				int positionDelta = 0;
				// A step is only taken once the pointer has moved more than one full step past the
				// base. The direction test uses the previous Y, so a reversal resets which base
				// applies.
				if (movedUp && (newY < (_upwardBaseY - _upwardPixPerPos)))
				{
					// Worked example: base 200, 4 px per step and newY 190 pass the 196 threshold.
					// 10 / 4 = 2.5 rounds away from zero to 3, so the delta is -3. A negative
					// delta means the mouse moved up the screen.
					positionDelta = -(int)Math.Round(Math.Abs((newY - _upwardBaseY) / _upwardPixPerPos), MidpointRounding.AwayFromZero);
				}
				else if (movedDown && (newY > (_downwardBaseY + _downwardPixPerPos)))
				{
					positionDelta = (int)Math.Round(Math.Abs((newY - _downwardBaseY) / _downwardPixPerPos), MidpointRounding.AwayFromZero);
				}

				if ((positionDelta != 0) && (CurveAdjustmentCallback != null))
				{
					// The sequence begins lazily on the first nonzero delta. A click with no
					// movement therefore sends neither Begin nor End.
					if (!_isInAdjustmentSequence)
					{
						_isInAdjustmentSequence = true;
						CurveAdjustmentCallback.OnAdjustmentSequenceBegin();
					}

					int actualNewPrimaryPos;
					bool atLeastOneAdjustmentChanged = false;
					CurveAdjustmentCallback.OnAdjustmentChange_MouseOnHandle(_draggedSegment.Index, positionDelta, out actualNewPrimaryPos, out atLeastOneAdjustmentChanged);

					// Check to make sure that a mouse-up didn't happen within the callback.
					if (_isDraggingHandle)
					{
						double newPointY = _allPointsDictionary[_draggedSegment.GraphX].Y;
						if ((CurveAdjustmentCallback.InstrumentSupportsDualCompression())
							&& ((CurveAdjustmentCallback.GetCurveInputLevel() == CurveInputLevel.Soft)
							|| (CurveAdjustmentCallback.GetCurveInputLevel() == CurveInputLevel.Medium)
							|| (CurveAdjustmentCallback.GetCurveInputLevel() == CurveInputLevel.Loud)))
						{
							// Special case #1, for graphs that have adjustment regions at nonmatching positions.  However, if mouse going wrong direction
							// setup so that mouse doesn't start adjusting until hit a new dB value.
							if (atLeastOneAdjustmentChanged)
							{
								if (movedUp)
								{
									// The base is moved to the nearer of the mouse and the redrawn
									// curve point. Further upward motion then counts from wherever
									// the curve now sits, and reversing direction must first cross
									// the new point.
									_upwardBaseY = Math.Min(newY, newPointY);
									_downwardBaseY = newY;
								}
								else if (movedDown)
								{
									_upwardBaseY = newY;
									_downwardBaseY = Math.Max(newY, newPointY);
								}
							}
						}
						else
						{
							// Special case #2, for non-Amp instruments, where the position could mismatch when moving alternatively up & down over a segment.
							if (_baseAdjustmentPosition != actualNewPrimaryPos)
							{
								// The callback reported a different position than the one tracked.
								// Both bases snap to the curve point so that the step math
								// restarts from the real position.
								_upwardBaseY = newPointY;
								_downwardBaseY = newPointY;
								_baseAdjustmentPosition = actualNewPrimaryPos;
							}
							else if (atLeastOneAdjustmentChanged)
							{
								if (movedUp)
								{
									_upwardBaseY = newY;
									_downwardBaseY = newPointY;
								}
								else if (movedDown)
								{
									_upwardBaseY = newPointY;
									_downwardBaseY = newY;
								}
							}
						}

						// Step sizes are recomputed from the current base position, because the
						// distance to the hard stops has changed.
						_upwardPixPerPos = CalcPixPerPos(true, _draggedSegment.GraphX, _baseAdjustmentPosition, _minPos, _upwardBaseY);
						_downwardPixPerPos = CalcPixPerPos(false, _draggedSegment.GraphX, _baseAdjustmentPosition, _maxPos, _downwardBaseY);
					}
				}
			}
		}   // OnMouseMove_AdjustmentHandle()

		/// <summary>
		/// Notifies the callback that the mouse has entered the curve.
		/// </summary>
		private void OnMouseEnter_Curve(object sender, MouseEventArgs e)
		{
			if (CurveAdjustmentCallback == null)
			{
				return;
			}
			CurveAdjustmentCallback.MouseEnterCurve();
		}		// OnMouseEnter_Curve()

		//---------------------------------------------------------------
		//	Event OnMouseLeave_Curve
		//---------------------------------------------------------------
		private void OnMouseLeave_Curve(object sender, MouseEventArgs e)
		{
			if (CurveAdjustmentCallback == null)
			{
				return;
			}
			CurveAdjustmentCallback.MouseLeaveCurve();
		}		// OnMouseLeave_Curve()

		private void OnMouseDown_Curve(object sender, MouseButtonEventArgs e)
		{
			if (SuppressMouseAdjustment)
			{
				return;
			}

			if (CurveAdjustmentCallback == null)
			{
				return;
			}

			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			e.Handled = true;

			// No special curve dragging while pressing ctrl or shift.
			bool shiftKeyIsPressed = ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift);
			bool ctrlKeyIsDown = ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control);
			// A curve drag never starts while Shift or Ctrl is held, but the click is still marked
			// handled.
			if (shiftKeyIsPressed || ctrlKeyIsDown)
			{
				return;
			}

			double clickX = e.GetPosition(this).X;
			int clickedFreq = 0;
			// This maps the click X to the first curve frequency at or to the right of it. If the
			// click lies past the last point, clickedFreq stays 0.
			foreach (var pair in _allPointsDictionary)
			{
				if (pair.Value.X >= clickX)
				{
					clickedFreq = pair.Key;
					break;
				}
			}

			int idx;
			int minBound;
			int maxBound;
			minBound = -1;
			maxBound = int.MaxValue;
			// minBound ends as the index of the last adjustable frequency below clickedFreq.
			// maxBound is the next index when a frequency at or above the click exists, and
			// otherwise is clamped to the last index below.
			// AdjustableFrequencies must be non-null and ascending.
			foreach (var frequency in AdjustableFrequencies)
			{
				if (frequency >= clickedFreq)
				{
					maxBound = minBound + 1;
					break;
				}
				minBound++;
			}

			idx = AdjustableFrequencies.Count - 1;
			// Both indices are clamped into 0..Count-1. Example: frequencies 500, 1000, 2000 and a
			// click mapped to 1200 Hz give left 1 and right 2. A click below 500 gives 0 and 0. An
			// empty AdjustableFrequencies gives -1 for both.
			if (CurveAdjustmentCallback.OnMouseDownOverCurve(Math.Min(idx, Math.Max(0, minBound)), Math.Min(idx, Math.Max(0, maxBound))))
			{
				double beginPixelY = e.GetPosition(this).Y;
				BeginDragOnCurve((FrameworkElement)sender, beginPixelY);
                _curveAttemptedToGainFocus = true;
				this.Focus();// instead of ClickedChildElement.Focus();
                _curveAttemptedToGainFocus = false;
            }
        }		// OnMouseDown_Curve()

		private void OnMouseMove_Curve(object sender, MouseEventArgs e)
		{
			if (CurveAdjustmentCallback == null)
			{
				return;
			}

			e.Handled = true;
			if (_isDraggingCurve)
			{
				double newY = e.GetPosition(this).Y;
				bool movedUp = (newY < _prevMouseY);
				bool movedDown = (newY > _prevMouseY);
				_prevMouseY = newY;
				if (!movedDown && !movedUp)
				{
					return;
				}

				int positionDelta = 0;
				if (movedUp && (newY < (_upwardBaseY - _upwardPixPerPos)))
				{
					positionDelta = -(int)Math.Round(Math.Abs((newY - _upwardBaseY) / _upwardPixPerPos), MidpointRounding.AwayFromZero);
				}
				else if (movedDown && (newY > (_downwardBaseY + _downwardPixPerPos)))
				{
					positionDelta = (int)Math.Round(Math.Abs((newY - _downwardBaseY) / _downwardPixPerPos), MidpointRounding.AwayFromZero);
				}

				if (positionDelta != 0)
				{
					if (!_isInAdjustmentSequence)
					{
						_isInAdjustmentSequence = true;
						CurveAdjustmentCallback.OnAdjustmentSequenceBegin();
					}

					bool atLeastOneAdjustmentChanged;
					CurveAdjustmentCallback.OnAdjustmentChange_MouseOnCurve(positionDelta, out atLeastOneAdjustmentChanged);
					// The bases move only when the callback reports a real change. Motion that
					// produced no change keeps accumulating toward the next step.
					if (atLeastOneAdjustmentChanged)
					{
						_upwardBaseY = newY;
						_downwardBaseY = newY;
					}
				}
			}
		}		// OnMouseMove_Curve()

		private void OnMouseUp_Curve(object sender, MouseButtonEventArgs e)
		{
			if (CurveAdjustmentCallback == null)
			{
				return;
			}

			e.Handled = true;
			if (_isDraggingCurve)
			{
				// Releasing capture raises OnLostMouseCapture, which ends the sequence and resets
				// the drag state.
				_clickedChildElement.ReleaseMouseCapture();	// Causes call to OnLostMouseCapture(), since we've moved in OnMouseMove_Curve().
			}
		}		// OnMouseUp_Curve()

		/// <summary>
		/// Termination event if we ever lose focus internally.
		/// </summary>
		private void GraphCurveControl_LostFocus(object sender, RoutedEventArgs e)
		{
			// The callback learns whether focus moved because a curve was deliberately focused,
			// using the shared static flag.
			if (CurveAdjustmentCallback != null)
			{
                CurveAdjustmentCallback.OnCurveLostFocus(_curveAttemptedToGainFocus);
			}
            _curveAttemptedToGainFocus = false;
		}
		#endregion // Mouse curve/segment adjusting logic


		#region Highlight Segments

		/// <summary>
		/// The fixed 1-on, 1-off pattern is used for every piece past DotsStartFrequency.
		/// </summary>
		private readonly DoubleCollection _StrokeDashArray = new DoubleCollection() { 1, 1 };
		/// <summary>
		/// The default is one highlighted range over 100 to 8000 Hz, shared by all instances
		/// through the property metadata.
		/// </summary>
		private static readonly List<FrequencyHighlightRange> _singleSegmentForEntireHighlightRange = new List<FrequencyHighlightRange>() { new FrequencyHighlightRange(100, 8000) };
		private static readonly List<FrequencyHighlightRange> _singleSegmentForEntireRange_Unhighlighted = new List<FrequencyHighlightRange>() { new FrequencyHighlightRange(99999, 100000) };
		//---------------------------------------------------------------
		//	Property HighlightRanges
		//---------------------------------------------------------------
		public static readonly DependencyProperty HighlightRangesProperty = DependencyProperty.Register(
			 "HighlightRanges",
			 typeof(List<FrequencyHighlightRange>),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(_singleSegmentForEntireHighlightRange, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.CreateHighlightSegments();
			 }));      // HighlightRanges

		/// <summary>
		/// Get/sets the list of frequency segments which will be highlighted, vs. unhighlighted.
		/// </summary>
		public List<FrequencyHighlightRange> HighlightRanges
		{
			get { return ((List<FrequencyHighlightRange>)GetValue(HighlightRangesProperty)); }
			set { SetValue(HighlightRangesProperty, value); }
		}							// HighlightRanges

		//---------------------------------------------------------------
		//	Property IsWholeCurveHighlighted
		//---------------------------------------------------------------
		public static readonly DependencyProperty IsWholeCurveHighlightedProperty = DependencyProperty.Register(
			 "IsWholeCurveHighlighted",
			 typeof(bool),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(false, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.UpdateHighlightSegmentsAppearance();
			 }));  // IsWholeCurveHighlighted

		/// <summary>
		/// Get/sets whether the entire curve should be highlighted.
		/// </summary>
		public bool IsWholeCurveHighlighted
		{
			get { return ((bool)GetValue(IsWholeCurveHighlightedProperty)); }
			set { SetValue(IsWholeCurveHighlightedProperty, value); }
		}				// IsWholeCurveHighlighted

		//---------------------------------------------------------------
		//	Property IsWholeCurveHighlightedTemp
		//---------------------------------------------------------------
		public static readonly DependencyProperty IsWholeCurveHighlightedTempProperty = DependencyProperty.Register(
			 "IsWholeCurveHighlightedTemp",
			 typeof(bool),
			 typeof(GraphCurveControl),
			 new FrameworkPropertyMetadata(false, delegate(DependencyObject o, DependencyPropertyChangedEventArgs e) {
				 GraphCurveControl graphCurveControl = (GraphCurveControl)o;
				 graphCurveControl.UpdateHighlightSegmentsAppearance();
			 }));  // IsWholeCurveHighlightedTemp

		/// <summary>
		/// Get/sets whether the entire curve should be highlighted.  Overrides IsWholeCurveHighlighted.
		/// </summary>
		public bool IsWholeCurveHighlightedTemp
		{
			get { return ((bool)GetValue(IsWholeCurveHighlightedTempProperty)); }
			set { SetValue(IsWholeCurveHighlightedTempProperty, value); }
		}				// IsWholeCurveHighlightedTemp

		/// <summary>
		/// Creates a set of HighlightSegmentData objects, based on the current HighlightRanges property and _allPointsDictionary.
		/// </summary>
		private void CreateHighlightSegments()
		{
			// Walks the sorted highlight ranges from _freqMin to _freqMax. It emits an
			// unhighlighted piece for each gap and a highlighted piece for each range, and
			// switches to the dotted pattern once past DotsStartFrequency. Ranges must be
			// ascending and non-overlapping.
			ObservableCollection<HighlightSegmentData> segments = new ObservableCollection<HighlightSegmentData>();
			List<FrequencyHighlightRange> ranges = HighlightRanges;
			if (ranges == null)
			{
				// With no ranges, the one range starts at 99999 Hz, so any curve ending below that
				// is drawn as a single unhighlighted piece.
				ranges = _singleSegmentForEntireRange_Unhighlighted;
			}
			DoubleCollection dashArray = StrokeDashArray;
			bool useDotsAtStart = DotsShouldShowAtEndOfCurve;
			int prevFreqEnd = _freqMin;
			int idx = 0;
			// Each piece starts where the previous one actually ended. roundToNextPoint makes
			// neighbouring pieces share an end point, so no gap appears between them.
			while (prevFreqEnd < _freqMax && idx < ranges.Count)
			{
				FrequencyHighlightRange range = ranges[idx];
				if (range.MinFrequency > prevFreqEnd) // before the min frequency this range applies to
				{
					int freqEnd;
					int actualFreqEnd;
					// The gap crosses the dot start, so it is split there: solid before the
					// boundary, dotted after.
					if (useDotsAtStart && range.MinFrequency > DotsStartFrequency)
					{
						freqEnd = DotsStartFrequency;
						segments.Add(CreateHighlightSegmentData(prevFreqEnd, freqEnd, false, dashArray, true, out actualFreqEnd));
						dashArray = _StrokeDashArray;
						useDotsAtStart = false;
						prevFreqEnd = actualFreqEnd;
						if (prevFreqEnd < range.MinFrequency)
						{
							// continue does not advance idx, so the same range is processed again
							// from the dot boundary onward.
							continue;
						}
					}
					else
					{
						freqEnd = range.MinFrequency;
						segments.Add(CreateHighlightSegmentData(prevFreqEnd, freqEnd, false, dashArray, true, out actualFreqEnd));
						prevFreqEnd = actualFreqEnd;
						if ((prevFreqEnd > DotsStartFrequency) && useDotsAtStart)
						{
							dashArray = _StrokeDashArray;
							useDotsAtStart = false;
						}
					}
				}
				// The highlighted range crosses the dot start, so its solid part ends at
				// DotsStartFrequency.
				if (useDotsAtStart && range.MaxFrequency > DotsStartFrequency)
				{
					int freqEnd;
					int actualFreqEnd;
					freqEnd = DotsStartFrequency;
					segments.Add(CreateHighlightSegmentData(prevFreqEnd, freqEnd, true, dashArray, true, out actualFreqEnd));
					dashArray = _StrokeDashArray;
					useDotsAtStart = false;
					prevFreqEnd = actualFreqEnd;
					if (prevFreqEnd < range.MaxFrequency)
					{
						continue;
					}
				}
				else
				{
					int freqEnd;
					int actualFreqEnd;
					freqEnd = range.MaxFrequency;
					segments.Add(CreateHighlightSegmentData(prevFreqEnd, freqEnd, true, dashArray, true, out actualFreqEnd));
					prevFreqEnd = actualFreqEnd;
					if ((prevFreqEnd > DotsStartFrequency) && useDotsAtStart)
					{
						dashArray = _StrokeDashArray;
						useDotsAtStart = false;
					}
				}
				idx++;
			}
			// This covers whatever remains after the last range, up to the curve end, with the
			// same solid-then-dotted split.
			if (prevFreqEnd < _freqMax)
			{
				if (useDotsAtStart && prevFreqEnd < DotsStartFrequency)
				{
					int freqEnd;
					int actualFreqEnd;
					freqEnd = DotsStartFrequency;
					segments.Add(CreateHighlightSegmentData(prevFreqEnd, freqEnd, false, dashArray, true, out actualFreqEnd));
					dashArray = _StrokeDashArray;
					useDotsAtStart = false;
					prevFreqEnd = actualFreqEnd;
				}
				if (prevFreqEnd < _freqMax)
				{
					int freqEnd;
					int actualFreqEnd;
					freqEnd = _freqMax;
					segments.Add(CreateHighlightSegmentData(prevFreqEnd, freqEnd, false, dashArray, true, out actualFreqEnd));
					prevFreqEnd = actualFreqEnd;
				}
			}
			HighlightSegments = segments;
		}		// CreateHighlightSegments

		//---------------------------------------------------------------
		//	Function CreateHighlightSegmentData
		//---------------------------------------------------------------
		private HighlightSegmentData CreateHighlightSegmentData(int freqStart, int freqEnd, bool isHighlighted, DoubleCollection strokeDashArray, bool roundToNextPoint, out int actualFreqEnd)
		{
			PointCollection points = GetPointCollectionForSection(freqStart, freqEnd, roundToNextPoint, out actualFreqEnd);
			return new HighlightSegmentData(this) {
				Points = points,
				StrokeDashArray = strokeDashArray,
				IsHighlighted = isHighlighted,
			};
		}

		//---------------------------------------------------------------
		//	Function UpdateHighlightSegmentsAppearance
		//---------------------------------------------------------------
		private void UpdateHighlightSegmentsAppearance()
		{
			if (HighlightSegments != null)
			{
				foreach (HighlightSegmentData h in HighlightSegments)
				{
					h.FirePropertyChanged_AppearanceProperties();
				}
			}
		}		// UpdateHighlightSegmentsAppearance()

		//---------------------------------------------------------------
		//	Function UpdateSegmentShimmeringState
		//---------------------------------------------------------------
		private void UpdateSegmentShimmeringState()
		{
			if (HighlightSegments != null)
			{
				foreach (HighlightSegmentData h in HighlightSegments)
				{
					h.UpdateShimmeringState();
				}
			}
		}		// UpdateSegmentShimmeringState()

		//---------------------------------------------------------------
		//	Property HighlightSegments
		//---------------------------------------------------------------
		private ObservableCollection<HighlightSegmentData> _highlightSegments;
		public ObservableCollection<HighlightSegmentData> HighlightSegments
		{
			get { return _highlightSegments; }
			set
			{
				_highlightSegments = value;
				OnPropertyChanged("HighlightSegments");
			}
		}

		/// <summary>
		/// Gets the points that make up a graph section.
		/// </summary>
		/// <param name="freqStart">The start x value for the graph section.</param>
		/// <param name="freqEnd">The end x value for the graph section.</param>
		/// <param name="roundToNextPoint">if set to <c>true</c> round up to the next displayed point created from the underlying SortedList (which has >100x the number of datapoints), else exclude going past the end frequency.</param>
		/// <param name="actualFreqEnd">Out param containing the actual end frequency, at a pix-worthy position.</param>
		private PointCollection GetPointCollectionForSection(int freqStart, int freqEnd, bool roundToNextPoint, out int actualFreqEnd)
		{
			actualFreqEnd = 0;
			PointCollection points = new PointCollection();
			// Both ends are clamped into the curve's range. A zero range therefore yields at most
			// the single point at that key.
			freqStart = Math.Min(Math.Max(freqStart, _freqMin), _freqMax);
			freqEnd = Math.Max(Math.Min(freqEnd, _freqMax), _freqMin);
			foreach (KeyValuePair<int, Point> pair in _allPointsDictionary)
			{
				if (pair.Key >= freqStart)
				{
					if (pair.Key < freqEnd)
					{
						points.Add(pair.Value);
						actualFreqEnd = pair.Key;
					}
					else if (pair.Key == freqEnd)
					{
						points.Add(pair.Value);
						actualFreqEnd = pair.Key;
						break;
					}
					else if (pair.Key > freqEnd)
					{
						// When roundToNextPoint is set, the first point past freqEnd is included,
						// so a section ends on a real sample even when freqEnd falls between
						// samples.
						if (!roundToNextPoint)
						{
							break;
						}
						points.Add(pair.Value);
						actualFreqEnd = pair.Key;
						break;
					}
				}
			}
			return points;
		}   // GetPointCollectionForSection()

		#endregion // Highlight Segments

		#region Tooltips
		// Refresh the tooltip text, whenever it opens.
		private void OnToolTipOpened(object sender, RoutedEventArgs e)
		{
			ToolTip toolTip = (ToolTip)sender;
			// The tooltip's DataContext is inherited from the handle's template, so it is the
			// handle's segment.
			AdjustableSegmentData segment = (AdjustableSegmentData)((FrameworkElement)sender).DataContext;
			if (CurveAdjustmentCallback == null)
			{
				return;
			}
			toolTip.Content = CurveAdjustmentCallback.GetTooltipText(segment.Index);
		}
		#endregion // Tooltips
	}	// GraphCurveControl : UserControl

}	// Zenrovio.Inspire.FittingViews.WPF.Graphing

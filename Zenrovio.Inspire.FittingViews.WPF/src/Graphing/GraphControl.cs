using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
  /// <summary>
  /// Child elements written in XAML go into GraphContent rather than the Panel's Children. Children
  /// holds the background and border rectangles and the wrappers that AddNewPanel builds.
  /// </summary>
  [ContentProperty("GraphContent")]
  public class GraphControl : Panel, INotifyPropertyChanged
  {
    #region Events

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged for CLR properties that are computed rather than backed by a
    /// dependency property, such as the scaling values and ViewportVerticalRange, so bindings on
    /// them refresh.
    /// </summary>
    internal void FirePropertyChanged(string name)
    {
      if (PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(name));
      }
    }

    #endregion

    #region Panel Level Properties
    /// <summary>
    /// Runs when IsScrollHandle changes on an element and wires drag scrolling to the nearest
    /// GraphControl above it. The search starts at the visual parent, so it only finds a control
    /// once the element is in the visual tree; before that, nothing is wired.
    /// </summary>
    protected static void OnIsScrollHandlePropertyChanged(object o, DependencyPropertyChangedEventArgs e)
    {
      if (o is FrameworkElement)
      {
        FrameworkElement frameworkElement = (FrameworkElement)o;
        GraphControl graphControl = FindOuterGraphControl(frameworkElement);
        if (graphControl != null)
        {
          graphControl.WireUpScrollingOnMouseDown(frameworkElement);
        }
      }
    }

    public static bool GetIsScrollHandle(DependencyObject obj)
    {
      return (bool)obj.GetValue(IsScrollHandleProperty);
    }

    public static void SetIsScrollHandle(DependencyObject obj, bool value)
    {
      obj.SetValue(IsScrollHandleProperty, value);
    }

    /// <summary>
    /// Attached flag, false by default, that turns an element into a drag handle for vertical
    /// scrolling through OnIsScrollHandlePropertyChanged.
    /// </summary>
    public static readonly DependencyProperty IsScrollHandleProperty =
      DependencyProperty.RegisterAttached("IsScrollHandle", typeof(bool), typeof(GraphControl),
      new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsScrollHandlePropertyChanged)));

    public static bool GetIsScrollableContent(DependencyObject obj)
    {
      return (bool)obj.GetValue(IsScrollableContentProperty);
    }

    public static void SetIsScrollableContent(DependencyObject obj, bool value)
    {
      obj.SetValue(IsScrollableContentProperty, value);
    }

    /// <summary>
    /// Attached flag, true by default, read by AddNewPanel to decide whether a panel gets the
    /// shared scroll transform. AddNewPanel reads it only when the panel is added, so a change
    /// removes and re-adds the element if it is a direct member of the content panel, which
    /// rebuilds its wrapping.
    /// </summary>
    public static readonly DependencyProperty IsScrollableContentProperty =
      DependencyProperty.RegisterAttached("IsScrollableContent", typeof(bool), typeof(GraphControl), new FrameworkPropertyMetadata(true,
          new PropertyChangedCallback(
              (o, e) =>
              {
                //global panel order has changed, reorder the stacking order of elements within the high level panel as well to match
                GraphControl outerGraphControl = FindOuterGraphControl(o);
                // FindOuterGraphControl returns null while the element is outside a visual tree,
                // and in that case the change only takes effect the next time the element is
                // added.
                if (outerGraphControl != null && o is FrameworkElement && outerGraphControl.GraphContent.IsFirstLevelDescendentOfPanel((FrameworkElement)o))
                {
                  outerGraphControl.GraphContent.Remove(o);
                  outerGraphControl.GraphContent.Add(o);
                }
              })));


    public static bool GetIsClippableContent(DependencyObject obj)
    {
      return (bool)obj.GetValue(IsClippableContentProperty);
    }

    public static void SetIsClippableContent(DependencyObject obj, bool value)
    {
      obj.SetValue(IsClippableContentProperty, value);
    }

    /// <summary>
    /// Attached flag, true by default, read by AddNewPanel to decide whether a panel is wrapped in
    /// a Grid clipped to the viewport. As with IsScrollableContent, a change re-adds the element so
    /// that its wrapping is rebuilt.
    /// </summary>
    public static readonly DependencyProperty IsClippableContentProperty =
      DependencyProperty.RegisterAttached("IsClippableContent", typeof(bool), typeof(GraphControl), new FrameworkPropertyMetadata(true,
          new PropertyChangedCallback(
              (o, e) =>
              {
                //global panel order has changed, reorder the stacking order of elements within the high level panel as well to match
                GraphControl outerGraphControl = FindOuterGraphControl(o);
                if (outerGraphControl != null && o is FrameworkElement && outerGraphControl.GraphContent.IsFirstLevelDescendentOfPanel((FrameworkElement)o))
                {
                  outerGraphControl.GraphContent.Remove(o);
                  outerGraphControl.GraphContent.Add(o);
                }
              })));

    //PanelZOrder is an attached property that places high level child elements on the panel in a specific place in the Z order
    //used for organizing high level panels on top of one another (i.e. widgets on top of the grid or curves)
    public static int GetPanelZOrder(DependencyObject obj)
    {
      // The default is 100. AddNewPanel copies the value to Panel.ZIndex on the outermost wrapper,
      // which places panels above the background rectangle (ZIndex 0) and below the border
      // rectangle (int.MaxValue).
      return (int)obj.GetValue(PanelZOrderProperty);
    }

    public static void SetPanelZOrder(DependencyObject obj, int value)
    {
      obj.SetValue(PanelZOrderProperty, value);
    }

    /// <summary>
    /// The callback removes and re-adds the element because the ZIndex is copied only when a panel
    /// is added, so a later change would otherwise not move it.
    /// </summary>
    public static readonly DependencyProperty PanelZOrderProperty =
      DependencyProperty.RegisterAttached("PanelZOrder", typeof(int), typeof(GraphControl), new FrameworkPropertyMetadata(100,
          new PropertyChangedCallback(
              (o, e) =>
              {
                //global panel order has changed, reorder the stacking order of elements within the high level panel as well to match
                GraphControl outerGraphControl = FindOuterGraphControl(o);
                if (outerGraphControl != null && o is FrameworkElement && outerGraphControl.GraphContent.IsFirstLevelDescendentOfPanel((FrameworkElement)o))
                {
                  outerGraphControl.GraphContent.Remove(o);
                  outerGraphControl.GraphContent.Add(o);
                }
              })));

    public static double GetViewportX(DependencyObject obj)
    {
      return (double)obj.GetValue(ViewportXProperty);
    }

    public static void SetViewportX(DependencyObject obj, double value)
    {
      obj.SetValue(ViewportXProperty, value);
    }

    /// <summary>
    /// Horizontal position given as a fraction of the viewport width, which layout multiplies by
    /// VpWidthPix. For example, 0.5 in a 400 px viewport puts the anchor at 200 px.
    /// AffectsParentMeasure makes the containing panel measure again when it changes.
    /// </summary>
    public static readonly DependencyProperty ViewportXProperty =
      DependencyProperty.RegisterAttached("ViewportX", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
          FrameworkPropertyMetadataOptions.AffectsMeasure |
          FrameworkPropertyMetadataOptions.AffectsParentMeasure |
          FrameworkPropertyMetadataOptions.AffectsRender));

    public static double GetViewportY(DependencyObject obj)
    {
      return (double)obj.GetValue(ViewportYProperty);
    }

    public static void SetViewportY(DependencyObject obj, double value)
    {
      obj.SetValue(ViewportYProperty, value);
    }

    /// <summary>
    /// Vertical position given as a fraction of the viewport height, which layout multiplies by
    /// VpHeightPix.
    /// </summary>
    public static readonly DependencyProperty ViewportYProperty =
      DependencyProperty.RegisterAttached("ViewportY", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
          FrameworkPropertyMetadataOptions.AffectsMeasure |
          FrameworkPropertyMetadataOptions.AffectsParentMeasure |
          FrameworkPropertyMetadataOptions.AffectsRender));

    public static double GetViewportWidth(DependencyObject obj)
    {
      return (double)obj.GetValue(ViewportWidthProperty);
    }

    public static void SetViewportWidth(DependencyObject obj, double value)
    {
      obj.SetValue(ViewportWidthProperty, value);
    }

    /// <summary>
    /// Width given as a fraction of the viewport width, used only together with ViewportX. A
    /// negative value makes the callback throw ArgumentOutOfRangeException out of the setter call.
    /// </summary>
    public static readonly DependencyProperty ViewportWidthProperty =
      DependencyProperty.RegisterAttached("ViewportWidth", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
          FrameworkPropertyMetadataOptions.AffectsMeasure |
          FrameworkPropertyMetadataOptions.AffectsParentMeasure |
          FrameworkPropertyMetadataOptions.AffectsRender,
          new PropertyChangedCallback(
              (o, e) =>
              {
                if ((double)e.NewValue < 0.0)
                {
                  throw new System.ArgumentOutOfRangeException();
                }
              }
          )));

    public static double GetViewportHeight(DependencyObject obj)
    {
      return (double)obj.GetValue(ViewportHeightProperty);
    }

    public static void SetViewportHeight(DependencyObject obj, double value)
    {
      obj.SetValue(ViewportHeightProperty, value);
    }

    /// <summary>
    /// Height given as a fraction of the viewport height, used only together with ViewportY. A
    /// negative value throws, as it does for ViewportWidth.
    /// </summary>
    public static readonly DependencyProperty ViewportHeightProperty =
      DependencyProperty.RegisterAttached("ViewportHeight", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
          FrameworkPropertyMetadataOptions.AffectsMeasure |
          FrameworkPropertyMetadataOptions.AffectsParentMeasure |
          FrameworkPropertyMetadataOptions.AffectsRender,
          new PropertyChangedCallback(
              (o, e) =>
              {
                if ((double)e.NewValue < 0.0)
                {
                  throw new System.ArgumentOutOfRangeException();
                }
              }
          )));

    public static double GetX(DependencyObject obj)
    {
      return (double)obj.GetValue(XProperty);
    }

    public static void SetX(DependencyObject obj, double value)
    {
      obj.SetValue(XProperty, value);
    }

    /// <summary>
    /// Horizontal position in X axis units, converted to pixels with XAxis.ToPix. It counts as set
    /// whenever its value source is not the default, even if the value is 0.
    /// </summary>
    public static readonly DependencyProperty XProperty =
      DependencyProperty.RegisterAttached("X", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
          FrameworkPropertyMetadataOptions.AffectsMeasure |
          FrameworkPropertyMetadataOptions.AffectsParentMeasure |
          FrameworkPropertyMetadataOptions.AffectsRender));

    public static double GetY(DependencyObject obj)
    {
      return (double)obj.GetValue(YProperty);
    }

    public static void SetY(DependencyObject obj, double value)
    {
      obj.SetValue(YProperty, value);
    }

    /// <summary>
    /// Vertical position in Y axis units, converted to pixels with YAxis.ToPix against the full
    /// scrollable graph height.
    /// </summary>
    public static readonly DependencyProperty YProperty =
      DependencyProperty.RegisterAttached("Y", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
          FrameworkPropertyMetadataOptions.AffectsMeasure |
          FrameworkPropertyMetadataOptions.AffectsParentMeasure |
          FrameworkPropertyMetadataOptions.AffectsRender));

    public static double GetWidth(DependencyObject obj)
    {
      return (double)obj.GetValue(WidthProperty);
    }

    public static void SetWidth(DependencyObject obj, double value)
    {
      obj.SetValue(WidthProperty, value);
    }

    /// <summary>
    /// Width in X axis units. It is only used when X is also set, and a negative value throws.
    /// </summary>
    public static readonly DependencyProperty WidthProperty =
      DependencyProperty.RegisterAttached("Width", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
          FrameworkPropertyMetadataOptions.AffectsMeasure |
          FrameworkPropertyMetadataOptions.AffectsParentMeasure |
          FrameworkPropertyMetadataOptions.AffectsRender,
          new PropertyChangedCallback(
              (o, e) =>
              {
                if ((double)e.NewValue < 0.0)
                {
                  throw new System.ArgumentOutOfRangeException();
                }
              }
          )));

    public static double GetHeight(DependencyObject obj)
    {
      return (double)obj.GetValue(HeightProperty);
    }

    public static void SetHeight(DependencyObject obj, double value)
    {
      obj.SetValue(HeightProperty, value);
    }

    /// <summary>
    /// Height in Y axis units. It is only used when Y is also set, and a negative value throws.
    /// </summary>
    public static readonly DependencyProperty HeightProperty =
      DependencyProperty.RegisterAttached("Height", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
          FrameworkPropertyMetadataOptions.AffectsMeasure |
          FrameworkPropertyMetadataOptions.AffectsParentMeasure |
          FrameworkPropertyMetadataOptions.AffectsRender,
          new PropertyChangedCallback(
              (o, e) =>
              {
                if ((double)e.NewValue < 0.0)
                {
                  throw new System.ArgumentOutOfRangeException();
                }
              }
          )));

    /// <summary>
    /// Top of the viewport in Y axis units. NaN means no offset has been set yet, and
    /// RecalcViewportForLayout checks for NaN to choose the starting position.
    /// </summary>
    private double _vpOffset = double.NaN;
    /// <summary>
    /// Y axis value at the bottom edge of the viewport, updated together with _vpOffset.
    /// </summary>
    private double _vpBottom;

    /// <summary>
    /// Count of elements visited by InvalidateVisualChildrenRecursive. It is reset at the root
    /// call.
    /// </summary>
    private int _visualCtr = 0;

    #endregion

    #region Max\Min, Axis, Y offset
    /// <summary>
    /// Lower end of the X range, 100 by default. It is copied from XAxis.Min when XAxis changes and
    /// handed back to the axis in XAxis_StoreFinalValues. MaxX may be less than MinX, and the xFlip
    /// logic handles that.
    /// </summary>
    public double MinX
    {
      get { return (double)GetValue(MinXProperty); }
      set { SetValue(MinXProperty, value); }
    }

    public double MaxX
    {
      get { return (double)GetValue(MaxXProperty); }
      set { SetValue(MaxXProperty, value); }
    }

    public IAxis XAxis
    {
      get { return (IAxis)GetValue(XAxisProperty); }
      set { SetValue(XAxisProperty, value); }
    }

    public IAxis YAxis
    {
      get { return (IAxis)GetValue(YAxisProperty); }
      set { SetValue(YAxisProperty, value); }
    }

    /// <summary>
    /// Its value has no meaning beyond changing. ArrangeOverride increments it so that bindings can
    /// react whenever an arrange finishes with a new size or after Y axis data changed.
    /// </summary>
    public int ArrangeCompletedBindingObject
    {
      get { return (int)GetValue(ArrangeCompletedBindingObjectProperty); }
      private set { SetValue(ArrangeCompletedBindingObjectProperty, value); }
    }

    /// <summary>
    /// Pixel distance from the top of the full graph down to the top of the viewport. Its callback
    /// sets the shared transform's Y to the negative value, so every scrollable panel shifts up by
    /// that many pixels.
    /// </summary>
    public double VpOffsetPix
    {
      get { return (double)GetValue(VpOffsetPixProperty); }
      private set { SetValue(VpOffsetPixProperty, value); }
    }

    /// <summary>
    /// The same offset in Y axis units, stored in a plain field and not raising change
    /// notifications itself. ViewportVerticalRange is announced instead.
    /// </summary>
    public double VpOffset
    {
      get { return _vpOffset; }
      private set { _vpOffset = value; }
    }

    public double VpBottom
    {
      get { return _vpBottom; }
      private set { _vpBottom = value; }
    }

    /// <summary>
    /// Returns a new two-element array on each read: the top and the bottom of the viewport in axis
    /// units. Both scroll setters raise PropertyChanged for it.
    /// </summary>
    public double[] ViewportVerticalRange
    {
      get
      {
        return new[] { VpOffset, VpBottom };
      }
    }

    /// <summary>
    /// Holds the Y range (Min, Max) and VpRatio, the visible fraction of the graph height. Each
    /// assignment marks the Y axis dirty.
    /// </summary>
    public VerticalAxisData YAxisData
    {
      get { return (VerticalAxisData)GetValue(YAxisDataProperty); }
      set { SetValue(YAxisDataProperty, value); }
    }

    /// <summary>
    /// One transform instance shared by every scrollable panel, so writing its Y moves all of them
    /// at once.
    /// </summary>
    private TranslateTransform _scrollTransform = new TranslateTransform();
    /// <summary>
    /// A scroll request in axis units that arrived while the Y axis was dirty. NaN means no request
    /// is pending.
    /// </summary>
    private double _scrollOffsetRequestedValueWhileAxisIsDirty = double.NaN;
    private bool _yAxisIsDirty = true; //whether the y Axis has pending calculations, whether it was just invalidated on creation or by setting 

    /// <summary>
    /// Sets _yAxisIsDirty, so SetScrollOffset defers requests and SetScrollOffsetInPix drops them
    /// until YAxis_StoreFinalValues runs during the next layout.
    /// </summary>
    private void OnYAxisDataUpdated()
    {
      //the YAxis has pending calculations, scroll to root offset after final calculation completes 
      //and clear the request
      _yAxisIsDirty = true;
      // Forces the next arrange to bump ArrangeCompletedBindingObject even when the size has not
      // changed, because axis values changed underneath any bindings.
      _overrideFireArrangeCompleted = true;
      //changing the axis bounds invalidates all visuals within the viewport
      InvalidateVisualChildrenRecursive(this /*the root*/, true /*starts recursion*/);
    }

    /// <summary>
    /// Runs after XAxis was replaced. It pulls the new axis's range into MinX and MaxX, so that
    /// XAxis_StoreFinalValues does not push the old range back into the new axis.
    /// </summary>
    private void OnXAxisDataUpdated()
    {
      MinX = XAxis.Min;
      MaxX = XAxis.Max;

      //changing the axis bounds invalidates all visuals within the viewport
      InvalidateVisualChildrenRecursive(this /*the root*/, true /*starts recursion*/);
    }

    /// <summary>
    /// Invalidates the measure and the visual of the element and of all its visual descendants
    /// </summary>
    /// <param name="elem">Element to start recursion on</param>
    /// <param name="isRoot">Whether the first element to call, used as a flag for resetting the visual iteration count</param>
    /// <returns>The number of elements visited</returns>
    private int InvalidateVisualChildrenRecursive(UIElement elem, bool isRoot)
    {
      // Only the outermost call passes true, so the counter restarts once per walk and then
      // accumulates across the recursion. The result is the number of UIElements visited,
      // including the root.
      if (isRoot)
      {
        _visualCtr = 0;
      }
      _visualCtr++;

      // Invalidating measure on each element makes this control run MeasureOverride, and so
      // RecalcViewportForLayout, again, and makes children recompute their axis-based positions.
      elem.InvalidateMeasure();
      elem.InvalidateVisual();

      int childrenCount = VisualTreeHelper.GetChildrenCount(elem);
      DependencyObject child;
      for (int i = 0; i < childrenCount; i++)
      {
        child = VisualTreeHelper.GetChild(elem, i);
        // Visual children that are not UIElements are skipped, together with everything below
        // them.
        if (child is UIElement)
        {
          InvalidateVisualChildrenRecursive(child as UIElement, false);
        }
      }

      return _visualCtr;
    }
    #endregion

    #region Viewport External Columbs
    public double VpWidthRatio
    {
      get { return (double)GetValue(VpWidthRatioProperty); }
      set { SetValue(VpWidthRatioProperty, value); }
    }

    /// <summary>
    /// VpHeightPix and VpWidthPix are written only by RecalcViewportForLayout. They give the pixel
    /// size of the visible viewport.
    /// </summary>
    public double VpHeightPix
    {
      get { return (double)GetValue(VpHeightPixProperty); }
      private set { SetValue(VpHeightPixProperty, value); }
    }

    public double VpWidthPix
    {
      get { return (double)GetValue(VpWidthPixProperty); }
      private set { SetValue(VpWidthPixProperty, value); }
    }

    /// <summary>
    /// Full height of the scrollable graph, equal to VpHeightPix / VpRatio. For example, a 300 px
    /// viewport with VpRatio 0.5 gives 600 px, which leaves 300 px of scroll range.
    /// </summary>
    public double GraphHeightPix
    {
      get { return (double)GetValue(GraphHeightPixProperty); }
      private set { SetValue(GraphHeightPixProperty, value); }
    }

    /// <summary>
    /// Always equal to VpWidthPix, because the graph only scrolls vertically.
    /// </summary>
    public double GraphWidthPix
    {
      get { return (double)GetValue(GraphWidthPixProperty); }
      private set { SetValue(GraphWidthPixProperty, value); }
    }

    #endregion

    #region Scaling properties
    //these scaling methods are dependent on the viewport pixel width
    private void FireScalingPropertiesChangedNotifications()
    {
      // Called when VpWidthPix or the curve options change, because the derived properties below
      // have no dependency property that could notify for them.
      FirePropertyChanged("AxisLabelFontSize");
      FirePropertyChanged("GridLineLabelFontSize");
      FirePropertyChanged("CurveStrokeThickness");
      FirePropertyChanged("ThinCurveStrokeThickness");
      FirePropertyChanged("ThickCurveStrokeThickness");
      FirePropertyChanged("HighlightedCurveStrokeThickness");
    }

    public double AxisLabelFontSize
    {
      get
      {
        // Grows by 1 for every 100 px of viewport width above 300 px. For example, 300 px gives 10
        // and 800 px gives 15; narrower viewports stay at the floor of 10.
        return Math.Max(10.0, (VpWidthPix / 100.0) + 7.0);
      }
    }

    public double GridLineLabelFontSize
    {
      get
      {
        // Uses the same formula as AxisLabelFontSize, so the two sizes always match.
        return Math.Max(10.0, (VpWidthPix / 100.0) + 7.0);
      }
    }

    public double CurveStrokeThickness
    {
      get
      {
        //for a viewport width of below 350 pix, return 2, above 525 pix return 3, in between return a linear
        //interpolation between 2 and 3 based on the viewport pix width
        return Math.Max(2.0, Math.Min(3.0, VpWidthPix / 175.0));
      }
    }

    public double ThinCurveStrokeThickness
    {
      get
      {
        // CurveStrokeThickness stays between 2 and 3, so this gives 1 to 1.5.
        return Math.Max(.6, CurveStrokeThickness / 2);
      }
    }

    public double ThickCurveStrokeThickness
    {
      get
      {
        // CurveStrokeThickness stays between 2 and 3, so this gives 3 to 4.5.
        return Math.Max(1.8, CurveStrokeThickness * 1.5);
      }
    }

    public double HighlightedCurveStrokeThickness
    {
      get
      {
        // With the flag on, which is the default, the thickness is 1.2 times the base, 2.4 to 3.6.
        // With it off, highlighted curves use the base thickness.
        return UseThickerHighlightedCurveStroke ? CurveStrokeThickness * _highlightThicknessMultiplier : CurveStrokeThickness;
      }
    }

    private const double _highlightThicknessMultiplier = 1.2;

    public bool UseThickerHighlightedCurveStroke
    {
      get { return (bool)GetValue(UseThickerHighlightedCurveStrokeProperty); }
      set { SetValue(UseThickerHighlightedCurveStrokeProperty, value); }
    }

    public double NonHighlightedCurveSegmentOpacity
    {
      get { return (double)GetValue(NonHighlightedCurveSegmentOpacityProperty); }
      set { SetValue(NonHighlightedCurveSegmentOpacityProperty, value); }
    }

    #endregion

    #region Margin, CornerRadius, and Constraint
    /// <summary>
    /// The four margins are subtracted from the available size before the viewport is fitted, and
    /// the viewport is placed at (LeftMargin, TopMargin).
    /// </summary>
    public double LeftMargin
    {
      get { return (double)GetValue(LeftMarginProperty); }
      set { SetValue(LeftMarginProperty, value); }
    }

    public double RightMargin
    {
      get { return (double)GetValue(RightMarginProperty); }
      set { SetValue(RightMarginProperty, value); }
    }

    public double TopMargin
    {
      get { return (double)GetValue(TopMarginProperty); }
      set { SetValue(TopMarginProperty, value); }
    }

    public double BottomMargin
    {
      get { return (double)GetValue(BottomMarginProperty); }
      set { SetValue(BottomMarginProperty, value); }
    }
    /// <summary>
    /// Corner radius bound by both the background and border rectangles. 5 by default.
    /// </summary>
    public double CornerRadius
    {
      get { return (double)GetValue(CornerRadiusProperty); }
      set { SetValue(CornerRadiusProperty, value); }
    }

    /// <summary>
    /// Viewport width divided by height. RecalcViewportForLayout keeps this ratio and fits
    /// whichever side is the limiting one.
    /// </summary>
    public double ViewportAspectRatio
    {
      get { return (double)GetValue(ViewportAspectRatioProperty); }
      set { SetValue(ViewportAspectRatioProperty, value); }
    }

    /// <summary>
    /// Lower bound, 150 by default, applied to the available width and height before the aspect
    /// fit. As a result the desired size can exceed the space that was offered.
    /// </summary>
    public double MinViewportSideLengthPix
    {
      get { return (double)GetValue(MinViewportSideLengthPixProperty); }
      set { SetValue(MinViewportSideLengthPixProperty, value); }
    }

    /// <summary>
    /// Caps applied to the measure constraint, so that an infinite constraint, as a ScrollViewer or
    /// StackPanel gives, still produces finite viewport sizes.
    /// </summary>
    private const double MaxViewportWidthPix = 100000.0;
    private const double MaxViewportHeightPix = 100000.0;
    #endregion

    #region Scrolling/Mouse/Scroll Bar

    /// <summary>
    /// When set, wheel and drag send the target offset in Y axis units to this command and the
    /// control does not move itself. A change is expected to come back through
    /// ExternalScrollOffsetSource or another caller.
    /// </summary>
    public ICommand ScrollCommand
    {
      get { return (ICommand)GetValue(ScrollCommandProperty); }
      set { SetValue(ScrollCommandProperty, value); }
    }

    /// <summary>
    /// Each change of value calls SetScrollOffset in axis units. Setting the same value again
    /// raises no callback and does not scroll.
    /// </summary>
    public double ExternalScrollOffsetSource
    {
      get { return (double)GetValue(ExternalScrollOffsetSourceProperty); }
      set { SetValue(ExternalScrollOffsetSourceProperty, value); }
    }

    public ICommand MouseCapturingElementCommand
    {
      get { return (ICommand)GetValue(MouseCapturingElementCommandProperty); }
      set { SetValue(MouseCapturingElementCommandProperty, value); }
    }

    private UIElement _mouseCapturingElement;

    /// <summary>
    /// Setting it raises PropertyChanged and passes the new element, or null when a drag ends, to
    /// MouseCapturingElementCommand when that command accepts it.
    /// </summary>
    public UIElement MouseCapturingElement
    {
      get
      {
        return _mouseCapturingElement;
      }
      set
      {
        _mouseCapturingElement = value;
        FirePropertyChanged("MouseCapturingElement");
        if (this.MouseCapturingElementCommand != null && this.MouseCapturingElementCommand.CanExecute(_mouseCapturingElement))
        {
          this.MouseCapturingElementCommand.Execute(_mouseCapturingElement);
        }
      }
    }
    /// <summary>
    /// The drag start point (relative to this control) and the offset at drag start. OnMouseMove
    /// computes each new offset from these, not from the previous move, so errors do not build up
    /// during a drag.
    /// </summary>
    private Point _mouseScrollStartPoint;
    private double _scrollStartOffset;
    private bool _isScrolling;

    /// <summary>
    /// Moves a fixed 12 px per wheel event, whatever the size of Delta. A positive Delta moves the
    /// viewport up: VpOffsetPix 100 becomes 88.
    /// </summary>
    private void OnMouseWheel(object sender, MouseWheelEventArgs e)
    {
      const int magnitude = 12;

      int deltaToPixels = e.Delta > 0 ? magnitude : -magnitude;

      double adjustedOffsetInPix = VpOffsetPix - deltaToPixels;
      // The conversion is needed only for ScrollCommand, which works in axis units. The direct
      // path clamps in pixels inside SetScrollOffsetInPix.
      double adjustedOffsetInAxisUnits = YAxis.FromPix(adjustedOffsetInPix);

      if (ScrollCommand != null)
      {
        ScrollCommand.Execute(adjustedOffsetInAxisUnits);
      }
      else
      {
        SetScrollOffsetInPix(adjustedOffsetInPix);
      }

      // Marking the event handled stops an outer ScrollViewer from also scrolling on the same
      // wheel turn.
      e.Handled = true;
    }

    /// <summary>
    /// Starts a drag only if mouse capture succeeds, so that move and up events keep arriving here
    /// while the pointer is outside the handle.
    /// </summary>
    public void BeginScroll(UIElement clickedElement, Point startPoint)
    {
      //clickedElement.CaptureMouse() can throw an exception if clickedElement.Visibility == Visibility.Hidden
      //--(see M$ documentation)
      if (clickedElement.CaptureMouse())
      {        
        MouseCapturingElement = clickedElement;

        _isScrolling = true;
        _scrollStartOffset = VpOffsetPix;

        _mouseScrollStartPoint = startPoint;
      }
    }

    /// <summary>
    /// Runs from OnLostMouseCapture. Setting MouseCapturingElement to null also sends null to
    /// MouseCapturingElementCommand.
    /// </summary>
    private void EndScroll()
    {
      MouseCapturingElement = null;
      _isScrolling = false;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (_isScrolling)
      {
        // Pointer distance moved since mouse down, measured in this control's coordinates as the
        // start point was.
        double diff = e.GetPosition(this).Y - _mouseScrollStartPoint.Y; ;

        // Subtracting makes the content follow the pointer: with a start offset of 100, dragging
        // down 30 px gives 70.
        double adjustedOffsetInPix = _scrollStartOffset - diff;

        if (ScrollCommand != null)
        {
          ScrollCommand.Execute(YAxis.FromPix(adjustedOffsetInPix));
        }
        else
        {
          SetScrollOffsetInPix(adjustedOffsetInPix);
        }
      }
    }

    /// <summary>
    /// Scrolls by pixels. While the Y axis is dirty the request is discarded, not stored; only
    /// SetScrollOffset keeps a pending value.
    /// </summary>
    public void SetScrollOffsetInPix(double offset)
    {
      if( _yAxisIsDirty )
      {
        //if the y axis has pending calculations before the scrollOffset can be reconciled,
        //then do NOT set the scroll offset (it will be incorrect until the axis calcs have finished
        //this request may have been initiated through any of the 3 available means for scrolling,
        //the origin request would have been stored in _scrollOffsetRequestedValueWhileAxisIsDirty,
        //which will be btought back in YAxis_StoreFinalValues at the end of the calcs
        return;
      }
      // Clamps to [0, GraphHeightPix - VpHeightPix]. With a 600 px graph and a 400 px viewport the
      // range is [0, 200], so 250 becomes 200. The Max is applied last, so a graph shorter than
      // the viewport pins the offset at 0.
      VpOffsetPix = Math.Max(0, Math.Min(offset, GraphHeightPix - VpHeightPix));
      // VpOffset and VpBottom are derived from the clamped pixel value, so they always describe
      // where the viewport actually is.
      VpOffset = YAxis.FromPix(VpOffsetPix);
      VpBottom = YAxis.FromPix(VpOffsetPix + VpHeightPix);
      FirePropertyChanged("ViewportVerticalRange");
    }

    /// <summary>
    /// Scrolls to a value in Y axis units. While the axis is dirty the value is only stored, and
    /// YAxis_StoreFinalValues applies it after the axis receives its final range and pixel length.
    /// </summary>
    public void SetScrollOffset(double offset)
    {
      if (_yAxisIsDirty)
      {
        //storing the requested value and setting it at the finishing of axis calcs
        _scrollOffsetRequestedValueWhileAxisIsDirty = offset;
        return;
      }

      //YAxis.ToPix() depends on the axis being reconciled before it
      //can create the appropriate pixel value

      _scrollOffsetRequestedValueWhileAxisIsDirty = double.NaN;

      // Uses the same clamp range as SetScrollOffsetInPix: the full graph height minus the visible
      // height.
      double yAxisHeightPix = GraphHeightPix - VpHeightPix;
      VpOffsetPix = Math.Max(0, Math.Min(YAxis.ToPix(offset), yAxisHeightPix));
      VpOffset = YAxis.FromPix(VpOffsetPix);
      VpBottom = YAxis.FromPix(VpOffsetPix + VpHeightPix);
      FirePropertyChanged("ViewportVerticalRange");
    }

    /// <summary>
    /// Releasing capture raises LostMouseCapture, which reaches OnLostMouseCapture and ends the
    /// drag there.
    /// </summary>
    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
      if (MouseCapturingElement != null)
      {
        MouseCapturingElement.ReleaseMouseCapture();
      }
    }

    /// <summary>
    /// Also ends a drag when capture is lost for another reason, such as the window losing focus,
    /// so _isScrolling does not stay set.
    /// </summary>
    protected override void OnLostMouseCapture(MouseEventArgs e)
    {
      if (_isScrolling)
      {
        EndScroll();
      }
    }
    #endregion

    #region Elements

    private readonly GraphContentCollection _graphContent;

    /// <summary>
    /// One geometry is used as the Clip of every clipping Grid. ArrangeOverride resizes it, which
    /// resizes the clip of all clippable panels at once.
    /// </summary>
    private RectangleGeometry _clipGridGeo;

    public GraphContentCollection GraphContent
    {
      get
      {
        return _graphContent;
      }
    }

    /// <summary>
    /// Bound as the Fill of the background rectangle created in the constructor.
    /// </summary>
    public Brush BackgroundColor
    {
      get { return (Brush)GetValue(BackgroundColorProperty); }
      set { SetValue(BackgroundColorProperty, value); }
    }

    /// <summary>
    /// Bound as the Stroke of the border rectangle created in the constructor.
    /// </summary>
    public Brush BorderColor
    {
      get { return (Brush)GetValue(BorderColorProperty); }
      set { SetValue(BorderColorProperty, value); }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// The two rectangles are ordinary children, so ArrangeOverride gives them the viewport
    /// rectangle and they frame only the viewport, not the margins. Their FindAncestor bindings
    /// resolve to this control once they are in its visual tree.
    /// </summary>
    public GraphControl()
    {
      ClipToBounds = true;                                                      //prevents rendering outside its bounds

      Binding backgroundColorBinding = new Binding("BackgroundColor");
      backgroundColorBinding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
      {
        AncestorType = typeof(GraphControl)
      };
      Binding cornerRadiusBinding = new Binding("CornerRadius");
      cornerRadiusBinding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
      {
        AncestorType = typeof(GraphControl)
      };

      Rectangle backgroundRectangle = new Rectangle();
      backgroundRectangle.SetBinding(Rectangle.RadiusXProperty, cornerRadiusBinding);
      backgroundRectangle.SetBinding(Rectangle.RadiusYProperty, cornerRadiusBinding);
      backgroundRectangle.SetBinding(Shape.FillProperty, backgroundColorBinding);

      // Added first and left at ZIndex 0, so panels, whose PanelZOrder defaults to 100, draw on
      // top of the background.
      this.Children.Add(backgroundRectangle);
      this._clipGridGeo = new RectangleGeometry()
      {
        RadiusX = this.CornerRadius,
        RadiusY = this.CornerRadius
      };

      Binding borderColorBinding = new Binding("BorderColor");
      borderColorBinding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
      {
        AncestorType = typeof(GraphControl)
      };

      Rectangle borderRectangle = new Rectangle()
      {
        StrokeThickness = 1.0,
        SnapsToDevicePixels = true
      };
      borderRectangle.SetBinding(Rectangle.RadiusXProperty, cornerRadiusBinding);
      borderRectangle.SetBinding(Rectangle.RadiusYProperty, cornerRadiusBinding);
      borderRectangle.SetBinding(Shape.StrokeProperty, borderColorBinding);

      this.Children.Add(borderRectangle);

      // The highest possible ZIndex keeps the border above every panel, whatever PanelZOrder
      // values they use.
      Panel.SetZIndex(borderRectangle, int.MaxValue);

      this._graphContent = new GraphContentCollection(this);

      //these are probably unnecessary, besides being a massive kluge
      this.XAxis = new LogarithmicAxis();
      // YAxis defaults to null, and the wheel, drag and layout code all call it. Assigning it here
      // also runs the YAxis callback, which marks the axis dirty so scroll requests wait for the
      // first layout.
      this.YAxis = new LinearAxis();

      LegendHelper.SetLegendItems(this, new ObservableCollection<LegendItemWrapper>());

      // Wheel scrolling is attached as an event handler. The drag path uses the OnMouseMove,
      // OnMouseUp and OnLostMouseCapture overrides.
      this.MouseWheel += OnMouseWheel;
    }

    #endregion

    #region Attached Property Accessors for Added Elements

    /// <summary>
    /// Builds the wrapping for a new panel: the shared scroll transform if it is scrollable, a
    /// GraphViewport around it, and optionally a Grid with the shared clip. The ZIndex goes on the
    /// outermost wrapper because only direct children of this Panel are ordered by it.
    /// </summary>
    internal void AddNewPanel(GraphPanel panel)
    {
      //create the panel with its panel level properties
      if (panel.IsScrollable)
      {
        panel.RenderTransform = _scrollTransform;
      }

      GraphViewport viewport = new GraphViewport(this, panel);

      if (panel.IsClippable)
      {
        //create the panel with its viewport, and create a Grid as a container - if
        //the panel is supposed to be clipped which is true by default, (not setting it false loses 1 level of nesting)
        //so ClipToViewport does not create BRAND NEW Grid with its panel's properties
        //but rather goes in and sets the properties of the default Grid that its
        //panel grandchild is supposed to be in

        Grid clippingGrid = new Grid() { Clip = _clipGridGeo };

        // PanelZOrder is read only at this moment, which is why its changed callback removes and
        // re-adds the element.
        Panel.SetZIndex(clippingGrid, panel.PanelZOrder);
        clippingGrid.Children.Add(viewport);
        Children.Add(clippingGrid);
      }
      else
      {
        Panel.SetZIndex(viewport, panel.PanelZOrder);
        Children.Add(viewport);
      }
    }

    /// <summary>
    /// Hit testing is switched on so the element receives clicks even if it was turned off. Each
    /// call adds one more handler, and the handler marks the click handled so that ancestors do not
    /// act on it as well.
    /// </summary>
    public void WireUpScrollingOnMouseDown(FrameworkElement elem)
    {
      elem.IsHitTestVisible = true;
      elem.MouseLeftButtonDown += (obj, args) =>
      {
        args.Handled = true;
        // The start point is taken relative to this control to match e.GetPosition(this) in
        // OnMouseMove.
        BeginScroll(elem, args.GetPosition(this));
      };
    }

    /// <summary>
    /// Walks up the visual tree starting at the parent. A GraphControl passed in therefore yields
    /// its nearest enclosing GraphControl, not itself. It returns null when there is no such
    /// ancestor.
    /// </summary>
    public static GraphControl FindOuterGraphControl(DependencyObject obj)
    {
      while (obj != null)
      {
        obj = VisualTreeHelper.GetParent(obj);
        if (obj is GraphControl)
        {
          return (GraphControl)obj;
        }
      }

      return null;
    }

    #endregion

    #region Class (Layout) Dependency Properties

    /// <summary>
    /// Default X range from 100 to 10000, replaced whenever XAxis changes.
    /// </summary>
    public static readonly DependencyProperty MinXProperty =
      DependencyProperty.Register("MinX", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(100.0));

    public static readonly DependencyProperty MaxXProperty =
      DependencyProperty.Register("MaxX", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(10000.0));

    /// <summary>
    /// A null axis throws InvalidOperationException. A valid new axis copies its range into MinX
    /// and MaxX and invalidates all descendants.
    /// </summary>
    public static readonly DependencyProperty XAxisProperty =
      DependencyProperty.Register("XAxis", typeof(IAxis), typeof(GraphControl), new FrameworkPropertyMetadata(new LogarithmicAxis(),
        FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback((o, e) =>
        {
          if (e.NewValue == null)
          {
            throw new System.InvalidOperationException();
          }
          GraphControl graph = (GraphControl)o;
          graph.OnXAxisDataUpdated();
        })));

    /// <summary>
    /// Defaults to null. The constructor assigns a LinearAxis, and null is rejected afterwards just
    /// as it is for XAxis.
    /// </summary>
    public static readonly DependencyProperty YAxisProperty =
      DependencyProperty.Register("YAxis", typeof(IAxis), typeof(GraphControl), new FrameworkPropertyMetadata(null,
        FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback((o, e) =>
        {
          if (e.NewValue == null)
          {
            throw new System.InvalidOperationException();
          }
          GraphControl graph = (GraphControl)o;
          graph.OnYAxisDataUpdated();
        })));

    public static readonly DependencyProperty ArrangeCompletedBindingObjectProperty =
    DependencyProperty.Register("ArrangeCompletedBindingObject", typeof(int), typeof(GraphControl), new FrameworkPropertyMetadata(0));

    /// <summary>
    /// The negative translate moves scrollable content up by the offset. For example, VpOffsetPix
    /// 120 sets Y to -120.
    /// </summary>
    public static readonly DependencyProperty VpOffsetPixProperty =
      DependencyProperty.Register("VpOffsetPix", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback((o, e) =>
        {
          (o as GraphControl)._scrollTransform.Y = -(double)e.NewValue;
        })));

    /// <summary>
    /// With the default VpRatio of 0.66666, a 300 px viewport gives a graph of about 450 px, so
    /// about 150 px can be scrolled.
    /// </summary>
    public static readonly DependencyProperty YAxisDataProperty =
        DependencyProperty.Register("YAxisData", typeof(VerticalAxisData), typeof(GraphControl), new FrameworkPropertyMetadata(
          new VerticalAxisData() { Min = 150.0, Max = 0.0, VpRatio = 0.66666 },
          FrameworkPropertyMetadataOptions.AffectsMeasure |
          FrameworkPropertyMetadataOptions.AffectsRender,
        new PropertyChangedCallback((o, e) =>
        {
          var v2 = (e.NewValue as VerticalAxisData).VpRatio;
          GraphControl graph = (GraphControl)o;
          graph.OnYAxisDataUpdated();
        })));

    public static readonly DependencyProperty VpWidthRatioProperty =
      DependencyProperty.Register("VpWidthRatio", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(1.0,
          FrameworkPropertyMetadataOptions.AffectsMeasure));

    public static readonly DependencyProperty VpHeightPixProperty =
      DependencyProperty.Register("VpHeightPix", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0));

    /// <summary>
    /// The dependency property callback runs only when the width actually changes, so scaling
    /// notifications fire once per new viewport width.
    /// </summary>
    public static readonly DependencyProperty VpWidthPixProperty =
      DependencyProperty.Register("VpWidthPix", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
        new PropertyChangedCallback((o, e) =>
        {
          ((o as GraphControl)).FireScalingPropertiesChangedNotifications();
        })));

    public static readonly DependencyProperty GraphHeightPixProperty =
      DependencyProperty.Register("GraphHeightPix", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0));

    public static readonly DependencyProperty GraphWidthPixProperty =
      DependencyProperty.Register("GraphWidthPix", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0));
    #endregion

    #region Curve Scaling Dependency Properties
    public static readonly DependencyProperty UseThickerHighlightedCurveStrokeProperty =
      DependencyProperty.Register("UseThickerHighlightedCurveStroke", typeof(bool), typeof(GraphControl),
        new FrameworkPropertyMetadata(true, new PropertyChangedCallback((o, e) =>
        {
          ((GraphControl)o).FireScalingPropertiesChangedNotifications();
        })));

    public static readonly DependencyProperty NonHighlightedCurveSegmentOpacityProperty =
      DependencyProperty.Register("NonHighlightedCurveSegmentOpacity", typeof(double), typeof(GraphControl),
        new FrameworkPropertyMetadata(1.0, new PropertyChangedCallback((o, e) =>
          {
            var internalOpacity = (double)e.NewValue;
            ((GraphControl)o).FireScalingPropertiesChangedNotifications();
          })));
    #endregion

    #region Class (Appearance) Dependency Properties
    public static readonly DependencyProperty LeftMarginProperty =
      DependencyProperty.Register("LeftMargin", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
        FrameworkPropertyMetadataOptions.AffectsArrange));

    public static readonly DependencyProperty RightMarginProperty =
      DependencyProperty.Register("RightMargin", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
        FrameworkPropertyMetadataOptions.AffectsArrange));

    public static readonly DependencyProperty TopMarginProperty =
      DependencyProperty.Register("TopMargin", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
        FrameworkPropertyMetadataOptions.AffectsArrange));

    public static readonly DependencyProperty BottomMarginProperty =
      DependencyProperty.Register("BottomMargin", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(0.0,
        FrameworkPropertyMetadataOptions.AffectsArrange));

    public static readonly DependencyProperty CornerRadiusProperty =
      DependencyProperty.Register("CornerRadius", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(5.0,
        FrameworkPropertyMetadataOptions.AffectsArrange));

    public static readonly DependencyProperty ViewportAspectRatioProperty =
      DependencyProperty.Register("ViewportAspectRatio", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(1.0,
        FrameworkPropertyMetadataOptions.AffectsMeasure));

    public static readonly DependencyProperty MinViewportSideLengthPixProperty =
      DependencyProperty.Register("MinViewportSideLengthPix", typeof(double), typeof(GraphControl), new FrameworkPropertyMetadata(150.0,
        FrameworkPropertyMetadataOptions.AffectsArrange));

    public static readonly DependencyProperty BackgroundColorProperty =
        DependencyProperty.Register("BackgroundColor", typeof(Brush), typeof(GraphControl), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.White)));

    public static readonly DependencyProperty BorderColorProperty =
      DependencyProperty.Register("BorderColor", typeof(Brush), typeof(GraphControl), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromArgb(0xFF, 0x91, 0x91, 0x93))));

    #endregion

    #region Scroll and Mouse Dependency Properties
    public static readonly DependencyProperty ScrollCommandProperty =
      DependencyProperty.Register("ScrollCommand", typeof(ICommand), typeof(GraphControl));

    /// <summary>
    /// Declared with only a callback, so the default is 0.0 and that value alone triggers no
    /// scroll.
    /// </summary>
    public static readonly DependencyProperty ExternalScrollOffsetSourceProperty =
      DependencyProperty.Register("ExternalScrollOffsetSource", typeof(double), typeof(GraphControl),
        new FrameworkPropertyMetadata(new PropertyChangedCallback((o, e) =>
          {
            double requestedOffset = (double)e.NewValue;
            (o as GraphControl).SetScrollOffset(requestedOffset);
          })));

    public static readonly DependencyProperty MouseCapturingElementCommandProperty =
      DependencyProperty.Register("MouseCapturingElementCommand", typeof(ICommand), typeof(GraphControl));
    #endregion

    #region Measure and Arrange

    /// <summary>
    /// Set by OnYAxisDataUpdated and cleared by ArrangeOverride after it forces one counter bump.
    /// </summary>
    bool _overrideFireArrangeCompleted { get; set; }
    /// <summary>
    /// NaN never matches a real arrange size, so the first arrange always increments
    /// ArrangeCompletedBindingObject.
    /// </summary>
    private Size _prevFinalSize = new Size(double.NaN, double.NaN);
    /// <summary>
    /// Recomputes the viewport for the final size, which can differ from the size given to measure.
    /// Every child, including the rectangles and wrappers, is then arranged to the viewport
    /// rectangle, and the full finalSize is returned.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize)
    {
      //!!this can happen before or after the axis have been arranged any number of times, depending on how
      //the clipping grid and the viewport through which the children are are nested, can be a max of 1 time
      //before OnAxisPropertyChanged

      //update children with offset and size
      Rect viewportRect;
      Size desiredArea;
      RecalcViewportForLayout(finalSize, out viewportRect, out desiredArea);

      //ClipToViewport makes panels clippable - meaning they are scissored to the viewport
      //Turning this on prevents rendering outside its bounds
      //The parent of this element was created with ClipGrid geometry as its clip (if the panel was marked as clippable)
      //it is (re)set here in the event that the overall size changed.  
      _clipGridGeo.Rect = new Rect(0, 0, viewportRect.Width, viewportRect.Height);

      // Placement inside the viewport happens further down the tree through CalculateLayoutBounds,
      // so every direct child simply gets the whole viewport rectangle.
      foreach (UIElement child in this.InternalChildren)
      {
        child.Arrange(viewportRect);
      }

      // Bindings on ArrangeCompletedBindingObject are notified only when the size changed or Y
      // axis data changed. Repeated arranges at the same size do not trigger them.
      if (!_prevFinalSize.Equals(finalSize) || _overrideFireArrangeCompleted)
      {
        _prevFinalSize = finalSize;
        _overrideFireArrangeCompleted = false;
        ArrangeCompletedBindingObject++;
      }

      return finalSize;
    }

    /// <summary>
    /// Caps the constraint, sizes the viewport, and measures every child at exactly the viewport
    /// size. The returned margins-plus-viewport size can be larger than the constraint because of
    /// MinViewportSideLengthPix.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
      //constrain it to the maximum viewport size
      constraint.Height = Math.Min(MaxViewportHeightPix, constraint.Height);
      // An infinite width becomes 100000, so the viewport calculation never works with infinity.
      constraint.Width = Math.Min(MaxViewportWidthPix, constraint.Width);

      Rect viewportRect;
      Size desiredArea;
      RecalcViewportForLayout(constraint, out viewportRect, out desiredArea);

      foreach (UIElement child in this.InternalChildren)
      {
        child.Measure(new Size(VpWidthPix, VpHeightPix));
      }

      return desiredArea;
    }
    #endregion

    private void RecalcViewportForLayout(Size usableArea, out Rect viewportRect, out Size desiredArea)
    {
      // For example, 800x500 offered, margins 50/50 left and right and 20/30 top and bottom, ratio
      // 1.5: 700 and 450 px are available. Since 700 > 450*1.5 = 675, the viewport is 675x450.
      double widthAvailPix = Math.Max(MinViewportSideLengthPix, usableArea.Width - LeftMargin - RightMargin);
      double heightAvailPix = Math.Max(MinViewportSideLengthPix, usableArea.Height - TopMargin - BottomMargin);

      //size the viewport to the limiting side, keeping the viewport aspect ratio
      if (widthAvailPix > heightAvailPix * ViewportAspectRatio)
      {
        // Height is the limiting side: full height is used and the width follows from the ratio.
        // The else branch handles the opposite case, using full width with height = width / ratio.
        VpWidthPix = heightAvailPix * ViewportAspectRatio;
        VpHeightPix = heightAvailPix;
      }
      else
      {
        VpWidthPix = widthAvailPix;
        VpHeightPix = widthAvailPix / ViewportAspectRatio;
      }

      double vpRatio = YAxisData.VpRatio; //can be 1, the graph height == viewport height
      //set the graph dims which are used for setting the viewport width and height
      GraphHeightPix = VpHeightPix / vpRatio;
      // The graph dimensions must be set before the two calls below, because both axes take their
      // pixel lengths from them.
      GraphWidthPix = VpWidthPix;


      // Gives the Y axis its final range and length, clears the dirty flag, and reapplies any
      // pending or current offset. It must run before the NaN check below, which may call
      // SetScrollOffset and so needs a valid axis.
      YAxis_StoreFinalValues();
      XAxis_StoreFinalValues();

      // VpOffset is still NaN only if no offset has ever been applied. In that case the view
      // starts at YAxisData.Min unless a request is waiting.
      if (double.IsNaN(VpOffset))
      {
        //this check assures that this only stores the value that will be preemptively set
        //when no value is already set, it should only happen on a FetchComplete root reset
        double offset = double.IsNaN(_scrollOffsetRequestedValueWhileAxisIsDirty) ?
                                    YAxisData.Min : _scrollOffsetRequestedValueWhileAxisIsDirty;

        SetScrollOffset(offset);
      }

      // Anchored at the top-left margins. Extra space beyond the desired size is left to the right
      // and below.
      viewportRect = new Rect(LeftMargin, TopMargin, VpWidthPix, VpHeightPix);

      desiredArea = new Size(LeftMargin + VpWidthPix + RightMargin,
                             TopMargin + VpHeightPix + BottomMargin);
    }

    private void XAxis_StoreFinalValues()
    {
      // The X axis spans GraphWidthPix, which is equal to the viewport width, because there is no
      // horizontal scrolling.
      XAxis.SetAxisData(MinX, MaxX, GraphWidthPix);
    }

    private void YAxis_StoreFinalValues()
    {
      // The Y axis spans the full graph height, not the viewport height, so ToPix gives positions
      // inside the scrollable graph.
      YAxis.SetAxisData(YAxisData.Min, YAxisData.Max, GraphHeightPix);

      // Must be cleared before the SetScrollOffset calls below, otherwise they would only store
      // the value again.
      _yAxisIsDirty = false;

      //an offset request may have been stored while the axis was being recalculated in
      //RecalcViewportForLayout, apply it now that the axis calcs are completed;
      //otherwise re-apply the current offset, brought into the valid range if needed
      if (!double.IsNaN(_scrollOffsetRequestedValueWhileAxisIsDirty))
      {
        // A stored request wins over the current position, and SetScrollOffset clears it after
        // applying it.
        SetScrollOffset(_scrollOffsetRequestedValueWhileAxisIsDirty);
      }
      else if (!double.IsNaN(VpOffset))
      {
        // Reapplying an offset that is still in range recomputes VpOffsetPix with the new axis
        // scale. For example, a larger graph height moves the same axis value to a different
        // pixel.
        if (IsOffsetWithinValidRange(VpOffset))
        {
          SetScrollOffset(VpOffset);
        }
        else
        {
          double offsetCorrectedIfPossible = BringOffsetIntoRange(VpOffset);
          if (!double.IsNaN(offsetCorrectedIfPossible))
          {
            SetScrollOffset(offsetCorrectedIfPossible);
          }
          else //not bringable into a valid window -- default to the axis minimum
          {
            SetScrollOffset(YAxis.Min);
          }
        }
      }
    }

    /// <summary>
    /// Tests in pixels against the same [0, GraphHeightPix - VpHeightPix] range that the scroll
    /// setters clamp to.
    /// </summary>
    private bool IsOffsetWithinValidRange(double offset)
    {
      double offsetAsPix = YAxis.ToPix(offset);
      return offsetAsPix >= 0 && offsetAsPix <= (GraphHeightPix - VpHeightPix);
    }

    /// <summary>
    /// Steps the pixel offset one pixel at a time toward the valid range, taking at most 9 steps.
    /// For example, -3 px reaches 0 after 3 steps and returns FromPix(0); -12 px returns NaN, and
    /// the caller then falls back to YAxis.Min.
    /// </summary>
    private double BringOffsetIntoRange(double offset)
    {
      int maxNumIterations = 10;
      double offsetAsPix = YAxis.ToPix(offset);

      while (!IsOffsetWithinValidRange(YAxis.FromPix(offsetAsPix)))
      {
        maxNumIterations--;
        if (maxNumIterations == 0)
        {
          return double.NaN;
        }

        if (offsetAsPix < 0)
        {
          offsetAsPix += 1;
        }
        else if (offsetAsPix > GraphHeightPix - VpHeightPix)
        {
          offsetAsPix -= 1;
        }
      }

      return YAxis.FromPix(offsetAsPix);
    }

    /// <summary>
    /// Sets the element's Width and Height in pixels. Axis-unit sizes (X with Width, Y with Height)
    /// take priority over viewport fractions, and a dimension with neither pair set is left
    /// unchanged. The edge outputs are not used here.
    /// </summary>
    internal void ProcessWidthAndHeight(FrameworkElement elem)
    {
      double topEdgePix;
      double heightPix;

      double leftEdgePix;
      double widthPix;
      if (ProcessGraphXAndWidth(elem, out leftEdgePix, out widthPix))
      {
        elem.Width = widthPix;
      }
      else if (ProcessViewportXAndWidth(elem, out leftEdgePix, out widthPix))
      {
        elem.Width = widthPix;
      }
      if (ProcessGraphYAndHeight(elem, out topEdgePix, out heightPix))
      {
        elem.Height = heightPix;
      }
      else if (ProcessViewportYAndHeight(elem, out topEdgePix, out heightPix))
      {
        elem.Height = heightPix;
      }
    }

    private bool ProcessGraphXAndWidth(FrameworkElement elem, out double leftEdgePix, out double widthPix)
    {
      // Both X and Width must have a non-default value source (local value, binding, style and so
      // on). Either one alone does not define a span.
      if (DependencyPropertyHelper.GetValueSource(elem, XProperty).BaseValueSource == BaseValueSource.Default ||
          DependencyPropertyHelper.GetValueSource(elem, WidthProperty).BaseValueSource == BaseValueSource.Default)
      {
        leftEdgePix = double.NaN;
        widthPix = double.NaN;
        return false;
      }

      //MinX and MaxX may be reversed
      int xFlip = (MaxX >= MinX) ? 1 : -1;

      // X is the anchor: the left edge for Left or Stretch, the middle for Center, and the right
      // edge for Right. For example, with a normal axis X=1000, Width=200 and Center give edges
      // 900 and 1100.
      double leftEdge = GetX(elem);
      double width = GetWidth(elem);

      if (elem.HorizontalAlignment == HorizontalAlignment.Center)
      {
        leftEdge -= (width / 2) * xFlip;
      }
      if (elem.HorizontalAlignment == HorizontalAlignment.Right)
      {
        leftEdge -= (width * xFlip);
      }

      // xFlip walks the width in the direction of increasing axis pixels, so a reversed range
      // still produces a span from leftEdge to rightEdge. The pixel width depends on the axis
      // mapping, not only on Width.
      double rightEdge = leftEdge + width * xFlip;
      leftEdgePix = XAxis.ToPix(leftEdge);
      widthPix = XAxis.ToPix(rightEdge) - leftEdgePix;
      return true;
    }

    private bool ProcessGraphYAndHeight(FrameworkElement elem, out double topEdgePix, out double heightPix)
    {
      if (DependencyPropertyHelper.GetValueSource(elem, YProperty).BaseValueSource == BaseValueSource.Default ||
          DependencyPropertyHelper.GetValueSource(elem, HeightProperty).BaseValueSource == BaseValueSource.Default)
      {
        topEdgePix = double.NaN;
        heightPix = double.NaN;
        return false;
      }

      // With the default YAxisData (Min 150, Max 0), yFlip is -1. For example, Y=100, Height=20,
      // Top gives a bottom edge of 80; Bottom alignment gives a top of 120 and a bottom of 100.
      int yFlip = (YAxisData.Max >= YAxisData.Min) ? 1 : -1;

      double topEdge = GetY(elem);
      double height = GetHeight(elem);

      if (elem.VerticalAlignment == VerticalAlignment.Center)
      {
        topEdge -= (height / 2) * yFlip;
      }
      if (elem.VerticalAlignment == VerticalAlignment.Bottom)
      {
        topEdge -= (height * yFlip);
      }

      //The edge are given in reference to the graph axis reference frame, so the graph top is
      //defined at yMax (which in the graph reference frame is a greater numerical value than 
      //the bottom, which is defined at yMin
      double bottomEdge = topEdge + height * yFlip;

      // heightPix is the pixel difference of the two converted edges in the full graph's
      // coordinates. The scroll transform is applied separately.
      topEdgePix = YAxis.ToPix(topEdge);
      heightPix = YAxis.ToPix(bottomEdge) - topEdgePix;
      return true;
    }

    private bool ProcessViewportXAndWidth(FrameworkElement elem, out double leftEdgePix, out double widthPix)
    {
      if (DependencyPropertyHelper.GetValueSource(elem, ViewportXProperty).BaseValueSource == BaseValueSource.Default ||
          DependencyPropertyHelper.GetValueSource(elem, ViewportWidthProperty).BaseValueSource == BaseValueSource.Default)
      {
        leftEdgePix = double.NaN;
        widthPix = double.NaN;
        return false;
      }

      // For example, ViewportX 0.5 and ViewportWidth 0.2 in a 500 px viewport give a left edge of
      // 250 and a width of 100, and Center alignment then shifts the left edge to 200.
      leftEdgePix = GetViewportX(elem) * VpWidthPix;
      widthPix = GetViewportWidth(elem) * VpWidthPix;

      if (elem.HorizontalAlignment == HorizontalAlignment.Center)
      {
        leftEdgePix -= widthPix / 2; ;
      }

      if (elem.HorizontalAlignment == HorizontalAlignment.Right)
      {
        leftEdgePix -= widthPix;
      }
      return true;
    }

    private bool ProcessViewportYAndHeight(FrameworkElement elem, out double topEdgePix, out double heightPix)
    {
      if (DependencyPropertyHelper.GetValueSource(elem, ViewportYProperty).BaseValueSource == BaseValueSource.Default ||
          DependencyPropertyHelper.GetValueSource(elem, ViewportHeightProperty).BaseValueSource == BaseValueSource.Default)
      {
        topEdgePix = double.NaN;
        heightPix = double.NaN;
        return false;
      }

      // Same fraction arithmetic as horizontally, but against VpHeightPix. Center subtracts half
      // the height and Bottom subtracts all of it.
      topEdgePix = GetViewportY(elem) * VpHeightPix; //topEdge max is 0, bottom is negative because we start drawing in the upper left hand corner
      heightPix = GetViewportHeight(elem) * VpHeightPix;

      if (elem.VerticalAlignment == VerticalAlignment.Center)
      {
        topEdgePix -= (heightPix / 2);
      }
      if (elem.VerticalAlignment == VerticalAlignment.Bottom)
      {
        topEdgePix -= heightPix;
      }
      return true;
    }

    /// <summary>
    /// Returns the child's rectangle in viewport pixels, with its size taken from desiredSize. The
    /// position comes from X with Width when both are set (alignment already applied), otherwise
    /// from X alone, otherwise from ViewportX, which is 0 by default.
    /// </summary>
    internal Rect CalculateLayoutBounds(FrameworkElement child, Size desiredSize)
    {
      double leftEdgePix; //actual pixel edges on viewport Canvas
      double topEdgePix;

      double width = desiredSize.Width;
      double height = desiredSize.Height;

      double leftEdgePixTemp;
      double widthPixTemp;
      if (ProcessGraphXAndWidth(child, out leftEdgePixTemp, out widthPixTemp))
      {
        leftEdgePix = leftEdgePixTemp;
      }
      else
      {
        if (DependencyPropertyHelper.GetValueSource(child, XProperty).BaseValueSource != BaseValueSource.Default)
        {
          // X alone is converted directly without xFlip. Alignment then uses the desired pixel
          // width, not axis units.
          leftEdgePix = XAxis.ToPix(GetX(child));
        }
        else
        {
          //ViewportX = 0 is default
          leftEdgePix = GetViewportX(child) * VpWidthPix;
        }

        if (child.HorizontalAlignment == HorizontalAlignment.Center)
        {
          leftEdgePix -= width / 2; //center 
        }
        if (child.HorizontalAlignment == HorizontalAlignment.Right)
        {
          //elem.Width is always set so no need to subtract it
          leftEdgePix -= width;
        }
      }

      double topEdgePixTemp;
      double heightPixTemp;
      // The vertical position follows the same order of precedence as the horizontal one: Y with
      // Height, then Y alone, then ViewportY.
      if (ProcessGraphYAndHeight(child, out topEdgePixTemp, out heightPixTemp))
      {
        topEdgePix = topEdgePixTemp;
      }
      else
      {
        if (DependencyPropertyHelper.GetValueSource(child, YProperty).BaseValueSource != BaseValueSource.Default)
        {
          topEdgePix = YAxis.ToPix(GetY(child));
        }
        else
        {
          //ViewportY = 0 is default 
          topEdgePix = GetViewportY(child) * VpHeightPix;
        }

        if (child.VerticalAlignment == VerticalAlignment.Center) //center 
        {
          topEdgePix -= height / 2;
        }
        if (child.VerticalAlignment == VerticalAlignment.Bottom)
        {
          topEdgePix -= height;
        }
      }

      // Width and height here are always the desired size, whichever branch chose the position.
      return new Rect(leftEdgePix, topEdgePix, width, height);
    }
  }
}

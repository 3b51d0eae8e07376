/*
 * Implements mouse-driven drag and drop for WPF through attached properties, backed by one set of
 * static fields that every element shares, so one drag is tracked at a time. Setting DragSource
 * hooks an element's left-button press. The press copies that element's settings into the statics,
 * finds the named scope, adorner Canvas and optional ScrollViewer, and records start points. The
 * first move past the system drag distance shows the adorner in the Canvas, captures the mouse and
 * hands tracking to Canvas handlers, which move it, auto-scroll and raise enter/leave on
 * heuristic-chosen targets. Release or lost capture asks the source for a DropAnimation, runs it,
 * calls Drop and clears the statics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Controls.General.WPF.DragAndDrop
{
    /// <summary>
    /// Has no instance members; every handler reads and writes the static fields below, so the
    /// press, move and release handlers must run in that order for one drag at a time.
    /// </summary>
    public class DragBehavior
    {
        
        #region Members
        
        /// <summary>
        /// Press point in scope coordinates. It is null until the first press, and the move handler
        /// ignores moves while it is null. It stays set after a drop and is the return point for
        /// SlideToStartPoint.
        /// </summary>
        private static Point? _startPointRelativeToScope;
        /// <summary>
        /// Press point relative to the pressed element. It offsets the adorner layer so the adorner
        /// keeps the spot where the element was grabbed.
        /// </summary>
        private static Point _startPointRelativeToDraggedElement;
        /// <summary>
        /// Canvas found by the AdornerLayer name inside the scope. It hosts the adorner and holds
        /// mouse capture during a drag, and ClearCapturedControls sets it to null.
        /// </summary>
        private static Canvas _adornerLayer;
        /// <summary>
        /// Element from DragAdornerElement shown while dragging. ClearAdorner sets it to null, and
        /// the lost-capture handler checks it so a drag already ended is not ended again.
        /// </summary>
        private static FrameworkElement _adorner;
        /// <summary>
        /// Elements with DropTarget set that are currently loaded. Both heuristics scan this list
        /// on every drag move and on release.
        /// </summary>
        private static List<FrameworkElement> _dropTargets = new List<FrameworkElement>();
        /// <summary>
        /// Ancestor named by DragAncestorContext. All drag positions are measured against it, and
        /// its bounds decide when the No cursor is shown.
        /// </summary>
        private static FrameworkElement _currentScopeElement;
        private static FrameworkElement _currentDragElement;
        /// <summary>
        /// Copied from the pressed element's attached properties on each press; a false value
        /// freezes the adorner on that axis.
        /// </summary>
        private static bool _allowHorizontalDragMovement;
        private static bool _allowVerticalDragMovement;
        /// <summary>
        /// Length of the drop animations, built from the AnimationDuration seconds value.
        /// </summary>
        private static TimeSpan _animationDuration;
        /// <summary>
        /// When true, a SlideToDestinationPoint drop calls Drop after the animation; when false,
        /// Drop is called as the animation starts.
        /// </summary>
        private static bool _animationIsBlocking;
        private static string _dropTargetSelectionHeuristic;
        private static object _lockObject = new object();
        /// <summary>
        /// True from drag start until release. It stops a second drag from starting and gates the
        /// enter/leave calls in the Canvas move handler.
        /// </summary>
        private static bool _drag;
        /// <summary>
        /// Target last sent OnDragEnter. It is compared by reference to decide which leave and
        /// enter calls to make.
        /// </summary>
        private static IDropTarget _currentDropTarget;
        private static bool _supportVerticalScroll;
        /// <summary>
        /// Found by ScrollViewerName among the pressed element's ancestors; it is null when no
        /// ancestor has that name.
        /// </summary>
        private static ScrollViewer _scrollViewerElement;
        /// <summary>
        /// The two timers are created anew on each press that has a ScrollViewerName. Each tick
        /// scrolls 4 units, and a timer stops itself at its edge.
        /// </summary>
        private static DispatcherTimer _scrollUpTimer;
        private static DispatcherTimer _scrollDownTimer;
        /// <summary>
        /// Source saved at drag start. The release and move handlers use this saved value rather
        /// than reading the attached property again.
        /// </summary>
        private static IDragSource _currentDragSource;

        #endregion Members
        
        #region Static Methods
        
        public static IDragSource GetDragSource(DependencyObject dependencyObject)
        {
            return (IDragSource)dependencyObject.GetValue(DragSourceProperty);
        }

        public static void SetDragSource(DependencyObject dependencyObject, IDragSource value)
        {
            dependencyObject.SetValue(DragSourceProperty, value);
        }

        public static IDropTarget GetDropTarget(DependencyObject dependencyObject)
        {
            return (IDropTarget)dependencyObject.GetValue(DropTargetProperty);
        }

        public static void SetDropTarget(DependencyObject dependencyObject, IDropTarget value)
        {
            dependencyObject.SetValue(DropTargetProperty, value);
        }

        public static string GetAdornerLayer(DependencyObject obj)
        {
            return (string)obj.GetValue(AdornerLayerProperty);
        }

        public static void SetAdornerLayer(DependencyObject obj, string value)
        {
            obj.SetValue(AdornerLayerProperty, value);
        }

        public static UIElement GetDragAdornerElement(DependencyObject obj)
        {
            return (UIElement)obj.GetValue(DragAdornerElementProperty);
        }

        public static void SetDragAdornerElement(DependencyObject obj, UIElement value)
        {
            obj.SetValue(DragAdornerElementProperty, value);
        }

        public static string GetDragAncestorContext(DependencyObject obj)
        {
            return (string)obj.GetValue(DragAncestorContextProperty);
        }

        public static void SetDragAncestorContext(DependencyObject obj, string value)
        {
            obj.SetValue(DragAncestorContextProperty, value);
        }
        
        public static bool GetAllowHorizontalDrag(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(AllowHorizontalDragProperty);
        }

        public static void SetAllowHorizontalDrag(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(AllowHorizontalDragProperty, value);
        }
        
        public static bool GetAllowVerticalDrag(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(AllowVerticalDragProperty);
        }

        public static void SetAllowVerticalDrag(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(AllowVerticalDragProperty, value);
        }
        
        /// <summary>
        /// Seconds as a double; the press converts it with TimeSpan.FromSeconds, so the default
        /// 0.25 becomes 250 ms.
        /// </summary>
        public static double GetAnimationDuration(DependencyObject dependencyObject)
        {
            return (double)dependencyObject.GetValue(AnimationDurationProperty);
        }

        public static void SetAnimationDuration(DependencyObject dependencyObject, double value)
        {
            dependencyObject.SetValue(AnimationDurationProperty, value);
        }

        public static bool GetAnimationIsBlocking(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(AnimationIsBlockingProperty);
        }

        public static void SetAnimationIsBlocking(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(AnimationIsBlockingProperty, value);
        }
        
        /// <summary>
        /// "MostCoverage" and "HighestYValue" are recognised. Any other value, including null,
        /// falls back to the highest-Y heuristic.
        /// </summary>
        public static string GetDropTargetSelectionHeuristic(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(DropTargetSelectionHeuristicProperty);
        }

        public static void SetDropTargetSelectionHeuristic(DependencyObject dependencyObject, string value)
        {
            dependencyObject.SetValue(DropTargetSelectionHeuristicProperty, value);
        }
        
        public static bool GetSupportVerticalScroll(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(SupportVerticalScrollProperty);
        }

        public static void SetSupportVerticalScroll(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(SupportVerticalScrollProperty, value);
        }
        
        public static string GetScrollViewerName(DependencyObject obj)
        {
            return (string)obj.GetValue(ScrollViewerNameProperty);
        }

        public static void SetScrollViewerName(DependencyObject obj, string value)
        {
            obj.SetValue(ScrollViewerNameProperty, value);
        }

        #endregion Static Methods
        
        #region Static Event Handlers
        
        
        /// <summary>
        /// A non-null source hooks the element's press handler and null unhooks it. The cast means
        /// the property only works on UIElements.
        /// </summary>
        private static void OnDragSourcePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var uiElement = (UIElement)dependencyObject;

            if (e.NewValue != null)
            {
                uiElement.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDown;
            }
            else
            {
                uiElement.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDown;
            }
        }

        /// <summary>
        /// Targets join the list through Loaded and leave it through Unloaded, so only elements in
        /// the live tree are scanned. An element already loaded when the value is set joins only on
        /// its next Loaded event.
        /// </summary>
        private static void OnDropTargetPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = (FrameworkElement)dependencyObject;

            if (e.NewValue != null)
            {
                frameworkElement.Unloaded += element_Unloaded;
                frameworkElement.Loaded += element_Loaded;
            }
            else
            {
                frameworkElement.Unloaded -= element_Unloaded;
                frameworkElement.Loaded -= element_Loaded;
            }
        }

        private static void element_Loaded(object sender, RoutedEventArgs e)
        {
            // List.Add keeps duplicates, so each Loaded event adds another entry.
            _dropTargets.Add(sender as FrameworkElement);
        }

        private static void element_Unloaded(object sender, RoutedEventArgs e)
        {
            // Remove takes out only the first matching entry.
            _dropTargets.Remove(sender as FrameworkElement);
        }
        
        /// <summary>
        /// A non-null context attaches an Unloaded handler, and a null value detaches it.
        /// </summary>
        private static void OnDragAncestorContextPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = (FrameworkElement)dependencyObject;

            if (e.NewValue != null)
            {
                frameworkElement.Unloaded += ancestorElementUnloaded;
            }
            else
            {
                frameworkElement.Unloaded -= ancestorElementUnloaded;
            }
        }

        /// <summary>
        /// The handler only detaches itself, so it runs at most once per subscription.
        /// </summary>
        private static void ancestorElementUnloaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).Unloaded -= ancestorElementUnloaded;
        }

        /// <summary>
        /// Runs on every press but does not start a drag. It snapshots the pressed element's
        /// settings into the statics because the later handlers sit on the Canvas and cannot read
        /// the element's properties. The drag itself starts in PreviewMouseMove.
        /// </summary>
        private static void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _currentDragElement = sender as FrameworkElement;

            string adornerLayer = GetAdornerLayer(sender as DependencyObject);
            string ancestorContext = GetDragAncestorContext(sender as DependencyObject);

            // The search starts at the parent, so the pressed element never counts as its own
            // scope. It yields null when no ancestor has the name.
            _currentScopeElement = FindAncestorByName(_currentDragElement, ancestorContext) as FrameworkElement;
            
            _allowHorizontalDragMovement = GetAllowHorizontalDrag(sender as DependencyObject);
            _allowVerticalDragMovement = GetAllowVerticalDrag(sender as DependencyObject);
            _animationDuration = TimeSpan.FromSeconds(GetAnimationDuration(sender as DependencyObject));
            _animationIsBlocking = GetAnimationIsBlocking(sender as DependencyObject);
            _dropTargetSelectionHeuristic = GetDropTargetSelectionHeuristic(sender as DependencyObject);
            _supportVerticalScroll = GetSupportVerticalScroll(sender as DependencyObject);

            var scrollViewerName = GetScrollViewerName(sender as DependencyObject);

            // Vertical auto-scroll in the Canvas move handler uses these timers and the viewer, so
            // SupportVerticalScroll needs a ScrollViewerName that resolves.
            if (!string.IsNullOrEmpty(scrollViewerName))
            {
                _scrollViewerElement = FindAncestorByName(_currentDragElement, scrollViewerName) as ScrollViewer;

                _scrollUpTimer = new DispatcherTimer();
                // With 10 ms between ticks and 4 units per tick, scrolling runs at about 400 units
                // per second, limited by dispatcher timing.
                _scrollUpTimer.Interval = TimeSpan.FromMilliseconds(10);
                _scrollUpTimer.Tick += (s, e2) =>
                {   
                    _scrollViewerElement.ScrollToVerticalOffset(_scrollViewerElement.VerticalOffset - 4);

                    // Stopping at offset 0 keeps the timer from ticking on at the top.
                    if (_scrollViewerElement.VerticalOffset <= 0) {
                        _scrollUpTimer.Stop();
                    }
                };

                _scrollDownTimer = new DispatcherTimer();
                _scrollDownTimer.Interval = TimeSpan.FromMilliseconds(10);
                _scrollDownTimer.Tick += (s, e2) =>
                {   
                    _scrollViewerElement.ScrollToVerticalOffset(_scrollViewerElement.VerticalOffset + 4);

                    // ScrollableHeight is the largest vertical offset, so reaching it ends
                    // downward scrolling.
                    if (_scrollViewerElement.VerticalOffset >= _scrollViewerElement.ScrollableHeight) {
                        _scrollDownTimer.Stop();
                    }
                };
            }

            // Depth-first search for a Canvas with the AdornerLayer name inside the scope.
            _adornerLayer = FindChild<Canvas>(_currentScopeElement, adornerLayer);
            // Both points are needed: the scope point places and returns the adorner, and the
            // element point keeps the grab offset.
            _startPointRelativeToScope = e.GetPosition(_currentScopeElement);
            _startPointRelativeToDraggedElement = e.GetPosition(_currentDragElement);

            // The move handler is added on each press, replacing any earlier one, and removed at drop time.
            _currentDragElement.PreviewMouseMove -= PreviewMouseMove;
            _currentDragElement.PreviewMouseMove += PreviewMouseMove;
        }

        /// <summary>
        /// Handles moves on the pressed element until the drag starts. It returns early unless the
        /// left button is held, a press was recorded, the mouse passed the system drag distance,
        /// and the source allows an effect for the item.
        /// </summary>
        private static void PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || _startPointRelativeToScope == null)
            {
                return;
            }

            if (!HasMouseMovedFarEnough(e))
            {
                return;
            }

            var frameworkElement = sender as FrameworkElement;
            IDragSource dragSource = GetDragSource(_currentDragElement);

            // The source is asked about the element's DataContext. A None result keeps the drag
            // from starting, and later moves ask again.
            if(dragSource.GetDragEffects(frameworkElement.DataContext) == DragDropEffects.None) {
                return;
            }

            // The lock together with the _drag flag lets only the first qualifying move start the
            // drag. Later moves do nothing here while _drag is true.
            lock (_lockObject)
            {
                if(!_drag)
                {
                    _drag = true;
                    _currentDragSource = dragSource;
                    _currentDragSource.OnDragStart();

                    // Giving the adorner the dragged item's DataContext lets its bindings show
                    // that item.
                    _adorner = GetDragAdornerElement(frameworkElement) as FrameworkElement;
                    _adorner.DataContext = frameworkElement.DataContext;

                    // Simplified, top is -24 - grabY and left is -grabX. For a 100x40 adorner
                    // grabbed at (30,10): top = -24 - 20 - (10 - 20) = -34 and left = -50 - (30 -
                    // 50) = -30.
                    double top = -24 - _adorner.Height / 2;
                    double left = 0 - _adorner.Width / 2;

                    top = top - (_startPointRelativeToDraggedElement.Y - _adorner.Height / 2);
                    left = left - (_startPointRelativeToDraggedElement.X - _adorner.Width / 2);

                    // The margin shifts the whole Canvas by the grab offset and 24 more upward.
                    // The adorner is then placed at the press point, so it appears at the
                    // element's top-left, raised by 24, relative to the Canvas origin.
                    _adornerLayer.Margin = new Thickness(left, top, 0, 0);

                    _adornerLayer.Visibility = Visibility.Visible;
                    _adornerLayer.Children.Add(_adorner);

                   

                    // Capturing on the Canvas routes later moves and the release there, even
                    // outside the element. Lost capture is treated as a release.
                    Mouse.Capture(_adornerLayer);
                    _adornerLayer.LostMouseCapture += _adornerLayer_LostMouseCapture;

                    Canvas.SetLeft(_adorner, _startPointRelativeToScope.Value.X);
                    Canvas.SetTop(_adorner, _startPointRelativeToScope.Value.Y);

                    // From here on the Canvas handlers drive the drag. They are removed in
                    // _adorner_MouseUp.
                    _adornerLayer.PreviewMouseMove += _adorner_MouseMove;
                    _adornerLayer.PreviewMouseUp += _adorner_MouseUp;
                }
            }
        }

        /// <summary>
        /// Treats a lost capture as a drop. Null event args are passed, which works because neither
        /// heuristic reads its argument.
        /// </summary>
        private static void _adornerLayer_LostMouseCapture(object sender, MouseEventArgs e)
        {
            if (_adorner != null)
            {
                _adorner_MouseUp(null, null);
            }
        }

        /// <summary>
        /// Moves the adorner, handles auto-scroll zones, raises enter/leave on targets and sets the
        /// cursor.
        /// </summary>
        private static void _adorner_MouseMove(object sender, MouseEventArgs e)
        {
            var position = e.GetPosition(_currentScopeElement);
            var deltaPosition = new Point(_startPointRelativeToScope.Value.X - position.X, _startPointRelativeToScope.Value.Y - position.Y);
            // adornerPosition is start - (start - mouse), which is just the mouse position. For
            // start (100,50) and mouse (130,80): delta is (-30,-30) and the adorner goes to
            // (130,80).
            var adornerPosition = new Point(_startPointRelativeToScope.Value.X - deltaPosition.X, _startPointRelativeToScope.Value.Y - deltaPosition.Y);

            if (_allowHorizontalDragMovement)
            {
                Canvas.SetLeft(_adorner, adornerPosition.X);
            }

            if (_allowVerticalDragMovement)
            {
                Canvas.SetTop(_adorner, adornerPosition.Y);
            }

            // The source's data for the item is fetched on each move and passed to the enter and
            // leave calls.
            object dragSourceData = _currentDragSource.GetData(_currentDragElement.DataContext);

            if (_supportVerticalScroll) {

                var scrollViewerElement = _scrollViewerElement;
                var adornerCenterPosition = e.GetPosition(scrollViewerElement);

                // Scroll zones are the top and bottom 50 units of the viewer; with a 300-high
                // viewer, Y > 250 is the bottom zone. In a zone the current target gets a leave
                // and target detection is skipped until the mouse leaves the zone. A viewer
                // already at its edge does not trigger its zone.
                if (adornerCenterPosition.Y < 50 && scrollViewerElement.VerticalOffset != 0) {
                    
                    if (_currentDropTarget != null) {
                        _currentDropTarget.OnDragLeave(dragSourceData);
                        _currentDropTarget = null;
                    }

                    if(!_scrollUpTimer.IsEnabled) {
                        _scrollUpTimer.Start();
                    }

                    return;
                }
                else if(adornerCenterPosition.Y > scrollViewerElement.ActualHeight - 50 && scrollViewerElement.VerticalOffset != scrollViewerElement.ScrollableHeight) {

                    if (_currentDropTarget != null) {
                        _currentDropTarget.OnDragLeave(dragSourceData);
                        _currentDropTarget = null;
                    }

                    if(!_scrollDownTimer.IsEnabled) {
                        _scrollDownTimer.Start();
                    }

                    return;
                }
                else {

                    // Outside both zones any running scroll timer stops.
                    if (_scrollUpTimer.IsEnabled) {
                        _scrollUpTimer.Stop();
                    }

                    if (_scrollDownTimer.IsEnabled) {
                        _scrollDownTimer.Stop();
                    }
                }
            }
            
            // Returns the chosen target and its destination point, or null when no compatible
            // target overlaps the adorner.
            var eventArgs = GetDropTarget(e);
            
            // Three cases follow: nothing to a target sends enter; one target to another sends
            // leave then enter; a target to nothing sends leave. Staying on the same target sends
            // nothing.
            if(_drag && eventArgs != null && _currentDropTarget == null) {
                eventArgs.Item1.OnDragEnter(dragSourceData);
                _currentDropTarget = eventArgs.Item1;
            }
            else if(_drag && eventArgs != null && _currentDropTarget != eventArgs.Item1) {
                _currentDropTarget.OnDragLeave(dragSourceData);
                eventArgs.Item1.OnDragEnter(dragSourceData);
                _currentDropTarget = eventArgs.Item1;
            }
            else if(_drag && eventArgs == null && _currentDropTarget != null) {
                _currentDropTarget.OnDragLeave(dragSourceData);
                _currentDropTarget = null;
            }

            Point mouseCoordinates = e.GetPosition(_currentScopeElement);

            // Outside the scope bounds the No cursor is shown. This is only visual, and a release
            // there still runs the normal end of the drag.
            if (mouseCoordinates.X < 0 || 
                mouseCoordinates.X > _currentScopeElement.ActualWidth ||
                mouseCoordinates.Y < 0 ||
                mouseCoordinates.Y > _currentScopeElement.ActualHeight)
            {
                Mouse.OverrideCursor = Cursors.No;
            }
            else if (Mouse.OverrideCursor != null)
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Ends the drag. The lost-capture handler is detached first, so the capture change during
        /// cleanup does not start a second end. Then timers stop, _drag clears, the target is
        /// chosen again, the source picks the animation, the handlers are detached and the
        /// animation branch runs.
        /// </summary>
        private static void _adorner_MouseUp(object sender, MouseEventArgs e)
        {
            _adornerLayer.LostMouseCapture -= _adornerLayer_LostMouseCapture;
            Mouse.OverrideCursor = null;

            if (_scrollUpTimer != null && _scrollUpTimer.IsEnabled) {
                _scrollUpTimer.Stop();
            }

            if (_scrollDownTimer != null && _scrollDownTimer.IsEnabled) {
                _scrollDownTimer.Stop();
            }

            _drag = false;

            // The target is chosen again from the adorner's position at release, not taken from
            // _currentDropTarget. A target entered earlier but no longer overlapped counts as no
            // target.
            var dropTarget = GetDropTarget(e);
            if(dropTarget == null)
            {
                // With no target the source gets OnDragAborted, and the last entered target gets a
                // leave with the element's DataContext rather than the GetData result.
                _currentDragSource.OnDragAborted();
                if (_currentDropTarget != null)
                {   
                    _currentDropTarget.OnDragLeave(_currentDragElement.DataContext);
                }
            }

            // OnDragEnd gets null when there is no target. Its DropAnimation result selects one of
            // the four branches below.
            DropAnimation dropAnimation = dropTarget == null ? _currentDragSource.OnDragEnd(null) : _currentDragSource.OnDragEnd(dropTarget.Item1);
            _currentDropTarget = null;

            _adornerLayer.PreviewMouseMove -= _adorner_MouseMove;
            _adornerLayer.PreviewMouseUp -= _adorner_MouseUp;
            _currentDragElement.PreviewMouseMove -= PreviewMouseMove;

            if(_adorner != null) {
                _adorner.ReleaseMouseCapture();
            }
            
            // Slides the adorner back to the press point. This branch never calls Drop, even when
            // a target was found.
            if(dropAnimation == DropAnimation.SlideToStartPoint)
            {
                var easingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut };

                var leftAnimation = new DoubleAnimation
                {
                    From = Canvas.GetLeft(_adorner),
                    To = _startPointRelativeToScope.Value.X,
                    Duration = _animationDuration,
                    EasingFunction = easingFunction
                };

                var topAnimation = new DoubleAnimation
                {
                    From = Canvas.GetTop(_adorner),
                    To = _startPointRelativeToScope.Value.Y,
                    Duration = _animationDuration,
                    EasingFunction = easingFunction
                };

                // BeginAnimation drives Canvas.Left and Canvas.Top. Passing null later removes the
                // animations so they no longer hold the values.
                _adorner.BeginAnimation(Canvas.LeftProperty, leftAnimation);
                _adorner.BeginAnimation(Canvas.TopProperty, topAnimation);

                // The cleanup is handed the animation duration, so it runs once the slide is done.
                // ClearAdorner comes first because it needs _adornerLayer, which
                // ClearCapturedControls sets to null.
                Dispatcher.CurrentDispatcher.DelayInvoke(
                    _animationDuration,
                    () => { 
                        _adorner.BeginAnimation(Canvas.LeftProperty, null);
                        _adorner.BeginAnimation(Canvas.TopProperty, null);
                        ClearAdorner();
                        ClearCapturedControls();
                    }, DispatcherPriority.Normal);

            }

            else if (dropAnimation == DropAnimation.SlideToDestinationPoint)
            {
                // Slides toward the target's computed point, or back to the press point when there
                // is no target.
                var easingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut };

                var leftAnimation = new DoubleAnimation
                {
                    From = Canvas.GetLeft(_adorner),
                    To = dropTarget != null ? dropTarget.Item2.X : _startPointRelativeToScope.Value.X,
                    Duration = _animationDuration,
                    EasingFunction = easingFunction
                };

                var topAnimation = new DoubleAnimation
                {
                    From = Canvas.GetTop(_adorner),
                    To = dropTarget != null ? dropTarget.Item2.Y : _startPointRelativeToScope.Value.Y,
                    Duration = _animationDuration,
                    EasingFunction = easingFunction
                };

                _adorner.BeginAnimation(Canvas.LeftProperty, leftAnimation);
                _adorner.BeginAnimation(Canvas.TopProperty, topAnimation);

                // In non-blocking mode Drop runs at once while the slide plays.
                if(_animationIsBlocking == false && dropTarget != null)
                {   
                    object dragSourceData = _currentDragSource.GetData(_currentDragElement.DataContext);
                    dropTarget.Item1.Drop(dragSourceData, _currentDragElement, _currentScopeElement);
                }

                Dispatcher.CurrentDispatcher.DelayInvoke(
                    _animationDuration,
                    () => { 
                        _adorner.BeginAnimation(Canvas.LeftProperty, null);
                        _adorner.BeginAnimation(Canvas.TopProperty, null);
                        ClearAdorner();

                        // In blocking mode Drop runs after the adorner is removed. It must come
                        // before ClearCapturedControls because it reads _currentDragElement and
                        // _currentScopeElement.
                        if(_animationIsBlocking == true && dropTarget != null)
                        {   
                            object dragSourceData = _currentDragSource.GetData(_currentDragElement.DataContext);
                            dropTarget.Item1.Drop(dragSourceData, _currentDragElement, _currentScopeElement);
                        }

                        ClearCapturedControls();
                    }, DispatcherPriority.Normal);
                
            }

            else if (dropAnimation == DropAnimation.Shrink)
            {
                // Shrinks the adorner around its centre from scale 1 to 0. This branch never calls
                // Drop.
                var easingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut };
                var animation = new DoubleAnimation()
                {
                    From = 1.0,
                    To = 0.0,
                    Duration = _animationDuration,
                    EasingFunction = easingFunction
                };

                var transform = new ScaleTransform();
                _adorner.RenderTransform = transform;
                _adorner.RenderTransformOrigin = new Point(0.5, 0.5);
                transform.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
                transform.BeginAnimation(ScaleTransform.ScaleYProperty, animation);

                // Cleanup waits a fixed 1 second whatever _animationDuration is. With the 0.25 s
                // default the adorner stays at scale 0 for the remaining 0.75 s.
                Dispatcher.CurrentDispatcher.DelayInvoke(
                    TimeSpan.FromSeconds(1.0),
                    () =>
                    {
                        transform.BeginAnimation(ScaleTransform.ScaleXProperty, null);
                        transform.BeginAnimation(ScaleTransform.ScaleYProperty, null);
                        ClearAdorner();
                        ClearCapturedControls();
                    }, DispatcherPriority.Normal);

            }
            else if (dropAnimation == DropAnimation.None)
            {
                // None removes the adorner at once and then calls Drop synchronously when there is
                // a target.
                _adorner.BeginAnimation(Canvas.LeftProperty, null);
                _adorner.BeginAnimation(Canvas.TopProperty, null);
                ClearAdorner();

                if(dropTarget != null)
                {   
                    object dragSourceData = _currentDragSource.GetData(_currentDragElement.DataContext);
                    dropTarget.Item1.Drop(dragSourceData, _currentDragElement, _currentScopeElement);
                }
                    
                ClearCapturedControls();
            }
        }

        /// <summary>
        /// Removes every child of the Canvas, not only the adorner, and collapses it. Setting
        /// _adorner to null tells the lost-capture handler that no drag is active.
        /// </summary>
        private static void ClearAdorner()
        {
            _adornerLayer.Children.Clear();
            _adornerLayer.Visibility = Visibility.Collapsed;
            _adorner = null;
        }

        /// <summary>
        /// Drops the references held for this drag. The start points, the saved source and the
        /// timers are kept until the next press replaces them.
        /// </summary>
        private static void ClearCapturedControls()
        {
            _adornerLayer = null;
            _currentDragElement = null;
            _currentScopeElement = null;
            _scrollViewerElement = null;
        }

        /// <summary>
        /// The attached property defaults to "MostCoverage", but a null or unknown value falls back
        /// to the highest-Y heuristic.
        /// </summary>
        private static Tuple<IDropTarget, Point> GetDropTarget(MouseEventArgs e) {

            switch(_dropTargetSelectionHeuristic) {

                case "MostCoverage":
                    return GetDropTargetWithMostCoverage(e);
                
                case "HighestYValue":
                    return GetDropTargetWithhighestYValue(e);

                default:
                    return GetDropTargetWithhighestYValue(e);
            }
        }

        /// <summary>
        /// Builds the adorner's rectangle in scope coordinates, with values cut to whole numbers by
        /// System.Drawing.Rectangle. It intersects that rectangle with each loaded, compatible
        /// target and keeps the largest overlap. Because the comparison is strict, a tie keeps the
        /// target that comes first in _dropTargets.
        /// </summary>
        private static Tuple<IDropTarget, Point> GetDropTargetWithMostCoverage(MouseEventArgs e) {

            Tuple<IDropTarget, Point> foundDropTargetAndYPosition = null;
            int maximumArea = 0;

            Point adornerPosition = _adorner
                .TransformToAncestor(_currentScopeElement)
                .Transform(new Point(0, 0));

            var adornerRectangle = new Rectangle(
                x: (int)adornerPosition.X,
                y: (int)adornerPosition.Y,
                width: (int)_adorner.ActualWidth,
                height: (int)_adorner.ActualHeight);

            foreach (FrameworkElement dropTarget in _dropTargets) 
            {
                // Compatibility is checked on the element's DataContext, but the returned target
                // is the element's DropTarget attached value.
                var target = dropTarget.DataContext as IDropTarget;

                //If the user has selected a data content that is not in the collection of possible drop target data
                //contents, then target will be null.
                if (target != null && target.CompatibleWithDragSource(_currentDragSource)) {

                    Point dropTargetPosition = dropTarget
                        .TransformToAncestor(_currentScopeElement)
                        .Transform(new Point(0, 0));

                var dropRectangle = new Rectangle(
                    x: (int)dropTargetPosition.X,
                    y: (int)dropTargetPosition.Y,
                    width: (int)dropTarget.ActualWidth,
                    height: (int)dropTarget.ActualHeight);

                // Intersect returns Rectangle.Empty only when the rectangles do not meet.
                // Rectangles that only touch give a zero-width result that IsEmpty does not
                // reject.
                Rectangle intersection = Rectangle.Intersect(adornerRectangle, dropRectangle);

                if (!intersection.IsEmpty)
                {
                    // The +1 gives edge contacts a positive area. An adorner at (0,0,100,40) next
                    // to a target at (100,0,50,40) intersects as (100,0,0,40), so area = 1 * 41 =
                    // 41.
                    var area = (intersection.Width + 1) * (intersection.Height + 1);

                    if (area > maximumArea) {
                        
                        maximumArea = area;

                        // This is the destination for SlideToDestinationPoint: the target's origin
                        // minus the layer margin, raised by 22. With margin (-30,-34) the point is
                        // the target origin plus (30,12). After the margin this draws the adorner
                        // at the target's left edge, 22 above its top, if the Canvas origin
                        // matches the scope origin.
                        Point currentPlusOffsetYCompensation = dropTarget
                            .TransformToAncestor(_currentScopeElement)
                            .Transform(new Point(
                                x: _adornerLayer.Margin.Left * -1,
                                y: _adornerLayer.Margin.Top * -1 - 22));

                            foundDropTargetAndYPosition = new Tuple<IDropTarget, Point>(
                                item1: GetDropTarget(dropTarget),
                                item2: currentPlusOffsetYCompensation);
                    }
                }
                }
            }

            return foundDropTargetAndYPosition;
        }

        /// <summary>
        /// Among compatible targets that meet the adorner, picks the one whose whole-number top
        /// edge has the largest Y, which is the lowest on screen since WPF Y grows downward. A tie
        /// keeps the earlier target in the list.
        /// </summary>
        private static Tuple<IDropTarget, Point> GetDropTargetWithhighestYValue(MouseEventArgs e) {

            Tuple<IDropTarget, Point> foundDropTargetAndYPosition = null;
            double maximumYValue = Double.MinValue;

            Point adornerPosition = _adorner
                .TransformToAncestor(_currentScopeElement)
                .Transform(new Point(0, 0));

            var adornerRectangle = new Rectangle(
                x: (int)adornerPosition.X,
                y: (int)adornerPosition.Y,
                width: (int)_adorner.ActualWidth,
                height: (int)_adorner.ActualHeight);

            foreach (FrameworkElement dropTarget in _dropTargets) 
            {
                var target = dropTarget.DataContext as IDropTarget;

                //If the user has selected a data content that is not in the collection of possible drop target data
                //contents, then target will be null.
                if (target != null && target.CompatibleWithDragSource(_currentDragSource)) {

                    Point dropTargetPosition = dropTarget
                        .TransformToAncestor(_currentScopeElement)
                        .Transform(new Point(0, 0));

                    var dropRectangle = new Rectangle(
                        x: (int)dropTargetPosition.X,
                        y: (int)dropTargetPosition.Y,
                        width: (int)dropTarget.ActualWidth,
                        height: (int)dropTarget.ActualHeight);

                    Rectangle intersection = Rectangle.Intersect(adornerRectangle, dropRectangle);

                    // An edge contact counts here too, because the zero-width intersection is not
                    // Empty.
                    if (!intersection.IsEmpty && dropRectangle.Y > maximumYValue)
                    {
                        maximumYValue = dropRectangle.Y;

                        // The same destination point is used as in the most-coverage heuristic.
                        Point currentPlusOffsetYCompensation = dropTarget
                            .TransformToAncestor(_currentScopeElement)
                            .Transform(new Point(
                                x: _adornerLayer.Margin.Left * -1,
                                y: _adornerLayer.Margin.Top * -1 - 22));

                       foundDropTargetAndYPosition = new Tuple<IDropTarget, Point>(
                            item1: GetDropTarget(dropTarget),
                            item2: currentPlusOffsetYCompensation);
                    }
                }
            }

            return foundDropTargetAndYPosition;
        }

        #endregion Static Event Handlers
        
        #region Helper Methods
        
        /// <summary>
        /// Movement on either axis beyond the system minimum starts a drag. With a minimum of 4, a
        /// move of (5,0) passes and a move of (3,3) does not.
        /// </summary>
        private static bool HasMouseMovedFarEnough(MouseEventArgs e)
        {
            Vector delta = _startPointRelativeToScope.Value - e.GetPosition(_currentScopeElement);
            return (Math.Abs(delta.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(delta.Y) > SystemParameters.MinimumVerticalDragDistance);
        }

        /// <summary>
        /// Depth-first search with several rules. A child that is not T has its subtree searched,
        /// but a T with the wrong name is skipped without searching its children. An empty or null
        /// name returns the first T found. A null parent returns null.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            // Confirm parent is valid.
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
   
                if (child as T == null)
                {
                    foundChild = FindChild<T>(child, childName);
                
                    if (foundChild != null)
                    {
                        break;
                    }   
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;

                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // If the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }

                    // This skip means a matching T nested inside a wrong-named T is never reached.
                    continue;
                }
                else
                {
                    foundChild = (T)child;
                    break;
                }
            }
            
            return foundChild;
        }

        /// <summary>
        /// Walks visual parents upward and returns the first FrameworkElement whose Name equals
        /// ancestorName. It reaches null at the tree root. Unset names are empty strings, so a null
        /// ancestorName matches nothing and yields null.
        /// </summary>
        public static DependencyObject FindAncestorByName(DependencyObject dependencyObject, string ancestorName)
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(dependencyObject);

            if(parentObject == null)
            {
                return null;
            }

            var frameworkElement = parentObject as FrameworkElement;

            if(frameworkElement != null && frameworkElement.Name == ancestorName)
            {
                return frameworkElement;
            }
            else
            {
                return FindAncestorByName(parentObject, ancestorName);
            }
        }
        
        #endregion Helper Methods
        
        #region Attached Dependency Properties
        
        /// <summary>
        /// Its change callback hooks or unhooks the press handler that begins every drag.
        /// </summary>
        public static readonly DependencyProperty DragSourceProperty = DependencyProperty.RegisterAttached(
            "DragSource",
            typeof(IDragSource),
            typeof(DragBehavior),
            new PropertyMetadata(
                null,
                OnDragSourcePropertyChanged));

        /// <summary>
        /// Its change callback ties the element to _dropTargets through Loaded and Unloaded.
        /// </summary>
        public static readonly DependencyProperty DropTargetProperty = DependencyProperty.RegisterAttached("DropTarget",
            typeof(IDropTarget),
            typeof(DragBehavior),
            new PropertyMetadata(
                null,
                OnDropTargetPropertyChanged));

        public static readonly DependencyProperty AdornerLayerProperty =
                DependencyProperty.RegisterAttached("AdornerLayer",
                    typeof(string),
                    typeof(IDragSource), new UIPropertyMetadata(null));

        public static readonly DependencyProperty DragAdornerElementProperty =
            DependencyProperty.RegisterAttached("DragAdornerElement",
                typeof(UIElement),
                typeof(IDragSource),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty DragAncestorContextProperty =
        DependencyProperty.RegisterAttached("DragAncestorContext",
            typeof(string),
            typeof(IDragSource),
            new PropertyMetadata(null, OnDragAncestorContextPropertyChanged));
        
        /// <summary>
        /// Both axes default to true, so the adorner follows the mouse freely unless an axis is
        /// turned off.
        /// </summary>
        public static readonly DependencyProperty AllowHorizontalDragProperty =
            DependencyProperty.RegisterAttached("AllowHorizontalDrag",
                typeof(bool),
                typeof(IDragSource),
                new UIPropertyMetadata(true));

        public static readonly DependencyProperty AllowVerticalDragProperty =
            DependencyProperty.RegisterAttached("AllowVerticalDrag",
                typeof(bool),
                typeof(IDragSource),
                new UIPropertyMetadata(true));

        public static readonly DependencyProperty AnimationDurationProperty =
            DependencyProperty.RegisterAttached("AnimationDuration",
                typeof(double),
                typeof(IDragSource),
                new UIPropertyMetadata(0.25));

        /// <summary>
        /// Defaults to true, so a SlideToDestinationPoint drop calls Drop after the animation ends.
        /// </summary>
        public static readonly DependencyProperty AnimationIsBlockingProperty =
            DependencyProperty.RegisterAttached("AnimationIsBlocking",
                typeof(bool),
                typeof(IDragSource),
                new UIPropertyMetadata(true));

        /// <summary>
        /// This default differs from GetDropTarget's fallback, which is used only when the value is
        /// null or unrecognised.
        /// </summary>
        public static readonly DependencyProperty DropTargetSelectionHeuristicProperty =
            DependencyProperty.RegisterAttached("DropTargetSelectionHeuristic",
                typeof(string),
                typeof(IDragSource),
                new UIPropertyMetadata("MostCoverage"));

        /// <summary>
        /// Defaults to false; turning it on also needs a ScrollViewerName that resolves.
        /// </summary>
        public static readonly DependencyProperty SupportVerticalScrollProperty =
            DependencyProperty.RegisterAttached("SupportVerticalScroll",
                typeof(bool),
                typeof(IDragSource),
                new UIPropertyMetadata(false));

        /// <summary>
        /// It shares DragAncestorContext's change callback, so setting it also attaches the
        /// self-removing Unloaded handler.
        /// </summary>
        public static readonly DependencyProperty ScrollViewerNameProperty =
        DependencyProperty.RegisterAttached("ScrollViewerName",
            typeof(string),
            typeof(IDragSource),
            new PropertyMetadata(null, OnDragAncestorContextPropertyChanged));

        #endregion Attached Dependency Properties
    }
}

/*
 * Drag-selects elements inside a container. Setting LassoGroup on the container stores a
 * TrackingInfo on it, and setting SelectableObject on a descendant hooks that element's left
 * press. A press walks up the visual tree to the nearest TrackingInfo, which records the bounds of
 * visible selectable descendants and asks the monitor whether to begin. If it agrees, the
 * container captures the mouse and sends the monitor the intersecting elements on each move.
 * Button-up ends the drag normally and capture loss aborts it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    /// <summary>
    /// Provides drag-selection behavior for items in an ItemsControl.
    /// </summary>
    public class LassoTracker
    {
        #region LassoGroup attached property

        /// <summary>
        /// A non-null monitor makes the element a lasso root: the change callback stores a new
        /// TrackingInfo on that same element, and a null value removes it. The element must be a
        /// FrameworkElement, because the callback casts it.
        /// </summary>
        public static readonly DependencyProperty LassoGroupProperty =
            DependencyProperty.RegisterAttached("LassoGroup",
                                                typeof(ILassoGroupMonitor),
                                                typeof(LassoTracker), new UIPropertyMetadata(null, OnLassoGroupPropertyChanged));

        public static ILassoGroupMonitor GetLassoGroup(DependencyObject obj)
        {
            return (ILassoGroupMonitor)obj.GetValue(LassoGroupProperty);
        }

        public static void SetLassoGroup(DependencyObject obj, ILassoGroupMonitor value)
        {
            obj.SetValue(LassoGroupProperty, value);
        }

        public static void OnLassoGroupPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                SetTrackingInfo(d, null);
            }
            else
            {
                // Each change to a non-null monitor builds a fresh TrackingInfo, so any earlier
                // instance on this element is replaced rather than updated.
                SetTrackingInfo(d, new TrackingInfo((FrameworkElement)d, e.NewValue as ILassoGroupMonitor));
            }
        }


        #endregion

        #region TrackingInfo attached property

        /// <summary>
        /// Holds the drag state for one container; the LassoGroup callback writes it and
        /// GetParentTrackingInfo reads it from the nearest ancestor.
        /// </summary>
        public static readonly DependencyProperty TrackingInfoProperty =
            DependencyProperty.RegisterAttached("TrackingInfo", typeof(TrackingInfo), typeof(LassoTracker));

        public static TrackingInfo GetTrackingInfo(DependencyObject obj)
        {
            return (TrackingInfo)obj.GetValue(TrackingInfoProperty);
        }

        public static void SetTrackingInfo(DependencyObject obj, TrackingInfo value)
        {
            obj.SetValue(TrackingInfoProperty, value);
        }

        #endregion

        #region SelectableObject attached property

        /// <summary>
        /// A non-null value makes the element lasso-selectable: it hooks the left press, and the
        /// tree scan in TrackingInfo records only elements whose value is non-null. The value
        /// itself is only compared with null here.
        /// </summary>
        public static readonly DependencyProperty SelectableObjectProperty =
            DependencyProperty.RegisterAttached("SelectableObject", typeof(object),
            typeof(LassoTracker), new UIPropertyMetadata(null, OnSelectableObjectChanged));

        public static object GetSelectableObject(DependencyObject obj)
        {
            return obj.GetValue(SelectableObjectProperty);
        }

        public static void SetSelectableObject(DependencyObject obj, object value)
        {
            obj.SetValue(SelectableObjectProperty, value);
        }

        /// <summary>
        /// Setting any non-null value subscribes the press handler and null unsubscribes it;
        /// replacing one non-null value with another keeps a single subscription.
        /// </summary>
        public static void OnSelectableObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement uiElem = (FrameworkElement)d;
            if (e.NewValue == null)
            {
                uiElem.MouseLeftButtonDown -= OnSelectableObjectMouseDown;
            }
            else
            {
                uiElem.MouseLeftButtonDown -= OnSelectableObjectMouseDown;
                uiElem.MouseLeftButtonDown += OnSelectableObjectMouseDown;
            }
        }

        public static void OnSelectableObjectMouseDown(object o, MouseButtonEventArgs args)
        {
            var elem = (FrameworkElement)o;
            // The element itself or its nearest ancestor carrying TrackingInfo owns this press, so
            // with nested containers the innermost one handles it.
            var trackingInfo = GetParentTrackingInfo(elem);
            // The press position is taken relative to the container so it shares one coordinate
            // space with the rectangles in SelectableElementMap.
            var startPoint = args.GetPosition(trackingInfo.TopLevelElement);
            trackingInfo.OnMouseDown(elem, startPoint);
        }

        #endregion

        /// <summary>
        /// Checks elem first and then each visual parent in turn, returning the first TrackingInfo
        /// found, or null once the root has been passed.
        /// </summary>
        public static TrackingInfo GetParentTrackingInfo(DependencyObject elem)
        {
            while (elem != null)
            {
                var trackingInfo = GetTrackingInfo(elem);
                if (trackingInfo != null)
                    return trackingInfo;

                elem = VisualTreeHelper.GetParent(elem);
            }
            return null;
        }

        /// <summary>
        /// Drag state for one container. A press records the bounds of selectable descendants, and
        /// the container then holds mouse capture and three handlers until button-up or capture
        /// loss calls EndLasso, which detaches them.
        /// </summary>
        public class TrackingInfo
        {
            private readonly ILassoGroupMonitor _lassoGroup;
            /// <summary>
            /// Non-null only while a drag is active; the capture-loss handler relies on this to
            /// tell a real abort from the release that follows a normal end.
            /// </summary>
            private FrameworkElement _lassoStartElement;
            private Point _startPoint;
            private Rect _rectTopLevelElement;
            
            #region TopLevelElement property

            public FrameworkElement TopLevelElement { get; private set; }

            #endregion

            #region SelectableObjectMap property

            /// <summary>
            /// Rebuilt on every press, so the bounds reflect the layout at that moment and do not
            /// follow layout changes during the drag.
            /// </summary>
            public Dictionary<FrameworkElement, Rect> SelectableElementMap { get; private set; }

            #endregion

            public TrackingInfo(FrameworkElement topLevelElement, ILassoGroupMonitor lassoGroup)
            {
                TopLevelElement = topLevelElement;
                _lassoGroup = lassoGroup;
            }

            public void OnMouseDown(FrameworkElement elem, Point startPoint)
            {
                _lassoStartElement = elem;
                _startPoint = startPoint;

                BuildDictionaryOfSelectableObjectsInGroup();
                var shift = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
                var ctrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
                
                // If the monitor declines, no capture is taken and no handlers are attached, so
                // the press has no further effect here.
                if (_lassoGroup.OnBeginLasso(elem, shift, ctrl))
                {
                    // Reports the start element alone straight away, so a click with no movement
                    // still yields a one-element lasso.
                    _lassoGroup.OnLassoedElementsChanged(new List<FrameworkElement>() { _lassoStartElement });
                    // Capture on the container keeps move and release events arriving even after
                    // the pointer leaves it.
                    TopLevelElement.CaptureMouse();
                    TopLevelElement.MouseMove += OnTopLevelElementMouseMove;
                    TopLevelElement.LostMouseCapture += OnTopLevelElementLostMouseCapture;
                    TopLevelElement.MouseLeftButtonUp += OnTopLevelElementMouseLeftButtonUp;
                }
                else
                {
                    _lassoStartElement = null;
                }
            }

            void OnTopLevelElementMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
                // EndLasso runs before the capture is released: it clears _lassoStartElement and
                // detaches the capture-loss handler, so the release is not also reported as an
                // abort.
                EndLasso(false);
                TopLevelElement.ReleaseMouseCapture();
            }

            void OnTopLevelElementLostMouseCapture(object sender, MouseEventArgs e)
            {
                if (_lassoStartElement != null)
                {
                    EndLasso(true);
                }
            }

            void OnTopLevelElementMouseMove(object sender, MouseEventArgs e)
            {
                // Rect built from two corners puts them in order, so dragging left or up works: a
                // start of (50,40) and a pointer at (10,100) give X 10, Y 40, width 40, height 60.
                var lassoedRect = new Rect(_startPoint, e.GetPosition(TopLevelElement));
                List<FrameworkElement> elements = new List<FrameworkElement>();

                // Each move rebuilds the complete list and sends all of it to the monitor, not
                // just the elements that changed.
                foreach (var elem in SelectableElementMap.Keys)
                {
                    var insideElem = SelectableElementMap[elem];

                    if (lassoedRect.IntersectsWith(insideElem))
                        elements.Add(elem);
                }

                _lassoGroup.OnLassoedElementsChanged(elements);
            }

            /// <summary>
            /// Removes the three handlers added in OnMouseDown. abort is true when capture was lost
            /// during an active drag and false on button-up.
            /// </summary>
            void EndLasso(bool abort)
            {
                TopLevelElement.MouseMove -= OnTopLevelElementMouseMove;
                TopLevelElement.LostMouseCapture -= OnTopLevelElementLostMouseCapture;
                TopLevelElement.MouseLeftButtonUp -= OnTopLevelElementMouseLeftButtonUp;
                _lassoStartElement = null;
                _lassoGroup.OnEndLasso(abort);
            }

            void BuildDictionaryOfSelectableObjectsInGroup()
            {
                SelectableElementMap = new Dictionary<FrameworkElement, Rect>();
                AddSelectableChildrenToDictionary(TopLevelElement);
                _rectTopLevelElement = new Rect(new Point(0, 0), new Point(TopLevelElement.ActualWidth, TopLevelElement.ActualHeight));
            }

            /// <summary>
            /// Depth-first walk of the visual tree. Children of a selectable element are still
            /// visited, so nested selectable elements are all recorded. Each node is reached once,
            /// so Add never meets a duplicate key.
            /// </summary>
            void AddSelectableChildrenToDictionary(DependencyObject node)
            {
                if (LassoTracker.GetSelectableObject(node) != null)
                {
                    var elem = (FrameworkElement)node;
                    // Elements that are not visible are left out, so they cannot be lassoed.
                    if (elem.IsVisible)
                    {
                        // Both corners are mapped into container coordinates and the Rect puts
                        // them in order, giving the element's box as the container sees it.
                        var pt1 = elem.TranslatePoint(new Point(0, 0), TopLevelElement);
                        var pt2 = elem.TranslatePoint(new Point(elem.ActualWidth, elem.ActualHeight), TopLevelElement);
                        var rect = new Rect(pt1, pt2);
                        SelectableElementMap.Add(elem, rect);
                    }
                }

                var cnt = VisualTreeHelper.GetChildrenCount(node);
                for (int i = 0; i < cnt; ++i)
                {
                    AddSelectableChildrenToDictionary(VisualTreeHelper.GetChild(node, i));
                }

            }
        }

        /// <summary>
        /// Implemented by the container's owner. OnBeginLasso decides whether a drag starts.
        /// OnLassoedElementsChanged receives the full current set after the press and after each
        /// move. OnEndLasso closes the drag, and its flag tells capture loss from button-up.
        /// </summary>
        public interface ILassoGroupMonitor
        {
            bool OnBeginLasso(FrameworkElement startElem, bool Shift, bool Ctrl);
            void OnLassoedElementsChanged(List<FrameworkElement> elements);
            void OnEndLasso(bool abort);
        }
    }
}

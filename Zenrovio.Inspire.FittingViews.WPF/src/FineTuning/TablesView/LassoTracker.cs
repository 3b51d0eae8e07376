/*
 * Adds rubber-band (lasso) selection to WPF elements through attached properties. Setting
 * LassoGroup on a container stores a TrackingInfo on it, and setting SelectableObject on
 * descendant elements hooks their left-button press. A press walks up the visual tree to the
 * nearest TrackingInfo, which records the bounds of the visible selectable descendants in
 * container coordinates, asks the monitor whether to start, then captures the mouse and reports
 * the intersecting elements on each move. Releasing the button ends the lasso normally, while
 * losing capture during an active lasso ends it as aborted.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    #region Lasso selection utility

    public class LassoTracker
    {
        /// <summary>
        /// Callbacks for the owner of a lasso group; returning false from OnBeginLasso cancels the
        /// gesture before any mouse capture or handler hookup.
        /// </summary>
        public interface ILassoGroupMonitor
        {
            bool OnBeginLasso(FrameworkElement startElem, bool Shift, bool Ctrl);
            void OnLassoedElementsChanged(List<FrameworkElement> elements);
            void OnEndLasso(bool abort);
        }


        #region LassoGroupProperty

        public static readonly DependencyProperty LassoGroupProperty =
            DependencyProperty.RegisterAttached("LassoGroup", typeof(ILassoGroupMonitor),
            typeof(LassoTracker), new UIPropertyMetadata(null, OnLassoGroupPropertyChanged));

        public static ILassoGroupMonitor GetLassoGroup(DependencyObject obj)
        {
            return (ILassoGroupMonitor)obj.GetValue(LassoGroupProperty);
        }

        public static void SetLassoGroup(DependencyObject obj, ILassoGroupMonitor value)
        {
            obj.SetValue(LassoGroupProperty, value);
        }

        /// <summary>
        /// The target is cast to FrameworkElement, so the group can only be set on one; a non-null
        /// value always creates a fresh TrackingInfo and null clears it.
        /// </summary>
        public static void OnLassoGroupPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                SetTrackingInfo(d, null);
                return;
            }

            // Okay, we have new info, attach it to the TrackingInfo property.
            SetTrackingInfo(d, new TrackingInfo((FrameworkElement)d, e.NewValue as ILassoGroupMonitor));
        }

        #endregion

        #region TrackingInfoProperty

        /// <summary>
        /// Holds the per-container state that OnSelectableObjectMouseDown finds by searching up
        /// from the pressed element.
        /// </summary>
        public static readonly DependencyProperty TrackingInfoProperty =
            DependencyProperty.RegisterAttached("TrackingInfo", typeof(TrackingInfo),
            typeof(LassoTracker));

        public static TrackingInfo GetTrackingInfo(DependencyObject obj)
        {
            return (TrackingInfo)obj.GetValue(TrackingInfoProperty);
        }

        public static void SetTrackingInfo(DependencyObject obj, TrackingInfo value)
        {
            obj.SetValue(TrackingInfoProperty, value);
        }

        /// <summary>
        /// Keeps the state of one drag at a time for its container, from button press until
        /// EndLasso.
        /// </summary>
        public class TrackingInfo
        {
            readonly ILassoGroupMonitor _lassoGroup;

            public FrameworkElement TopLevelElement
            {
                get;
                private set;
            }

            public TrackingInfo(FrameworkElement topLevelElement, ILassoGroupMonitor lassoGroup)
            {
                TopLevelElement = topLevelElement;
                _lassoGroup = lassoGroup;
            }

            FrameworkElement _lassoStartElement;
            Point _startPoint;
            Rect _rectTopLevelElement;

            /// <summary>
            /// Builds the bounds map before asking the monitor, so the map is ready for the first
            /// move event; a refused lasso clears the start element and returns without capturing.
            /// </summary>
            public void OnMouseDown(FrameworkElement elem, Point startPoint)
            {
                _lassoStartElement = elem;
                _startPoint = startPoint;

                BuildDictionaryOfSelectableObjectsInGroup();

                // Modifier keys are sampled once, at the moment of the press, and passed to the
                // monitor.
                bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
                bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;

                if (!_lassoGroup.OnBeginLasso(elem, shift, ctrl))
                {
                    _lassoStartElement = null;
                    return;
                }
                // Reports just the pressed element first, so it counts as lassoed before the mouse
                // moves.
                _lassoGroup.OnLassoedElementsChanged(new List<FrameworkElement> { _lassoStartElement });

                // Start tracking mouse events.
                TopLevelElement.CaptureMouse();
                // These three handlers are subscribed only after capture, and EndLasso removes all
                // three.
                TopLevelElement.MouseMove += OnTopLevelElementMouseMove;
                TopLevelElement.LostMouseCapture += OnTopLevelElementLostMouseCapture;
                TopLevelElement.MouseLeftButtonUp += OnTopLevelElementMouseLeftButtonUp;
            }

            void OnTopLevelElementMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
                // EndLasso runs before ReleaseMouseCapture, so the LostMouseCapture raised by the
                // release finds its handler removed and the start element null, and the lasso is
                // not also reported as aborted.
                EndLasso(false);

                // Stop tracking mouse events.
                TopLevelElement.ReleaseMouseCapture();
            }

            void OnTopLevelElementLostMouseCapture(object sender, MouseEventArgs e)
            {
                // The start element is non-null only while a lasso is active, so capture loss
                // outside one is ignored.
                if (_lassoStartElement != null)
                {
                    EndLasso(true);
                }
            }

            void OnTopLevelElementMouseMove(object sender, MouseEventArgs e)
            {
                // The two-corner Rect constructor normalizes, so dragging up or left works: start
                // (50,40) and current (10,10) give X=10, Y=10, Width=40, Height=30.
                var rect = new Rect(_startPoint, e.GetPosition(TopLevelElement));

                List<FrameworkElement> elemList = new List<FrameworkElement>();

                // Uses the bounds recorded at the press, so layout changes during the drag are not
                // seen; every move reports the full current list, which may be empty, not a delta.
                foreach (FrameworkElement elem in SelectableElementMap.Keys)
                {
                    Rect rectElem = SelectableElementMap[elem];
                    if (rect.IntersectsWith(rectElem))
                    {
                        elemList.Add(elem);
                    }
                }
                _lassoGroup.OnLassoedElementsChanged(elemList);
            }

            /// <summary>
            /// Does not release capture itself; the button-up handler does that afterwards.
            /// </summary>
            void EndLasso(bool abort)
            {
                // Stop tracking mouse events.
                TopLevelElement.MouseMove -= OnTopLevelElementMouseMove;
                TopLevelElement.LostMouseCapture -= OnTopLevelElementLostMouseCapture;
                TopLevelElement.MouseLeftButtonUp -= OnTopLevelElementMouseLeftButtonUp;

                // Marks the lasso inactive for the lost-capture handler.
                _lassoStartElement = null;

                _lassoGroup.OnEndLasso(abort);
            }

            #region MapTopLevelElementsToItemContainers
            public Dictionary<FrameworkElement, Rect> SelectableElementMap
            {
                get;
                private set;
            }

            /// <summary>
            /// Rebuilt on every press, so the map reflects the layout at the moment the drag
            /// begins.
            /// </summary>
            void BuildDictionaryOfSelectableObjectsInGroup()
            {
                SelectableElementMap = new Dictionary<FrameworkElement, Rect>();                

                AddSelectableChildrenToDictionary(TopLevelElement);

                _rectTopLevelElement = new Rect(new Point(0, 0), new Point(TopLevelElement.ActualWidth, TopLevelElement.ActualHeight));
            }

            /// <summary>
            /// Depth-first walk of the visual tree that starts at the top-level element itself; an
            /// element that is not visible is left out, but its children are still visited.
            /// </summary>
            void AddSelectableChildrenToDictionary(DependencyObject node)
            {
                object selectableObject = LassoTracker.GetSelectableObject(node);
                if (selectableObject != null)
                {
                    FrameworkElement elem = (FrameworkElement)node;

                    if (elem.IsVisible)
                    {
                        // Translating the top-left and bottom-right corners places each element's
                        // bounds in the same top-level coordinates as the drag rectangle.
                        Point pt0 = elem.TranslatePoint(new Point(0, 0), TopLevelElement);
                        Point pt1 = elem.TranslatePoint(new Point(elem.ActualWidth, elem.ActualHeight), TopLevelElement);
                        Rect rect = new Rect(pt0, pt1);
                        SelectableElementMap.Add(elem, rect);
                    }
                }

                int childCount = VisualTreeHelper.GetChildrenCount(node);

                for (int i = 0; i < childCount; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(node, i);
                    AddSelectableChildrenToDictionary(child);
                }
            }

            #endregion
        }

        #endregion

        #region SelectableObjectProperty

        /// <summary>
        /// Any non-null value marks an element as selectable; the value itself is only tested for
        /// null here.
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

        public static void OnSelectableObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement elem = (FrameworkElement)d;

            if (e.NewValue == null)
            {
                elem.MouseLeftButtonDown -= OnSelectableObjectMouseDown;
            }
            else
            {
                // Removing before adding keeps a single subscription when the value changes from
                // one non-null object to another.
                elem.MouseLeftButtonDown -= OnSelectableObjectMouseDown;
                elem.MouseLeftButtonDown += OnSelectableObjectMouseDown;
            }

        }

        public static void OnSelectableObjectMouseDown(object o, MouseButtonEventArgs args)
        {
            FrameworkElement elem = (FrameworkElement)o;
            TrackingInfo trackingInfo = GetParentTrackingInfo(elem);
            // The start point is taken relative to the top-level element, matching the coordinates
            // of the bounds map.
            Point startPoint = args.GetPosition(trackingInfo.TopLevelElement);
            trackingInfo.OnMouseDown(elem, startPoint);
        }

        /// <summary>
        /// Checks the element itself first, then each visual parent, and returns null when the root
        /// is reached without finding tracking info.
        /// </summary>
        public static TrackingInfo GetParentTrackingInfo(DependencyObject elem)
        {
            for (; elem != null; elem = VisualTreeHelper.GetParent(elem))
            {
                TrackingInfo trackingInfo = LassoTracker.GetTrackingInfo(elem);
                if (trackingInfo != null)
                {
                    return trackingInfo;
                }
            }
            return null;
        }
        #endregion
    }
    #endregion
}

/*
 * Publishes how far the pointer is from the centre of each registered element, as an attached
 * MouseDistance value. An element becomes a target by setting IsUsingMouseDistance, which records
 * a weak reference in a shared static list. Separately, any UIElement with IsListeningToMouseMove
 * set gets a PreviewMouseMove handler. Each such move recomputes the distance for every target
 * that is still alive, so targets update only while the pointer moves over some listening element.
 */
using System;
using System.Windows;
using System.Windows.Input;
namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class MousePositionTracker : DependencyObject
    {
        #region IsListeningToMouseMove Property

        public static readonly DependencyProperty IsListeningToMouseMoveProperty = DependencyProperty.RegisterAttached("IsListeningToMouseMove", typeof(bool), typeof(MousePositionTracker),
            new UIPropertyMetadata(false, new PropertyChangedCallback(ListensToMousePositionPropertyChangedEventHandler)));

        public static bool GetIsListeningToMouseMove(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsListeningToMouseMoveProperty);
        }

        public static void SetIsListeningToMouseMove(DependencyObject obj, bool value)
        {
            obj.SetValue(IsListeningToMouseMoveProperty, value);
        }

        /// <summary>
        /// Only a change to true attaches the handler, and only to UIElement instances. Other
        /// DependencyObjects accept the value but never receive mouse events.
        /// </summary>
        private static void ListensToMousePositionPropertyChangedEventHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (d is UIElement element)
                {
                    element.PreviewMouseMove += new MouseEventHandler(element_PreviewMouseMove);
                }
            }
        }
        #endregion

        #region MousePositionTracker Implementation

        static MousePositionTracker()
        {
            // The list is static and shared by every element. Its entries are weak references, so
            // tracking an element does not keep it alive.
            _TrackedElements = new System.Collections.Generic.List<WeakReference>();
        }
        private static System.Collections.Generic.List<WeakReference> _TrackedElements;

        private static void element_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A null argument gives the position relative to the root of the visual tree.
            // TranslatePoint with null below maps into the same space, so the two points can be
            // compared.
            Point mousePosition = e.GetPosition(null);
            foreach (WeakReference item in _TrackedElements)
            {
                // A collected target yields null and a non-FrameworkElement fails the cast, and
                // both are skipped.
                FrameworkElement element = item.Target as FrameworkElement;
                if (element != null)
                {
                    Point elementCentre = new Point(element.ActualWidth / 2.0, element.ActualHeight / 2.0);
                    Point centreInRoot = element.TranslatePoint(elementCentre, null);
                    double xDistance = centreInRoot.X - mousePosition.X;
                    double yDistance = centreInRoot.Y - mousePosition.Y;
                    // This is the straight-line distance in device-independent units. For example,
                    // centre (100, 50) and pointer (103, 54) give sqrt(9 + 16) = 5.
                    SetMouseDistance(element, System.Math.Sqrt((xDistance * xDistance) + (yDistance * yDistance)));
                }
            }
            // Leaves the preview event unhandled so later handlers and the paired MouseMove still
            // run.
            e.Handled = false;
        }

        #region IsUsingMouseDistance Property

        public static readonly DependencyProperty IsUsingMouseDistanceProperty =
            DependencyProperty.RegisterAttached("IsUsingMouseDistance", typeof(bool), typeof(MousePositionTracker),
            new UIPropertyMetadata(false, new PropertyChangedCallback(IsUsingMouseDistancePropertyChangedEventHandler)));

        public static bool GetIsUsingMouseDistance(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsUsingMouseDistanceProperty);
        }

        public static void SetIsUsingMouseDistance(DependencyObject obj, bool value)
        {
            obj.SetValue(IsUsingMouseDistanceProperty, value);
        }

        private static void IsUsingMouseDistancePropertyChangedEventHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Each change to true appends an entry. The target gets no distance until the next
                // mouse move over a listening element.
                _TrackedElements.Add(new WeakReference(d));
            }
        }
        #endregion

        #region MouseDistance Property

        public static readonly DependencyProperty MouseDistanceProperty =
            DependencyProperty.RegisterAttached("MouseDistance", typeof(double), typeof(MousePositionTracker),
            new UIPropertyMetadata(double.MaxValue));

        public static double GetMouseDistance(DependencyObject obj)
        {
            return (double)obj.GetValue(MouseDistanceProperty);
        }

        public static void SetMouseDistance(DependencyObject obj, double value)
        {
            obj.SetValue(MouseDistanceProperty, value);
        }

        #endregion
        #endregion
    }
}

/*
 * Shows one child element in the adorner layer above an adorned element, placed at an offset from
 * that element's top left corner. The child is measured to its desired size and arranged at the
 * adorner's origin. The offset is applied only through GetDesiredTransform, and the offset setters
 * ask the layer to recompute that transform.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// An adorner that shows one element (e.g. an up/down control) over the adorned element, moved by
    /// OffsetLeft and OffsetTop from the adorned element's top left corner.
    /// </summary>
    public class UIElementAdorner<T> : Adorner where T : UIElement
    {
        private readonly T _child;
        private double _offsetLeft;
        private double _offsetTop;

        public UIElementAdorner(UIElement adornedElement, T child)
            : base(adornedElement)
        {
            _child = child;
            // The logical link gives the child property inheritance and event routing, and the
            // visual link makes it render and take hit tests.
            AddLogicalChild(child);
            AddVisualChild(child);
        }

        public T Child
        {
            get { return _child; }
        }

        public double OffsetLeft
        {
            get { return _offsetLeft; }
            set
            {
                _offsetLeft = value;
                UpdateLocation();
            }
        }

        public double OffsetTop
        {
            get { return _offsetTop; }
            set
            {
                _offsetTop = value;
                UpdateLocation();
            }
        }

        /// <summary>
        /// Exactly one visual child; GetVisualChild ignores the index.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _child.Measure(constraint);
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The child sits at the adorner's origin here; the offset is left to the transform.
            _child.Arrange(new Rect(finalSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // The translation comes after the layer's own transform, so OffsetLeft 10 and
            // OffsetTop -20 put the child 10 right of and 20 above the adorned element's corner.
            result.Children.Add(new TranslateTransform(_offsetLeft, _offsetTop));
            return result;
        }

        private void UpdateLocation()
        {
            // Parent is an AdornerLayer only once the adorner has been added to one; before that
            // the setters just store the offset for the next layout.
            AdornerLayer layer = Parent as AdornerLayer;
            if (layer != null)
            {
                layer.Update(AdornedElement);
            }
        }
    }
}

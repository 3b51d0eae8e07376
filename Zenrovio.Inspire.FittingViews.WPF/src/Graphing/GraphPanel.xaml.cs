/*
 * Lays out graph content by handing sizing and placement to the owning GraphControl. During
 * measure, each FrameworkElement child first goes through ProcessWidthAndHeight and is then
 * measured against the panel's own constraint; during arrange, it is placed in the rectangle that
 * CalculateLayoutBounds returns. Children that are not FrameworkElements are skipped in both
 * passes. The scroll, clip and z-order values are only stored here and exposed through the
 * internal properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    public class GraphPanel : Panel
    {
        internal bool IsScrollable { get { return _isScrollable; } }
        internal bool IsClippable { get { return _isClippable; } }
        internal int PanelZOrder { get { return _panelZOrder; } }

        private bool _isScrollable;
        private bool _isClippable;
        private int _panelZOrder;
        private GraphControl _graphControl;

        public GraphPanel(GraphControl graphControl, bool isScrollable, bool isClippable, int panelZOrder)
        {
            _graphControl = graphControl;
            _isScrollable = isScrollable;
            _isClippable = isClippable;
            _panelZOrder = panelZOrder;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // set the canvas size to the same size as the GraphControl (accounting
            // for margins and padding
            foreach (UIElement child in this.InternalChildren)
            {
                if (!(child is System.Windows.FrameworkElement))
                    continue;
                FrameworkElement hFrameworkElement = child as System.Windows.FrameworkElement;

                _graphControl.ProcessWidthAndHeight(hFrameworkElement);

                // measure desired size for each child
                hFrameworkElement.Measure(constraint);
            }

            // The constraint is returned unchanged, so the panel asks for all the space it is
            // offered instead of sizing to its children.
            return constraint;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement hGraphControlChild in this.InternalChildren)
            {
                if (hGraphControlChild is System.Windows.FrameworkElement)
                {
                    var uiElement = (FrameworkElement)hGraphControlChild;
                    uiElement.Arrange(_graphControl.CalculateLayoutBounds(uiElement, uiElement.DesiredSize));
                }
            }

            return finalSize; // Returns the final Arranged size
        } // end of ArrangeOverride()

        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            // Returning null removes the layout clip that WPF would otherwise apply when content
            // exceeds the layout slot, so children can draw outside the panel unless ClipToBounds
            // is set.
            return this.ClipToBounds ? base.GetLayoutClip(layoutSlotSize) : (Geometry)null;
        }

    } // end of class GraphPanel

} // end of namespace

using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Panel that sizes and positions each child through the enclosing GraphControl rather than by
    /// normal stacking.
    /// </summary>
    public class GraphItemsPanel : Panel
    {
        Size sizeZero = new Size(0, 0);

        protected override Size MeasureOverride(Size constraint)
        {
            // hold onto the hGraphControl as an easier way to gain access for
            // the rest of the function
            GraphControl hGraphControl = GraphControl.FindOuterGraphControl(this);

            // set the canvas size to the same size as the GraphControl (accounting
            // for margins and padding
            foreach (UIElement hGraphControlChild in this.InternalChildren)
            {
                if (!(hGraphControlChild is System.Windows.FrameworkElement))
                    continue;
                FrameworkElement hFrameworkElement = hGraphControlChild as System.Windows.FrameworkElement;

                // The GraphControl adjusts the child's width and height before it is measured, so
                // the measure sees the final size.
                hGraphControl.ProcessWidthAndHeight(hFrameworkElement);

                // measure desired size for each child
                hFrameworkElement.Measure(constraint);
            }

            // return constraint - let GraphControl determine the panel size based on
            // the size of the edit controls
            return (double.IsPositiveInfinity(constraint.Width) ||
                double.IsPositiveInfinity(constraint.Height) ? sizeZero : constraint);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // hold onto the GraphControl for an easier way to get to it
            GraphControl hGraphControl = GraphControl.FindOuterGraphControl(this);

            foreach (UIElement hGraphControlChild in this.InternalChildren)
            {
                if (hGraphControlChild is System.Windows.FrameworkElement)
                {
                    // Bounds come from the GraphControl using each child's desired size; finalSize
                    // itself is ignored.
                    hGraphControlChild.Arrange(hGraphControl.CalculateLayoutBounds(
                        (FrameworkElement)hGraphControlChild, hGraphControlChild.DesiredSize));
                }
            }

            return finalSize; // Returns the final Arranged size
        } // end of ArrangeOverride()        

    } // end of class GraphItemsPanel

} // end of namespace

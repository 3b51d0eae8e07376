using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Serves as a container for childen of a GraphControl.
    /// </summary>
    /// <remarks>
    /// Manually lays out GraphPanel at the size of the target resolution.
    /// Ensures that the layout of the resulting graph is exactly what the user
    /// sees on the screen with respect to all of the relationships between elements
    /// on the graph.
    /// Should not directly set the ClipToBounds property on this element.  Any ability
    /// to clip contents is controlled by the GraphControl.IsGraphCroppingEnabled
    /// property.
    /// </remarks>
    internal class GraphViewport : Panel
    {
        /// <summary>
        /// Private parent GraphControl
        /// </summary>
        private GraphControl _graphControl;

        /// <summary>
        /// Private single contained element.
        /// </summary>
        private GraphPanel _graphPanel;

        /// <summary>
        /// Creates a GraphViewport.
        /// </summary>
        /// <param name="graphControl">parent GraphControl.</param>
        /// <param name="innerPanel">contained GraphPanel.</param>
        internal GraphViewport(GraphControl graphControl, GraphPanel innerPanel)
        {
            // The panel holds exactly one child for its lifetime; measure and arrange throw if any
            // other kind of element is added to Children.
            this._graphControl = graphControl;
            this._graphPanel = innerPanel;
            this.Children.Add(this._graphPanel);
        }

        /// <summary>
        /// Measures actual contents to fit GraphPanel.
        /// </summary>
        /// <param name="constraint">ignored.</param>
        /// <returns>ignored.</returns>
        /// <remarks>
        /// Children are measured at the graph size of the parent GraphControl
        /// (GraphWidthPix and GraphHeightPix), not at the supplied constraint.
        /// </remarks>
        protected override Size MeasureOverride(Size constraint)
        {
            // Measuring at the graph's pixel size rather than the constraint keeps the panel's
            // layout identical to the on-screen graph, whatever size this viewport is given.
            Size targetSize = new Size(this._graphControl.GraphWidthPix, this._graphControl.GraphHeightPix);
            foreach (UIElement element in this.InternalChildren)
            {
                if (element is GraphPanel)
                {
                    // Every child must be a GraphPanel; anything else is rejected so layout never
                    // silently ignores an element.
                    element.Measure(targetSize);
                }
                else
                {
                    throw new InvalidOperationException("Should not contain a child element other than GraphPanel");
                }
            }

            // Returning the constraint makes the viewport take whatever space it is offered,
            // independent of the panel's size. An infinite constraint is replaced by the graph's
            // pixel size in that dimension.
            double width = double.IsInfinity(constraint.Width) ? targetSize.Width : constraint.Width;
            double height = double.IsInfinity(constraint.Height) ? targetSize.Height : constraint.Height;
            return new Size(width, height);
        }

        /// <summary>
        /// Arranges contained GraphPanel according to its actual desired size,
        /// not the supplied final size.
        /// </summary>
        /// <param name="finalSize">ignored.</param>
        /// <returns>ignored.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The panel is arranged at the graph's pixel size from the origin, so with a larger
            // final size the extra area stays empty, and with a smaller one the panel overflows.
            Rect finalRect = new Rect(
                        0.0, 0.0,
                        this._graphControl.GraphWidthPix, this._graphControl.GraphHeightPix);

            foreach (UIElement element in this.InternalChildren)
            {
                if (element is GraphPanel)
                {
                    element.Arrange(finalRect);
                }
                else
                {
                    throw new InvalidOperationException("Should not contain a child element other than GraphPanel");
                }
            }

            // Reports the offered size back, matching MeasureOverride, so the panel's size never
            // changes the viewport's own layout slot.
            return finalSize;
        }

        /// <summary>
        /// Returns the layout clip geometry for use in clipping.
        /// </summary>
        /// <param name="layoutSlotSize">ignored.</param>
        /// <returns>null if ClipToBounds is not set, otherwise the base layout clip.</returns>
        /// <remarks>
        /// Note that this function uses a naked rectangle and not an arbitrary geometry for
        /// clipping.  It is not meant for intricate clipping by, for example, GraphSeries.
        /// </remarks>
        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            // Without ClipToBounds no clip is applied, so a panel larger than the viewport draws
            // past its edges. Clipping is governed through ClipToBounds only.
            if (ClipToBounds == false)
            {
                return null;
            }

            return base.GetLayoutClip(layoutSlotSize);
        }
    }
}

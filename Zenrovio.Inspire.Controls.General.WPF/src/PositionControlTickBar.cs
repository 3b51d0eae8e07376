namespace Zenrovio.Inspire.Controls.General.WPF
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    /// <summary>
    /// Extended PositionControl TickBar.
    /// </summary>
    internal class PositionControlTickBar : TickBar
    {
        #region Methods

        /// <summary>
        /// Provides the behavior for the Arrange pass of layout.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>The actual size that is used after the element is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            try
            {
                var view = GetParent<BinauralPositionControl>(this);
                
                // Use the thumb diameter when no reserved space is set.
                var calcWidth = this.ReservedSpace != 0 ? this.ReservedSpace : view.ThumbDiameter;
                
                // Create data model for tick bar data.
                view.CalculateTickBarData(finalSize.Width, finalSize.Height, calcWidth);
            }
            catch
            {
                // Catch all for when binding DP's are null and message says
                // "The calling thread must be STA, because many UI components require this."
                throw new System.InvalidOperationException();
            }

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Finds the first parent in the visual tree of the given child that has the given type.
        /// </summary>
        /// <typeparam name="T">Desired (type) parent to find.</typeparam>
        /// <param name="child">The child element.</param>
        /// <returns>Instance of the requested parent type, null otherwise.</returns>
        public static T GetParent<T>(FrameworkElement child) where T : FrameworkElement
        {
            // This walks the visual parents only and stops at the first parent that is not a
            // FrameworkElement. A match inside a non-FrameworkElement ancestor is never found.
            FrameworkElement currElem = child;

            while (true)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(currElem);
                if (parent is T validParent)
                {
                    return validParent;
                }
                
                if (parent == null || !(parent is FrameworkElement))
                {
                    break;
                }

                currElem = (FrameworkElement)parent;
            }

            return null;
        }

        #endregion Methods
    }
}

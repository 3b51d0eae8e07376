using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.TopLevelView
{
    /// <summary>
    /// TopLevelScrollViewerContentControl overrides the MeasureOverride method to always return a size of (0, 0).
    /// This helps ScrollViewer give child controls the most space possible. Without this, the measurements of 
    /// child controls would stack.
    /// </summary>
    public class TopLevelScrollViewerContentControl : ContentControl
    {
        private Size lastArrangeSize = new Size(double.PositiveInfinity, double.PositiveInfinity);

        /// <summary>
        /// Children are measured no larger than the last arranged size, so content can't claim
        /// unlimited space inside the scroll viewer.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            base.MeasureOverride(new Size(System.Math.Min(lastArrangeSize.Width, constraint.Width), 
                                          System.Math.Min(lastArrangeSize.Height, constraint.Height)));
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Remeasures only when the arranged size changes, since the measure pass did not yet
            // know it.
            if (lastArrangeSize != arrangeSize)
            {
                lastArrangeSize = arrangeSize;
                base.MeasureOverride(arrangeSize);
            }

            return base.ArrangeOverride(arrangeSize);
        }
    }
}

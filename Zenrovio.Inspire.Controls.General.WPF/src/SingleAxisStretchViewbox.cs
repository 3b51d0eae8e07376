using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class SingleAxisStretchViewbox : System.Windows.Controls.Viewbox
    {
        #region Constructors

        #endregion

        #region Properties

        public StretchAxis StretchAxis
        {
            get { return (StretchAxis)GetValue(StretchAxisProperty); }
            set { SetValue(StretchAxisProperty, value); }
        }

        public static readonly DependencyProperty StretchAxisProperty =
            DependencyProperty.Register("StretchAxis",
                                        typeof(StretchAxis),
                                        typeof(SingleAxisStretchViewbox),
                                        new FrameworkPropertyMetadata(StretchAxis.Horizontal,
                                                                      FrameworkPropertyMetadataOptions.AffectsMeasure));

        #endregion

        #region Methods

        private Size ComputeScaleFactor(Size availableSize,
                                        Size contentSize,
                                        StretchAxis stretchAxis,
                                        StretchDirection stretchDirection)
        {
            // Only the horizontal axis is handled; any other StretchAxis throws here during
            // measure or arrange, so a caller can't fall back to another mode.
            if (stretchAxis != StretchAxis.Horizontal)
                throw new NotImplementedException("Only horizontal-axis stretching is currently supported");

            // The width ratio sets the scale, e.g. 300 wide available over 150 wide content gives
            // 2. A zero content width yields infinity or NaN.
            var scale = availableSize.Width/contentSize.Width;

            if (scale > 1 && stretchDirection == StretchDirection.DownOnly)
                scale = 1;

            if (scale < 1 && stretchDirection == StretchDirection.UpOnly)
                scale = 1;

            // The width-based scale is capped so the scaled height still fits. For example,
            // content 100 tall at scale 2 in 150 of height becomes scale 1.5.
            if (contentSize.Height*scale > availableSize.Height)
                scale = availableSize.Height/contentSize.Height;

            // THIS is the critical line. Notice we're setting 'y' to the horizontal scale factor instead of vertical.
            // The idea is that since we're in a ViewBox doing horizontal-only stuff, we actually want VERTICAL space
            // to be dependent on the HORIZONTAL scale factor!
            return new Size(scale, scale);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var child = Child;
            var resizedOutput = new Size();

            if (child != null)
            {
                // get desired size of the child
                var infiniteSpace = new Size(double.PositiveInfinity, double.PositiveInfinity);
                // The child is measured with unlimited space so its natural size is what gets
                // scaled, not a size already squeezed by the constraint.
                child.Measure(infiniteSpace);
                var childSize = child.DesiredSize;

                // my rules are:
                //  don't resize content larger than its actual size unless the StretchDirection permits it. Otherwise, represent an actual size.
                //  don't resize content taller than the available space. Otherwise, scale down
                //  my calculation of Maximum possible size will look like measure to Viewbox parent. But actual drawing effects will look like arrange.

                var scale = ComputeScaleFactor(constraint, childSize, StretchAxis, StretchDirection);
                resizedOutput.Width = scale.Width*childSize.Width;
                resizedOutput.Height = scale.Height*childSize.Height;
            }

            return resizedOutput;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var child = Child;
            if (child != null)
            {
                // get desired size of the child
                var childSize = child.DesiredSize;
                var scale = ComputeScaleFactor(arrangeSize, childSize, StretchAxis, StretchDirection);

                // This relies on the Viewbox's first visual child being a ContainerVisual; the
                // scale transform is applied to it rather than to the child.
                var container = VisualTreeHelper.GetChild(this, 0) as ContainerVisual;
                container.Transform = new ScaleTransform(scale.Width, scale.Height);
                // The child gets its natural width but a height divided by the scale, so after the
                // transform it fills the full arranged height.
                child.Arrange(new Rect(0, 0, child.DesiredSize.Width, arrangeSize.Height/scale.Height));

                arrangeSize.Width = scale.Width*childSize.Width;
                // Only the width is reported scaled; the height passes through unchanged.
                arrangeSize.Height = arrangeSize.Height;
            }

            return arrangeSize;
        }

        #endregion
    }

}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Sizes its child to keep Width:Height = AspectRatio. The child is placed at the top-left, and
    /// Background is painted over the same area.
    /// </summary>
    public class AspectRatioDecorator : Decorator
    {
        /// <summary>
        /// Defaults to 1, i.e. square. A value of 0 means unset and falls back to MaxAspectRatio.
        /// </summary>
        public static readonly DependencyProperty AspectRatioProperty = DependencyProperty.Register(
            "AspectRatio",
            typeof(double),
            typeof(AspectRatioDecorator),
            new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.AffectsMeasure, OnAspectRatioChanged));

        public double AspectRatio
        {
            get { return (double)GetValue(AspectRatioProperty); }
            set { SetValue(AspectRatioProperty, value); }
        }

        private static void OnAspectRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AspectRatioDecorator)d).OnAspectRatioChanged(e);
        }


        protected virtual void OnAspectRatioChanged(DependencyPropertyChangedEventArgs e)
        {
            // Negative values throw from the setter. A value of 0 is allowed.
            if ((double)e.NewValue < 0)
            {
                throw new ArgumentException("AspectRatio must be greater than or equal to 0.");
            }
        }

        /// <summary>
        /// Defaults to 0, meaning unused. It is consulted only when AspectRatio is 0.
        /// </summary>
        public static readonly DependencyProperty MaxAspectRatioProperty = DependencyProperty.Register(
            "MaxAspectRatio",
            typeof(double),
            typeof(AspectRatioDecorator),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsMeasure, OnMaxAspectRatioChanged));

        public double MaxAspectRatio
        {
            get { return (double)GetValue(MaxAspectRatioProperty); }
            set { SetValue(MaxAspectRatioProperty, value); }
        }

        private static void OnMaxAspectRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AspectRatioDecorator)d).OnMaxAspectRatioChanged(e);
        }


        protected virtual void OnMaxAspectRatioChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((double)e.NewValue < 0)
            {
                throw new ArgumentException("MaxAspectRatio must be greater than or equal to 0.");
            }
        }


        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register(
            "Background",
            typeof(Brush),
            typeof(AspectRatioDecorator),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Size computed during measure and reused by arrange. Arrange ignores finalSize, so extra
        /// space offered by the parent is left empty.
        /// </summary>
        Size _aspectRatioSize;

        protected override Size MeasureOverride(Size availableSize)
        {
            // Determine our the size and store it
            _aspectRatioSize = ShrinkToMaintainAspectRatio(availableSize, AspectRatio, MaxAspectRatio);

            // Measure our child
            if (Child != null)
            {
                // The child is measured at the shrunk size, not the available size.
                Child.Measure(_aspectRatioSize);
            }

            // Return the maintained aspect ratio size
            return _aspectRatioSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Arrange our child using the maintained aspect ratio size
            if (Child != null)
            {
                Rect rect = new Rect(0, 0, _aspectRatioSize.Width, _aspectRatioSize.Height);
                Child.Arrange(rect);
            }

            // Return the maintained aspect ratio size
            return _aspectRatioSize;
        }

        /// <summary>
        /// RenderSize equals the arranged size, so the background covers exactly the child's area.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Brush background = Background;
            if (background != null)
            {
                // Retrieve the coordinates of the filled area
                Rect renderRect = new Rect(0, 0, RenderSize.Width, RenderSize.Height);

                // Paint the background
                drawingContext.DrawRectangle(background, null, renderRect);
            }
        }

        /// <summary>
        /// Shrink the desired size to maintain the specified aspect ratio
        /// </summary>
        /// <param name="availableSize">Size to shrink</param>
        /// <param name="aspectRatio">Aspect ratio that we want to maintain</param>
        /// <param name="maxAspectRatio">Aspect ratio used when no aspect ratio is set</param>
        /// <returns>Found size that maintains the aspect ratio</returns>
        private static Size ShrinkToMaintainAspectRatio(Size availableSize, double aspectRatio, double maxAspectRatio)
        {
            bool hasWidthConstraint = !double.IsPositiveInfinity(availableSize.Width);
            // Infinity means unconstrained, e.g. inside a StackPanel. When both dimensions are
            // infinite the result is 0 x 0, and the child is measured at 0 x 0.
            bool hasHeightConstraint = !double.IsPositiveInfinity(availableSize.Height);

            // If we don't have constraints on both Width and Height, 
            // then any size can be returned
            if (!hasWidthConstraint && !hasHeightConstraint)
            {
                // Can shrink to any size
                return new Size();
            }

            // Determine whether to use a max or normal aspect ratio
            bool useMaxAspectRatio = true;
            // An AspectRatio of 0 means no fixed ratio, so MaxAspectRatio is tried instead.
            if (aspectRatio == 0)
            {
                if (maxAspectRatio == 0)
                {
                    // If neither is set, return the availablesize as default, with an unconstrained dimension as 0
                    return new Size(hasWidthConstraint ? availableSize.Width : 0, hasHeightConstraint ? availableSize.Height : 0);
                }
                // With MaxAspectRatio only width is ever reduced when both dimensions are known.
                // With ratio 2, a 100 x 100 space stays 100 x 100, whereas a fixed ratio 2 gives
                // 100 x 50.
                aspectRatio = maxAspectRatio;
                useMaxAspectRatio = false;
            }

            // Constrain the size
            Size findSize = availableSize;

            // Need to maintain Width:Height = AspectRatio
            if (!hasWidthConstraint)
            {
                // Infinite Width => determine Width by setting to Height * AspectRatio
                findSize.Width = findSize.Height * aspectRatio;
            }
            else if (!hasHeightConstraint)
            {
                // Infinite Height => determine Height by setting to Width / AspectRatio
                findSize.Height = findSize.Width / aspectRatio;
            }
            else
            {
                // Both Width and Height are known - Scale Width or Height down to maintain AspectRatio
                // If the Width > Height then use height to calculate width
                if (findSize.Width / aspectRatio > findSize.Height)
                {
                    // Too wide: the width follows the height. With ratio 2, a 300 x 100 space
                    // gives 200 x 100.
                    findSize.Width = findSize.Height * aspectRatio;
                }
                else if (useMaxAspectRatio)
                {
                    // Fit to the Width
                    findSize.Height = findSize.Width / aspectRatio;
                }
            }
            // When both dimensions are constrained, the result never exceeds availableSize.
            return findSize;
        }
    }
}

/*
 * Adds an optional pen stroke to CalloutBorder's rendering. After the base border and background
 * are drawn, the outer border geometry is built again and stroked on top of them.
 */
using System.Windows;
using System.Windows.Media;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// An outline drawn with a pen around the whole callout shape (pointer included), for callouts
    /// that have no border thickness of their own.
    /// </summary>
    public partial class CalloutBorder
    {
        /// <summary>
        /// AffectsRender makes a new pen redraw the element.
        /// </summary>
        public static readonly DependencyProperty OutlineColorPenProperty =
            DependencyProperty.Register("OutlineColorPen", typeof(Pen), typeof(CalloutBorder),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public Pen OutlineColorPen
        {
            get { return (Pen)GetValue(OutlineColorPenProperty); }
            set { SetValue(OutlineColorPenProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            Pen outline = OutlineColorPen;
            // No pen means no outline, and a zero-sized element has no shape to trace.
            if (outline != null && RenderSize.Width > 0 && RenderSize.Height > 0)
            {
                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext ctx = geometry.Open())
                {
                    // Uses the same virtual outer-geometry method as the border fill, over the
                    // full render rectangle.
                    GenerateOuterBorderGeometry(ctx, new Rect(RenderSize), CornerRadius, BorderThickness);
                }
                geometry.Freeze();
                dc.DrawGeometry(null, outline, geometry);
            }
        }
    }
}

/*
 * Draws a slider's ticks as small filled ellipses and leaves out the tick at the slider's current
 * value. OnInitialized binds a private Value property one way to the templated parent's Value.
 * Because that property affects render, each value change runs OnRender again. OnRender spaces
 * ticks from Minimum to Maximum by TickFrequency across the width left after ReservedSpace.
 */
namespace Zenrovio.Inspire.Controls.General.WPF
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Media;

    public class EllipseTickBar : TickBar
    {
        /// <summary>
        /// Private, so only the binding set in OnInitialized feeds it; AffectsRender makes each
        /// change redraw the ticks.
        /// </summary>
        private static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof (double), typeof (EllipseTickBar),
                                        new FrameworkPropertyMetadata((double) 0,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));


        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            var valueBinding = new Binding
                                   {
                                       RelativeSource = RelativeSource.TemplatedParent,
                                       Path = new PropertyPath("Value"),
                                       Mode = BindingMode.OneWay
                                   };
            SetBinding(ValueProperty, valueBinding);
        }

        private double Value
        {
            get { return (double) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            var sliderRenderSize = new Size(ActualWidth, ActualHeight);
            // Drawing stops here when the reserved space leaves no usable width for ticks.
            if (DoubleUtil.GreaterThanOrClose(ReservedSpace, sliderRenderSize.Width))
            {
                return;
            }
            
            sliderRenderSize.Width -= ReservedSpace;
            var halfReservedSpace = ReservedSpace*0.5;
            var startPoint = new Point(halfReservedSpace, sliderRenderSize.Height/2);
            var minimum = Minimum;
            var maximum = Maximum;
            var difference = maximum - minimum;
            var pixelPerDif = sliderRenderSize.Width/difference;
            var tickFrequency = TickFrequency;

            for (var i = minimum; i <= maximum; i += tickFrequency)
            {
                // Exact comparison, so a tick is skipped only when it equals Value precisely.
                if (i == Value)
                {
                    continue;
                }

                // Half the reserved space offsets the first tick. For example, ReservedSpace 10,
                // ActualWidth 110 and range 0 to 10 give 10 pixels per unit, so tick 3 sits at
                // 3*10+5-0 = 35.
                var adjustedLocation = i * pixelPerDif + startPoint.X - minimum * pixelPerDif;
                // Radius 4 on both axes, centred at half the height, filled with Fill and no
                // outline.
                dc.DrawEllipse(Fill, null, new Point(adjustedLocation, startPoint.Y), 4, 4);
            }
        }
    }
}

/*
 * Extends the standard ProgressBar with one extra dependency property, GaugeFillBrush, so that
 * styles, templates and bindings can supply a fill brush. It defaults to null, and the constructor
 * adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    public class RealTimeLevelProgressBar : ProgressBar
    {
        public static readonly DependencyProperty GaugeFillBrushProperty = DependencyProperty.Register("GaugeFillBrush", typeof(Brush), typeof(RealTimeLevelProgressBar), new FrameworkPropertyMetadata(null));

        public RealTimeLevelProgressBar()
        {

        }

        public Brush GaugeFillBrush
        {
            get
            {
                return (Brush)GetValue(GaugeFillBrushProperty);
            }

            set
            {
                SetValue(GaugeFillBrushProperty, value);
            }
        }
    }

}
